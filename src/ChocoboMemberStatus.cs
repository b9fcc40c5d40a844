/*
 * Rebuilds the party list: it destroys the old rows, then creates a ChocoboMember row for each
 * non-null member in slots 0 to 4, stacked downward by memberSetInterval.
 */
using System;
using UnityEngine;

public class ChocoboMemberStatus : MonoBehaviour {
	public ChocoboMember memberTemplate;
	public GameObject ListParent;
	public Vector3 memberInitPosition = new Vector3(0, 190, 0);
	public float memberSetInterval = -125f;

	public void Initialize(u_character[] party) {
		int lastChild = (this.ListParent.transform.childCount);
		for (int i = lastChild - 1; i >= 0; i--) {
			UnityEngine.Object.Destroy(this.ListParent.transform.GetChild(i).gameObject);
		}
		
		// party must have at least five entries. Slot i is placed at y = 190 + (-125 × i), so i =
		// 2 gives -60. An empty slot leaves a gap rather than moving later members up.
		for(int i = 0; i < 5; i++){
			if(party[i] != null){
				GameObject ef = UnityEngine.Object.Instantiate(this.memberTemplate.gameObject) as GameObject;
				ef.transform.parent = this.ListParent.transform;
				ef.transform.localScale = Vector3.one;
				ef.transform.localPosition = new Vector3(this.memberInitPosition.x, this.memberInitPosition.y + this.memberSetInterval * i, this.memberInitPosition.z);
				ef.GetComponent<ChocoboMember>().Initialize(party[i]);
				ef.gameObject.SetActive(true);
			}
		}

		this.gameObject.SetActive(true);
	}
}
