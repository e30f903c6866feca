/*
 * Drives a cop car that appears 30 units behind the player in a lane other than the following
 * cop's, overtakes the player, then swerves across the road. LateUpdate runs a three-state
 * machine. ComingStraight matches the mounted vehicle's speed plus 7. Sliding turns 90 degrees
 * while forward speed drains and sideways speed builds. Stopping hands the car to physics while it
 * slows to rest. Global game states (death, race end, chase start, barrier reached) override all
 * of this, and the RedLane child set up in Start is destroyed when sliding begins or the cop is
 * frozen.
 */
using UnityEngine;

public class BackSlidingCop : MonoBehaviour {

	private float currentSpeed = 50f;
	private float slidingSpeed = 45f;

	/// <summary>
	/// Set when sliding starts: -1 when the cop is left of the player, 1 otherwise; it signs both
	/// the target yaw and the sideways speed.
	/// </summary>
	private float slidingDirection = 1f;

	[SerializeField]
	private float damage = 30f;

	[SerializeField]
	private DestroyRearObjects destroyRearObjects;

    [SerializeField]
    private GameObject forcedLaneSwitcher;

	private BackSlidingCopState copState;

	private float wantedRotation;
	private float currentRotationY;
	private float currentSlidingSpeed;

	private Transform myAlert;

	/// <summary>
	/// Multiplies the decay rates in Sliding and Stopping; fixed once from the speed at the moment
	/// sliding begins.
	/// </summary>
	private float speedLerpFactor = 1f;

	private bool disabled;

	private bool barrierReached;

	void Start () {
		transform.parent = GameObject.Find ("CopVehiclesGroup").transform;
		SetInitialX ();

		copState = BackSlidingCopState.ComingStraight;

		myAlert = transform.Find ("RedLane");

		myAlert.GetComponent<RedLane> ().Init ();
	}
	
	void LateUpdate () {
		if (GameplayManager.instance.gamePaused) {
			return;
		}

		// Any of these conditions freezes the cop: it coasts with speed decaying toward zero, its
		// rigidbody velocity is cleared and the alert is removed. Setting disabled makes this
		// permanent, because the next branch returns even after the conditions clear.
		if (GameplayManager.instance.dead || GameplayManager.instance.GetRaceFinished() || GameplayManager.instance.GetCopChaseState() == CopChaseState.StartingCopChase || GameplayManager.instance.almostDead || barrierReached) {
			disabled = true;
			transform.Translate (new Vector3 (0, 0, currentSpeed) * Time.deltaTime * GameplayManager.instance.GetGameSpeed());
			currentSpeed = Mathf.Lerp (currentSpeed, 0f, Time.deltaTime * 4f * GameplayManager.instance.GetGameSpeed());

			GetComponent<Rigidbody> ().velocity = Vector3.zero;

			if(myAlert){
				Destroy (myAlert.gameObject);
			}

			return;
		} else if(disabled) {
			return;
		}

		// Within 10 units of the ending barrier, barrierReached is set so the freeze branch above
		// takes over from the next frame.
		if (this.transform.position.z > GameplayManager.instance.GetCopChaseEndingBarrierDistanceValue () - 10f) {
			barrierReached = true;
		}

		// Coming Straight Code
		if (copState == BackSlidingCopState.ComingStraight) {
			// Runs 7 units faster than the mounted vehicle so it overtakes the player; with no
			// mounted vehicle a fixed 50 is used.
			if (GameplayManager.vehicleManager.GetMountedVehicle ()) {
				currentSpeed = GameplayManager.vehicleManager.GetMountedVehicle ().GetComponent<Vehicle> ().GetCurrentSpeed () + 7f;
			} else {
				currentSpeed = 50f;
			}

			currentRotationY = Mathf.Lerp (currentRotationY, wantedRotation, Time.deltaTime * 4f * GameplayManager.instance.GetGameSpeed());

			transform.Translate (new Vector3 (0, 0, currentSpeed) * Time.deltaTime * GameplayManager.instance.GetGameSpeed());
			transform.position = new Vector3 (transform.position.x, 0f, transform.position.z);

			transform.localEulerAngles = new Vector3 (0f, currentRotationY, 0f);

			// Once 20 units ahead of the player it turns across the road: yaw +90 when left of the
			// player (direction -1) and -90 when right.
			if (this.transform.position.z > GameplayManager.instance.GetPlayerPositionZ () + 20f) {
				if(transform.position.x < GameplayManager.instance.GetPlayerPosition().x){
					slidingDirection = -1f;
				} else {
					slidingDirection = 1f;
				}

				wantedRotation = -90f * slidingDirection;
				forcedLaneSwitcher.SetActive (false);
				copState = BackSlidingCopState.Sliding;
				// Example: speed 140 gives 2, doubling the decay rates below; speed 50 gives about
				// 0.71, clamped up to 1.
				speedLerpFactor = currentSpeed / 70f;
				speedLerpFactor = Mathf.Clamp (speedLerpFactor, 1f, 10f);

				if (myAlert) {
					Destroy (myAlert.gameObject);
				}

				if (GameplayManager.instance.startedFromMenu) {
					AudioManager.instance.PlaySoundEffect ("Skid");
				}
			}
		} else if (copState == BackSlidingCopState.Sliding) {

			currentRotationY = Mathf.Lerp (currentRotationY, wantedRotation, Time.deltaTime * 4f * GameplayManager.instance.GetGameSpeed());

			// The sideways component is in local space, so it blends with forward speed as the car
			// turns; y is pinned to 0 after each move.
			transform.Translate (new Vector3 (slidingDirection * currentSlidingSpeed, 0, currentSpeed) * Time.deltaTime * GameplayManager.instance.GetGameSpeed ());
			transform.position = new Vector3 (transform.position.x, 0f, transform.position.z);

			transform.localEulerAngles = new Vector3 (0f, currentRotationY, 0f);

			currentSpeed = Mathf.Lerp (currentSpeed, 0f, Time.deltaTime * 3.5f * speedLerpFactor);
			currentSlidingSpeed = Mathf.Lerp (currentSlidingSpeed, slidingSpeed, Time.deltaTime * 6f * speedLerpFactor);

			// Within 2 degrees of the target yaw, physics takes over: gravity on, only X and Z
			// rotation frozen, and rear-object cleanup enabled.
			if (Mathf.Abs (currentRotationY - wantedRotation) < 2f) {
				GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
				GetComponent<Rigidbody> ().useGravity = true;
				copState = BackSlidingCopState.Stopping;
				destroyRearObjects.enabled = true;
			}
		} else if (copState == BackSlidingCopState.Stopping) {

			transform.Translate (new Vector3 (0, 0, currentSpeed) * Time.deltaTime * GameplayManager.instance.GetGameSpeed());
			transform.position = new Vector3 (transform.position.x, 0f, transform.position.z);

			currentSpeed = Mathf.Lerp (currentSpeed, 0f, Time.deltaTime * 5f * speedLerpFactor);
		}
	}

	void SetInitialX(){
		Vector3 playerPos = GameplayManager.instance.GetPlayerPosition ();

		int followingCopLane = GameplayManager.copChase.GetFollowingCopLane ();
		// Integer Random.Range excludes the max, so this is lane 0 to 3. On a clash with the
		// following cop's lane it moves to lane 2 if that lane is 1, otherwise to lane 1; for
		// example, following lane 3 and a roll of 3 give lane 1.
		int backSlidingCopLane = Random.Range (0, 4);

		if (backSlidingCopLane == followingCopLane) {
			if (followingCopLane == 1) {
				backSlidingCopLane = 2;
			} else {
				backSlidingCopLane = 1;
			}
		}

		float positionX = GameplayManager.vehicleManager.GetLaneCenter (backSlidingCopLane);

		transform.position = new Vector3 (positionX, 0f, playerPos.z - 30f);
	}

	void OnCollisionStay(Collision collision){
		// A layer 10 obstacle is hit at most once: GotHit runs only while GetAlreadyHit is false,
		// from both first and ongoing contact.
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

	public float GetDamage(){
		return damage;
	}

}
