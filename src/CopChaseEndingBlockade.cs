/*
 * Tells GameplayManager once, with its transform, when the player gets within 60 units of this
 * blockade, then disables itself so the call is not repeated.
 */
using UnityEngine;

public class CopChaseEndingBlockade : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		if(GameplayManager.instance.GetPlayerPositionZ() > transform.position.z - 60f){
			GameplayManager.instance.CopChaseEndingBlockadeBroken (transform);
			this.enabled = false;
		}
	}
}
