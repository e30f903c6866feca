/*
 * Relays a car's front trigger. Type 1 tells its own parent Vehicle about layer 9 or 10 objects
 * entering or staying in front. Type 2, on entry only, tells an entering layer 9 Vehicle that this
 * trigger's parent is in front of it, passing true.
 */
using UnityEngine;

public class CheckForObjectsInFront : MonoBehaviour {

	[SerializeField]
	private int carType = 1;

	void OnTriggerEnter(Collider other){
		if (carType == 1) {
			if (other.gameObject.layer == 9 || other.gameObject.layer == 10) {
				transform.parent.GetComponent<Vehicle> ().ObjectInFront (other.transform, false);
			}
		} else if (carType == 2) {
			if (other.gameObject.layer == 9) {
				other.GetComponent<Vehicle> ().ObjectInFront (transform.parent, true);
			}
		}
	}

	void OnTriggerStay(Collider other){
		if (carType == 1) {
			if (other.gameObject.layer == 9 || other.gameObject.layer == 10) {
				transform.parent.GetComponent<Vehicle> ().ObjectInFront (other.transform, false);
			}
		}
	}
}
