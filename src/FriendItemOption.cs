using UnityEngine;

/// <summary>
/// Which button of a friend entry this is (0 = borrow, 1 = next).
/// </summary>
public class FriendItemOption : MonoBehaviour
{
	public int buttonType = 0;
}
