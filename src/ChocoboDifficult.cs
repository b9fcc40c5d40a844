/*
 * Rebuilds the difficulty list under difficultParent. It walks MasterData difficulties in
 * ascending key order and unlocks the first, plus each one whose predecessor's Difficult value is
 * in clear_difficult. It then instantiates one template per unlocked entry in descending key
 * order, placing each itemInterval higher than the last. Example: keys 1, 2, 3 with only
 * difficulty 1 cleared unlock 1 and 2; 2 sits at the template's y and 1 sits 120 above it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class ChocoboDifficult : MonoBehaviour
{
	public float itemInterval = 120;
	public ChocoboDifficultTemplate difficultTemplate;
	public Transform difficultParent;

	public void Initialize(List<int> clear_difficult, List<int> played_difficult,  List<int> clear_mission_id)
	{

		//初期化
		int template_count = difficultParent.childCount;
		for(int i = template_count - 1; i >= 0; i--){
			// Unity's Destroy takes effect at the end of the frame, so old rows still exist beside
			// the new ones until then.
			Destroy(difficultParent.GetChild(i).gameObject);
		}

		//------------
		// 困難度解放判定
		//------------
		//困難度一覧を取得
		var kv = MasterData.ChocoboDifficultData
			.OrderBy (k => k.Key);

		//開放済み困難度リスト
		Dictionary<int, m_chocobo_difficult> unlock = new Dictionary<int, m_chocobo_difficult>();
		//一つ前を保存するリスト
		m_chocobo_difficult before = null;

		//クリアした困難度をフィルタリング
		foreach (var data in kv) {

			// Unlocking depends only on the entry just before, whether or not that entry was
			// itself unlocked.
			if (before == null) {
				//一つ前がなければ無条件で追加
				unlock.Add (data.Key, data.Value);
			} else if (clear_difficult.Contains (before.Difficult)) {
				//一つ前がクリア済みなら追加
				unlock.Add (data.Key, data.Value);
			}

			//1つぜんを入れていく
			before = data.Value;
		}

		//困難度リストを逆ソート
		var list = unlock.OrderByDescending (k => k.Key);

		// 困難度テンプレートの作成
		int count = 0;
		foreach (var data in list) {
			GameObject obj = UnityEngine.Object.Instantiate (difficultTemplate.gameObject) as GameObject;
				
			//Transform変更
			obj.transform.parent = difficultParent;
			obj.transform.localPosition = new Vector3 (difficultTemplate.transform.localPosition.x, difficultTemplate.transform.localPosition.y + itemInterval * (count), difficultTemplate.transform.localPosition.z);
			obj.transform.localScale = Vector3.one;
			
			//表示情報をセット

			//ミッション全クリ判定
			bool isAllMissionClear = true ;

			//このEPで挑戦できるミッションを取得
			Dictionary<int, m_chocobo_mission> mission = m_chocobo_mission.getMissionList(data.Value.Difficult);
			
			// Stays true when the difficulty has no missions.
			foreach (KeyValuePair<int, m_chocobo_mission> el in mission){
				
				if (!clear_mission_id.Contains(el.Key)) {
					isAllMissionClear = false;
					break;
				}
			}

			// The row is marked new when its difficulty is not in played_difficult.
			obj.GetComponent<ChocoboDifficultTemplate>().Initialize(data.Value, clear_difficult.Contains(data.Value.Difficult), !played_difficult.Contains(data.Value.Difficult), isAllMissionClear);
			obj.SetActive(true);

			//カウント増加
			count++;
		}
	}
}
