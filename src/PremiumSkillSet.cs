using UnityEngine;

/// <summary>
/// One premium skill page of the memoria status window: memento icon, name, charge speed and
/// text (memento -1: none); a cosmos page hides the speed and memento rows.
/// </summary>
public class PremiumSkillSet : MonoBehaviour
{
	public UISprite mementoIcon;
	public UILabel nameLabel;
	public UILabel speedLabel;
	public UILabel textLabel;

	public void Initialize(int memento, string skill_name, string charge_speed, string text, bool is_cosmos)
	{
		nameLabel.text = skill_name;
		textLabel.text = text;
		speedLabel.text = charge_speed;
		speedLabel.gameObject.SetActive(!is_cosmos);
		mementoIcon.gameObject.SetActive(!is_cosmos && memento != -1);
		mementoIcon.spriteName = string.Format("Menu_MeIcon_{0}", memento);
	}
}
