using UnityEngine;

/// <summary>
/// クエストクリアの結果画面 (シーン QuestClear の根)。QuestInitialize.SetQuestResult と
/// エンドレスのボーナス階が結果 (QuestResData.dropData, questClearData) を作ってから読み込む。
/// クリアを送り (Quest_clear)、その返事の後でクエスト名、手に入れたギル・属性・アイテム、
/// メンバーの次のレベルまでの経験値を出し、画面のタップ (または戻るキー) でメインメニューへ戻る
/// </summary>
public class QuestClearMain : MonoBehaviour
{
	/// <summary>
	/// Sizes labelExp; Show reads charaParam[i] and GameResData.player[i] for every index from 0 to
	/// 3.
	/// </summary>
	public const int CHARA_MAX = 4;

	public UILabel labelTitle;
	public UILabel labelGil;
	public UILabel[] labelElement;
	public UILabel[] labelItem;
	public UILabel[] labelExp;

	private bool mIsEnd;
	private bool mIsShow;

	void Start()
	{
		BuildLabels();
		// クリアを送る (エンドレスの結果は返事を受け取ってから来る)。結果は返事が来てから出す
		if (!Menu_PartyScript.IsEndless) gameObject.AddComponent<Quest_clear>().startSet();
		else Show();
	}

	void Show()
	{
		mIsShow = true;
		// 結果は受け取った: クエストの再開データを終える
		QuestSave.EndSet();

		labelTitle.text = GameResData.questData != null ? GameResData.questData.groupTitle + " " + GameResData.questData.questTitle : string.Empty;
		// A missing dropData is shown from a fresh DropData instead of failing.
		QuestResData.DropData drop = QuestResData.dropData ?? new QuestResData.DropData();
		labelGil.text = drop.gil.ToString();
		for (int i = 0; i < labelElement.Length; i++)
		{
			// drop.element needs at least as many entries as labelElement (6 when BuildLabels
			// makes them).
			labelElement[i].text = ((int)drop.element[i]).ToString();
		}
		// Replaced on every Show with one new label per drop item, so any array set in the
		// inspector is dropped.
		labelItem = new UILabel[drop.dropItem.Count];
		for (int i = 0; i < drop.dropItem.Count; i++)
		{
			labelItem[i] = Label("Item" + i);
			labelItem[i].text = drop.dropItem[i].name + " x" + drop.dropItem[i].num;
		}
		// 次のレベルまで (デバッグの初期化ではメンバーが入っていない)
		for (int i = 0; i < CHARA_MAX; i++)
		{
			// Without questClearData, or for a disabled member, the exp label is left blank.
			QuestResData.QuestClearCharaParam chara = QuestResData.questClearData != null ? QuestResData.questClearData.charaParam[i] : null;
			labelExp[i].text = (chara != null && GameResData.player[i].enable) ? chara.restExp + " / " + chara.nextExp : string.Empty;
		}
	}

	void Update()
	{
		// Start's startSet sets errorCode to -1 before the first Update, so a 1 left from an
		// earlier clear is not read. mIsShow keeps Show to one call.
		if (!mIsShow && Quest_clear.errorCode == 1) Show();
		if (mIsEnd || !mIsShow) return;
		if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
		{
			// Set first so a second tap cannot advance the tutorial or load the menu twice.
			mIsEnd = true;
			SoundDrv.PlaySe("se1001");
			// A tutorial quest's result ends its step: one past the checkpoint its start set.
			if (GameResData.questData != null && GameResData.questData.isTutorialQuest)
			{
				MenuCommon.Tutorial2.Progress++;
				MenuCommon.SaveTutorial();
			}
			SeqList.MainMenu.EntryLoading();
		}
	}

	// 場面の部品 (場面ファイルは無いので、欄が空なら作る)
	private void BuildLabels()
	{
		if (labelTitle == null) labelTitle = Label("Title");
		if (labelGil == null) labelGil = Label("Gil");
		if (labelElement == null)
		{
			labelElement = new UILabel[6];
			for (int i = 0; i < labelElement.Length; i++) labelElement[i] = Label("Element" + i);
		}
		if (labelExp == null)
		{
			labelExp = new UILabel[CHARA_MAX];
			for (int i = 0; i < CHARA_MAX; i++) labelExp[i] = Label("Exp" + i);
		}
	}

	private UILabel Label(string name)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = transform;
		return obj.AddComponent<UILabel>();
	}
}
