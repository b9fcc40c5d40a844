using UnityEngine;

/// <summary>
/// A party memoria standing in the main menu header; holds the memoria it shows.
/// </summary>
public class MainMenuCharacterScript : MonoBehaviour
{
	public u_character CharacterStatus { get; set; }
}
