/*
 * Holds a mission's id, title, reward, required clear count and difficulty. Both methods scan the
 * shared MasterData.ChocoboMissionData dictionary in its enumeration order, so that data must be
 * loaded before either is called.
 */
using System.Collections.Generic;
using UnityEngine;


/**
 * ChocoboMission用データクラス
 */
public class m_chocobo_mission {
	public int Id {get; set;} // ミッションID
	public string Title {get; set;} // ミッションタイトル
	public MenuCommon.ItemData Reward {get; set;} // ミッション報酬
	public int TargetClearNum {get; set;} // 報酬受け取りに必要なMission達成数
	public int Difficult {get; set;} // 所属イベント難易度

	/**
	 * 指定difficultの中での自身のIndexを取得
	 */
	public int getIndex(int difficult){
		// Counts missions of the given difficulty enumerated before this Id; e.g. entries 1(d1),
		// 2(d2), 3(d1) give 1 for Id 3 with difficult 1. If Id is absent, every matching mission
		// is counted.
		int i = 0;
		foreach(KeyValuePair<int, m_chocobo_mission> pair in MasterData.ChocoboMissionData){
			if(pair.Key == this.Id){
				break;
			}
			if(difficult == pair.Value.Difficult){
				i++;
			}
		}
		return i;
	}


	/// <summary>
	/// Returns a new dictionary of the missions with this difficulty; an unknown difficulty gives
	/// an empty one.
	/// </summary>
	public static Dictionary<int, m_chocobo_mission> getMissionList(int difficult){
		Dictionary<int, m_chocobo_mission> ret =  new Dictionary<int, m_chocobo_mission>();

		foreach(System.Collections.Generic.KeyValuePair<int , m_chocobo_mission> pair in MasterData.ChocoboMissionData){
			if(pair.Value.Difficult== difficult){
				ret.Add(pair.Key,pair.Value);
			}
		}
		return ret;
	}
}
