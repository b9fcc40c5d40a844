/*
 * Fills the detail window for one additional ability of the selected mystic weapon, given that
 * ability's master row through setWindow. It first sets up the option area by ability type:
 * stat-up text, a circular strip of selectable element icons, or nothing. When the ability is not
 * learned, it then picks owned items for the required materials into the shared
 * Menu_Mystic.AdditionalMaterial list. Finally it sets the confirm text and wires the Yes, No and
 * OK buttons to MainMenuScript or Menu_Mystic handlers, checking learned state, required MR,
 * prerequisite ability and material stock in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class MysticDetail : MonoBehaviour {
	/// <summary>
	/// オーブの個数が複数になる場合のオブジェクトを配置するオフセット
	/// </summary>
	public Vector2 MaterialOffset;

	/// <summary>
	/// 追加能力を保持しているラベル
	/// </summary>
	public UILabel Name;

	/// <summary>
	/// 追加能力の説明を保持しているラベル
	/// </summary>
	public UILabel Info;

	/// <summary>
	/// 追加能力のオプションの説明を保持しているラベル
	/// </summary>
	public UILabel InfoDetail;

	/// <summary>
	/// オプションの説明文を表示しているウィンドウ
	/// </summary>
	public UISprite InfoDetailWindow;	

	/// <summary>
	/// 追加能力の素材が保持されているテンプレートオブジェクト
	/// </summary>
	public GameObject MaterialTemplate;

	/// <summary>
	/// 素材テンプレートオブジェクトの親オブジェクト
	/// </summary>
	public GameObject MaterialParent;

	/// <summary>
	/// 追加能力のスロットで出す確認文章を保持しているオブジェクト
	/// </summary>
	public UILabel Confirm;

	/// <summary>
	/// ボタンオブジェクト　はい
	/// </summary>
	public GameObject Button_Yes;

	/// <summary>
	/// ボタンオブジェクト　いいえ
	/// </summary>
	public GameObject Button_No;

	/// <summary>
	/// ボタンオブジェクト　OK
	/// </summary>
	public GameObject Button_Ok;

	/// <summary>
	/// UIの見た目等の違うセットの配列
	/// </summary>
	public GameObject[] MatSet;

	/// <summary>
	/// ステータス上昇エリア
	/// </summary>
	public GameObject Detail_StatusUp;

	/// <summary>
	/// 属性付与エリア
	/// </summary>
	public GameObject Detail_ElementAttach;

	/// <summary>
	/// 属性ボタンのテンプレートオブジェクト
	/// </summary>
	public GameObject ElementTemplate;

	/// <summary>
	/// 属性付与に関してのセンターオブジェクト
	/// </summary>
	public Transform ElementParent;

	/// <summary>
	/// Rebuilds every generated child on each call, so it can be called again for another ability.
	/// Reads Menu_Mystic.SelectMysticWeapon throughout, so that weapon must be set before the call.
	/// </summary>
	public void setWindow(m_mystic_additional additional_data) {

		//アイテムを取得しているか
		bool HaveItem = false;
		if(Menu_Mystic.SelectMysticWeapon.isLearningAdditional(additional_data.Id)) HaveItem = true;

		// Compared with OpenMR further down to decide whether the ability may be opened yet.
		int CheckRareNum = Menu_Mystic.SelectMysticWeapon.getExRare();

		//テキスト設定
		Name.text = additional_data.Name;
		Info.text = additional_data.Info;

		//オプションの説明欄を初期化
		string InfoDetailMsg = string.Empty;
		

		switch(additional_data.Type) {
		//ステータス上昇
		case m_mystic_additional.AdditionalType.StatusUp:
			//オプションの説明欄を、ウィンドウと中身のボタンを見えるようにする
			InfoDetailMsg = "上昇するステータス";
			InfoDetailWindow.gameObject.SetActive(true);
			Detail_StatusUp.SetActive(true);
			Detail_ElementAttach.SetActive(false);
			m_mystic_status_up statusUpData = m_mystic_status_up.getStatusUpData(Menu_Mystic.SelectMysticWeapon.Iid , additional_data);
			
			Detail_StatusUp.transform.Find("UpStatusText").GetComponent<UILabel>().text = statusUpData.getStatusUpString();

			// Stat-up abilities have no choice to make, so Yes is enabled here; the checks at the
			// end may still hide it.
			setOKButtonEnable(true);
			break;

		//属性付与
		case m_mystic_additional.AdditionalType.ElementAttach:

			InfoDetailWindow.gameObject.SetActive(true);
			Detail_StatusUp.SetActive(false);
			Detail_ElementAttach.SetActive(true);

			// Destroy only takes effect at the end of the frame, so the old icons are still
			// counted; walking backwards queues every child for removal while the indices stay
			// valid.
			int Children = this.ElementParent.childCount;
			//テンプレートオブジェクト削除
			for(int i = Children - 1; i >= 0; i--) {
				Object.Destroy(this.ElementParent.GetChild(i).gameObject);
			}

			MysticDetail_ElementAttach elementAttachScript = Detail_ElementAttach.GetComponent<MysticDetail_ElementAttach>();

			//開放されている場合 
			if(HaveItem) {
				// Learned: the element chosen earlier is shown as a fixed icon and label, the
				// picker is disabled and Yes is greyed out.
				InfoDetailMsg = "属性が付与されています";
				elementAttachScript.ChainEnable = false;

				setOKButtonEnable(false);
				elementAttachScript.centerFrame.SetActive(false);
				elementAttachScript.focusText.gameObject.SetActive(false);
				elementAttachScript.addedElementIcon.gameObject.SetActive(true);
				elementAttachScript.addedElementStr.gameObject.SetActive(true);

				//付与した属性を表示する
				int addElement = 0;
				// The ability's level picks which stored element slot to show; a level outside 1
				// to 3 leaves addElement at 0, giving sprite Attribute_-1 and the None label.
				switch(additional_data.Lv) {
				case 1:
					addElement = Menu_Mystic.SelectMysticWeapon.ElementAttachLv1;
					break;
				case 2:
					addElement = Menu_Mystic.SelectMysticWeapon.ElementAttachLv2;
					break;
				case 3:
					addElement = Menu_Mystic.SelectMysticWeapon.ElementAttachLv3;
					break;
				}
				// Sprite names are zero-based while element values start at 1, so Thunder (3) uses
				// Attribute_2, whereas AttachElementStr is indexed by the value itself.
				elementAttachScript.addedElementIcon.spriteName = string.Format("Attribute_{0}" , addElement - 1);
				elementAttachScript.addedElementStr.text = MysticDetail_ElementAttach.AttachElementStr[addElement];


			//解放されていない場合	
			} else {
				// Not learned: the scrolling picker is enabled and offers only elements not yet
				// attached to this weapon.
				InfoDetailMsg = "付与する属性を選択してください";
				elementAttachScript.ChainEnable = true;
				setOKButtonEnable(true);
				elementAttachScript.centerFrame.SetActive(true);
				elementAttachScript.focusText.gameObject.SetActive(true);
				elementAttachScript.addedElementIcon.gameObject.SetActive(false);
				elementAttachScript.addedElementStr.gameObject.SetActive(false);

				//付与済みの属性はアイコンを表示しない
				List<int> attachedElementList = Menu_Mystic.SelectMysticWeapon.getAttachedElement();

				List<int> drawElementList = new List<int>();
				// The unattached elements are repeated five times in order; with 1 and 3 attached
				// the list is 2,4,5,6,7,8 five times over, 30 icons in all.
				for(int i = 0; i < 5; ++i) {
					for(int elementNum = 1; elementNum <= (int)MysticDetail_ElementAttach.AttachElement.Max; ++elementNum) {
						if(!attachedElementList.Contains(elementNum)) drawElementList.Add(elementNum);
					}
				}
				
				GameObject BeforeChainObject = null;
				GameObject CenterChainObject = null;
				int drawElementCount = drawElementList.Count;

				// Each icon is linked both ways to the one before it, and the last is linked back
				// to the first, closing a ring; a single icon links to itself, and with no icons
				// none is made and StartChain keeps its old value.
				for(int i=0; i < drawElementCount; ++i) {
					int element = drawElementList[i];
					GameObject buttonObject = Instantiate(ElementTemplate) as GameObject;
					buttonObject.transform.parent = ElementParent;
					buttonObject.name = "CategoryIcon" + i;
					// Icons form one horizontal row from the parent's origin, spaced by
					// FilterSortWeaponInterval.
					buttonObject.transform.localPosition = new Vector3(MainMenuScript.FilterSortWeaponInterval * i , 0, 0);
					buttonObject.transform.localScale = ElementTemplate.transform.localScale;
					
					buttonObject.GetComponent<UISprite>().spriteName = string.Format("Attribute_{0}" , element - 1);
					
					buttonObject.SetActive(true);

					if(BeforeChainObject != null) {
						buttonObject.GetComponent<AddElementDaisyChain>().BeforeChain = BeforeChainObject.GetComponent<AddElementDaisyChain>();
						BeforeChainObject.GetComponent<AddElementDaisyChain>().NextChain = buttonObject.GetComponent<AddElementDaisyChain>();
					}
					
					if(CenterChainObject == null) {
						CenterChainObject = buttonObject;
						// The first icon becomes both the static chain start and the centre
						// object, and the template's parent is stored as the shared draggable
						// panel.
						AddElementDaisyChain.StartChain = buttonObject.GetComponent<AddElementDaisyChain>();
						AddElementDaisyChain.DraggablePanelObject = ElementTemplate.transform.parent.gameObject;
					}

					if(i == drawElementCount -1) {
						CenterChainObject.GetComponent<AddElementDaisyChain>().BeforeChain = buttonObject.GetComponent<AddElementDaisyChain>();
						buttonObject.GetComponent<AddElementDaisyChain>().NextChain = CenterChainObject.GetComponent<AddElementDaisyChain>();
					}

					BeforeChainObject = buttonObject;
					AddElementDaisyChain chainScript = buttonObject.GetComponent<AddElementDaisyChain>();
					chainScript.ElementType = element;

					//一番左にあるアイコンをはじめに持っていく
					if(element == -1) {
						GameObject draggablePanel = AddElementDaisyChain.DraggablePanelObject;
						UIPanel uiPanel = draggablePanel.GetComponent<UIPanel>();
						Vector3 originalPos = draggablePanel.transform.localPosition;
						Vector4 undoHistory = uiPanel.clipRange;
						draggablePanel.transform.localPosition = new Vector3(-buttonObject.transform.localPosition.x , originalPos.y , originalPos.z);
						uiPanel.clipRange = new Vector4(buttonObject.transform.localPosition.x , undoHistory.y , undoHistory.z , undoHistory.w);
					} else {
						buttonObject.GetComponent<UISprite>().color = Color.white;
					}
				}
			}
			break;

		//どっちでもなければ表示を戻す。
		default:
			// Any other type hides the whole option area and leaves Yes enabled.
			InfoDetailMsg = string.Empty;
			InfoDetailWindow.gameObject.SetActive(false);
			Detail_StatusUp.SetActive(false);
			Detail_ElementAttach.SetActive(false);
			setOKButtonEnable(true);
			break;
		}

		//オプションの説明文を設定
		InfoDetail.text = InfoDetailMsg;

		//開放済みの場合は素材選択のオブジェクトを表示しない
		//素材選択を表示するのは未開放の時
		Menu_Mystic.AdditionalMaterial.Clear();

		// Clearing the shared list and destroying the old material icons keeps the window and
		// Menu_Mystic.AdditionalMaterial matched to the ability now shown.
		int materialChildren = MaterialParent.transform.childCount;
		//テンプレートオブジェクト削除
		for(int i = materialChildren - 1; i >= 0; i--) {
			Object.Destroy(MaterialParent.transform.GetChild(i).gameObject);
		}

		//素材が足りるかどうか
		bool materialEnough = true;
		if(!HaveItem) {
			//必要個数だけ素材を出す。
			for(int i = 0; i < additional_data.RosettaNum + additional_data.HighRosettaNum; ++i) {
	
				// The first RosettaNum slots need the normal item and the rest the high one;
				// RosettaNum 2 and HighRosettaNum 1 give IID_ROSETTA, IID_ROSETTA,
				// IID_ROSETTA_HIGH.
				int IID;
				//通常素材か上位素材のIIDを代入
				if(i < additional_data.RosettaNum) IID = Define.IID_ROSETTA;
				else IID = Define.IID_ROSETTA_HIGH;
				
				
				//使う用のリストを作る。
				//基本的にどんなステータスでもいいので、リストに入ってる順に
				u_item selectMatItem = null;
				// Takes the first owned item, in the dictionary's enumeration order, that is not a
				// favourite, not already chosen for an earlier slot, of Kind 3 and with the wanted
				// IID, so two slots never share one item.
				foreach (KeyValuePair<string, u_item> pair in MenuCommon.UserItem.PossData) {
				
					//お気に入りで有ったり、すでに使用することが決まっているものであれば
					//同じものを選ばないためにコンティニュー
					if(pair.Value.Favorite) continue;
					if(Menu_Mystic.AdditionalMaterial.Contains(pair.Value)) continue;
					
					//マテリアルアイテム以外は選ばない
					//IIDが一致するもの
					if(pair.Value.Kind == 3 
					   && pair.Value.Iid == IID) {
						selectMatItem = pair.Value;
						break;
					}
				}

				//素材の設定
				GameObject materialInfo = Instantiate(MaterialTemplate) as GameObject;
				materialInfo.name = "Material" + i;
				materialInfo.transform.parent = MaterialParent.transform;
				materialInfo.transform.localScale = MaterialTemplate.transform.localScale;
				
	
				//間隔の差し込み
				Vector3 basePos = MaterialTemplate.transform.localPosition;
				// Slot i sits at the template position shifted by MaterialOffset times i.
				materialInfo.transform.localPosition = new Vector3(basePos.x + MaterialOffset.x * i, basePos.y + MaterialOffset.y * i, basePos.z);
				
				//アイテム素材のセットアップ
				UISprite materialIcon = materialInfo.transform.Find("Icon").GetComponent<UISprite>();
				materialIcon.atlas = AssetLoader.GetItemAtlas(); 
				materialIcon.spriteName = MenuCommon.GetIconSprName(9 , IID);
	
				// A slot with no matching item is still created but drawn grey, and it marks the
				// whole cost as unaffordable.
				if(selectMatItem == null) {
					materialIcon.color = Color.gray;
					materialEnough = false;
				}
				
				//レアリティ枠のセットアップ
				UISprite materialRareFrame = materialInfo.transform.Find("Slot_RareFrame").GetComponent<UISprite>();
				materialRareFrame.spriteName = MenuCommon.GetRarityFrameSprName(9 , IID);
				

				//アイテムは選別したアイテムと、要求IID個数分
				if(selectMatItem != null) Menu_Mystic.AdditionalMaterial.Add(selectMatItem);
				
				//tapにに割り当てる
				MenuItemUtility utility = materialInfo.GetComponent<MenuItemUtility>();
				// The tap id is the slot index, which can differ from the item's index in
				// AdditionalMaterial because slots without an item add nothing to that list.
				utility.id = i;
				
				materialInfo.SetActive(true);
			}

			// The MatSet objects are shown only while materials are needed.
			foreach(GameObject MatSetObjects in MatSet) {
				MatSetObjects.SetActive(true);
			}

		//解放している場合は素材のセットを表示しない
		} else {
			foreach(GameObject MatSetObjects in MatSet) {
				MatSetObjects.SetActive(false);
			}
		}

		//解放してある場合はOKのみを表示する
		if(HaveItem) {
			// Each branch below sets the message and buttons and then leaves the method, so a
			// later check runs only when every earlier one passes: learned, then MR, then
			// prerequisite, then materials.
			Confirm.text = "解放済みの能力です";
			Button_Yes.SetActive(false);
			Button_No.SetActive(false);
			Button_Ok.SetActive(true);
			Button_Ok.transform.Find("Button").GetComponent<UIButtonMessage>().target = MainMenuScript.MainMenuScriptObject;
			Button_Ok.transform.Find("Button").GetComponent<UIButtonMessage>().functionName = "defaultCloseMysticDetailWindow";
			return;
		}

		//MRを満たしていない場合は、必要なMRを表示させる
		if(CheckRareNum < additional_data.OpenMR) {
			// Low is the count of opened abilities shown next to the MR requirement; it stays 0
			// when MasterData has no entry for OpenMR.
			int lowLevel = 0;
			if(MasterData.MysticRareData.ContainsKey(additional_data.OpenMR)) {
				lowLevel = MasterData.MysticRareData[additional_data.OpenMR].Low;
			}
			
			Confirm.text = string.Format("MR{0}以上(能力の解放が{1}個以上)が必要です" , additional_data.OpenMR , lowLevel);
			Button_Yes.SetActive(false);
			Button_No.SetActive(false);
			Button_Ok.SetActive(true);
			Button_Ok.transform.Find("Button").GetComponent<UIButtonMessage>().target = MainMenuScript.MainMenuScriptObject;
			Button_Ok.transform.Find("Button").GetComponent<UIButtonMessage>().functionName = "defaultCloseMysticDetailWindow";
			return;
		}

		//前提となる能力のチェック
		if(additional_data.PreAdditional == 0 || Menu_Mystic.SelectMysticWeapon.LearningAdditional.Contains(additional_data.PreAdditional)) {
			//素材が足りなかったら　素材不足メッセージ
			if(!materialEnough) {
				// Reached only when PreAdditional is 0, meaning no prerequisite, or the
				// prerequisite is already learned.
				Confirm.text = "素材が不足しています";
				Button_Yes.SetActive(false);
				Button_No.SetActive(false);
				Button_Ok.SetActive(true);
				Button_Ok.transform.Find("Button").GetComponent<UIButtonMessage>().target = MainMenuScript.MainMenuScriptObject;
				Button_Ok.transform.Find("Button").GetComponent<UIButtonMessage>().functionName = "defaultCloseMysticDetailWindow";
			//素材が足りていたら、解放しますか？メッセージ
			} else {
				// Yes sends confirmAdditionalWindow to Menu_Mystic's object, while No closes the
				// window through MainMenuScript.
				Confirm.text = "素材を消費して能力を解放しますか？";
				Button_Yes.SetActive(true);
				Button_Yes.transform.Find("Button").GetComponent<UIButtonMessage>().target = Menu_Mystic.MenuMysticScriptObject;
				Button_Yes.transform.Find("Button").GetComponent<UIButtonMessage>().functionName = "confirmAdditionalWindow";
				Button_No.SetActive(true);
				Button_No.transform.Find("Button").GetComponent<UIButtonMessage>().target = MainMenuScript.MainMenuScriptObject;
				Button_No.transform.Find("Button").GetComponent<UIButtonMessage>().functionName = "defaultCloseMysticDetailWindow";
				Button_Ok.SetActive(false);
			}
		} else {
			//必要条件能力開放メッセージ
			//必要な能力を入れないと解放できない場合
			string AdditionalMessage = string.Empty;
			// If the prerequisite is missing from MasterData the message stays empty, but the OK
			// button is still offered.
			if(MasterData.MysticAdditionalData.ContainsKey(additional_data.PreAdditional)) {
				m_mystic_additional neccessaryData = MasterData.MysticAdditionalData[additional_data.PreAdditional];
			
				AdditionalMessage = string.Format("この能力を解放するには\n【{0}】を解放する必要があります" , neccessaryData.Name);
			}
			
			Confirm.text = AdditionalMessage;
			Button_Yes.SetActive(false);
			Button_No.SetActive(false);
			Button_Ok.SetActive(true);
			Button_Ok.transform.Find("Button").GetComponent<UIButtonMessage>().target = MainMenuScript.MainMenuScriptObject;
			Button_Ok.transform.Find("Button").GetComponent<UIButtonMessage>().functionName = "defaultCloseMysticDetailWindow";
		}
	}

	/// <summary>
	/// はいボタンの有効かどうかを切り替えます
	/// </summary>
	public void setOKButtonEnable(bool enabled) {
		//はいボタン
		Button_Yes.transform.Find("Button").GetComponent<ItemTemplateEnabledManager>().setEnabled(enabled);
		// Switching both the visual state and the collider means a disabled button neither looks
		// active nor receives taps.
		Button_Yes.transform.Find("Button").GetComponent<Collider>().enabled = enabled;
	}
}
