/*
 * Keeps a chasing cop behind the player at a gap set by a cop-bar value. Start places it in lane
 * 2, registers that lane with the cop chase for other cops to avoid, and reads the EndPoint
 * child's z as an extra offset. SetDistance, called from outside, picks a reference z and lerps
 * the gap between backDistanceOffset (bar 0) and endDistanceOffset (bar 1). It smooths both the
 * gap and an x that follows the player within -4 to 4. Busted and CopsEvaded only change the
 * state.
 */
using UnityEngine;

public class FollowingCop : MonoBehaviour {

	private FollowingCopState copState;

	[SerializeField]
	private float backDistanceOffset = 12f;
	private float currentDistanceOffset = 12f;

	[SerializeField]
	private float endDistanceOffset;

	private float wantedDistanceOffset = 12f;
	private float totalDistance;

	private float zOffset = 6f;

	/// <summary>
	/// Local z of the mounted vehicle's StartPoint, reused as the offset ahead of the player once
	/// no vehicle is mounted.
	/// </summary>
	private float lastVehicleStartPoint = 10f;

	private float currentValueToSet;

	private float wantedX;
	private float currentX;

	private float currentCopBarValue;

	// Use this for initialization
	void Start () {
		SetInitialX ();
		copState = FollowingCopState.Following;
		zOffset = transform.Find ("EndPoint").localPosition.z;
		// The starting gap uses bar 0, which is backDistanceOffset plus zOffset.
		wantedDistanceOffset = Mathf.Lerp (backDistanceOffset, endDistanceOffset, 0.65f) + zOffset;
		currentDistanceOffset = Mathf.Lerp (backDistanceOffset, endDistanceOffset, 0f) + zOffset;
		transform.position = new Vector3 (transform.position.x, 0f, currentValueToSet - currentDistanceOffset);

	}
	
	// Update is called once per frame
	void Update () {
		if (GameplayManager.instance.gamePaused) {
			return;
		}

		// The CopsEvaded state removes the car on the next unpaused frame.
		if (copState == FollowingCopState.CopsEvaded) {
			Destroy (this.gameObject);
			return;
		}
	}

	public void Busted(){
		copState = FollowingCopState.Busted;
	}

	public void CopsEvaded(){
		copState = FollowingCopState.CopsEvadedGoingBack;
	}

	public void SetDistance(float copBarValue){
		float playerZPos = GameplayManager.playerTransform.position.z;

		// Mounted: the reference is StartPoint's world z and the bar value is used directly. Dead
		// or almost dead: the reference is the player z and only the target bar changes, reached
		// gradually by the final Lerp; a cop-car collision aims at 0.01 with the reference 30
		// units back, while other deaths aim at 0.8. Otherwise the reference is the player z plus
		// the remembered offset, with bar 0.01.
		if (GameplayManager.vehicleManager.GetMountedVehicle ()) {
			currentValueToSet = GameplayManager.vehicleManager.GetMountedVehicle().Find ("StartPoint").position.z;
			lastVehicleStartPoint = GameplayManager.vehicleManager.GetMountedVehicle().Find ("StartPoint").localPosition.z;
			currentCopBarValue = copBarValue;
		}  else if (GameplayManager.instance.dead || GameplayManager.instance.almostDead) {
			currentValueToSet = playerZPos;
			if (GameplayManager.instance.GetDeathReason () == "cop-car-collision") {
				copBarValue = 0.01f;
				currentValueToSet = playerZPos - 30f;
			}else {
				copBarValue = 0.8f;
			}
		} else {
			currentValueToSet = playerZPos + lastVehicleStartPoint;
			currentCopBarValue = 0.01f;
		}

		// Example: with backDistanceOffset 12, an endDistanceOffset of 2 and bar 0.5, the target
		// gap is 7 plus zOffset; the current gap closes Time.deltaTime*2 of the difference each
		// call.
		wantedDistanceOffset = Mathf.Lerp (backDistanceOffset, endDistanceOffset, currentCopBarValue) + zOffset;
		currentDistanceOffset = Mathf.Lerp (currentDistanceOffset, wantedDistanceOffset, Time.deltaTime * 2);

		wantedX = GameplayManager.instance.GetPlayerPosition().x;
		wantedX = Mathf.Clamp (wantedX, -4, 4);

		currentX = Mathf.Lerp(currentX, wantedX, Time.deltaTime * 5f);

		transform.position = new Vector3 (currentX, 0f, currentValueToSet - currentDistanceOffset);
		currentCopBarValue = Mathf.Lerp (currentCopBarValue, copBarValue, Time.deltaTime);
	}

	void SetInitialX(){
		Vector3 playerPos = GameplayManager.instance.GetPlayerPosition ();

		int followingCopLane = 2;

		float positionX = GameplayManager.vehicleManager.GetLaneCenter (followingCopLane);

		transform.position = new Vector3 (positionX, 0f, playerPos.z - 30f);
		Debug.Log (followingCopLane + " : " +positionX);
		wantedX = positionX;
		currentX = positionX;

		GameplayManager.copChase.SetFollowingCopLane (followingCopLane);
	}

	void OnCollisionStay(Collision collision){
		if (collision.gameObject.layer == 10) {
			if(!collision.gameObject.GetComponent<Obstacle>().GetAlreadyHit()){
				collision.gameObject.GetComponent<Obstacle> ().GotHit ();
			}
		}
	}

	void OnCollisionEnter(Collision collision){
		if (collision.gameObject.layer == 10) {
			if(!collision.gameObject.GetComponent<Obstacle>().GetAlreadyHit()){
				collision.gameObject.GetComponent<Obstacle> ().GotHit ();
			}
		}
	}
}
