/*
 * Tells GameplayManager once when the player gets within 25 units of this blockade, then disables
 * itself so the call is not repeated.
 */
using UnityEngine;

public class CopChaseStartingBlockade : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		if(GameplayManager.instance.GetPlayerPositionZ() > transform.position.z - 25f){
			GameplayManager.instance.CopChaseStartingBlockadeBroken ();
			this.enabled = false;
		}
	}
}
