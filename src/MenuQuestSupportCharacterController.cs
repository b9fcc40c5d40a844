/*
 * Builds and drives the on-screen figures for up to five support slots held in
 * GameResData.support. Init has to run first (Start calls it): it optionally restores slot ids
 * from a resumed quest and fills each slot's skill, count and level-based params from MasterData.
 * It then clones the SupportMemoria_Base template once per active slot and positions and
 * initializes each clone. The later queries and commands walk the same active slots, skipping
 * disabled ones and cid -1, and forward to each clone's MenuQuestPartyCharacter.
 */
using UnityEngine;

public class MenuQuestSupportCharacterController : MonoBehaviour {
	GameObject ptSupportBase;
	GameObject[] ptSupportObjects;
	
	/// <summary>
	/// Stays false until Init has finished, so IsLoadFinish reports not loaded before the clones
	/// exist.
	/// </summary>
	bool mIsInitialize = false;
	
	/// <summary>
	/// While this is 1, SetOut and SetAll do nothing and IsWait and IsAllEnd return true without
	/// checking any clone.
	/// </summary>
	int					setMode = 1;

	private void Start()
	{
		mIsInitialize = false;
		Init();
	}

	public void Init()
	{
		// A resumed quest overwrites every slot's cid with the saved support ids before the master
		// data is read.
		if(GameResData.questData.isResume){
			for(int i=0; i<5; i++){
				GameResData.support[i].cid = QuestResData.resumeQuest.supportId[i];
			}
		}
		for( int i=0; i<5; i++ ){
			GameResData.support[i].enable = true;
			int cid = GameResData.support[i].cid;
			// A cid of -1 marks an empty slot; it is disabled and its skillId is set to -1, so the
			// later loops skip it.
			if(cid == -1){
				GameResData.support[i].enable = false;
				GameResData.support[i].skillId = -1;
				continue;
			}
			GameResData.support[i].skillId = MasterData.UnitSupportMemoria[cid].SkillKind;
			GameResData.support[i].num = MasterData.UnitSupportMemoria[cid].Num;
			int lv = GameResData.support[i].lv;
			int param0 = MasterData.UnitSupportMemoria[cid].Param0_Id;
			// param0 and param1 are written only when their id exists in UnitSupportMemoriaExp;
			// otherwise the slot keeps whatever value it already held.
			if(MasterData.UnitSupportMemoriaExp.ContainsKey(param0)){
				GameResData.support[i].param0 = GetSupportMemoriaExp(param0, lv);
			}
			int param1 = MasterData.UnitSupportMemoria[cid].Param1_Id;
			if(MasterData.UnitSupportMemoriaExp.ContainsKey(param1)){
				GameResData.support[i].param1 = GetSupportMemoriaExp(param1, lv);
			}
		}

		ptSupportBase = transform.Find( "SupportMemoria_Base" ).gameObject;
		ptSupportObjects = new GameObject[5];

		int Entry = 0;
		for (int i = 0; i < 5; i++){
			if(GameResData.support[i].enable==false)
				continue;
			if(GameResData.support[i].cid == -1)
				continue;

			// Clones are parented beside the template, so they share its parent transform; empty
			// slots leave null entries in ptSupportObjects.
			ptSupportObjects[i] = Instantiate(ptSupportBase) as GameObject;
			ptSupportObjects[i].transform.parent = ptSupportBase.transform.parent;
			ptSupportObjects[i].transform.localScale = ptSupportBase.transform.localScale;
			ptSupportObjects[i].name = "SupportMemoria"+i;
			Entry++;
		}
		// Support memoria resources are loaded only when at least one clone was made.
		if(Entry>0){
			CharacterLoader.LoadSupportMemoria();
		}

		// X positions advance by 72 per shown slot, not per index; if only slots 0 and 2 are
		// active, they sit at -30 and 42 with load orders 0 and 1.
		float PosX = -30.0f;
		int _LoadOrder = 0;

		for (int i = 0; i < 5; i++){
			if(GameResData.support[i].enable==false)
				continue;
			if(GameResData.support[i].cid == -1)
				continue;

			Vector3 pos = ptSupportBase.transform.localPosition;
			pos.x = PosX;
			
			ptSupportObjects[i].transform.localPosition = pos;

			int resId = GameResData.support[i].cid;
			Utility.Log("OpeningCharaSet : " + i + " : " + resId);

			ptSupportObjects[i].GetComponent<MenuQuestPartyCharacter>().Initialize(i, resId, _LoadOrder, (int)pos.x, true);
			ptSupportObjects[i].GetComponent<MenuQuestPartyCharacter>().SetPos(PosX);
			
			PosX += 72.0f;

			_LoadOrder++;
		}

		// The template is hidden only after the clones have copied its position, parent and scale.
		ptSupportBase.SetActive(false);

		mIsInitialize = true;
	}

	/// <summary>
	/// Returns the value at 1-based level lv, or 0 when lv is past the list; with 10 entries, lv 3
	/// gives LvList[2] and lv 11 gives 0.
	/// </summary>
	public int GetSupportMemoriaExp(int id, int lv){
		if(MasterData.UnitSupportMemoriaExp[id].LvList.Count >= lv){
			return MasterData.UnitSupportMemoriaExp[id].LvList[lv - 1];
		}else{
			return 0;
		}
	}

	public bool IsLoadFinish()
	{
		if(!mIsInitialize)
			return false;

		for (int i = 0; i < 5; i++){
			if(GameResData.support[i].enable==false)
				continue;
			if(GameResData.support[i].cid == -1)
				continue;

			// Returns false at the first active clone that has not finished loading; all active
			// clones must finish for a true result.
			if(!ptSupportObjects[i].GetComponent<MenuQuestPartyCharacter>().IsLoadFinish()){
				return false;
			}
		}

		return true;
	}

	public void SetOut()
	{
		if(setMode != 1){
			for (int i = 0; i < 5; i++){
				if(GameResData.support[i].enable==false)
					continue;
				if(GameResData.support[i].cid == -1)
					continue;
				ptSupportObjects[i].GetComponent<MenuQuestPartyCharacter>().SetOut();
			}
		}
	}

	public void SetAll()
	{
		if(setMode != 1){
			for (int i = 0; i < 5; i++){
				if(GameResData.support[i].enable==false)
					continue;
				if(GameResData.support[i].cid == -1)
					continue;
				ptSupportObjects[i].GetComponent<MenuQuestPartyCharacter>().SetRun();
			}
		}
	}
	
	public bool IsWait()
	{
		if(setMode == 1)
			return true;

		for (int i = 0; i < 5; i++){
			if(GameResData.support[i].enable==false)
				continue;
			if(GameResData.support[i].cid == -1)
				continue;

			if(ptSupportObjects[i].GetComponent<MenuQuestPartyCharacter>().IsWait()==false){
				return false;
			}
		}

		return true;
	}
	
	public bool IsAllEnd()
	{
		if(setMode == 1)
			return true;

		for (int i = 0; i < 5; i++){
			if(GameResData.support[i].enable==false)
				continue;
			if(GameResData.support[i].cid == -1)
				continue;

			if(ptSupportObjects[i].GetComponent<MenuQuestPartyCharacter>().IsEnd()==false){
				return false;
			}
		}
		
		return true;
	}
}
