using System.Collections.Generic;

/// <summary>
/// Parameter transfer between two memoria. The post names both memoria, the trade prism and the
/// optional skill moves. On success both memoria are the reply's "base" and "mat" (the previews
/// are marked copies for the screens), the job skill levels take the previewed levels, the prism
/// is used up and the gil is paid (the reply's "gil" total when given).
/// </summary>
public class Character_transparam : MenuApiAction
{
	private string baseId;
	private string matId;
	private u_item material;
	private Menu_TransParam.TransParamLv levels;

	public void startTrans(u_character base_memoria, u_character mat_memoria, u_character base_after, u_character mat_after, u_item mat_item, bool js_change, bool ps_change, Menu_TransParam.TransParamLv trans_lv)
	{
		baseId = base_memoria.Id;
		matId = mat_memoria.Id;
		material = mat_item;
		levels = trans_lv;

		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("base_id", base_memoria.Id);
		post.Add("mat_id", mat_memoria.Id);
		post.Add("item_id", mat_item.Id);
		post.Add("job_skill", js_change ? 1 : 0);
		post.Add("premium_skill", ps_change ? 1 : 0);
		send(DefineURL.ServerURL + "character/trans_param", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		readCharacter(ret_data, "base");
		readCharacter(ret_data, "mat");
		if (levels != null)
		{
			MenuCommon.UserUnit.JobSkillLv[baseId] = new Dictionary<int, int>(levels.baseTransSkillLv);
			MenuCommon.UserUnit.JobSkillLv[matId] = new Dictionary<int, int>(levels.matTransSkillLv);
		}
		MenuCommon.UserItem.PossData.Remove(material.Id);
		MenuCommon.UserPoint.Gil = readInt(ret_data, "gil", MenuCommon.UserPoint.Gil - MasterData.FusionDefineData.TransParamGil);
		cleanup();
		Menu_TransParam.finishTransParam();
	}
}
