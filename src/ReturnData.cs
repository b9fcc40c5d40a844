using UnityEngine;

/// <summary>
/// One entry of the menu's back stack: the body scene to go back to and the message
/// (receiver, method, argument) sent when it is shown again.
/// </summary>
public class ReturnData
{
	public ReturnData(string scene, GameObject receiver, string method_name, object argument)
	{
		returnScene = scene;
		returnGameObject = receiver;
		returnMethodName = method_name;
		returnArgumentObject = argument;
	}

	public string returnScene;
	public GameObject returnGameObject;
	public string returnMethodName;
	public object returnArgumentObject;
}
