using UnityEngine;

// The endless mission screens change the body screen with the receiver and method only.
public partial class MainMenuScript
{
	public static void changeBodyMenu( string scene_name, GameObject event_receiver, string event_method )
	{
		changeBodyMenu( scene_name, event_receiver, event_method, null, false, true );
	}
}
