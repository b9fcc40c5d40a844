using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the look of each battle character from Resources: body material by job, weapon
/// material, weapon effect and attack animations by weapon, and the job-skill materials.
/// Data is kept per id: 0..4 are the GameResData.player slots (4 = guest), and
/// GameResData.PLAYER_MAX + i holds support memoria i (GameResData.support[i]).
/// A missing body or weapon material is replaced by a blank one; missing animations and effects
/// stay null (callers fall back to the common ones).
/// </summary>
public static class CharacterLoader
{
	public class CharaData
	{
		public int jobId = -1;
		public int weaponKind = -1;
		public int weaponId = -1;
		public bool isLoading;

		public Material baseMaterial;
		public Material weaponMaterial;
		public GameObject weaponEffect;
		public GameObject attackAnim;
		public GameObject attackAnimW;

		public Material skill_011_Iai;
		public Material skill_015_Charge;
		public Material skill_022_Dance;
		public Material skill_026_Arithmetic;
		public Material skill_033_Mystery;
		public Material skill_042_Homeru;
		public Material skill_046_CatchOut;
		public Material skill_048_Meikyo;
		public Material skill_055_WaveShock;
	}

	const string ShaderName = "Custom/SpriteStudio5/Mix";

	static readonly Dictionary<int, CharaData> mData = new Dictionary<int, CharaData>();

	/// <summary>
	/// Data of id, or null when nothing was requested for it.
	/// </summary>
	public static CharaData GetData(int id)
	{
		CharaData data;
		mData.TryGetValue(id, out data);
		return data;
	}

	/// <summary>
	/// True while any party slot (0..4) is loading.
	/// </summary>
	public static bool IsLoading()
	{
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			if (IsLoading(i))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True while id is loading.
	/// </summary>
	public static bool IsLoading(int id)
	{
		CharaData data = GetData(id);
		return data != null && data.isLoading;
	}

	/// <summary>
	/// True while anything is loading, support memoria included.
	/// </summary>
	public static bool IsLoading2()
	{
		foreach (CharaData data in mData.Values)
		{
			if (data.isLoading)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Loads everything of player slot id from its GameResData.player job and main weapon. A slot
	/// with no job (jobId below 0) is cleared.
	/// </summary>
	public static void LoadRequestAll(int id)
	{
		if (id < 0 || id >= GameResData.PLAYER_MAX)
		{
			return;
		}
		GameResData.CharaStatus status = GameResData.player[id];
		CharaData data = new CharaData();
		mData[id] = data;
		if (status.jobId < 0)
		{
			return;
		}
		data.isLoading = true;
		LoadBody(data, status.jobId);
		LoadWeapon(data, status.equipMainWeapon.kind, status.equipMainWeapon.id);
		data.isLoading = false;
		Utility.Log("CharacterLoader: " + id + " job " + data.jobId + " weapon " + data.weaponKind + "/" + data.weaponId);
	}

	/// <summary>
	/// Reloads only the weapon parts of player slot id after its main weapon changed.
	/// </summary>
	public static void LoadRequestWeapon(int id)
	{
		CharaData data = GetData(id);
		if (data == null || id < 0 || id >= GameResData.PLAYER_MAX)
		{
			LoadRequestAll(id);
			return;
		}
		GameResData.CharaStatus status = GameResData.player[id];
		data.isLoading = true;
		LoadWeapon(data, status.equipMainWeapon.kind, status.equipMainWeapon.id);
		data.isLoading = false;
	}

	/// <summary>
	/// Loads all five player slots.
	/// </summary>
	public static void AllLoad()
	{
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			LoadRequestAll(i);
		}
	}

	/// <summary>
	/// Loads the body of each enabled support memoria (GameResData.support[i].cid is its
	/// character master id) under id GameResData.PLAYER_MAX + i.
	/// </summary>
	public static void LoadSupportMemoria()
	{
		for (int i = 0; i < GameResData.SUPPORT_MAX; i++)
		{
			int key = GameResData.PLAYER_MAX + i;
			GameResData.SupportData support = GameResData.support[i];
			if (!support.enable || support.cid == -1)
			{
				mData.Remove(key);
				continue;
			}
			int jobId = support.cid;
			if (MasterData.UnitCharacterData != null && MasterData.UnitCharacterData.ContainsKey(support.cid))
			{
				jobId = MasterData.UnitCharacterData[support.cid].Gid;
			}
			CharaData data = new CharaData();
			mData[key] = data;
			data.isLoading = true;
			LoadBody(data, jobId);
			data.isLoading = false;
		}
	}

	static void LoadBody(CharaData data, int jobId)
	{
		string job = jobId.ToString("000");
		data.jobId = jobId;
		data.baseMaterial = LoadMaterial("Character/Material/Job_" + job, AssetLoader.GetCharaTexture(jobId));
		data.skill_011_Iai = LoadSkill("011_Iai", job);
		data.skill_015_Charge = LoadSkill("015_Charge", job);
		data.skill_022_Dance = LoadSkill("022_Dance", job);
		data.skill_026_Arithmetic = LoadSkill("026_Arithmetic", job);
		data.skill_033_Mystery = LoadSkill("033_Mystery", job);
		data.skill_042_Homeru = LoadSkill("042_Homeru", job);
		data.skill_046_CatchOut = LoadSkill("046_CatchOut", job);
		data.skill_048_Meikyo = LoadSkill("048_Meikyo", job);
		data.skill_055_WaveShock = LoadSkill("055_WaveShock", job);
	}

	static Material LoadSkill(string skill, string job)
	{
		return Resources.Load("Character/SkillMaterial/Skill_" + skill + "_" + job) as Material;
	}

	static void LoadWeapon(CharaData data, int kind, int weaponId)
	{
		// The item id packs kind and number (kind * 1000 + number); the number part names the art.
		int no = weaponId % 1000;
		string name = kind.ToString("00") + "_" + no.ToString("000");
		data.weaponKind = kind;
		data.weaponId = weaponId;
		data.weaponMaterial = LoadMaterial("Character/WeaponMaterial/Job_Weapon_" + name, null);
		data.weaponEffect = Resources.Load("Character/WeaponEffect/WeaponEffect_" + name) as GameObject;
		data.attackAnim = Resources.Load("Character/BasicAttackAnimation/Job_Attack_" + name + "_Control") as GameObject;
		data.attackAnimW = Resources.Load("Character/BasicAttackAnimation/Job_AttackW_" + name + "_Control") as GameObject;
	}

	static Material LoadMaterial(string path, Texture2D texture)
	{
		Material mat = Resources.Load(path) as Material;
		if (mat == null)
		{
			mat = new Material(Shader.Find(ShaderName));
			mat.name = path.Substring(path.LastIndexOf('/') + 1);
			if (texture != null)
			{
				mat.mainTexture = texture;
			}
		}
		return mat;
	}
}
