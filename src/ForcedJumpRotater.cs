/*
 * Carries a vehicle through a scripted jump: this object moves forward at its own speed and
 * pitches in steps, then calls the vehicle's ForceJump. SetVehicleAttributes must run first,
 * because Update destroys the object while no rigidbody is set. Each frame the vehicle's rigidbody
 * velocity is zeroed and the player position is refreshed.
 */
using UnityEngine;

public class ForcedJumpRotater : MonoBehaviour {

	private float vehicleCurrentSpeed;
	private Rigidbody vehicleRigidbody;

	[SerializeField]
	private float stoppingRotationSpeed = 10f;

	private float timeRotation;

	private Quaternion endingRotation;

	private float wantedSpeed;

	private int rotaterState;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// This check also catches the vehicle being destroyed partway through, since a destroyed
		// Unity object compares equal to null.
		if (vehicleRigidbody == null) {
			Destroy (this.gameObject);
			return;
		}

		transform.Translate (0, 0, vehicleCurrentSpeed * Time.deltaTime);

		timeRotation += Time.deltaTime;

		// State 0 eases toward a 1 degree tilt for 0.2 s, then targets 45 degrees more. State 10
		// triggers ForceJump after 0.05 s, state 20 waits 0.1 s, and state 30 only slows to a
		// stop. timeRotation restarts at each change.
		if (rotaterState == 0) {

			vehicleCurrentSpeed = Mathf.Lerp (vehicleCurrentSpeed, wantedSpeed, Time.deltaTime * 5);
			transform.rotation = Quaternion.Lerp (transform.rotation, endingRotation, Time.deltaTime * stoppingRotationSpeed);
			if (timeRotation > 0.2f) {
				timeRotation = 0f;
				// The target is built by rotating, reading and restoring, so only endingRotation
				// changes here.
				Quaternion currentRotateation = transform.rotation;
				transform.Rotate (45, 0, 0);
				endingRotation = transform.rotation;
				transform.rotation = currentRotateation;
				rotaterState = 10;
			}
		} else if (rotaterState == 10) {

			vehicleCurrentSpeed = Mathf.Lerp (vehicleCurrentSpeed, wantedSpeed, Time.deltaTime * 25);
			transform.rotation = Quaternion.Lerp (transform.rotation, endingRotation, Time.deltaTime * stoppingRotationSpeed);
			if (timeRotation > 0.05f) {
				vehicleRigidbody.gameObject.GetComponent<Vehicle> ().ForceJump ();
				timeRotation = 0f;
				rotaterState = 20;
			}
		} else if (rotaterState == 20) {
			vehicleCurrentSpeed = Mathf.Lerp (vehicleCurrentSpeed, wantedSpeed, Time.deltaTime * 5);
			transform.rotation = Quaternion.Lerp (transform.rotation, endingRotation, Time.deltaTime * stoppingRotationSpeed);
			if (timeRotation > 0.1f) {
				timeRotation = 0f;
				rotaterState = 30;
			}
		} else if (rotaterState == 30) {
			vehicleCurrentSpeed = Mathf.Lerp (vehicleCurrentSpeed, 0f, Time.deltaTime * 5);
		}

		vehicleRigidbody.velocity = Vector3.zero;

		GameplayManager.instance.SetPlayerPosition ();
	}

	public void SetVehicleAttributes(float currentSpeed, Rigidbody rigidbody){
		vehicleCurrentSpeed = currentSpeed;
		vehicleRigidbody = rigidbody;

		Quaternion currentRotateation = transform.rotation;
		transform.Rotate (1, 0, 0);
		endingRotation = transform.rotation;
		transform.rotation = currentRotateation;

		// Speed eases toward two thirds of the entry speed; for example, 60 becomes 40.
		wantedSpeed = vehicleCurrentSpeed / 1.5f;

		rotaterState = 0;
	}
}
