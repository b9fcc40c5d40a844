using UnityEngine;

/// <summary>
/// Highlight animation of a catalogue entry's job skill icon, played while the list is filtered
/// to that job skill.
/// </summary>
public class JobSkillAnimationManager : MonoBehaviour
{
	public Animation anim;
	public bool isEnabled = false;

	void OnDisable()
	{
		isEnabled = false;
	}
}
