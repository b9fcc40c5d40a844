using UnityEngine;

/// <summary>
/// The endless floor-clear effect that QuestMain shows when a floor is won.
/// </summary>
public class Quest_FloorClear : MonoBehaviour
{
	public Animation inAnime;

	// Plays the effect's in-animation from its start.
	public void SetInAnime()
	{
		inAnime.Play();
	}
}
