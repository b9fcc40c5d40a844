/*
 * Holds the party's member views and the four members' touch entries.
 */
using UnityEngine;

public class ChocoboParty : MonoBehaviour
{
	public EasyMemberView[] memberItem = new EasyMemberView[5];
	public ChocoboPartyItem[] memberItemTouch = new ChocoboPartyItem[4];
}
