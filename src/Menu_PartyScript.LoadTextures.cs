/*
 * Coroutines that load the textures for each fusion and alchemy effect in the party menu, then
 * attach them to an animated effect object. Every coroutine clears the shared effectTextureList
 * and polls AssetLoader one frame at a time until it returns a non-null texture. Textures are
 * appended in a fixed order: base first, then a result or extra item if the mode has one, then
 * each occupied material slot in index order. After loading, the coroutine finds the effect root,
 * or for four modes instantiates it, and starts its SpriteStudio animations. It then reads the
 * list back with a running counter in the same order and assigns textures to TableMaterial
 * entries. Last, it sets an isWaiting flag, activates the effect container and plays a sound
 * effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// メニュー : パーティースクリプト.
public partial class Menu_PartyScript : BodyMenuBase
{
	/// <summary>
	/// エフェクトを読みこむ処理（合成）.
	/// </summary>
	System.Collections.IEnumerator loadTexture_ExFusion()
	{
		// The selected recipe and the character it produces, looked up by the recipe's ResID; only
		// after_char_data is used below.
		var	recipe_data		= FusionRecipeList[SelectRecipeIndex];
		var	after_char_data	= MasterData.UnitCharacterData[recipe_data.ResID];
		effectTextureList.Clear();
		{
			// Polling pattern used throughout: request the texture, yield once, and repeat until
			// the loader returns non-null. There is no retry limit, so the coroutine stays in the
			// loop until the asset is available.
			UnityEngine.Texture2D	reading;
			do
			{
				reading = AssetLoader.GetCharaTexture(OldFusionTarget.getGid());
				yield return reading;
			} while (reading == null);
			// List index 0 holds the character before fusion, taken from OldFusionTarget.
			effectTextureList.Add(reading);
			
			do
			{
				reading = AssetLoader.GetCharaTexture(after_char_data.Gid);
				yield return reading;
			} while (reading == null);
			// List index 1 holds the resulting character. Both are read back by fixed index
			// further down.
			effectTextureList.Add(reading);
			
			// Only non-null slots add a texture, so list positions are packed. For example, with
			// slots 0 and 3 filled, their textures land at indices 2 and 3.
			for( int i=0; i<10; ++i )
			{
				if( MaterialBox[i]!=null )
				{
					// A slot that is neither a character nor an item skips both loops, so the
					// texture already in reading is added again and the list count still matches
					// the filled slots.
					if( MaterialBox[i].IsCharacter )
					{
						do	//素材
						{
							reading = AssetLoader.GetCharaTexture(MaterialBox[i].CharacterData.getGid());
							yield return reading;
						} while( reading==null );
					}
					else
					if( MaterialBox[i].IsItem )
					{
						// Item materials are looked up by icon name rather than by kind and id.
						var	chara_str	= MaterialBox[i].ItemData.getIconName();
						do
						{
							reading = AssetLoader.GetItemTexture(chara_str);
							yield return reading;
						} while( reading==null );
					}
					effectTextureList.Add(reading);
				}
			}
		}
		
		/// + 演出用プレハブをロードして更に合わせて画像変更 + ///
		MainMenuScript.mainMenuScript.windowManager.ExFusionEffect.transform.localPosition	= Vector3 .zero;				// 一旦原点に中央化
		MainMenuScript.mainMenuScript.windowManager.ExFusionEffect.SetActive(false);										// 画面の更新一時停止
		GameObject	effect_root;
		// With no child, this is the first run and the prefab is instantiated once; later runs
		// reuse that child through the name lookup below.
		if( MainMenuScript.mainMenuScript.windowManager.ExFusionEffect.transform.childCount==0 )
		{
			effect_root	= Object.Instantiate(MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().exFusionEffectPrefab) as GameObject;	// インスタンス化
			effect_root.layer	= MainMenuScript.mainMenuScript.windowManager.ExFusionEffect.layer;
			effect_root.transform.parent		= MainMenuScript.mainMenuScript.windowManager.ExFusionEffect.transform;		// 親を設定
			Vector3	vector	= new Vector3( 0.0f, 0.0f, -1000.0f );
			effect_root.transform.localPosition	= vector;					// localPositionを変更
			effect_root.transform.localScale	= Vector3.one;				// localScaleを変更
			// This name must match the Find string in the else branch, or reuse fails.
			effect_root.name		= "enshutu_EXfusion";
		}
		else
		{
			// Relies on the name given at creation; the texture swaps below overwrite whatever the
			// previous run set.
			effect_root	= MainMenuScript.mainMenuScript.windowManager.ExFusionEffect.transform.Find("enshutu_EXfusion").gameObject;
		}
		// 各パーツスクリプトアニメーション開始！
		Script_SpriteStudio_Root[]	root_list	= effect_root.GetComponentsInChildren<Script_SpriteStudio_Root>();
		// Every SpriteStudio root under the effect, including nested parts, is told to play.
		foreach( var root in root_list )
		{
			root.AnimationPlay();
		}
		// 背景と効果
		Script_SpriteStudio_Root	bg	= effect_root.transform.Find("fusion_BG_Control").GetComponentInChildren<Script_SpriteStudio_Root>();
		if( bg!=null )
		{
			// Material index 2*4 = 8 on the background part receives the shared fusionTex.
			bg.TableMaterial[(2*4)].mainTexture		= fusionTex;
		}
		bg	= effect_root.transform.Find("fusion_Effect_Control").GetComponentInChildren<Script_SpriteStudio_Root>();
		if( bg!=null )
		{
			// On the effect part, material index 4*4 = 16 receives the same texture.
			bg.TableMaterial[(4*4)].mainTexture		= fusionTex;
		}
		// ベース
		GameObject	base_obj	= effect_root.transform.Find("fusion_EXchara_Control").gameObject;
		Script_SpriteStudio_Root	base_parts	= base_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
		// Material 0 shows the pre-fusion character and material 4 shows the result, matching list
		// indices 0 and 1.
		base_parts.TableMaterial[0].mainTexture	= effectTextureList[0];
		base_parts.TableMaterial[4].mainTexture	= effectTextureList[1];
		// それ以外の素材
		int	tex_count	= 2;
		for( int i=0; i<10; i++ )
		{
			// Names are built with two digits, so i = 0 finds "fusion_sozai01_Control" and i = 9
			// finds "fusion_sozai10_Control".
			GameObject	mat_obj	= effect_root.transform.Find(string.Format("fusion_sozai{0:D2}_Control", i+1)).gameObject;
			// Same null test as the load loop, so tex_count advances in step with the packed list.
			if( MaterialBox[i]!=null )
			{
				mat_obj.SetActive(true);
				
				var	mat_tex	= effectTextureList[tex_count];
				++tex_count;
				if( mat_tex!=null )
				{
					Script_SpriteStudio_Root	parts	= mat_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
					// Slot i uses material (i+6)*4: slot 0 uses 24 and slot 9 uses 60.
					parts.TableMaterial[(i+6)*4].mainTexture = mat_tex;
				}
			}
			else
			{
				mat_obj.SetActive(false);
			}
		}
		
		// Set only after every texture is assigned, right before the container becomes active
		// again.
		isWaitingFusionEffect								= true;
		MainMenuScript.mainMenuScript.windowManager.ExFusionEffect.SetActive(true);		// 画面の更新再開
		
		SoundDrv.PlaySe("se1031");

	}
	
	/// <summary>
	/// エフェクトを読みこむ処理（錬金）.
	/// </summary>
	System.Collections.IEnumerator loadTexture_Alchemy()
	{
		effectTextureList.Clear();
		// These stay 0 if the target kind matches none of the cases below.
		int base_kind	= 0;
		int base_id		= 0;
		if( isNormalAlchemy )
		{
			switch( (MasterData.SlotItemKind)AlchemyTarget.Kind )
			{
			// Kind codes passed to GetItemTexture: Weapon maps to 2, Ability to 4 and
			// MaterialObject to 9.
			case MasterData.SlotItemKind.Weapon			: base_kind = 2;	base_id	= AlchemyTarget.Iid; break;
			case MasterData.SlotItemKind.Ability		: base_kind = 4;	base_id	= AlchemyTarget.Iid; break;
			case MasterData.SlotItemKind.MaterialObject	: base_kind	= 9;	base_id = AlchemyTarget.Iid; break;
			}
		}
		else
		{
			// When isNormalAlchemy is false, the base comes from AlchemyTargetStock with kind code
			// 21.
			base_kind	= 21;
			base_id		= AlchemyTargetStock.Iid;
		}
		
		{
			UnityEngine.Texture2D	reading;
			do
			{
				reading = AssetLoader.GetItemTexture(base_kind, base_id);
				yield return reading;
			} while (reading == null);
			// The base item is list index 0; in this mode there is no result texture.
			effectTextureList.Add(reading);
			
			// Materials reuse base_kind and base_id. If a slot's kind matches no case, the
			// previous values remain and the previous texture is requested again.
			for(int i=0; i<10; ++i)
			{
				if( MaterialBox[i]!=null )
				{
					// Only ItemData is read here; unlike the EX paths, there is no IsCharacter
					// check.
					switch( (MasterData.SlotItemKind)MaterialBox[i].ItemData.Kind )
					{
					case MasterData.SlotItemKind.Weapon			: base_kind = 2;	base_id = MaterialBox[i].ItemData.Iid; break;
					case MasterData.SlotItemKind.Ability		: base_kind = 4;	base_id = MaterialBox[i].ItemData.Iid; break;
					case MasterData.SlotItemKind.MaterialObject	: base_kind = 9;	base_id = MaterialBox[i].ItemData.Iid; break;
					}
					do
					{
						reading = AssetLoader.GetItemTexture( base_kind, base_id );		// 装備
						yield return reading;
					} while( reading==null );
					effectTextureList.Add(reading);
				}
			}
		}

		/// + 演出用プレハブをロードして更に合わせて画像変更 + ///
		MainMenuScript.mainMenuScript.windowManager.AlchemyEffect.transform.localPosition	= Vector3 .zero;				// 一旦原点に中央化
		MainMenuScript.mainMenuScript.windowManager.AlchemyEffect.SetActive(false);										// 画面の更新一時停止
		GameObject	effect_root;
		// Same find-or-instantiate pattern as the EX fusion effect, with its own prefab and the
		// child name "enshutu_renkin".
		if( MainMenuScript.mainMenuScript.windowManager.AlchemyEffect.transform.childCount==0 )
		{
			effect_root	= Object.Instantiate(MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().alchemyEffectPrefab) as GameObject;	// インスタンス化
			effect_root.layer	= MainMenuScript.mainMenuScript.windowManager.AlchemyEffect.layer;
			effect_root.transform.parent		= MainMenuScript.mainMenuScript.windowManager.AlchemyEffect.transform;		// 親を設定
			Vector3	vector	= new Vector3( 0.0f, 0.0f, -1000.0f );
			effect_root.transform.localPosition	= vector;					// localPositionを変更
			effect_root.transform.localScale	= Vector3.one;				// localScaleを変更
			effect_root.name		= "enshutu_renkin";
		}
		else
		{
			effect_root	= MainMenuScript.mainMenuScript.windowManager.AlchemyEffect.transform.Find("enshutu_renkin").gameObject;
		}
		// 各パーツスクリプトアニメーション開始！
		Script_SpriteStudio_Root[]	root_list	= effect_root.GetComponentsInChildren<Script_SpriteStudio_Root>();
		foreach( var root in root_list )
		{
			root.AnimationPlay();
		}
		// ベース
		GameObject	base_mat_obj	= effect_root.transform.Find("renkin_baseitem_Control").gameObject;
		// The base texture is read at index 0 and materials follow from index 1.
		int	tex_count	= 0;
		UnityEngine.Texture2D	base_tex	= effectTextureList[tex_count];
		++tex_count;
		Script_SpriteStudio_Root	base_parts	= base_mat_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
		base_parts.TableMaterial[0].mainTexture	= base_tex;
		// それ以外の素材
		for( int i=0; i<10; i++ )
		{
			// Names run from "renkin_sozai01_Control" to "renkin_sozai10_Control".
			GameObject	mat_obj	= effect_root.transform.Find(string.Format("renkin_sozai{0:D2}_Control", i+1)).gameObject;
			if( MaterialBox[i]!=null )
			{
				mat_obj.SetActive(true);
				var	mat_tex	= effectTextureList[tex_count];
				++tex_count;
				Script_SpriteStudio_Root	parts	= mat_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
				// Slot i uses material (i+1)*4: slot 0 uses 4 and slot 9 uses 40.
				parts.TableMaterial[(i+1)*4].mainTexture = mat_tex;
			}
			else
			{
				mat_obj.SetActive(false);
			}
		}
		
		// The same flag is set by the EX alchemy coroutine.
		isWaitingAlchemyEffect = true;
		MainMenuScript.mainMenuScript.windowManager.AlchemyEffect.SetActive(true);		// 画面の更新再開
		
		
		SoundDrv.PlaySe("se1029");
	}

	/// <summary>
	/// エフェクトを読みこむ処理（EX錬金）.
	/// </summary>
	System.Collections.IEnumerator loadTexture_ExAlchemy()
	{
		// Uses the same SelectRecipeIndex as EX fusion, but indexes AlchemyRecipeList.
		var	recipe_data	= AlchemyRecipeList[SelectRecipeIndex];
		effectTextureList.Clear();
		int	base_kind	= 0;
		int base_id		= 0;
		// The base is the item before alchemy: OldAlchemyTarget, or OldAlchemyTargetStock with
		// code 21.
		if(isNormalAlchemy)
		{
			switch( (MasterData.SlotItemKind)OldAlchemyTarget.Kind )
			{
			case MasterData.SlotItemKind.Weapon			: base_kind = 2;	base_id	= OldAlchemyTarget.Iid; break;
			case MasterData.SlotItemKind.Ability		: base_kind = 4;	base_id	= OldAlchemyTarget.Iid; break;
			case MasterData.SlotItemKind.MaterialObject	: base_kind	= 9;	base_id = OldAlchemyTarget.Iid; break;
			}
		}
		else
		{
			base_kind	= 21;
			base_id		= OldAlchemyTargetStock.Iid;
		}

		{
			UnityEngine.Texture2D	reading;
			do
			{
				reading = AssetLoader.GetItemTexture( base_kind, base_id );
				yield return reading;
			} while (reading == null);
			// List index 0 is the pre-alchemy base.
			effectTextureList.Add(reading);
		}
		
		{
			bool	is_character	= false;
			// The recipe's result kind picks the loader. An unmatched kind leaves base_kind and
			// base_id from the base item, so the base texture is loaded a second time as the
			// result.
			switch( (MasterData.RecipeItemKind)recipe_data.ResKind )
			{
			case MasterData.RecipeItemKind.Weapon			:	base_kind = 2;	base_id = recipe_data.ResID;	break;
			case MasterData.RecipeItemKind.Ability			:	base_kind = 4;	base_id = recipe_data.ResID;	break;
			case MasterData.RecipeItemKind.MaterialObject	:	base_kind = 9;	base_id = recipe_data.ResID;	break;
			case MasterData.RecipeItemKind.Stock			:	base_kind = 21;	base_id = recipe_data.ResID;	break;
			case MasterData.RecipeItemKind.Character		:	is_character	= true;
																// For a character result, base_id holds the
																// character's Gid, and the flag routes it to
																// GetCharaTexture instead of the item loader.
																var	character = MasterData.UnitCharacterData[recipe_data.ResID];base_id = character.Gid;	break;
			}
			
			UnityEngine.Texture2D	reading;
			if( is_character )
			{
				do
				{
					reading = AssetLoader.GetCharaTexture(base_id);
					yield return reading;
				} while( reading==null );
			}
			else
			{
				do
				{
					reading = AssetLoader.GetItemTexture(base_kind, base_id );
					yield return reading;
				} while( reading==null );
			}
			// List index 1 is the recipe result.
			effectTextureList.Add(reading);
			
			for(int i=0; i<10; ++i)
			{
				if( MaterialBox[i]!=null )
				{
					// Materials here may be characters or items, so each slot picks its loader
					// before adding one texture.
					if( MaterialBox[i].IsCharacter )
					{
						do
						{
							reading = AssetLoader.GetCharaTexture(MaterialBox[i].CharacterData.getGid());
							yield return reading;
						} while( reading==null );
					}
					else
					if( MaterialBox[i].IsItem )
					{
						switch( (MasterData.SlotItemKind)MaterialBox[i].ItemData.Kind )
						{
						case MasterData.SlotItemKind.Weapon			: base_kind = 2;	base_id = MaterialBox[i].ItemData.Iid; break;
						case MasterData.SlotItemKind.Ability		: base_kind = 4;	base_id = MaterialBox[i].ItemData.Iid; break;
						case MasterData.SlotItemKind.MaterialObject	: base_kind = 9;	base_id = MaterialBox[i].ItemData.Iid; break;
						}
						do
						{
							reading = AssetLoader.GetItemTexture(base_kind, base_id);
							yield return reading;
						} while( reading==null );
					}
					// As in EX fusion, a slot that is neither kind re-adds the texture already in
					// reading.
					effectTextureList.Add(reading);
				}
			}
		}
		
		/// + 演出用プレハブをロードして更に合わせて画像変更 + ///
		MainMenuScript.mainMenuScript.windowManager.SpAlchemyEffect.transform.localPosition	= Vector3 .zero;				// 一旦原点に中央化
		MainMenuScript.mainMenuScript.windowManager.SpAlchemyEffect.SetActive(false);										// 画面の更新一時停止
		GameObject	effect_root;
		// The container's first child is reused after the first run and is found by the name
		// "enshutu_SPrenkin".
		if( MainMenuScript.mainMenuScript.windowManager.SpAlchemyEffect.transform.childCount==0 )
		{
			effect_root	= Object.Instantiate(MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().exAlchemyEffectPrefab) as GameObject;	// インスタンス化
			effect_root.layer	= MainMenuScript.mainMenuScript.windowManager.SpAlchemyEffect.layer;
			effect_root.transform.parent		= MainMenuScript.mainMenuScript.windowManager.SpAlchemyEffect.transform;		// 親を設定
			Vector3	vector	= new Vector3( 0.0f, 0.0f, -1000.0f );
			effect_root.transform.localPosition	= vector;					// localPositionを変更
			effect_root.transform.localScale	= Vector3.one;				// localScaleを変更
			effect_root.name		= "enshutu_SPrenkin";
		}
		else
		{
			effect_root	= MainMenuScript.mainMenuScript.windowManager.SpAlchemyEffect.transform.Find("enshutu_SPrenkin").gameObject;
		}
		// 各パーツスクリプトアニメーション開始！
		Script_SpriteStudio_Root[]	root_list	= effect_root.GetComponentsInChildren<Script_SpriteStudio_Root>();
		foreach( var root in root_list )
		{
			root.AnimationPlay();
		}
		// ベース
		GameObject	base_obj	= effect_root.transform.Find("renkin_SPitem_Control").gameObject;
		int	tex_count	= 0;
		Script_SpriteStudio_Root	base_parts	= base_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
		// The base goes to material 0 and the result to material 11*4 = 44.
		base_parts.TableMaterial[0].mainTexture	= effectTextureList[0];
		base_parts.TableMaterial[11*4].mainTexture	= effectTextureList[1];
		// Materials start at list index 2, after the base and the result.
		tex_count	= 2;	// 上で2枚使っちゃっている！
		// それ以外の素材
		for( int i=0; i<10; i++ )
		{
			GameObject	mat_obj	= effect_root.transform.Find(string.Format("renkin_sozai{0:D2}_Control", i+1)).gameObject;
			if( MaterialBox[i]!=null )
			{
				mat_obj.SetActive(true);
				
				var	mat_tex	= effectTextureList[tex_count];
				++tex_count;
				Script_SpriteStudio_Root	parts	= mat_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
				// Same (i+1)*4 material layout as plain alchemy: 4 through 40.
				parts.TableMaterial[(i+1)*4].mainTexture = mat_tex;
			}
			else
			{
				mat_obj.SetActive(false);
			}
		}
		
		isWaitingAlchemyEffect								= true;
		MainMenuScript.mainMenuScript.windowManager.SpAlchemyEffect.SetActive(true);		// 画面の更新再開
		
		SoundDrv.PlaySe("se1029");
	}
	
	/// <summary>
	/// エフェクトを読みこむ処理（スキルフュージョン）.
	/// </summary>
	System.Collections.IEnumerator loadTexture_SkillFusion()
	{
		{
			// Waits until AssetLoader reports its loading has finished before requesting any
			// texture.
			while( !AssetLoader.IsLoadEnd() ) { yield return null; }
			effectTextureList.Clear();
			UnityEngine.Texture2D	reading;
			do
			{
				// Index 0 is the character from SkillFusionMat. Index 1 is the item from
				// SkillFusionMatMaterial, fetched with kind code 9.
				reading = AssetLoader.GetCharaTexture(SkillFusionMat.getGid());
				yield return reading;
			} while( reading==null );
			effectTextureList.Add(reading);
			
			do
			{
				reading = AssetLoader.GetItemTexture(9, SkillFusionMatMaterial.Iid);
				yield return reading;
			} while( reading==null );
			effectTextureList.Add(reading);
			// The effect root is expected to exist already under SkillFusionEffect; it is neither
			// instantiated nor deactivated here.
			GameObject effect_root	= MainMenuScript.mainMenuScript.windowManager.SkillFusionEffect.transform.Find( "Ensyutu_Skillfusion" ).gameObject;
			Script_SpriteStudio_Root[]	root_list	= effect_root.GetComponentsInChildren<Script_SpriteStudio_Root>();
			foreach( var root in root_list )
			{
				root.AnimationPlay();
			}
			GameObject	illust_obj	= effect_root.transform.Find("Skillfusion_Illust_Control").gameObject;
			// The illustration comes straight from the FusionTarget character's illustration atlas
			// and is not stored in effectTextureList.
			Texture2D	illust_tex	= (Texture2D)AssetLoader.GetCharaIllustAtlas(FusionTarget.getGid()).texture;
			Script_SpriteStudio_Root	base_parts	= illust_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
			base_parts.TableMaterial[0].mainTexture	= illust_tex;
			int	tex_count	= 0;
			GameObject	mat2_obj	= effect_root.transform.Find("Skillfusion_JobChara_Control").gameObject;
			var	mat2_tex	= effectTextureList[tex_count];
			++tex_count;
			Script_SpriteStudio_Root	job_parts	= mat2_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
			// Material 8 gets list index 0, and the item part below gets index 1 at material 1*4 =
			// 4.
			job_parts.TableMaterial[8].mainTexture	= mat2_tex;
			
			GameObject	mat3_obj	= effect_root.transform.Find("Skillfusion_Item_Control").gameObject;
			var	mat3_tex	= effectTextureList[tex_count];
			Script_SpriteStudio_Root	item_parts	= mat3_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
			item_parts.TableMaterial[1*4].mainTexture	= mat3_tex;
		}
		isWaitingSkillFusionEffect								= true;
		MainMenuScript.mainMenuScript.windowManager.SkillFusionEffect.SetActive(true);		// 画面の更新再開
		
		SoundDrv.PlaySe("se1041");
	}

	/// <summary>
	/// エフェクトを読みこむ処理（オーバーフュージョン）.
	/// </summary>
	System.Collections.IEnumerator loadTexture_OverFusion()
	{
		// Like skill fusion, this waits for the loader to finish before clearing and refilling the
		// list.
		while( !AssetLoader.IsLoadEnd() ) { yield return null; }
		effectTextureList.Clear();
		{
			UnityEngine.Texture2D	reading;
			do
			{
				reading = AssetLoader.GetCharaTexture(OverFusionMat.getGid());
				yield return reading;
			} while( reading==null );
			effectTextureList.Add(reading);
			// At most three material items are used, and any entries past the third are ignored.
			// For example, a Count of 2 gives a list of 3 textures.
			for( int i=0; i<3; ++i )
			{
				if( i<OverFusionMatMaterial.Count )
				{
					do
					{
						reading = AssetLoader.GetItemTexture(9, OverFusionMatMaterial[i].Iid);
						yield return reading;
					} while( reading==null );
					effectTextureList.Add(reading);
				}
			}
			// A pre-existing child of OverFusionEffect, found by name rather than instantiated.
			GameObject effect_root	= MainMenuScript.mainMenuScript.windowManager.OverFusionEffect.transform.Find( "Ensyutu_Overfusion" ).gameObject;
			Script_SpriteStudio_Root[]	root_list	= effect_root.GetComponentsInChildren<Script_SpriteStudio_Root>();
			foreach( var root in root_list )
			{
				root.AnimationPlay();
			}
			GameObject	illust_obj	= effect_root.transform.Find("Overlfusion_PremiumIllust_Control").gameObject;
			Texture2D	illust_tex	= (Texture2D)AssetLoader.GetCharaIllustAtlas(FusionTarget.getGid()).texture;
			Script_SpriteStudio_Root	base_parts	= illust_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
			// The FusionTarget illustration goes to material 1*4 = 4.
			base_parts.TableMaterial[1*4].mainTexture	= illust_tex;
			int	tex_count	= 0;
			GameObject	mat2_obj	= effect_root.transform.Find("Overlfusion_DotMemoria_Control").gameObject;
			var	mat2_tex	= effectTextureList[tex_count];
			++tex_count;
			Script_SpriteStudio_Root	dot_parts	= mat2_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
			// The OverFusionMat character, list index 0, goes to material 0.
			dot_parts.TableMaterial[0].mainTexture	= mat2_tex;
			
			// Same Count bound as the load loop, so tex_count matches. Item i uses material
			// (i+2)*4, giving 8, 12 and 16.
			for( int i=0; i<3; ++i )
			{
				// Names run from "Overlfusion_Item_1_Control" to "Overlfusion_Item_3_Control",
				// with no zero padding.
				GameObject	mat3_obj	= effect_root.transform.Find(string.Format("Overlfusion_Item_{0}_Control", (i+1))).gameObject;
				if( i<OverFusionMatMaterial.Count )
				{
					mat3_obj.SetActive(true);
					var	mat3_tex	= effectTextureList[tex_count];
					++tex_count;
					Script_SpriteStudio_Root	item_parts	= mat3_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
					item_parts.TableMaterial[(i+2)*4].mainTexture	= mat3_tex;
				}
				else
				{
					mat3_obj.SetActive(false);
				}
			}
		}
		isWaitingOverFusionEffect								= true;
		MainMenuScript.mainMenuScript.windowManager.OverFusionEffect.SetActive(true);		// 画面の更新再開
		
		SoundDrv.PlaySe("se1041");
	}

	/// <summary>
	/// エフェクトを読みこむ処理（プレミアムスキルフュージョン）.
	/// </summary>
	System.Collections.IEnumerator loadTexture_PremiumSkillFusion()
	{
		{
			while( !AssetLoader.IsLoadEnd() ) { yield return null; }
			effectTextureList.Clear();
			// With no base texture in this mode, list index equals material index i, for up to
			// five items.
			for( int i=0; i<5; ++i )
			{
				if( i<PremiumSkillFusionMaterial.Count )
				{
					UnityEngine.Texture2D	reading;
					do
					{
						reading = AssetLoader.GetItemTexture(9, PremiumSkillFusionMaterial[i].Iid);
						yield return reading;
					} while( reading==null );
					effectTextureList.Add(reading);
				}
			}
			GameObject effect_root	= MainMenuScript.mainMenuScript.windowManager.PremiumSkillFusionEffect.transform.Find( "Ensyutu_PremiumSkillfusion" ).gameObject;
			Script_SpriteStudio_Root[]	root_list	= effect_root.GetComponentsInChildren<Script_SpriteStudio_Root>();
			foreach( var root in root_list )
			{
				root.AnimationPlay();
			}
			GameObject	illust_obj	= effect_root.transform.Find("PreSkillfusion_Illust_Control").gameObject;
			Texture2D	illust_tex	= (Texture2D)AssetLoader.GetCharaIllustAtlas(FusionTarget.getGid()).texture;
			Script_SpriteStudio_Root	base_parts	= illust_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
			// The illustration goes to material 8 and is not part of the list.
			base_parts.TableMaterial[8].mainTexture	= illust_tex;
			int	tex_count	= 0;
			for( int i=0; i<5; ++i )
			{
				GameObject	mat3_obj	= effect_root.transform.Find(string.Format("PreSkillfusion_Item_{0}_Control", (i+1))).gameObject;
				if( i<PremiumSkillFusionMaterial.Count )
				{
					mat3_obj.SetActive(true);
					var	mat3_tex	= effectTextureList[tex_count];
					++tex_count;
					Script_SpriteStudio_Root	item_parts	= mat3_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
					// Item i uses material (i+3)*4: item 0 uses 12 and item 4 uses 28.
					item_parts.TableMaterial[(i+3)*4].mainTexture	= mat3_tex;
				}
				else
				{
					mat3_obj.SetActive(false);
				}
			}
		}
		// Of these coroutines, only this one closes the menu input mask before showing its effect.
		MainMenuScript.closeMenuInputMask();
		isWaitingPremiumSkillFusionEffect								= true;
		MainMenuScript.mainMenuScript.windowManager.PremiumSkillFusionEffect.SetActive(true);		// 画面の更新再開
		
		SoundDrv.PlaySe("se1041");
	}
	
	/// <summary>
	/// エフェクトを読みこむ処理(プラス合成).
	/// </summary>
	System.Collections.IEnumerator loadTexture_PlusFusion()
	{
		{
			while( !AssetLoader.IsLoadEnd() ) { yield return null; }
			effectTextureList.Clear();
			UnityEngine.Texture2D	reading;
			do
			{
				// The base character, FusionTarget, is list index 0.
				reading = AssetLoader.GetCharaTexture(FusionTarget.getGid());
				yield return reading;
			} while( reading==null );
			effectTextureList.Add(reading);
			
			for(int i=0; i<10; ++i)
			{
				if( MaterialBox[i]!=null )
				{
					do
					{
						// Every filled slot is read as a character here, with no IsCharacter or
						// IsItem check.
						reading = AssetLoader.GetCharaTexture(MaterialBox[i].CharacterData.getGid());
						yield return reading;
					} while( reading==null );
					effectTextureList.Add(reading);
				}
			}
		}

		/// + 演出用プレハブをロードして更に合わせて画像変更 + ///
		MainMenuScript.mainMenuScript.windowManager.PlusFusionEffect.transform.localPosition	= Vector3 .zero;				// 一旦原点に中央化
		MainMenuScript.mainMenuScript.windowManager.PlusFusionEffect.SetActive(false);										// 画面の更新一時停止
		GameObject	effect_root;
		if( MainMenuScript.mainMenuScript.windowManager.PlusFusionEffect.transform.childCount==0 )
		{
			// Uses fusionEffectPrefab, and the child is named "enshutu_fusion" for later lookup.
			effect_root	= Object.Instantiate(MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().fusionEffectPrefab) as GameObject;	// インスタンス化
			effect_root.layer	= MainMenuScript.mainMenuScript.windowManager.PlusFusionEffect.layer;
			effect_root.transform.parent		= MainMenuScript.mainMenuScript.windowManager.PlusFusionEffect.transform;		// 親を設定
			Vector3	vector	= new Vector3( 0.0f, 0.0f, -1000.0f );
			effect_root.transform.localPosition	= vector;					// localPositionを変更
			effect_root.transform.localScale	= Vector3.one;				// localScaleを変更
			effect_root.name		= "enshutu_fusion";
		}
		else
		{
			effect_root	= MainMenuScript.mainMenuScript.windowManager.PlusFusionEffect.transform.Find("enshutu_fusion").gameObject;
		}
		// 各パーツスクリプトアニメーション開始！
		Script_SpriteStudio_Root[]	root_list	= effect_root.GetComponentsInChildren<Script_SpriteStudio_Root>();
		foreach( var root in root_list )
		{
			root.AnimationPlay();
		}
		// 背景と効果
		Script_SpriteStudio_Root	bg	= effect_root.transform.Find("fusion_BG_Control").GetComponentInChildren<Script_SpriteStudio_Root>();
		if( bg!=null )
		{
			// Same 8 and 16 material slots as EX fusion, but with plusfusionTex.
			bg.TableMaterial[(2*4)].mainTexture		= plusfusionTex;
		}
		bg	= effect_root.transform.Find("fusion_Effect_Control").GetComponentInChildren<Script_SpriteStudio_Root>();
		if( bg!=null )
		{
			bg.TableMaterial[(4*4)].mainTexture		= plusfusionTex;
		}
		// ベース
		GameObject	base_mat_obj	= effect_root.transform.Find("fusion_baseChara_Control").gameObject;
		int	tex_count	= 0;
		UnityEngine.Texture2D	base_tex	= effectTextureList[tex_count];
		++tex_count;
		Script_SpriteStudio_Root	base_parts	= base_mat_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
		base_parts.TableMaterial[0].mainTexture	= base_tex;
		// それ以外の素材
		for( int i=0; i<10; i++ )
		{
			GameObject	mat_obj	= effect_root.transform.Find(string.Format("fusion_sozai{0:D2}_Control", i+1)).gameObject;
			if( MaterialBox[i]!=null )
			{
				mat_obj.SetActive(true);
				
				var	mat_tex	= effectTextureList[tex_count];
				++tex_count;
				Script_SpriteStudio_Root	parts	= mat_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
				// Materials start at list index 1 and use (i+6)*4, the same layout as EX fusion:
				// 24 through 60.
				parts.TableMaterial[(i+6)*4].mainTexture = mat_tex;
			}
			else
			{
				mat_obj.SetActive(false);
			}
		}
		
		// Set after all assignments, just before the container is reactivated.
		isWaitingPlusFusionEffect = true;
		MainMenuScript.mainMenuScript.windowManager.PlusFusionEffect.SetActive(true);		// 画面の更新再開
		
		SoundDrv.PlaySe("se1041");
	}

}
