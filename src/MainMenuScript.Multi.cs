using UnityEngine;

/// <summary>
/// The co-op party detail window the main menu holds (set in the editor).
/// </summary>
public partial class MainMenuScript : MonoBehaviour {

	public MultiPlayMenu.Menu_MultiPartyDetailWindow multiplayPartyDetailWindow;
}
