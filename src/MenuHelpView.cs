using UnityEngine;

/// <summary>
/// Help page window of the fusion screens; one child page per help type.
/// </summary>
public class MenuHelpView : MonoBehaviour
{
	public enum HelpType
	{
		ExFusion,
		OverFusion,
		PlusUp,
		PremiumSkill,
		SkillFusion,
	}

	HelpType mType;

	public void dispHelp(HelpType type)
	{
		mType = type;
		gameObject.SetActive(true);
		foreach (HelpType t in System.Enum.GetValues(typeof(HelpType)))
		{
			transform.Find(t.ToString()).gameObject.SetActive(t == type);
		}
		MainMenuScript.dispMenuInputMask();
	}

	public void pushOk()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
		MainMenuScript.closeMenuInputMask();
	}
}
