/*
 * Builds, animates, hides and removes the chocobo map's object sprites and the effects layered
 * around the chocobo, and decides how each object type blocks movement or reacts when reached.
 * Object GameObjects and their sprite animators are tracked in parallel dictionaries keyed by an
 * "x_y" string, so SetMapObject, RemoveMapObject, ResetEnemyIcon and the trap effects all rely on
 * that same key format. Each effect slot (chocobo front, chocobo behind, map front) is cleared
 * before a new effect is spawned and clears itself again when its animation ends. Longer sequences
 * such as the Libra scan, chocobo reaction animations and teleporting run as coroutines that poll
 * the animator every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ChocoboMap : ChocoboBase
{
	/// <summary>
	/// Puts the target effect on every trap whose sprite is currently shown. Only the first such
	/// trap gets the end and user-data callbacks, so TrapOpenTargetAnimEnd runs once for the whole
	/// batch rather than once per trap.
	/// </summary>
	private void TrapOpenTargetAnim()
	{
		GameObject effect = this.dicEffectAsset["chocoboeff_015_target.prefab"];
		bool isFirst = true;
		foreach (MapFormat.MapTrap trap in this.dicMapTrap.Values)
		{
			string key = trap.x + "_" + trap.y;
			// Child 0 of the body is the sprite that SetMapObjActive switches on and off, so traps
			// outside the visible window get no target effect.
			if (this.dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjBody.transform.GetChild(0).gameObject.activeSelf)
			{
				GameObject obj = UnityEngine.Object.Instantiate<GameObject>(effect);
				obj.transform.parent = this.dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjEffect.transform;
				obj.transform.localPosition = new Vector3(0f, 0f, 0f);
				obj.transform.localScale = new Vector3(1f, 1f, 1f);
				obj.name = "effect_child";
				NGUITools.SetLayer(obj, 17);
				// The trap's effect animator is re-initialised with no material and started on
				// animation 0 with a play count of 1.
				this.dicMapObjectEffectSsMng[key].Initialize(null);
				this.dicMapObjectEffectSsMng[key].ChangeAnim(0, 1);
				if (isFirst)
				{
					Utility.Log("Libra Target Set");
					isFirst = false;
					// Raising isLibraTarget here is what makes UseLibra skip its whole-map
					// TrapAllOpen once the Libra effect finishes.
					this.isLibraTarget = true;
					this.dicMapObjectEffectSsMng[key].FuncPlayEnd = new ChoSsAnimMng.callbackPlayEnd(this.TrapOpenTargetAnimEnd);
					this.dicMapObjectEffectSsMng[key].FuncUserData = new ChoSsAnimMng.callbackUserDataFunc(this.TrapEffect_CallbackUserDataFunc);
				}
				else
				{
					// The remaining traps clear their callbacks so a callback left over from an
					// earlier run cannot fire for them.
					this.dicMapObjectEffectSsMng[key].FuncPlayEnd = null;
					this.dicMapObjectEffectSsMng[key].FuncUserData = null;
				}
			}
		}
	}

	/// <summary>
	/// Removes every effect child under each trap object, which takes away the target markers that
	/// TrapOpenTargetAnim added.
	/// </summary>
	private void TrapOpenTargetAnimEnd()
	{
		foreach (MapFormat.MapTrap trap in this.dicMapTrap.Values)
		{
			string key = trap.x + "_" + trap.y;
			int childCount = this.dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjEffect.transform.childCount;
			if (childCount > 0)
			{
				// The loop walks from the last child down to index 0, so the indexes it has yet to
				// visit stay valid whether or not Destroy detaches a child at once.
				for (int i = childCount - 1; i >= 0; i--)
				{
					UnityEngine.Object.Destroy(this.dicGoMapObj[key].GetComponent<ChocoboMapObj>().goMapObjEffect.transform.GetChild(i).gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Coroutine for the Libra item. It locks map input, plays the Libra effect behind the chocobo,
	/// and once that finishes reveals all traps unless a targeted reveal took place meanwhile. In
	/// both outcomes it unlocks input and re-runs the action for the chip the chocobo stands on.
	/// </summary>
	private IEnumerator UseLibra()
	{
		this.MapOperationDisable();
		// An open item info panel is closed and its item put back first, so the effect never plays
		// over it.
		if (this.itemInfoActive)
		{
			this.itemInfoActive = false;
			this.PutItem();
		}
		// The flag is reset before the effect starts. If it is still false when playback ends, no
		// targeted reveal set it, and the full reveal below runs.
		this.isLibraTarget = false;
		// This is false only when the effect asset is missing. In that case the sound, the joy
		// animation and the reveal are all skipped.
		if (this.ChocoboEffectBehindStart("chocoboeff_015.prefab", 0, 1, new ChoSsAnimMng.callbackUserDataFunc(this.TrapEffect_CallbackUserDataFunc)))
		{
			SoundDrv.PlaySe("se2621");
			this.ChocoboJoyStart();
			// Waits one frame after the effect starts before polling IsPlay, then keeps polling
			// every frame until the behind-effect animator stops.
			yield return 0;
			while (this.chocoboEffectBehindSsAM.IsPlay())
			{
				yield return 0;
			}
			if (!this.isLibraTarget)
			{
				this.TrapAllOpen(0, 0);
				this.miniMap.SetChocoboPix(this.nowChipX, this.nowChipY);
			}
		}
		this.MapOperationEnable();
		this.ObjectActionStart(this.nowChipX, this.nowChipY, false);
		yield break;
	}

	/// <summary>
	/// Spawns a named effect prefab under the chocobo's front effect anchor and plays it on
	/// chocoboEffectSsAM. Any earlier effect is destroyed first. If the name is not in
	/// dicEffectAsset it returns false and leaves the slot empty. The end callback destroys the
	/// effect, so each effect cleans itself up.
	/// </summary>
	private bool ChocoboEffectStart(string effectName, int animID = 0, int playTimes = 1, ChoSsAnimMng.callbackUserDataFunc callback = null)
	{
		// Clearing happens before the asset lookup, so a failed start still removes the effect
		// that was already there.
		this.ChocoboEffectDestroy();
		if (!this.dicEffectAsset.ContainsKey(effectName))
		{
			return false;
		}
		GameObject effect = this.dicEffectAsset[effectName];
		GameObject obj = UnityEngine.Object.Instantiate<GameObject>(effect);
		obj.transform.parent = this.goChocoboEffect.transform;
		obj.transform.localPosition = new Vector3(0f, 0f, 0f);
		obj.transform.localScale = new Vector3(1f, 1f, 1f);
		obj.name = "effect_child";
		NGUITools.SetLayer(obj, 17);
		// The animator is re-initialised with a null material for every new effect, so no
		// animation state carries over from the previous one.
		this.chocoboEffectSsAM.Initialize(null);
		this.chocoboEffectSsAM.ChangeAnim(animID, playTimes);
		this.chocoboEffectSsAM.FuncPlayEnd = new ChoSsAnimMng.callbackPlayEnd(this.ChocoboEffectDestroy);
		this.chocoboEffectSsAM.FuncUserData = callback;
		return true;
	}

	/// <summary>
	/// Clears every effect child under the chocobo's front effect anchor. It is also used as the
	/// PlayEnd callback.
	/// </summary>
	private void ChocoboEffectDestroy()
	{
		int childCount = this.goChocoboEffect.transform.childCount;
		if (childCount > 0)
		{
			for (int i = childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.Destroy(this.goChocoboEffect.transform.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>
	/// Works like ChocoboEffectStart but uses the behind anchor and its animator. It also moves
	/// that anchor in depth relative to the chocobo before spawning.
	/// </summary>
	private bool ChocoboEffectBehindStart(string effectName, int animID, int playTimes = 1, ChoSsAnimMng.callbackUserDataFunc callback = null)
	{
		this.ChocoboEffectBehindDestroy();
		if (!this.dicEffectAsset.ContainsKey(effectName))
		{
			return false;
		}
		GameObject effect = this.dicEffectAsset[effectName];
		// Only z changes: it becomes 50 plus the negated chocobo z. For example, a chocobo at z 10
		// puts the anchor at z 40. x and y are kept.
		this.goChocoboEffectBehind.transform.localPosition = new Vector3(this.goChocoboEffectBehind.transform.localPosition.x, this.goChocoboEffectBehind.transform.localPosition.y, -this.goChocobo.transform.localPosition.z + 50f);
		GameObject obj = UnityEngine.Object.Instantiate<GameObject>(effect);
		obj.transform.parent = this.goChocoboEffectBehind.transform;
		obj.transform.localPosition = new Vector3(0f, 0f, 0f);
		obj.transform.localScale = new Vector3(1f, 1f, 1f);
		obj.name = "effect_child";
		NGUITools.SetLayer(obj, 17);
		this.chocoboEffectBehindSsAM.Initialize(null);
		this.chocoboEffectBehindSsAM.ChangeAnim(animID, playTimes);
		this.chocoboEffectBehindSsAM.FuncPlayEnd = new ChoSsAnimMng.callbackPlayEnd(this.ChocoboEffectBehindDestroy);
		this.chocoboEffectBehindSsAM.FuncUserData = callback;
		return true;
	}

	/// <summary>
	/// Clears every effect child under the behind anchor. It is also used as the PlayEnd callback
	/// for behind effects.
	/// </summary>
	private void ChocoboEffectBehindDestroy()
	{
		int childCount = this.goChocoboEffectBehind.transform.childCount;
		if (childCount > 0)
		{
			for (int i = childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.Destroy(this.goChocoboEffectBehind.transform.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>
	/// Same spawn, play and self-destroy pattern for the map-wide front effect anchor. It uses
	/// layer 19, where the chocobo and object effects in this file use layer 17.
	/// </summary>
	private bool MapFrontEffectStart(string effectName, int animID, int playTimes = 1, ChoSsAnimMng.callbackUserDataFunc callback = null)
	{
		this.MapFrontEffectDestroy();
		if (!this.dicEffectAsset.ContainsKey(effectName))
		{
			return false;
		}
		GameObject effect = this.dicEffectAsset[effectName];
		GameObject obj = UnityEngine.Object.Instantiate<GameObject>(effect);
		obj.transform.parent = this.goMapEffectFront.transform;
		obj.transform.localPosition = new Vector3(0f, 0f, 0f);
		obj.transform.localScale = new Vector3(1f, 1f, 1f);
		obj.name = "effect_child";
		NGUITools.SetLayer(obj, 19);
		this.mapFrontSsAM.Initialize(null);
		this.mapFrontSsAM.ChangeAnim(animID, playTimes);
		this.mapFrontSsAM.FuncPlayEnd = new ChoSsAnimMng.callbackPlayEnd(this.MapFrontEffectDestroy);
		this.mapFrontSsAM.FuncUserData = callback;
		return true;
	}

	/// <summary>
	/// Clears every child under the map front effect anchor. It is also used as the PlayEnd
	/// callback for front effects.
	/// </summary>
	private void MapFrontEffectDestroy()
	{
		int childCount = this.goMapEffectFront.transform.childCount;
		if (childCount > 0)
		{
			for (int i = childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.Destroy(this.goMapEffectFront.transform.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>
	/// The coroutine is started by its method name as a string, so renaming JoyAnimCtrl would break
	/// this call without any compile error.
	/// </summary>
	private void ChocoboJoyStart()
	{
		base.StartCoroutine("JoyAnimCtrl");
	}

	/// <summary>
	/// Plays chocobo animation 8 once, waits until it stops, then switches to animation 4 with a
	/// play count of 0.
	/// </summary>
	private IEnumerator JoyAnimCtrl()
	{
		this.chocoboSsAM.ChangeAnim(8, 1);
		yield return 0;
		while (this.chocoboSsAM.IsPlay())
		{
			yield return 0;
		}
		this.chocoboSsAM.ChangeAnim(4, 0);
		yield break;
	}

	/// <summary>
	/// Starts ChoDamageAnimCtrl by name, so the string must match that method's name.
	/// </summary>
	private void ChocoboDamageStart()
	{
		base.StartCoroutine("ChoDamageAnimCtrl");
	}

	/// <summary>
	/// Plays animation 14 once, then goes back to the animation stored in eChocoAnim rather than a
	/// fixed one, so the pose from before the hit is restored.
	/// </summary>
	private IEnumerator ChoDamageAnimCtrl()
	{
		this.chocoboSsAM.ChangeAnim(14, 1);
		yield return 0;
		while (this.chocoboSsAM.IsPlay())
		{
			yield return 0;
		}
		this.chocoboSsAM.ChangeAnim((int)this.eChocoAnim, 0);
		yield break;
	}

	/// <summary>
	/// Starts ChoCheckAnimCtrl by name, so the string must match that method's name.
	/// </summary>
	private void ChocoboTrapCheckStart()
	{
		base.StartCoroutine("ChoCheckAnimCtrl");
	}

	/// <summary>
	/// Plays animation 15 once, then returns to eChocoAnim. After that it pushes the current chip
	/// onto movStack, so the chocobo's own square is queued as a movement step.
	/// </summary>
	private IEnumerator ChoCheckAnimCtrl()
	{
		Utility.Log("ChoCheckAnimCtrl Start");
		this.chocoboSsAM.ChangeAnim(15, 1);
		yield return 0;
		while (this.chocoboSsAM.IsPlay())
		{
			yield return 0;
		}
		this.chocoboSsAM.ChangeAnim((int)this.eChocoAnim, 0);
		Utility.Log("ChoCheckAnimCtrl End");
		this.movStack.Push(new int[]
		{
			this.nowChipX,
			this.nowChipY
		});
		yield break;
	}

	/// <summary>
	/// Starts SurpriseAnimCtrl by name, so the string must match that method's name.
	/// </summary>
	private void ChocoboSurpriseStart()
	{
		base.StartCoroutine("SurpriseAnimCtrl");
	}

	/// <summary>
	/// Plays animation 16 once, then switches to animation 4 with a play count of 0, the same way
	/// JoyAnimCtrl finishes.
	/// </summary>
	private IEnumerator SurpriseAnimCtrl()
	{
		this.chocoboSsAM.ChangeAnim(16, 1);
		yield return 0;
		while (this.chocoboSsAM.IsPlay())
		{
			yield return 0;
		}
		this.chocoboSsAM.ChangeAnim(4, 0);
		yield break;
	}

	/// <summary>
	/// Starts TransferCtrl by name, so the string must match that method's name.
	/// </summary>
	private void TeleportStart()
	{
		base.StartCoroutine("TransferCtrl");
	}

	/// <summary>
	/// Marks the teleport as used and opens an OK window. When the window closes, it calls
	/// TeleportStartWindowHide by name on this GameObject, which plays a sound, hides the window
	/// and starts the transfer.
	/// </summary>
	public void EventEndTeleportStart()
	{
		ChocoboCommon.IsUseTeleport = true;
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[126], Vector2.zero, base.gameObject, "TeleportStartWindowHide", "OK", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
	}

	private void TeleportStartWindowHide()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		this.TeleportStart();
	}

	/// <summary>
	/// Teleport sequence. Input is locked, animation 9 plays to the end, then the coroutine waits
	/// 30 more frames and fades out. It also waits for any API access to finish before tearing down
	/// the map chips and minimap texture. Debug mode then reloads a debug map in place; otherwise
	/// control passes to the result sequence's loading entry.
	/// </summary>
	private IEnumerator TransferCtrl()
	{
		this.MapOperationDisable();
		this.chocoboSsAM.ChangeAnim(9, 1);
		SoundDrv.PlaySe("se2574");
		yield return 0;
		while (this.chocoboSsAM.IsPlay())
		{
			yield return 0;
		}
		int cnt = 0;
		// Each yield lasts one frame, so this loop adds a fixed 30-frame pause after the animation
		// ends.
		while (cnt < 30)
		{
			cnt++;
			yield return 1;
		}
		this.choFade.InitFadeOut();
		this.choFade.FadeOutStrat();
		while (this.choFade.GetStat != ChocoboFade.FadeStat.out_end)
		{
			yield return 1;
		}
		// Map teardown waits while AccessSemaphore is set, so chips are never destroyed while an
		// API request is still running.
		while (API_Access.AccessSemaphore)
		{
			yield return 1;
		}
		this.DestroyChipAll();
		this.miniMap.DestroyTex();
		if (this.isDebug)
		{
			this.gotoNextFloor = false;
			this.OnEventMapClear();
			this.DebugMapInit(null);
		}
		else
		{
			SeqList.ChocoboResult.EntryLoading();
		}
		yield break;
	}

	/// <summary>
	/// Creates the GameObject, sprite and animators for the object at chip (x, y), unless that
	/// chip's "x_y" key already exists. For an enemy, (x, y) is first replaced by the enemy's
	/// ix/iy. Those values give the key and object type, while px/py give the drawn position. Boss
	/// and enemy objects are only built through the isEnemy path. The prefab and its material are
	/// loaded from the asset bundle once and cached by file name.
	/// </summary>
	private void SetMapObject(int x, int y, bool isEnemy = false)
	{
		int enemyX;
		int enemyY;
		if (isEnemy)
		{
			MapFormat.MapEnemy mapEnemy = this.GetMapEnemy2(x, y);
			// When no enemy is found through GetMapEnemy2 for the given chip, nothing is built.
			if (mapEnemy == null)
			{
				return;
			}
			x = mapEnemy.ix;
			y = mapEnemy.iy;
			enemyX = mapEnemy.px;
			enemyY = mapEnemy.py;
		}
		else
		{
			enemyX = 0;
			enemyY = 0;
		}
		MapFormat.MapObjectType mapObjectType = this.mapData.GetObjType(x, y, true);
		string objName = x + "_" + y;
		// One object per key. A second call for the same chip does nothing, even if the object
		// type has since changed.
		if (this.dicGoMapObj.ContainsKey(objName))
		{
			return;
		}
		Vector3 objPos = this.GetObjPos(x, y, -1f);
		string filename = string.Empty;
		AssetBundle ab = null;
		switch (mapObjectType)
		{
		case MapFormat.MapObjectType.boss:
			// With isEnemy false, boss and enemy types return here, so placing ordinary objects
			// never creates a monster.
			if (!isEnemy)
			{
				return;
			}
			ab = assetCommon;
			filename = "chocobomon_common_00.prefab";
			objPos = this.GetEnemyPos(enemyX, enemyY, -1f);
			break;
		case MapFormat.MapObjectType.enemy:
			if (!isEnemy)
			{
				return;
			}
			ab = assetCommon;
			filename = "chocobomon_common_00.prefab";
			objPos = this.GetEnemyPos(enemyX, enemyY, -1f);
			break;
		case MapFormat.MapObjectType.item:
			ab = assetTheme;
			filename = this.GetItemAnimName(x, y);
			break;
		case MapFormat.MapObjectType.item_d:
			ab = assetTheme;
			filename = this.GetItemAnimName(x, y);
			break;
		case MapFormat.MapObjectType.treasure:
			ab = assetTheme;
			filename = "chocoboobj_basic_003_00.prefab";
			break;
		case MapFormat.MapObjectType.transfer:
			ab = assetTheme;
			filename = "chocoboobj_basic_001_00.prefab";
			break;
		case MapFormat.MapObjectType.stairway:
			ab = assetTheme;
			// On boss maps the stairway uses the _01 prefab; on other maps it uses _00.
			if (this.mapData.isBoss)
			{
				filename = "chocoboobj_basic_002_01.prefab";
			}
			else
			{
				filename = "chocoboobj_basic_002_00.prefab";
			}
			break;
		case MapFormat.MapObjectType.trap:
			ab = assetTheme;
			filename = this.GetTrapAnimName(x, y);
			break;
		}
		// Types with no case here, such as non, start or alarm, leave ab null and get no object.
		if (ab == null || string.IsNullOrEmpty(filename))
		{
			return;
		}
		GameObject objAsset;
		if (this.dicMapObjectAsset.ContainsKey(filename))
		{
			objAsset = this.dicMapObjectAsset[filename];
		}
		else
		{
			objAsset = ab.LoadAsset<GameObject>(filename);
			this.dicMapObjectAsset.Add(filename, objAsset);
			Utility.Log("LoadAsset :" + filename);
		}
		// Every object is a copy of the shared parent prefab, which supplies the body, effect and
		// effect-behind anchors. The actual asset is added as a child of the body below.
		GameObject obj = UnityEngine.Object.Instantiate<GameObject>(this.goMapObjParent);
		obj.transform.parent = this.goGrid.transform;
		obj.transform.localPosition = objPos;
		obj.transform.localScale = new Vector3(1f, 1f, 1f);
		obj.name = objName;
		NGUITools.SetLayer(obj, 17);
		ChoSsAnimMng ssAm = obj.GetComponent<ChocoboMapObj>().goMapObjBody.GetComponent<ChoSsAnimMng>();
		ChoSsAnimMng ssAmEffect = obj.GetComponent<ChocoboMapObj>().goMapObjEffect.GetComponent<ChoSsAnimMng>();
		ChoSsAnimMng ssAmEffectBehind = obj.GetComponent<ChocoboMapObj>().goMapObjEffectBehind.GetComponent<ChoSsAnimMng>();
		// Each lookup dictionary is filled only when the key is missing, so an entry that was
		// never removed keeps pointing at its old animator.
		if (!this.dicMapObjectSsMng.ContainsKey(objName))
		{
			this.dicMapObjectSsMng.Add(objName, ssAm);
		}
		if (!this.dicMapObjectEffectSsMng.ContainsKey(objName))
		{
			this.dicMapObjectEffectSsMng.Add(objName, ssAmEffect);
		}
		if (!this.dicMapObjectEffectBehindSsMng.ContainsKey(objName))
		{
			this.dicMapObjectEffectBehindSsMng.Add(objName, ssAmEffectBehind);
		}
		GameObject objChild = UnityEngine.Object.Instantiate<GameObject>(objAsset);
		objChild.transform.parent = obj.GetComponent<ChocoboMapObj>().goMapObjBody.transform;
		objChild.transform.localPosition = new Vector3(0f, 0f, 0f);
		objChild.transform.localScale = new Vector3(1f, 1f, 1f);
		objChild.name = objName + "_child";
		NGUITools.SetLayer(objChild, 17);
		if (!this.dicGoMapObj.ContainsKey(objName))
		{
			this.dicGoMapObj.Add(objName, obj);
		}
		filename = string.Empty;
		ab = null;
		int initAnimID = 0;
		// Second pass picks a sprite material and a starting animation. Bosses use chomon_003 on
		// the last floor and chomon_002 on other floors. Other enemies take their material from
		// GetMonsterMaterial. A treasure that exists but is no longer enabled starts on animation
		// 1.
		switch (mapObjectType)
		{
		case MapFormat.MapObjectType.boss:
			ab = assetCommon;
			if (this.mapData.disp_floor == this.mapData.disp_max_floor)
			{
				filename = "chomon_003.mat";
			}
			else
			{
				filename = "chomon_002.mat";
			}
			initAnimID = 1;
			break;
		case MapFormat.MapObjectType.enemy:
			filename = this.GetMonsterMaterial(x, y);
			ab = assetCommon;
			initAnimID = 1;
			break;
		case MapFormat.MapObjectType.treasure:
			if (this.mapData.GetMapObj(x, y, true) != null && !this.mapData.GetMapObj(x, y, true).isEnabled)
			{
				initAnimID = 1;
			}
			break;
		}
		Material mat = null;
		if (ab != null && !string.IsNullOrEmpty(filename))
		{
			if (this.dicMapObjectMat.ContainsKey(filename))
			{
				mat = this.dicMapObjectMat[filename];
			}
			else
			{
				mat = ab.LoadAsset<Material>(filename);
				this.dicMapObjectMat.Add(filename, mat);
				Utility.Log("LoadAsset :" + filename);
			}
		}
		// Object types with no material case initialise with a null material.
		this.dicMapObjectSsMng[objName].Initialize(mat);
		switch (mapObjectType)
		{
		case MapFormat.MapObjectType.trap:
			// Traps that are not yet in view keep their body inactive and get no animation until
			// something activates them.
			if (this.GetMapTrap(x, y).isView)
			{
				this.dicMapObjectSsMng[objName].ChangeAnim(initAnimID, 0);
			}
			else
			{
				this.dicGoMapObj[objName].GetComponent<ChocoboMapObj>().goMapObjBody.SetActive(false);
			}
			break;
		// A dropped item whose map entry is invalid stays hidden. Otherwise it is moved to the
		// drop position, and its map entry is changed to the plain item type, so later lookups
		// treat it as a normal item.
		case MapFormat.MapObjectType.item_d:
			if (this.mapData.GetMapObj(x, y, true) != null && this.mapData.GetMapObj(x, y, true).isInvalid)
			{
				this.dicGoMapObj[objName].GetComponent<ChocoboMapObj>().goMapObjBody.SetActive(false);
			}
			else
			{
				this.dicGoMapObj[objName].transform.localPosition = this.GetDropItemPos(x, y, -1f);
				this.mapData.GetMapObj(x, y, true).type = MapFormat.MapObjectType.item;
			}
			break;
		case MapFormat.MapObjectType.enemy:
			// An enemy whose map entry is invalid is built but hidden. Valid enemies get no
			// ChangeAnim call here.
			if (this.mapData.GetMapObj(x, y, true) != null && this.mapData.GetMapObj(x, y, true).isInvalid)
			{
				this.dicGoMapObj[objName].GetComponent<ChocoboMapObj>().goMapObjBody.SetActive(false);
			}
			break;
		default:
			this.dicMapObjectSsMng[objName].ChangeAnim(initAnimID, 0);
			break;
		}
	}

	/// <summary>
	/// Puts every item and treasure sprite back to its idle animation and z of -1. Treasures use
	/// animation 1 when disabled and 0 otherwise, the same rule SetMapObject applies.
	/// </summary>
	private void ItemAnimReset()
	{
		foreach (KeyValuePair<string, MapFormat.MapObject> pair in this.mapData.dicMapObj)
		{
			if (pair.Value.type == MapFormat.MapObjectType.item)
			{
				string name = pair.Key;
				if (this.dicMapObjectSsMng.ContainsKey(name))
				{
					this.dicMapObjectSsMng[name].ChangeAnim(0, 0);
				}
				if (this.dicGoMapObj.ContainsKey(name))
				{
					this.dicGoMapObj[name].transform.localPosition = new Vector3(this.dicGoMapObj[name].transform.localPosition.x, this.dicGoMapObj[name].transform.localPosition.y, -1f);
				}
			}
			if (pair.Value.type == MapFormat.MapObjectType.treasure)
			{
				string name = pair.Key;
				if (this.dicMapObjectSsMng.ContainsKey(name))
				{
					if (!pair.Value.isEnabled)
					{
						this.dicMapObjectSsMng[name].ChangeAnim(1, 0);
					}
					else
					{
						this.dicMapObjectSsMng[name].ChangeAnim(0, 0);
					}
					// goTreasureContents is destroyed for each treasure that has an animator, so
					// any shown treasure contents are cleared by the reset.
					if (this.goTreasureContents != null)
					{
						UnityEngine.Object.Destroy(this.goTreasureContents);
					}
				}
				if (this.dicGoMapObj.ContainsKey(name))
				{
					this.dicGoMapObj[name].transform.localPosition = new Vector3(this.dicGoMapObj[name].transform.localPosition.x, this.dicGoMapObj[name].transform.localPosition.y, -1f);
				}
			}
		}
	}

	/// <summary>
	/// Builds the prefab name from the item's icon name. If the item id is unknown or has no icon,
	/// it logs a warning and returns a fixed fallback prefab.
	/// </summary>
	private string GetItemAnimName(int x, int y)
	{
		int itemId = this.mapData.GetObjID(x, y, true);
		if (this.dicMapItem.ContainsKey(itemId))
		{
			string animName = this.dicMapItem[itemId].GetIconName();
			if (!string.IsNullOrEmpty(animName))
			{
				return "chocoboobj_basic_" + animName + ".prefab";
			}
		}
		UnityEngine.Debug.LogWarning("This is empty item id=" + itemId);
		return "chocoboobj_basic_005_04_00.prefab";
	}

	/// <summary>
	/// Same naming rule for traps, using the trap data's icon_id and its own fallback prefab.
	/// </summary>
	private string GetTrapAnimName(int x, int y)
	{
		int trapId = this.mapData.GetObjID(x, y, true);
		if (this.dicTrapData.ContainsKey(trapId))
		{
			string animName = this.dicTrapData[trapId].icon_id;
			if (!string.IsNullOrEmpty(animName))
			{
				return "chocoboobj_basic_" + animName + ".prefab";
			}
		}
		UnityEngine.Debug.LogWarning("This is empty trap id=" + trapId);
		return "chocoboobj_basic_004_00.prefab";
	}

	/// <summary>
	/// Returns 0 when there is no quest data, the chip holds no existing enemy, or the monster has
	/// no quest entry. Otherwise it returns 2 if the monster's vsLevel is above the party level
	/// figure and 1 if not.
	/// </summary>
	private int checkQuestLv(int x, int y)
	{
		if (MasterData.QuestBattleChocoboData == null)
		{
			return 0;
		}
		if (this.mapData.GetObjType(x, y, true) != MapFormat.MapObjectType.enemy)
		{
			return 0;
		}
		MapFormat.MapObject enemy = this.mapData.GetMapObj(x, y, true);
		if (!enemy.isExist)
		{
			return 0;
		}
		int monsterId = enemy.objId;
		if (!MasterData.QuestBattleChocoboData.ContainsKey(monsterId))
		{
			return 0;
		}
		int playerAveLv = 0;
		// Enabled members' levels are summed over the five slots, and the sum is always divided by
		// 5. For example, three enabled members at 30, 40 and 50 give 120 / 5 = 24.
		for (int i = 0; i < 5; i++)
		{
			if (GameResData.player[i].enable)
			{
				playerAveLv += GameResData.player[i].lv;
			}
		}
		playerAveLv /= 5;
		if (MasterData.QuestBattleChocoboData[monsterId].vsLevel > playerAveLv)
		{
			return 2;
		}
		return 1;
	}

	/// <summary>
	/// Re-applies the monster material and animation 1 to every object with an active body, except
	/// the one at (avoid_x, avoid_y). Keys are parsed back into coordinates, so they must keep the
	/// "x_y" integer form. Objects for which GetMonsterMaterial returns an empty name are skipped,
	/// which leaves non-enemy objects untouched.
	/// </summary>
	private void ResetEnemyIcon(int avoid_x, int avoid_y)
	{
		foreach (KeyValuePair<string, ChoSsAnimMng> pair in this.dicMapObjectSsMng)
		{
			string[] objName = pair.Key.Split(new char[]
			{
				'_'
			});
			int objX = int.Parse(objName[0]);
			int objY = int.Parse(objName[1]);
			if (objX != avoid_x || objY != avoid_y)
			{
				if (this.dicGoMapObj.ContainsKey(pair.Key))
				{
					if (this.dicGoMapObj[pair.Key].GetComponent<ChocoboMapObj>().goMapObjBody.activeSelf)
					{
						string filename = this.GetMonsterMaterial(objX, objY);
						if (!string.IsNullOrEmpty(filename))
						{
							Material mat = null;
							if (this.dicMapObjectMat.ContainsKey(filename))
							{
								mat = this.dicMapObjectMat[filename];
							}
							else
							{
								mat = assetCommon.LoadAsset<Material>(filename);
								this.dicMapObjectMat.Add(filename, mat);
								Utility.Log("LoadAsset :" + filename);
							}
							pair.Value.Initialize(mat);
							pair.Value.ChangeAnim(1, 0);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Picks the enemy sprite material from its movement type and, when Kind is 2, a special
	/// variant; otherwise it uses the checkQuestLv result. A level result of 0 with Kind not 2
	/// gives an empty string, and callers treat that as "no material". The same happens when the
	/// chip is not in dicMapEnemy.
	/// </summary>
	private string GetMonsterMaterial(int x, int y)
	{
		string filename = string.Empty;
		string card = x + "_" + y;
		int lv = this.checkQuestLv(x, y);
		if (this.dicMapEnemy.ContainsKey(card))
		{
			MapFormat.MapEnemy enemy = this.dicMapEnemy[card];
			switch (enemy.movType)
			{
			case MapFormat.eEnemyMoveType.stop:
				if (enemy.Kind == 2)
				{
					filename = "chomon_009.mat";
				}
				else if (lv == 1)
				{
					filename = "chomon_004.mat";
				}
				else if (lv == 2)
				{
					filename = "chomon_005.mat";
				}
				break;
			case MapFormat.eEnemyMoveType.following:
			case MapFormat.eEnemyMoveType.patrol:
			case MapFormat.eEnemyMoveType.warp:
			case MapFormat.eEnemyMoveType.getaway:
				if (enemy.Kind == 2)
				{
					filename = "chomon_008.mat";
				}
				else if (lv == 1)
				{
					filename = "chomon_000.mat";
				}
				else if (lv == 2)
				{
					filename = "chomon_001.mat";
				}
				break;
			case MapFormat.eEnemyMoveType.random:
				if (enemy.Kind == 2)
				{
					filename = "chomon_010.mat";
				}
				else if (lv == 1)
				{
					filename = "chomon_006.mat";
				}
				else if (lv == 2)
				{
					filename = "chomon_007.mat";
				}
				break;
			}
		}
		return filename;
	}

	/// <summary>
	/// Treasure, transfer and stairway chips block movement. Alarms block only enemies. Every other
	/// type, including those with no case here, can be passed. When checkEnemy is true, an enemy on
	/// the chip blocks it before the type is checked.
	/// </summary>
	private bool ObjPassable(int x, int y, bool checkEnemy = true, bool isEnemy = false)
	{
		if (checkEnemy)
		{
			MapFormat.MapEnemy enemy = this.GetMapEnemy(x, y);
			if (enemy != null)
			{
				return false;
			}
		}
		MapFormat.MapObjectType type = this.mapData.GetObjType(x, y, false);
		switch (type)
		{
		case MapFormat.MapObjectType.treasure:
		case MapFormat.MapObjectType.transfer:
		case MapFormat.MapObjectType.stairway:
			return false;
		case MapFormat.MapObjectType.alarm:
			return !isEnemy;
		case MapFormat.MapObjectType.non:
		case MapFormat.MapObjectType.trap:
		case MapFormat.MapObjectType.start:
		case MapFormat.MapObjectType.item:
			return true;
		}
		return true;
	}

	/// <summary>
	/// Same type rules as ObjPassable, but the blocking enemy check always runs and uses
	/// GetMapInterimEnemy.
	/// </summary>
	private bool ObjPassableInterim(int x, int y, bool isEnemy = false)
	{
		MapFormat.MapEnemy mapInterimEnemy = this.GetMapInterimEnemy(x, y);
		if (mapInterimEnemy != null)
		{
			return false;
		}
		MapFormat.MapObjectType type = this.mapData.GetObjType(x, y, false);
		switch (type)
		{
		case MapFormat.MapObjectType.treasure:
		case MapFormat.MapObjectType.transfer:
		case MapFormat.MapObjectType.stairway:
			return false;
		case MapFormat.MapObjectType.alarm:
			return !isEnemy;
		case MapFormat.MapObjectType.non:
		case MapFormat.MapObjectType.trap:
		case MapFormat.MapObjectType.start:
		case MapFormat.MapObjectType.item:
			return true;
		}
		return true;
	}

	/// <summary>
	/// Uses exactly the same rules as ObjPassable.
	/// </summary>
	private bool ObjRideOn(int x, int y, bool checkEnemy = true, bool isEnemy = false)
	{
		if (checkEnemy)
		{
			MapFormat.MapEnemy enemy = this.GetMapEnemy(x, y);
			if (enemy != null)
			{
				return false;
			}
		}
		MapFormat.MapObjectType type = this.mapData.GetObjType(x, y, false);
		switch (type)
		{
		case MapFormat.MapObjectType.treasure:
		case MapFormat.MapObjectType.transfer:
		case MapFormat.MapObjectType.stairway:
			return false;
		case MapFormat.MapObjectType.alarm:
			return !isEnemy;
		case MapFormat.MapObjectType.non:
		case MapFormat.MapObjectType.trap:
		case MapFormat.MapObjectType.start:
		case MapFormat.MapObjectType.item:
			return true;
		}
		return true;
	}

	/// <summary>
	/// Runs the reaction for whatever is at (x, y). If an enemy stands there, its ix/iy replace the
	/// coordinates. isMonsterCheck is set here, and the stairway and transfer branches clear it
	/// again.
	/// </summary>
	private void ObjectActionStart(int x, int y, bool isRideOn = false)
	{
		this.isMonsterCheck = true;
		MapFormat.MapEnemy mapEnemy = this.GetMapEnemy(x, y);
		bool checkEnemy = false;
		if (mapEnemy != null)
		{
			x = mapEnemy.ix;
			y = mapEnemy.iy;
			checkEnemy = true;
		}
		MapFormat.MapObjectType type = this.mapData.GetObjType(x, y, checkEnemy);
		this.actionChipX = x;
		this.actionChipY = y;
		switch (type)
		{
		case MapFormat.MapObjectType.boss:
		case MapFormat.MapObjectType.enemy:
			this.isMapPress = false;
			if (mapEnemy != null)
			{
				// No battle starts while an item animation, upload, API call, item pickup or enemy
				// warp is in progress. The early return also skips the log line at the end.
				if (this.isItemGetAnim || this.isUpload || API_Access.AccessSemaphore || this.isItemPickUp || mapEnemy.WarpStat != MapFormat.eEnemyWarpState.Non)
				{
					return;
				}
				this.SaveLocalData(false);
				this.MovRelease();
				this.isBattle = true;
				this.isItemAnim = false;
				this.goSelect.SetActive(false);
				this.goDNSelect.SetActive(false);
				this.battleEnemy = mapEnemy;
				// In debug or battle-ignore mode, the battle is treated as won at once through
				// BattleEndClearCtrl.
				if (this.isDebug || this.isBattleIgnore)
				{
					this.MapOperationEnable();
					this.EnemyWarpReset();
					base.StartCoroutine("BattleEndClearCtrl");
				}
				else
				{
					// The normal battle path stops chocobo movement and clears queued steps before
					// raising the battle events. The position event packs chocobo x, y and enemy
					// x, y into one Vector4.
					int enemyMdsId = this.mapData.GetObjID(this.battleEnemy.ix, this.battleEnemy.iy, true);
					this.MapOperationDisable();
					this.movStack.Clear();
					this.is_choco_move = false;
					this.is_choco_stop = false;
					this.OnEventEnemyExclamationTap(enemyMdsId);
					Vector4 param = new Vector4((float)this.nowChipX, (float)this.nowChipY, (float)this.battleEnemy.ix, (float)this.battleEnemy.iy);
					this.OnEventBattlePosition(param);
					this.OnEventEnemyBattleTap(enemyMdsId);
				}
			}
			break;
		case MapFormat.MapObjectType.item:
			if (!this.isItemAnim)
			{
				base.StartCoroutine("ItemPickUp");
			}
			break;
		case MapFormat.MapObjectType.treasure:
			this.isMapPress = false;
			if (!this.isItemAnim)
			{
				base.StartCoroutine("TreasureBoxOpen");
			}
			break;
		case MapFormat.MapObjectType.trap:
			this.TrapStrat();
			break;
		case MapFormat.MapObjectType.stairway:
			// Stepping onto the chip moves on at once. Otherwise CheckNextFloor is started with
			// the object type.
			if (isRideOn)
			{
				base.StartCoroutine("NextFloor");
			}
			else
			{
				base.StartCoroutine(this.CheckNextFloor(type));
			}
			this.isMonsterCheck = false;
			this.isMapPress = false;
			break;
		case MapFormat.MapObjectType.transfer:
			if (isRideOn)
			{
				this.TeleportStart();
			}
			else
			{
				base.StartCoroutine(this.CheckNextFloor(type));
			}
			this.isMonsterCheck = false;
			this.isMapPress = false;
			break;
		case MapFormat.MapObjectType.alarm:
			this.MonsterHouseAlarm();
			break;
		// Empty and start chips return without logging. Types with no case fall through to the
		// log.
		case MapFormat.MapObjectType.non:
		case MapFormat.MapObjectType.start:
			return;
		}
		Utility.Log("ObjectActionStart : X=" + x + ", Y=" + y + " : Type=" + type);
	}

	/// <summary>
	/// Shows only objects whose 72-unit chip overlaps the window around the chocobo, which is the
	/// screen limits inset by one chip. For example, with the chocobo at x 0 and chip_lim_x 720,
	/// the window runs from -288 to 288. A chip at x 300 spans 264 to 300, overlaps it, and is
	/// shown.
	/// </summary>
	private void SetMapObjActive()
	{
		float cameraInX = this.goChocobo.transform.localPosition.x - this.chip_lim_x / 2f + 72f;
		float cameraInX2 = this.goChocobo.transform.localPosition.x + this.chip_lim_x / 2f - 72f;
		float cameraInY = this.goChocobo.transform.localPosition.y + this.chip_lim_y / 2f - 72f;
		float cameraInY2 = this.goChocobo.transform.localPosition.y - this.chip_lim_y / 2f + 72f;
		// The loop walks a copied list of the values instead of iterating dicGoMapObj directly.
		foreach (GameObject obj in new List<GameObject>(this.dicGoMapObj.Values))
		{
			Vector3 pos = obj.transform.localPosition;
			float startX = pos.x - 36f;
			float endX = pos.x + 72f - 36f;
			// y grows upward, so startY is the chip's top edge and cameraInY is the window's top
			// edge.
			float startY = pos.y + 36f;
			float endY = pos.y - 72f + 36f;
			if (cameraInX <= endX && cameraInX2 >= startX && cameraInY >= endY && cameraInY2 <= startY)
			{
				obj.GetComponent<ChocoboMapObj>().goMapObjBody.transform.GetChild(0).gameObject.SetActive(true);
				if (obj.GetComponent<ChocoboMapObj>().goMapObjEffect.transform.childCount > 0)
				{
					obj.GetComponent<ChocoboMapObj>().goMapObjEffect.transform.GetChild(0).gameObject.SetActive(true);
				}
			}
			else
			{
				obj.GetComponent<ChocoboMapObj>().goMapObjBody.transform.GetChild(0).gameObject.SetActive(false);
				if (obj.GetComponent<ChocoboMapObj>().goMapObjEffect.transform.childCount > 0)
				{
					obj.GetComponent<ChocoboMapObj>().goMapObjEffect.transform.GetChild(0).gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Destroys the object and removes its key from every dictionary that can hold it, including
	/// trap and enemy data. A key that is missing from any of them is simply skipped.
	/// </summary>
	private void RemoveMapObject(string name)
	{
		if (this.dicGoMapObj.ContainsKey(name))
		{
			Utility.Log("RemoveMapObject : " + name);
			GameObject obj = this.dicGoMapObj[name];
			this.dicGoMapObj.Remove(name);
			UnityEngine.Object.Destroy(obj);
		}
		if (this.dicMapObjectSsMng.ContainsKey(name))
		{
			this.dicMapObjectSsMng.Remove(name);
		}
		if (this.dicMapObjectEffectSsMng.ContainsKey(name))
		{
			this.dicMapObjectEffectSsMng.Remove(name);
		}
		if (this.dicMapObjectEffectBehindSsMng.ContainsKey(name))
		{
			this.dicMapObjectEffectBehindSsMng.Remove(name);
		}
		if (this.dicMapTrap.ContainsKey(name))
		{
			this.dicMapTrap.Remove(name);
		}
		if (this.dicMapEnemy.ContainsKey(name))
		{
			this.dicMapEnemy.Remove(name);
		}
	}

	/// <summary>
	/// Toggles child 0 of the object's root, not the sprite under the body. That keeps it separate
	/// from the visibility culling in SetMapObjActive.
	/// </summary>
	private void SetActiveMapObject(string name, bool active)
	{
		if (this.dicGoMapObj.ContainsKey(name))
		{
			Utility.Log("SetActiveMapObject : " + name + " = " + active);
			this.dicGoMapObj[name].transform.GetChild(0).gameObject.SetActive(active);
		}
	}
}
