using UnityEngine;

/// <summary>
/// Premium skill page part with two texts (paired memento skills).
/// </summary>
public class MementoPairSet : MonoBehaviour
{
	public UILabel text1;
	public UILabel text2;
}
