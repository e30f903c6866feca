/*
 * Drives one road vehicle in a Unity chase game: an unmounted traffic car, the vehicle the player
 * is riding, or a sports car in racing mode. Each frame, Update moves the car forward, steers it
 * and clamps it to the road, runs lane switches, and for the mounted vehicle adds wobble and the
 * angry countdown that can throw the rider off. Collisions pass from OnCollisionEnter/Stay into
 * GotHit, which splits into launch physics, racing speed loss, health loss and speed penalties;
 * CheckForHealthZero then decides between death and stopping. Racing mode replaces the lerped
 * currentSpeed model with the rp fields: rpUpdate integrates a speed-dependent acceleration and
 * nitro boost and moves the transform directly, and nothing moves that way until StartRace is
 * called. Several methods write shared state such as wantedSpeed, rotationYToSet and switchState,
 * so the last writer in a frame wins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Vehicle : MonoBehaviour {
	private const int VehicleLayer = 9;

	private const int ObstacleLayer = 10;

	private const int CopCarLayer = 11;

	/// <summary>
	/// Layer mask for the side raycasts in IsLeftLaneAvailable/IsRightLaneAvailable: bits 9 and 10
	/// set, 512 | 1024 = 1536, so only vehicles and obstacles block a lane and cop cars are
	/// ignored.
	/// </summary>
	private const int ForwardDetectorLayers = (1 << VehicleLayer) | (1 << ObstacleLayer);

	[SerializeField]
	private VehicleType vehicleType;

	[SerializeField]
	private NormalVehicleType normalVehicleType = NormalVehicleType.Bull;

	[SerializeField]
	private int vehicleID;

	[SerializeField]
	private GameObject objectToTint;

	private bool oppositeLaneCar;

	[SerializeField]
	private float acceleration = 15f;

	[SerializeField]
	private float normalSpeed = 15f;

	/// <summary>
	/// Speed used for non-racing movement; Update eases it toward wantedSpeed each frame, so a
	/// change to wantedSpeed takes effect gradually.
	/// </summary>
	private float currentSpeed = 15f;

	[SerializeField]
	private float mountedSpeed = 30f;

	/// <summary>
	/// Target speed written by mounting, ChangeSpeed, the pacing logic and obstacle avoidance;
	/// whichever writes last in a frame decides where currentSpeed heads.
	/// </summary>
	private float wantedSpeed;

	/// <summary>
	/// manualVelocity is the per-frame displacement (not per second), measured at the end of Update
	/// from lastPosition; it sets the dramatic death x direction and feeds GetCollisionIntensity.
	/// </summary>
	private Vector3 manualVelocity = Vector3.zero, lastPosition;

	[SerializeField]
	private float handling = 10f;

	private MountedState mountedState;

	/// <summary>
	/// Lane indices are floats and can be fractional (see GetSwitchLane and
	/// SetRandomCenterLaneForFakeNitro); currentLaneCenter is the world x of that lane.
	/// </summary>
	private float currentLaneCenter, currentLane;

	private float currentPositionX;

	[SerializeField]
	private float angryLimit = 10f;

	/// <summary>
	/// rotationYToSet is the yaw actually applied and wantedRotationValue the target it is lerped
	/// toward, in degrees: 0 for forward traffic, 180 for opposite-lane cars.
	/// </summary>
	private float rotationYToSet, wantedRotationValue;

	private Rigidbody myRigidbody;

	private bool angrySpawned, forceJumped;

	private bool switchingLanes;

	/// <summary>
	/// Lane switch state: the target lane index, its center x, and the yaw offset used while
	/// turning into the new lane (set to 15 before each switch in ObjectInFront).
	/// </summary>
	private float switchLaneCenter, switchLaneIndex, switchAngle = 10f;

	/// <summary>
	/// Two-element x range spanning the current and target lane centers; SwitchLanes clamps x into
	/// it each frame so the car cannot overshoot either lane. Only SwitchToLane allocates it, so
	/// SwitchLanes relies on a switch having been started first.
	/// </summary>
	private float[] switchClamps;

	private SwitchState switchState;

	/// <summary>
	/// Seconds an unmounted player sports car keeps pacing the mounted vehicle before settling at
	/// normalSpeed; it counts down only while within 20 units of the player.
	/// </summary>
	private float sportsCarWaitTime = 10f, switchingBackX;

	[SerializeField]
	private bool mountable = true;

	/// <summary>
	/// While non-negative (0.5 s after GotHitNPC), Update skips its straightening and road clamp so
	/// the collision push can play out; a negative value means no hit is in progress.
	/// </summary>
	private float gettingHitWait = -1f;

	private float currentHealth;

	[SerializeField]
	private float totalHealth = 20f;

	private float increasedSpeedTime;

	private bool speedChanged, damageStarted;

	private DamageParticleManagerController damageParticlesScript;

	[SerializeField]
	private GameObject speedometer;

	[SerializeField]
	private Transform speedometerNeedle;

	/// <summary>
	/// Needle target angle and smoothed current angle in degrees, plus the seconds the speedometer
	/// stays visible after a speed change.
	/// </summary>
	private float speedometerNeedleRotationValue,
				  speedometerNeedleRotationCurrentValue,
				  needleShowTime = -1f;

	private bool onceMounted, forceSwitching, raceStarted;

	private float fakeNitroCollectedTime;

	private bool tutorialFrontCar;

	/// <summary>
	/// Forward vector captured in ForceJumpStart, before a rotater reparents the car, so the later
	/// jump uses the heading from the moment the car turned angry.
	/// </summary>
	private Vector2 savedSwipeVectorBeforeRotater;

	/// <summary>
	/// Yaw wobble of the angry/WTF indicator: the sine amplitude is set to 2.5 and decays toward
	/// zero in Update.
	/// </summary>
	private float wtfAdditionalRotation, wtfRotationSinMultiplier;

	private float spawnTime = 1f;

	private float ostrichExtraSpeed;

	[SerializeField]
	private float maxOstrichExtraSpeed = 30f;

	/// <summary>
	/// Once true, ostrichExtraSpeed grows by 3 per second up to maxOstrichExtraSpeed, so the
	/// default 30 is reached after 10 seconds.
	/// </summary>
	private bool startOstrichExtraSpeedIcrement;

	[SerializeField]
	private float bullRotationStartValue = 4f;

	[SerializeField]
	private float bullRotationIncrement = 0.5f;

	[SerializeField]
	private float bullRotationMaxValue = 8f;

	/// <summary>
	/// Bull shake amplitude in degrees. It starts at bullRotationStartValue and each
	/// StartBullShaking adds bullRotationIncrement up to bullRotationMaxValue, so with the defaults
	/// the first shake uses 4.5 and the eighth reaches 8.
	/// </summary>
	private float bullRotationCurrentValueToSetTo;

	/// <summary>
	/// Countdown to the next automatic shake. The large start value effectively keeps the timer
	/// from starting the first shake; after any shake it is reset to 2.5 s, so shakes then repeat
	/// and grow.
	/// </summary>
	private float bullRotationWaitTime = 10000f;

	private float bullAdditionalRotation;

	private float bullRotationSinMultiplier;

	/// <summary>
	/// Fraction of tyres left in racing mode, reduced by 1/tyre count per spike hit;
	/// tyreLastHitTime is a cooldown in seconds that ticks down in HandleRacingMode.
	/// </summary>
	private float tyreHealth = 1f;

	private float tyreLastHitTime = -1f;

	private bool isDramaticDeathSequence;

	/// <summary>
	/// Accumulates every frame during the death sequence, so the added velocity grows linearly and
	/// the launched car speeds up faster and faster.
	/// </summary>
	private Vector3 dramaticSequenceDeltaVelocity = Vector3.zero;

	[SerializeField]
	private Transform myAngry;

	private Transform wtfAngry;

	/// <summary>
	/// Default maximum acceleration and top speed for racing, overwritten by rpSetSportsCarType and
	/// SetSportsCarRaceAttributes.
	/// </summary>
	private float rpMaxAcceleration = 60f;

	private float rpMaxSpeed = 100f;

	private float rpCurrentAcceleration;

	private float rpCurrentSpeed;

	/// <summary>
	/// Fractions of the max values: nitro adds 50% of max acceleration and allows 25% over max
	/// speed; an obstacle hit takes 20% and a vehicle hit 5% of current speed.
	/// </summary>
	private float rpNitroAdditionalAccelerationNormalized = 0.5f;

	private float rpNitroAdditionalSpeedLimitNormalized = 0.25f;

	private float rpObstacleImpactNormalized = 0.2f;

	private float rpVehicleImpactNormalized = 0.05f;

	private bool rpIsNitroOn = false;

	/// <summary>
	/// Nitro tank: each pickup adds 20 up to 100, so five pickups fill it; a full tank runs nitro
	/// for 5 seconds and is emptied when nitro starts.
	/// </summary>
	private float rpNitroTankSize = 100f;

	private float rpNitroInTank = 0f;

	private float rpNitroCollectableValue = 20f;

	private float rpNitroDuration = 5f;

	/// <summary>
	/// Set only by StartRace; until then rpUpdate returns at once and racing cars do not move.
	/// </summary>
	private bool rpAllowRace = false;

	/// <summary>
	/// Instance material of the spawned speed lines and its original tint; afterwards only the
	/// alpha changes and the RGB from spawn time is kept.
	/// </summary>
	Material speedLinesMaterial;

	Color speedLinesColor;

	public float RPCurrentAcceleration {
		get { 
			return rpCurrentAcceleration; 
		}
	}

	public float RPCurrentSpeed {
		get { 
			return rpCurrentSpeed; 
		}
	}

	public bool RPIsNitroOn {
		get { 
			return rpIsNitroOn; 
		}
	}

	public float RPNitroTankSize {
		get { 
			return rpNitroTankSize; 
		}
	}

	public float RPNitroInTank {
		get { 
			return rpNitroInTank; 
		}
	}

	// Use this for initialization
	void Start() {
		bullRotationCurrentValueToSetTo = bullRotationStartValue;
		isDramaticDeathSequence = false;
		currentHealth = totalHealth;
		myRigidbody = GetComponent<Rigidbody>();
		// Racing AI cars start at rest and are brought up to speed by rpUpdate; free traffic
		// starts at normalSpeed, and any other mounted state keeps the speeds it already has.
		if (vehicleType == VehicleType.SportsCarAI) {
			wantedSpeed = 0f;
			currentSpeed = 0f;
		}
		else if (mountedState == MountedState.Free) {
			wantedSpeed = normalSpeed;
			currentSpeed = normalSpeed;
		}
		if (vehicleType == VehicleType.SportsCar) {
			// A waiting sports car is checked by DistanceChecker, which turns its physics on once
			// the player approaches; its speedometer starts hidden.
			StartCoroutine("DistanceChecker");
		}
		if (vehicleType == VehicleType.SportsCar) {
			speedometer.SetActive(false);
		}
		lastPosition = transform.position;
		// In a race, the player's sports car hides its mount arrow and sets up its visual model
		// for this vehicleID.
		if (GameplayManager.instance.GetRacingMode()) {
			if (vehicleType == VehicleType.SportsCar) {
				transform.Find("ArrowGroup").gameObject.SetActive(false);
				transform.Find("Visual").GetComponent<GarageDisplayCars>().RaceInit(vehicleID);
			}
		}
	}

	public void SetTutorialFrontCar() {
		tutorialFrontCar = true;
		// Doubling the angry limit gives the tutorial rider twice as long before the car turns
		// angry; the default 10 becomes 20 seconds.
		angryLimit = angryLimit * 2f;
	}

	public void EnableArrowOnEndingSpecialElephant() {
		transform.Find("ArrowGroup").gameObject.SetActive(true);
	}

	IEnumerator DistanceChecker() {
		// After a 2 s delay, checks once a second; when this car is less than 200 units ahead of
		// the player in z (or behind), it makes the rigidbody non-kinematic and ends.
		yield return new WaitForSeconds(2f);
		while (true) {
			if (transform.position.z - GameplayManager.instance.GetPlayerPositionZ() < 200f) {
				myRigidbody.isKinematic = false;
				yield break;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	public void DestroyWTF() {
		if (wtfAngry) {
			Destroy(wtfAngry.gameObject);
		}
	}

	void StartBullShaking() {
		// Each call raises the shake amplitude by one increment, clamped to [0, max], restarts the
		// decaying sine at that amplitude and schedules the next shake 2.5 s later.
		bullRotationCurrentValueToSetTo = bullRotationCurrentValueToSetTo + bullRotationIncrement;
		bullRotationCurrentValueToSetTo = Mathf.Clamp(bullRotationCurrentValueToSetTo, 0f, bullRotationMaxValue);
		bullRotationSinMultiplier = bullRotationCurrentValueToSetTo;
		bullRotationWaitTime = 2.5f;
	}

	public void rpSetSportsCarType(int givenType) {
		// Types 1 to 4 trade acceleration for top speed, from 100/80 down to 55/120; any other
		// value except -1 keeps the defaults of 60/100.
		if (givenType == 1) {
			rpMaxAcceleration = 100f;
			rpMaxSpeed = 80f;
		}
		else if (givenType == 2) {
			rpMaxAcceleration = 90f;
			rpMaxSpeed = 90f;
		}
		else if (givenType == 3) {
			rpMaxAcceleration = 60f;
			rpMaxSpeed = 110f;
		}
		else if (givenType == 4) {
			rpMaxAcceleration = 55f;
			rpMaxSpeed = 120f;
		}
		else if (givenType == -1) {
			// Type -1 draws integers with Unity's exclusive upper bound, so acceleration is 25 to
			// 39 and top speed 50 to 89, and hits cost more speed than they do for the player.
			rpMaxAcceleration = UnityEngine.Random.Range(25, 40);
			rpMaxSpeed = UnityEngine.Random.Range(50, 90);
			rpObstacleImpactNormalized = 0.3f;
			rpVehicleImpactNormalized = 0.1f;
		}
	}

	public void SetSportsCarRaceAttributes(bool speedUpgrade, bool armorUpgrade, bool accelerationUpgrade) {
		// In the menu-started race tutorial, vehicle hits cost no speed and obstacles only 5%. The
		// upgrades are applied afterwards, so each one overrides these values; armor sets obstacle
		// loss to 10%.
		if (GameplayManager.instance.GetStartedFromMenu() &&
			(GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime)) {
			rpVehicleImpactNormalized = 0f;
			rpObstacleImpactNormalized = 0.05f;
		}
		if (speedUpgrade) {
			rpMaxSpeed = 115f;
		}
		if (armorUpgrade) {
			rpObstacleImpactNormalized = 0.1f;
		}
		if (accelerationUpgrade) {
			rpMaxAcceleration = 80f;
		}
	}

	public void rpHandleNitroCollected() {
		// Each pickup adds rpNitroCollectableValue, clamped to the tank size; with the defaults of
		// 20 and 100, five pickups fill the tank.
		rpNitroInTank = rpNitroInTank + rpNitroCollectableValue;
		rpNitroInTank = Mathf.Clamp(rpNitroInTank, 0f, rpNitroTankSize);
	}

	private void rpActivateNitro() {
		// Fires only with a full tank. The player's car starts the nitro sequence by its enum
		// name; any other car discards the full tank, so an AI tank never triggers nitro here.
		if (rpIsNitroOn)
			return ;
		if (rpNitroInTank >= rpNitroTankSize) {
			if (vehicleType == VehicleType.SportsCar) {
				rpIsNitroOn = true;
				SetNOSParticles(true);
				StartCoroutine(rpCoroutineNames.rpNitroModeSequence.ToString());
			}
			else {
				rpNitroInTank = 0f;
			}
		}
	}

	private IEnumerator rpNitroModeSequence() {
		// The timing loop adds Time.deltaTime after each end-of-frame wait until 5 s have passed;
		// the tank is emptied at the start rather than drained gradually. Motion blur is toggled
		// only for the mounted vehicle.
		float depletionRate = rpNitroTankSize/rpNitroDuration;
		float timeElapsed = 0f;
		rpNitroInTank = 0f;
		if (mountedState == MountedState.Mounted) {
			GameplayManager.postEffects.SetMotionBlur(true);
		}
		while (timeElapsed < rpNitroDuration) {
			yield return new WaitForEndOfFrame();
			timeElapsed += Time.deltaTime;
		}
		SetNOSParticles(false);
		if (mountedState == MountedState.Mounted) {
			GameplayManager.postEffects.SetMotionBlur(false);
		}
		rpIsNitroOn = false;
	}

	private float rpGetAcceleration(float givenCurrentSpeed, float givenMaxSpeed, bool nitroMode) {
		// Returns a fraction of rpMaxAcceleration, picked from a table on current/max speed: below
		// 0.2 gives 0.4, below 0.6 gives 0.2, below 0.8 gives 0.1, up to 1 gives 0.05. Above max
		// without nitro it returns -(0.25/3); with nitro it returns 0. Example: max 100, speed 50,
		// max accel 60 gives 0.2 * 60 = 12. A max speed of 0 leaves normalized at 0, which gives
		// the 0.4 case.
		if (GameplayManager.instance.GetRaceFinished())
			return 0f;
		float result = 0f;
		float normalizedCurrentSpeed = 0f;
		if (givenMaxSpeed != 0f)
			normalizedCurrentSpeed = givenCurrentSpeed/givenMaxSpeed;
		if (normalizedCurrentSpeed < 0.2f)
			result = 0.4f;
		else if (normalizedCurrentSpeed >= 0.2f && normalizedCurrentSpeed < 0.6f)
			result = 0.2f;
		else if (normalizedCurrentSpeed >= 0.6f && normalizedCurrentSpeed < 0.8f)
			result = 0.1f;
		else if (normalizedCurrentSpeed >= 0.8f && normalizedCurrentSpeed <= 1f)
			result = 0.05f;
		else if ((normalizedCurrentSpeed > 1f) && !nitroMode)
			result = -1f * (rpNitroAdditionalSpeedLimitNormalized/3f);
		result *= rpMaxAcceleration;
		return result;
	}

	private void rpUpdate() {
		if (!rpAllowRace)
			return ;
		rpCurrentAcceleration = rpGetAcceleration(rpCurrentSpeed, rpMaxSpeed, rpIsNitroOn);
		// The table never exceeds 0.4 of the max, so this cap only applies before the nitro bonus
		// is added.
		rpCurrentAcceleration = Mathf.Min(rpCurrentAcceleration, rpMaxAcceleration);
		if (rpIsNitroOn) {
			rpCurrentAcceleration += rpNitroAdditionalAccelerationNormalized * rpMaxAcceleration;
		}
		// The limit is raised by 25% both with nitro and while decelerating, so a car above max
		// speed after nitro is not snapped back. With max 100 and speed 120, accel is -5 (for max
		// accel 60), bringing speed down 5 units per second under a 125 limit.
		float rpMaxSpeedLimitIncrease = rpMaxSpeed;
		if (rpIsNitroOn || (rpCurrentAcceleration < 0f))
			rpMaxSpeedLimitIncrease = rpMaxSpeedLimitIncrease + (rpNitroAdditionalSpeedLimitNormalized * rpMaxSpeed); // + 25% on Max Speed
		rpCurrentSpeed = rpCurrentSpeed + rpCurrentAcceleration * Time.deltaTime;
		rpCurrentSpeed = Mathf.Clamp(rpCurrentSpeed, 0f, rpMaxSpeedLimitIncrease);
		// Distance scales with the global game speed; zero distance returns before the transform
		// is touched.
		float distanceChange = rpCurrentSpeed * Time.deltaTime * GameplayManager.instance.GetGameSpeed();
		if (Mathf.Abs(distanceChange) <= 0f)
			return ;
		// Movement follows only the car's yaw, with y zeroed, so pitch or roll never lifts the
		// car.
		Quaternion verticalRotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);
		Vector3 forwardDirection = Vector3.forward;
		forwardDirection = verticalRotation * forwardDirection;
		Vector3 desiredVelocity = distanceChange * forwardDirection;
		desiredVelocity.y = 0f;
		transform.position = transform.position + desiredVelocity;
	}

	// Update is called once per frame
	void Update() {
		// Pausing freezes everything here, including the countdown timers.
		if (GameplayManager.instance.gamePaused) {
			return;
		}
		// Once the player is dead, the mounted car is told to stop; currentSpeed eases to zero
		// through the lerp below.
		if (mountedState == MountedState.Mounted && GameplayManager.instance.dead) {
			wantedSpeed = 0f;
		}
		// During the death sequence only the launch velocity is updated. x follows the sign of the
		// last frame's sideways motion (Unity's Mathf.Sign gives 1 for 0), z pushes backward and y
		// slightly up, and all other logic is skipped.
		if (isDramaticDeathSequence) {
			float x_dir = 1f;
			x_dir = x_dir * Mathf.Sign(manualVelocity.x);
			float z_dir = -5f;
			float y_dir = 0.2f;
			dramaticSequenceDeltaVelocity = dramaticSequenceDeltaVelocity + new Vector3(x_dir, y_dir, z_dir);
			myRigidbody.velocity = myRigidbody.velocity + dramaticSequenceDeltaVelocity * Time.deltaTime * Time.timeScale;
			return ;
		}
		spawnTime -= Time.deltaTime;
		// After ForceJumpStart, the car stops all of its own movement and steering here.
		if (forceJumped) {
			return ;
		}
		HandleRacingMode();
		SetDamageParticles();
		HandleSpeedChange();
		float xPos = 0f;
		// Frame-rate dependent easing: with acceleration 15 at 60 fps, the car closes about 25% of
		// the gap to wantedSpeed each frame.
		currentSpeed = Mathf.Lerp(currentSpeed, wantedSpeed, Time.deltaTime * acceleration);
		float gameSpeedFactor = 1f;
		// Only the mounted vehicle and the player's sports car move with the global game speed;
		// other traffic uses its raw speed.
		if (mountedState == MountedState.Mounted || vehicleType == VehicleType.SportsCar) {
			gameSpeedFactor = GameplayManager.instance.GetGameSpeed();
		}
		if (speedLinesMaterial != null) {
			ChangeSpeedLinesAccordingToSpeed();
		}
		if (GameplayManager.instance.GetRacingMode()) {
			if (vehicleType == VehicleType.SportsCar) {
				// activating nitro whenever possible :)
				if (!rpIsNitroOn)
					rpActivateNitro();
			}
			else if (vehicleType == VehicleType.SportsCarAI) {
				// AI racers get nitro while more than 150 units behind the player, a catch-up
				// boost that turns off as soon as they close in.
				float diffPosZ = (transform.position.z - GameplayManager.instance.GetPlayerPositionZ());
				if (diffPosZ < -150f)
					rpIsNitroOn = true;
				else
					rpIsNitroOn = false;
			}
			if (vehicleType == VehicleType.SportsCar || vehicleType == VehicleType.SportsCarAI)
				rpUpdate();
		}
		else {
			// Translate works in local space, so a car turned to 180 degrees moves toward -z, and
			// a yaw during a lane switch turns part of the motion sideways, which carries the car
			// across lanes.
			transform.Translate(new Vector3(0f, 0f, currentSpeed + ostrichExtraSpeed) * Time.deltaTime * gameSpeedFactor);
		}
		if (startOstrichExtraSpeedIcrement) {
			ostrichExtraSpeed += Time.deltaTime * 3f;
			ostrichExtraSpeed = Mathf.Clamp(ostrichExtraSpeed, 0f, maxOstrichExtraSpeed);
		}
		xPos = transform.position.x;
		// && binds tighter than ||, so when not switching, the straightening branch runs for a
		// free or just-left car not recovering from a hit, and for every car once the race has
		// finished.
		if (switchingLanes) {
			SwitchLanes();
		}
		else if (mountedState != MountedState.Mounted && gettingHitWait < 0f || GameplayManager.instance.GetRaceFinished()) {
			wantedRotationValue = 0f;
			if (oppositeLaneCar) {
				wantedRotationValue = 180f;
			}
			rotationYToSet = Mathf.Lerp(rotationYToSet, wantedRotationValue, Time.deltaTime * handling * gameSpeedFactor);
			// The clamp keeps the yaw within 40 of the target, so opposite-lane cars keep facing
			// backwards (180) as SetBackwardVehicle set them.
			rotationYToSet = Mathf.Clamp(rotationYToSet, wantedRotationValue - 40f, wantedRotationValue + 40f);
			transform.localEulerAngles = new Vector3(0f, rotationYToSet, 0f);
			// Cars outside a switch are kept within the road's x bounds from the vehicle manager,
			// with y forced to 0.
			Vector2 roadMinMax = GameplayManager.vehicleManager.GetRoadMinMax();
			xPos = Mathf.Clamp(xPos, roadMinMax[0], roadMinMax[1]);
			transform.position = new Vector3(xPos, 0f, transform.position.z);
		}
		// The hit timer keeps counting down below zero; only its sign is checked.
		gettingHitWait -= Time.deltaTime;
		if (mountedState == MountedState.Mounted) {
			if (vehicleType == VehicleType.SportsCar) {
				if (needleShowTime > 0f) {
					SetNeedle();
					needleShowTime -= Time.deltaTime;
				}
				else {
					speedometer.SetActive(false);
				}
			}
			// The mounted car is moved only by code, so rigidbody velocity from contacts is
			// discarded every frame.
			myRigidbody.velocity = Vector3.zero;

			// Bull shake frequency and decay depend on the amplitude, mapped over 5..9: amplitude
			// 4.5 gives t 0 (18 rad/s, decay 1) and 8 gives t 0.75 (13.5 rad/s, decay 0.7), so
			// bigger shakes are slower and last longer.
			float inverselerpValue = Mathf.InverseLerp(5f, 9f, bullRotationCurrentValueToSetTo);
			float sinThetaTemp = Mathf.Lerp(18f, 12f, inverselerpValue);
			bullAdditionalRotation = Mathf.Sin(Time.time * sinThetaTemp) * bullRotationSinMultiplier;
			float bullDecreasingLerpSpeedTemp = Mathf.Lerp(1f, 0.6f, inverselerpValue);
			bullRotationSinMultiplier = Mathf.Lerp(bullRotationSinMultiplier, 0f, Time.deltaTime * bullDecreasingLerpSpeedTemp);

			wtfAdditionalRotation = Mathf.Sin(Time.time * 23f) * wtfRotationSinMultiplier;
			wtfRotationSinMultiplier = Mathf.Lerp(wtfRotationSinMultiplier, 0f, Time.deltaTime * 5f);
			// Both wobbles are added on top of the steering lerp, then the total yaw is clamped to
			// ±40 degrees.
			rotationYToSet = Mathf.Lerp(rotationYToSet, wantedRotationValue, Time.deltaTime * handling * gameSpeedFactor) + wtfAdditionalRotation + bullAdditionalRotation;
			
			rotationYToSet = Mathf.Clamp(rotationYToSet, -40f, 40f);
			transform.localEulerAngles = new Vector3(0f, rotationYToSet, 0f);
			Vector2 roadMinMax2 = GameplayManager.vehicleManager.GetRoadMinMax();
			xPos = Mathf.Clamp(xPos, roadMinMax2[0], roadMinMax2[1]);
			transform.position = new Vector3(xPos, 0f, transform.position.z);
			// Called after the mounted car's x and yaw are final for this frame.
			GameplayManager.instance.SetPlayerPosition();
			bullRotationWaitTime -= Time.deltaTime;
			if (bullRotationWaitTime < 0f) {
				StartBullShaking();
			}
			// angryLimit counts down only while mounted. When it passes zero and another car can
			// be mounted, it is set to 10000 so the event fires once: an elephant throws the rider
			// through a rotater, a bull starts shaking, and other types do nothing.
			angryLimit -= Time.deltaTime;
			if (angryLimit < 0f && GameplayManager.vehicleManager.NearbyCarAvailableToMount(true)) {
				angryLimit = 10000f;
				if (normalVehicleType == NormalVehicleType.Elephant) {
					ForceJumpStart(true);
				}
				else if (normalVehicleType == NormalVehicleType.Bull) {
					StartBullShaking();
				}
			}
			// The warning fires once, 2 s before the limit runs out, and only when a car to mount
			// is nearby; it makes the indicator blink and restarts its wobble.
			if (!angrySpawned && angryLimit < 2f && GameplayManager.vehicleManager.NearbyCarAvailableToMount(false)) {
				angrySpawned = true;
				if (wtfAngry) {
					wtfRotationSinMultiplier = 2.5f;
					wtfAngry.GetComponent<WTFAngry>().StartBlinking();
				}
			}
		}
		else if (vehicleType == VehicleType.SportsCar) {
			// An unmounted player sports car paces the mounted vehicle: within 15 units it goes 5
			// faster, beyond 20 it drops back to normalSpeed, and in between it matches speed.
			// Example: mounted at 30 and 10 units apart gives 35. After about 10 s near the player
			// it stays at normalSpeed.
			if (GameplayManager.vehicleManager.GetMountedVehicle()) {
				if (sportsCarWaitTime < 0f) {
					wantedSpeed = normalSpeed;
				}
				else {
					float frontBackDistance = Mathf.Abs(transform.position.z - GameplayManager.instance.GetPlayerPositionZ());
					if (frontBackDistance < 15f) {
						wantedSpeed = GameplayManager.vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().GetCurrentSpeed() + 5f;
						sportsCarWaitTime -= Time.deltaTime;
					}
					else if (frontBackDistance > 20f) {
						wantedSpeed = normalSpeed;
					}
					else {
						wantedSpeed = GameplayManager.vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().GetCurrentSpeed();
						sportsCarWaitTime -= Time.deltaTime;
					}
				}
			}
			else {
				wantedSpeed = normalSpeed;
			}
		}
		else if (tutorialFrontCar) {
			// The tutorial front car uses the same pacing with 20/25 thresholds, following the
			// mounted vehicle's fixed mountedSpeed instead of its current speed.
			if (GameplayManager.vehicleManager.GetMountedVehicle()) {
				float frontBackDistance = Mathf.Abs(transform.position.z - GameplayManager.instance.GetPlayerPositionZ());
				if (frontBackDistance < 20f) {
					wantedSpeed = GameplayManager.vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().GetMountedSpeed() + 5f;
				}
				else if (frontBackDistance > 25f) {
					wantedSpeed = normalSpeed;
				}
				else {
					wantedSpeed = GameplayManager.vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().GetMountedSpeed();
				}
			}
			else {
				wantedSpeed = normalSpeed;
			}
		}
		// Every branch ends with y forced to 0 and the x chosen above; manualVelocity is then
		// taken as this frame's displacement.
		transform.position = new Vector3(xPos, 0f, transform.position.z);
		manualVelocity = transform.position - lastPosition;
		lastPosition = transform.position;
	}

	void HandleSpeedChange() {
		// Ends a boost or slowdown 1.5 s after ChangeSpeed. The mounted car returns to
		// mountedSpeed; other cars keep the speed they had reached. Outside racing it also clears
		// motion blur and nitro particles, which in racing mode belong to the nitro sequence.
		if (speedChanged) {
			increasedSpeedTime -= Time.deltaTime;
			if (increasedSpeedTime < 0f) {
				speedChanged = false;
				if (mountedState == MountedState.Mounted) {
					wantedSpeed = mountedSpeed;
				}
				else {
					wantedSpeed = currentSpeed;
				}
				speedometerNeedleRotationValue = 0f;
				if (!GameplayManager.instance.GetRacingMode()) {
					GameplayManager.postEffects.SetMotionBlur(false);
					SetNOSParticles(false);
				}
			}
		}
	}

	public void SetDramaticDeathSequence(bool givenValue) {
		// Also enables or disables this component, so passing false stops Update entirely.
		isDramaticDeathSequence = givenValue;
		this.enabled = givenValue;
	}

	void SetDamageParticles() {
		// The first frame health drops below total, the damage effect spawns at DamageFXPoint;
		// later frames pass the health fraction, e.g. 15 of 20 gives 0.75.
		if (damageStarted) {
			damageParticlesScript.HandleHealthChanged(currentHealth/totalHealth);
		}
		else if (currentHealth < totalHealth) {
			damageStarted = true;
			damageParticlesScript = GameplayManager.vehicleManager.SpawnDamageParticles(transform.Find("DamageFXPoint"));
		}
	}

	void HandleRacingMode() {
		if (!GameplayManager.instance.GetRacingMode()) {
			return ;
		}
		if (vehicleType == VehicleType.SportsCarAI) {
			SetSportsCarAI();
		}
		else {
			tyreLastHitTime -= Time.deltaTime;
		}
	}

	public void RaceFinished() {
		// Only the player's car in first place slows gently (rate 0.15); AI cars and a player not
		// in first slow at rate 0.8.
		bool isSpeedReset = true;
		if (GameplayManager.racingModeManager.GetRacingPosition() != 1 || vehicleType == VehicleType.SportsCarAI) {
			isSpeedReset = false;
		}
		StartCoroutine("AdjustCarSpeeds", isSpeedReset);
	}

	private IEnumerator AdjustCarSpeeds(bool isFirst) {
		float lerpSpeed = 0.8f;
		if (isFirst)
			lerpSpeed = 0.15f;
		// Lowers the top speed toward zero using unscaled time, so slow motion does not delay it;
		// rpUpdate then clamps the current speed to the shrinking limit.
		while (rpMaxSpeed > 0f) {
			rpMaxSpeed = Mathf.Lerp(rpMaxSpeed, 0f, Time.unscaledDeltaTime * lerpSpeed);
			yield return new WaitForEndOfFrame();
		}
	}

	public void IncreaseAngryMeter() {
		// Doubles whatever time is left before the car turns angry, e.g. 3 s left becomes 6, and
		// stops the indicator wobble.
		angryLimit = angryLimit * 2f;
		wtfRotationSinMultiplier = 0f;
	}

	public void InfiniteAngryMeter() {
		// Sets a very large limit so the countdown effectively never ends.
		angryLimit = 150000f;
		wtfRotationSinMultiplier = 0f;
	}

	void SetSportsCarAI() {
		// An AI racer more than 30 units behind the player gets a fake nitro at most every 5 s: it
		// is snapped to a middle lane, any lane switch is cancelled and straightened, and
		// ChangeSpeed is called as if nitro had been collected.
		fakeNitroCollectedTime -= Time.deltaTime;
		if (transform.position.z < GameplayManager.instance.GetPlayerPositionZ() - 30f && fakeNitroCollectedTime < 0f) {
			SetRandomCenterLaneForFakeNitro();
			switchingLanes = false;
			switchState = SwitchState.CanSwitch;
			rotationYToSet = 0f;
			wantedRotationValue = 0f;
			currentLaneCenter = GameplayManager.vehicleManager.GetLaneCenter(currentLane);
			SetX();
			NitroCollected();
			fakeNitroCollectedTime = 5f;
		}
	}

	void SetRandomCenterLaneForFakeNitro() {
		// center is half the lane count. A car already strictly between center-1 and center stays
		// put; otherwise it gets center or center-1 at random. With 5 lanes center is 2.5: lane 2
		// stays, and lane 4 becomes 2.5 or 1.5.
		float center = GameplayManager.vehicleManager.GetNumLanes() / 2f;
		if (currentLane > center - 1f && currentLane < center) {
			return;
		}
		currentLane = center;
		if (UnityEngine.Random.value > 0.5f) {
			currentLane--;
		}
	}

	public void StartRace() {
		// Unlocks rpUpdate and resets the lerped speed model to mountedSpeed.
		raceStarted = true;
		wantedSpeed = mountedSpeed;
		currentSpeed = mountedSpeed;
		rpAllowRace = true;
	}

	public bool IsSportsCar() {
		return vehicleType == VehicleType.SportsCar;
	}

	public int GetVehicleID() {
		return vehicleID;
	}

	void ForceJumpStart(bool shouldWaitForRotater) {
		// Returns early only when the car has already jumped and is not mounted, so a mounted car
		// can run this again.
		if (forceJumped && mountedState != MountedState.Mounted) {
			return ;
		}
		forceJumped = true;
		savedSwipeVectorBeforeRotater = GetForwardVector();
		// With a rotater, the car is reparented to a spawned ForcedJumpRotater at its EndPoint,
		// which is given its speed and rigidbody. Without one, the input controller is told at
		// once with the normalized heading and the car is marked as just left.
		if (shouldWaitForRotater) {
			Transform obj = Instantiate(GameplayManager.vehicleManager.GetForcedJumpRotater());
			obj.position = transform.Find("EndPoint").position;
			obj.rotation = transform.Find("EndPoint").rotation;
			transform.parent = obj;
			obj.GetComponent<ForcedJumpRotater>().SetVehicleAttributes(currentSpeed, myRigidbody);
		}
		else if (mountedState == MountedState.Mounted) {
			Debug.Log(savedSwipeVectorBeforeRotater);
			GameplayManager.inputController.ForceJumped(savedSwipeVectorBeforeRotater.normalized);
			mountedState = MountedState.Justleft;
		}
	}

	public void SetRotationStraight() {
		transform.localEulerAngles = new Vector3(0f, rotationYToSet, 0f);
	}

	public void ForceJump() {
		if (mountedState == MountedState.Mounted) {
			// Passes the heading saved by ForceJumpStart without normalizing it, so its length is
			// the car's speed at that moment.
			GameplayManager.inputController.ForceJumped(savedSwipeVectorBeforeRotater);
		}
	}

	void SpawnWTFAngry(WTFAngryType wtfAngryType) {
		// Angry uses this car's own prefab and WTF the shared one; the instance follows WTFGroup
		// and starts wobbling.
		if (wtfAngryType == WTFAngryType.WTF) {
			wtfAngry = Instantiate(GameplayManager.vehicleManager.GetWTF());
		}
		else if (wtfAngryType == WTFAngryType.Angry) {
			wtfAngry = Instantiate(myAngry);
		}
		wtfAngry.GetComponent<WTFAngry>().SetTransformToFollow(transform.Find("WTFGroup"));
		wtfRotationSinMultiplier = 2.5f;
	}

	public void SetRotationValue(float strafeValue) {
		// Maps strafe input -1..1 linearly to -35..35 degrees: 0 gives 0 and 0.5 gives 17.5. Lerp
		// clamps values outside the range.
		wantedRotationValue = Mathf.Lerp(-35f, 35f, (strafeValue + 1f)/2f);
	}

	public Vector2 GetForwardVector() {
		// Builds a 2D vector from the forward x and z, scaled to currentSpeed without the ostrich
		// extra speed.
		return new Vector3(transform.forward.x, transform.forward.z).normalized * currentSpeed;
	}

	public void DisableHeadstartMode() {
		// Drops from the 5x head-start speed set in MountVehicle back to mountedSpeed.
		wantedSpeed = mountedSpeed;
		if (normalVehicleType == NormalVehicleType.Ostrich) {
			startOstrichExtraSpeedIcrement = true;
		}
	}

	public void DisableSwitching() {
		switchingLanes = false;
		switchState = SwitchState.SwitchDisabled;
	}

	public void MountVehicle(bool jumped) {
		mountedState = MountedState.Mounted;
		// Switching is disabled so a lane change in progress does not fight the player's steering.
		switchState = SwitchState.SwitchDisabled;
		switchingLanes = false;
		onceMounted = true;
		// In head-start mode the car runs at 5 times mountedSpeed and skips the cop chase,
		// indicator, smoke and speed lines.
		if (GameplayManager.instance.GetHeadStartMode()) {
			wantedSpeed = mountedSpeed * 5f;
			Destroy(transform.Find("Glow").gameObject);
			Destroy(transform.Find("ArrowGroup").gameObject);
			return;
		}
		bool wantsToSpawnTutorialArrows = false;
		if (vehicleType == VehicleType.SportsCar) {
			if (!GameplayManager.instance.GetRacingMode()) {
				if (!GameplayManager.instance.GetJustRevived()) {
					GameplayManager.instance.StartSportsCarCopChase(wantsToSpawnTutorialArrows);
				}
				Destroy(transform.Find("Glow").gameObject);
				Destroy(transform.Find("ArrowGroup").gameObject);
			}
		}
		else {
			SpawnWTFAngry(WTFAngryType.Angry);
			if (transform.Find("ArrowGroup")) {
				Destroy(transform.Find("ArrowGroup").gameObject);
			}
		}
		// In a race the lerped model is zeroed; racing motion comes from rpUpdate once StartRace
		// runs.
		if (!GameplayManager.instance.GetRacingMode()) {
			wantedSpeed = mountedSpeed;
		}
		else {
			currentSpeed = 0f;
			wantedSpeed = 0f;
		}
		if (normalVehicleType == NormalVehicleType.Ostrich) {
			startOstrichExtraSpeedIcrement = true;
		}
		Instantiate(GameplayManager.vehicleManager.GetCarSmoke(), transform);
		// Only sports cars and ostriches get speed lines. .material gives this renderer its own
		// material instance, and the original tint is saved so later alpha changes keep its
		// colour.
		if (vehicleType == VehicleType.SportsCar || normalVehicleType == NormalVehicleType.Ostrich) {
			Transform obj = Instantiate(GameplayManager.vehicleManager.GetSpeedLines(), transform);
			speedLinesMaterial = obj.Find("Lines").GetComponent<Renderer>().material;
			speedLinesColor = speedLinesMaterial.GetColor("_TintColor");
		}
	}

	private void ChangeSpeedLinesAccordingToSpeed() {
		float currSpeed = 0f;
		if (GameplayManager.instance.GetRacingMode()) {
			currSpeed = rpCurrentSpeed;
		}
		else {
			currSpeed = currentSpeed + ostrichExtraSpeed;
		}
		// Alpha fades in between speeds 45 and 60: at 52.5 it is 0.5, and at 45 or below it is 0.
		float normalizedWeight = Mathf.InverseLerp(45f, 60f, currSpeed);
		speedLinesMaterial.SetColor("_TintColor", new Color(speedLinesColor.r, speedLinesColor.g, speedLinesColor.b, normalizedWeight));
	}

	public void UnMountVehicle() {
		// The player's sports car keeps driving at 20 after being left. Acceleration doubles on
		// every call, so the abandoned car reaches its new speed faster.
		if (vehicleType == VehicleType.SportsCar) {
			normalSpeed = 20f;
			wantedSpeed = 20f;
		}
		mountedState = MountedState.Justleft;
		wantedSpeed = normalSpeed;
		tutorialFrontCar = false;
		acceleration = acceleration * 2f;
		ostrichExtraSpeed = 0f;
		if (wtfAngry) {
			Destroy(wtfAngry.gameObject);
		}
	}

	public void SetLane(float lane, float laneCenter) {
		currentLane = lane;
		currentLaneCenter = laneCenter;
	}

	public void SetX() {
		currentPositionX = currentLaneCenter;
		transform.position = new Vector3(currentPositionX, 0f, transform.position.z);
	}

	public float GetLane() {
		return currentLane;
	}

	public float GetMountedSpeed() {
		return mountedSpeed;
	}

	public float GetCurrentSpeed() {
		return currentSpeed + ostrichExtraSpeed;
	}

	public void DisableTint() {
		objectToTint.GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.black);
	}

	public void EnableTint() {
		objectToTint.GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.yellow);
	}

	public void SetBackwardVehicle() {
		// Opposite-lane cars face 180 degrees so local Translate moves them toward -z, and the
		// straightening code in Update targets 180 for them.
		transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		mountable = false;
		oppositeLaneCar = true;
		rotationYToSet = 180f;
		wantedRotationValue = 180f;
	}

	public bool IsMountable() {
		return mountable;
	}

	public void SetMountableFalse() {
		mountable = false;
	}

	public float GetWantedSpeed() {
		return wantedSpeed;
	}

	public MountedState GetMountedState() {
		return mountedState;
	}

	public float GetSwitchLane(float inputLane, int change) {
		// On a whole lane it steps by change; on a fractional lane it rounds in the direction of
		// change, ignoring its size. Examples: 2 with +1 gives 3; 2.5 with -1 gives 2.
		if (inputLane == Mathf.Round(inputLane)) {
			return inputLane + change;
		}
		if (change < 0) {
			return Mathf.Floor(inputLane);
		}
		return Mathf.Ceil(inputLane);
	}

	public void ObjectInFront(Transform objectInFront, bool forced) {
		// In the normal case, only a free traffic car that is faster than what is ahead reacts. A
		// vehicle ahead that is not Free is ignored, and an obstacle counts as speed 0 for the
		// comparison.
		if (!forced) {
			if (vehicleType == VehicleType.SportsCar || mountedState == MountedState.Mounted || switchState != SwitchState.CanSwitch || switchingLanes) {
				return;
			}
			float objectInFrontSpeed = 0f;
			if (objectInFront.GetComponent<Vehicle>()) {
				objectInFrontSpeed = objectInFront.GetComponent<Vehicle>().GetWantedSpeed();
				if (objectInFront.GetComponent<Vehicle>().GetMountedState() != MountedState.Free) {
					return;
				}
			}
			if (GetComponent<Vehicle>().GetWantedSpeed() <= objectInFrontSpeed) {
				return;
			}
			// For an obstacle below the 1000 health threshold, the fallback speed becomes
			// normalSpeed; heavier obstacles keep 0, so a blocked car would stop.
			if (objectInFront.GetComponent<Obstacle>()) {
				if (objectInFront.GetComponent<Obstacle>().GetHealthReduction() < 1000f) {
					objectInFrontSpeed = normalSpeed;
				}
			}
			// Tries the lower lane index first, then the higher one; if neither is free, a non-AI
			// car slows to the speed ahead. currentLane is recomputed from the car's x before the
			// target is chosen.
			if (IsLeftLaneAvailable()) {
				switchAngle = 15f;
				currentLane = GameplayManager.vehicleManager.GetMyLane(transform.position.x);
				SwitchToLane(GetSwitchLane(currentLane, -1));
			}
			else if (IsRightLaneAvailable()) {
				switchAngle = 15f;
				currentLane = GameplayManager.vehicleManager.GetMyLane(transform.position.x);
				SwitchToLane(GetSwitchLane(currentLane, 1));
			}
			else if (vehicleType != VehicleType.SportsCarAI) {
				wantedSpeed = objectInFrontSpeed;
			}
		}
		else if (mountedState != MountedState.Mounted) {
			// A forced switch applies to any unmounted car and ignores switchState: a car left of
			// the object with a lane below moves down one index; otherwise it moves up unless
			// already in the last lane. forceSwitching then keeps GotHitNPC from cancelling the
			// switch.
			if (transform.position.x < objectInFront.position.x && currentLane > 0f) {
				switchAngle = 15f;
				SwitchToLane(GetSwitchLane(currentLane, -1));
				forceSwitching = true;
			}
			else if (currentLane < GameplayManager.vehicleManager.GetNumLanes() - 1f) {
				switchAngle = 15f;
				SwitchToLane(GetSwitchLane(currentLane, 1));
				forceSwitching = true;
			}
		}
	}

	bool IsLeftLaneAvailable() {
		// Returns true only in racing mode, outside tutorial and head start, when not in lane 0
		// and neither the StartPoint nor the EndPoint ray finds a vehicle or obstacle within one
		// lane width to the side. Outside racing, traffic therefore only slows and never changes
		// lanes to avoid.
		if (!GameplayManager.instance.GetRacingMode()) {
			return false;
		}
		if (currentLane <= 0f || GameplayManager.instance.GetTutorialMode() || GameplayManager.instance.GetHeadStartMode()) {
			return false;
		}
		RaycastHit hit;
        if (Physics.Raycast(transform.Find("StartPoint").position, -1f * transform.right, out hit, GameplayManager.instance.GetLaneWidth(), ForwardDetectorLayers))
        {
            return false;
        }
        if (Physics.Raycast(transform.Find("EndPoint").position, -1f * transform.right, out hit, GameplayManager.instance.GetLaneWidth(), ForwardDetectorLayers))
        {
            return false;
        }
		return true;
	}

	bool IsRightLaneAvailable() {
		// The same checks to the right, except that lane 5 is treated as the last lane and the
		// sports car lane must be reported clear.
		if (!GameplayManager.instance.GetRacingMode()) {
			return false;
		}
		if (currentLane == 5f || !GameplayManager.instance.GetIsSportsCarLaneClear() || GameplayManager.instance.GetHeadStartMode()) {
			return false;
		}
		if (GameplayManager.instance.GetTutorialMode()) {
			return false;
		}
		RaycastHit hit;
        if (Physics.Raycast(transform.Find("StartPoint").position, transform.right, out hit, GameplayManager.instance.GetLaneWidth(), ForwardDetectorLayers))
        {
            return false;
        }
        if (Physics.Raycast(transform.Find("EndPoint").position, transform.right, out hit, GameplayManager.instance.GetLaneWidth(), ForwardDetectorLayers))
        {
            return false;
        }
		return true;
	}

	void SwitchToLane(float laneToSwitch) {
		// Starts the Rotating phase from a straight heading, aiming the yaw switchAngle degrees
		// toward the target; the clamps are ordered by direction, with the target center bounding
		// the switch on its side.
		switchLaneIndex = laneToSwitch;
		switchLaneCenter = GameplayManager.vehicleManager.GetLaneCenter(switchLaneIndex);
		switchingLanes = true;
		switchState = SwitchState.Rotating;
		switchClamps = new float[2];
		rotationYToSet = 0;
		if (switchLaneIndex < currentLane) {
			switchClamps[0] = switchLaneCenter;
			switchClamps[1] = GameplayManager.vehicleManager.GetLaneCenter(currentLane);
			wantedRotationValue = rotationYToSet - switchAngle;
		}
		else {
			switchClamps[0] = GameplayManager.vehicleManager.GetLaneCenter(currentLane);
			switchClamps[1] = switchLaneCenter;
			wantedRotationValue = rotationYToSet + switchAngle;
		}
	}

	void SwitchLanes() {
		// Rigidbody velocity is zeroed each frame so physics contacts cannot push the car off its
		// path. In the Rotating phase the angled heading holds, and the forward motion in Update
		// carries the car sideways until EndPoint crosses the target center.
		myRigidbody.velocity = Vector3.zero;
		if (switchState == SwitchState.Rotating) {
			if (switchLaneIndex < currentLane) {
				if (transform.Find("EndPoint").position.x < switchLaneCenter) {
					wantedRotationValue = 0f;
					if (oppositeLaneCar) {
						wantedRotationValue = 180f;
					}
					switchingBackX = transform.position.x;
					switchState = SwitchState.Rotatingback;
				}
			}
			else if (transform.Find("EndPoint").position.x > switchLaneCenter) {
				wantedRotationValue = 0f;
				if (oppositeLaneCar) {
					wantedRotationValue = 180f;
				}
				switchingBackX = transform.position.x;
				switchState = SwitchState.Rotatingback;
			}
			rotationYToSet = Mathf.Lerp(rotationYToSet, wantedRotationValue, Time.deltaTime * handling);
			rotationYToSet = Mathf.Clamp(rotationYToSet, -40f, 40f);
			transform.localEulerAngles = new Vector3(0f, rotationYToSet, 0f);
		}
		else if (switchState == SwitchState.Rotatingback) {
			// Rotatingback eases x toward the target center at rate 5 while the yaw returns to
			// straight; once within 0.1 degrees, the car snaps to the center, commits the new lane
			// and can switch again.
			switchingBackX = Mathf.Lerp(switchingBackX, switchLaneCenter, Time.deltaTime * 5f);
			rotationYToSet = Mathf.Lerp(rotationYToSet, wantedRotationValue, Time.deltaTime * handling);
			rotationYToSet = Mathf.Clamp(rotationYToSet, -40f, 40f);
			transform.localEulerAngles = new Vector3(0f, rotationYToSet, 0f);
			transform.position = new Vector3(switchingBackX, 0f, transform.position.z);
			if (Mathf.Abs(rotationYToSet - wantedRotationValue) < 0.1f) {
				rotationYToSet = 0f;
				transform.localEulerAngles = new Vector3(0f, rotationYToSet, 0f);
				switchState = SwitchState.CanSwitch;
				transform.position = new Vector3(switchLaneCenter, 0f, transform.position.z);
				SetLane(switchLaneIndex, switchLaneCenter);
				SetX();
				switchingLanes = false;
			}
		}
		// Applied in both phases, keeping x between the old and new lane centers.
		float xPos = Mathf.Clamp(transform.position.x, switchClamps[0], switchClamps[1]);
		transform.position = new Vector3(xPos, 0f, transform.position.z);
	}

	float GetTranslateXForSwitching() {
		// Returns a sideways speed of ±handling toward the target lane, with the sign flipped for
		// opposite-lane cars; once x reaches or passes the target center it commits the lane and
		// returns 0. Equal indices return 0 without any change.
		float directionSign = 1f;
		if (oppositeLaneCar) {
			directionSign = -1f;
		}
		if (switchLaneIndex < currentLane) {
			if (transform.position.x > switchLaneCenter) {
				return -handling * directionSign;
			}
			SetLane(switchLaneIndex, switchLaneCenter);
			SetX();
			switchingLanes = false;
			return 0f;
		}
		if (switchLaneIndex > currentLane) {
			if (transform.position.x < switchLaneCenter) {
				return handling * directionSign;
			}
			SetLane(switchLaneIndex, switchLaneCenter);
			SetX();
			switchingLanes = false;
			return 0f;
		}
		return 0f;
	}

	public void StopThisCar() {
		// The coroutine reasserts the stop every frame for 2 s, because other methods can still
		// write wantedSpeed afterwards.
		StartCoroutine("KeepStoppingThisCar");
		wantedSpeed = 0f;
		mountable = false;
		switchingLanes = false;
		switchState = SwitchState.SwitchDisabled;
	}

	IEnumerator KeepStoppingThisCar() {
		float stopWaitTime = 0f;
		while (stopWaitTime < 2f) {
			wantedSpeed = 0f;
			mountable = false;
			switchingLanes = false;
			switchState = SwitchState.SwitchDisabled;
			stopWaitTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	public void GotHitNPC() {
		// For 0.5 s, Update stops straightening and clamping this car, and a normal lane switch is
		// cancelled while a forced one continues. AI racers also take a speed penalty.
		if (vehicleType == VehicleType.SportsCarAI) {
			ChangeSpeed(-1f);
		}
		gettingHitWait = 0.5f;
		if (!forceSwitching) {
			switchingLanes = false;
		}
	}

	Vector3 GetMeanCollisionPoint(ContactPoint[] givenContactPoints) {
		// Averages the contact points; an empty array returns the zero vector.
		Vector3 result = Vector3.zero;
		for (int i = 0; i < givenContactPoints.Length; i++) {
			result += 1f/(givenContactPoints.Length) * givenContactPoints[i].point;
		}
		return result;
	}

	public int GetVehicleSize() {
		// Sizes used in collision comparisons: ostrich 0, bull 1, elephant 2, any other type -1.
		if (normalVehicleType == NormalVehicleType.Ostrich) {
			return 0;
		}
		if (normalVehicleType == NormalVehicleType.Bull) {
			return 1;
		}
		if (normalVehicleType == NormalVehicleType.Elephant) {
			return 2;
		}
		return -1;
	} 

	void HandlePhysics(bool wasFirstHit, int layer, Collision collision) {
		// Covers two cases: the mounted car hitting another vehicle launches that vehicle, and any
		// cop car contact launches this car. Only a first hit launches anything.
		if ((layer == VehicleLayer && mountedState == MountedState.Mounted) || layer == CopCarLayer) {
			Vehicle otherVehicleScript = null;
			if (layer == VehicleLayer) {
				otherVehicleScript = collision.gameObject.GetComponent<Vehicle>();
			}
			Vector3 meanCollisionPoint = GetMeanCollisionPoint(collision.contacts);
			if (wasFirstHit) {
				if (layer == VehicleLayer) {
					otherVehicleScript.SetDramaticDeathSequence(true);
				}
				else {
					SetDramaticDeathSequence(true);
				}
				// A bigger size difference means a higher launch: a bull (1) hitting an ostrich
				// (0) gives y 30 * 3 = 90, while an ostrich hitting an elephant gives 30 * 0 = 0.
				// Cop hits always use a difference of 1, so y is 90.
				int vehicleSizeDifference = 1;
				if (layer == VehicleLayer) {
					vehicleSizeDifference = GetVehicleSize() - otherVehicleScript.GetVehicleSize();
				}
				else {
					vehicleSizeDifference = 1;
				}
				Rigidbody otherVehicleRigidBody = collision.gameObject.GetComponent<Rigidbody>();
				Vector3 onHitForce;
				// For a vehicle hit, the push points from the contact toward the other vehicle;
				// for a cop hit, it points from the cop car toward the contact. Its x and z scale
				// the sideways and backward launch, and its x sign sets the spin.
				if (layer == VehicleLayer) {
					onHitForce = otherVehicleRigidBody.transform.position - meanCollisionPoint;
				}
				else {
					onHitForce = meanCollisionPoint - otherVehicleRigidBody.transform.position;
				}
				if (layer == VehicleLayer) {
					otherVehicleRigidBody.freezeRotation = false;
				}
				else {
					myRigidbody.freezeRotation = false;
				}
				float x_velocity = 30f  * onHitForce.x;
				float y_velocity = 30f * (2 + vehicleSizeDifference);
				float z_velocity = -10f * onHitForce.z + 30f;
				if (layer == VehicleLayer) {
					otherVehicleRigidBody.velocity = new Vector3(x_velocity, y_velocity, z_velocity);
				}
				else {
					myRigidbody.velocity = new Vector3(x_velocity, y_velocity, z_velocity);
				}
				float factorAngular = -10f * Mathf.Sign(onHitForce.x);
				if (layer == VehicleLayer) {
					otherVehicleRigidBody.angularVelocity = new Vector3(0f, 0f, factorAngular);
					// Drag scales with the launched vehicle's size: an elephant (2) gets drag 6
					// and angular drag 4, an ostrich 0. Its collider is disabled so it causes no
					// further hits, and it can no longer be mounted.
					otherVehicleRigidBody.drag = 3f * otherVehicleScript.GetVehicleSize();
					otherVehicleRigidBody.angularDrag = 2f * otherVehicleScript.GetVehicleSize();
					collision.gameObject.GetComponent<Collider>().enabled = false;
					otherVehicleScript.SetMountableFalse();
				}
				else {
					myRigidbody.angularVelocity = new Vector3(0f, 0f, factorAngular);
					myRigidbody.drag = 6f;
					myRigidbody.angularDrag = 4f;
					GetComponent<Collider>().enabled = false;
					SetMountableFalse();
				}
				GameplayManager.instance.ShakeCamera(0.2f, 0.25f);
				// The impact effect is parented to this car and destroyed after 2 s.
				Destroy(Instantiate(GameplayManager.vehicleManager.GetVehicleImpact(), meanCollisionPoint, Quaternion.identity, transform).gameObject, 2f);
			}
		}
	}

	private void rpHandleHit(Collision givenCollision, int givenLayer) {
		// Between vehicles, only the rear car loses speed: if this car is behind, it loses
		// rpVehicleImpactNormalized of its speed (5% by default, so 80 drops to 76); otherwise the
		// other car is told to. Obstacles cost the player's car 20% by default and an AI 75% of
		// its own fraction; harmless obstacles cost nothing.
		float healthReduction = 0f;
		if (givenCollision.gameObject.GetComponent<Obstacle>()) {
			healthReduction = givenCollision.gameObject.GetComponent<Obstacle>().GetHealthReduction();
		}
		if (givenLayer == VehicleLayer) {
			if (transform.position.z < givenCollision.transform.position.z) {
				float speedLoss = rpVehicleImpactNormalized * rpCurrentSpeed;
				rpCurrentSpeed = Mathf.Max(0f, rpCurrentSpeed - speedLoss);
			}
			else {
				givenCollision.transform.GetComponent<Vehicle>().rpHandleHitOtherVehicle();
			}
		}
		else if (givenLayer == ObstacleLayer) {
			if (healthReduction > 0f) {
				if (vehicleType == VehicleType.SportsCar) {
					float speedLoss = rpObstacleImpactNormalized * rpCurrentSpeed;
					rpCurrentSpeed = Mathf.Max(0f, rpCurrentSpeed - speedLoss);
				}
				else if (vehicleType == VehicleType.SportsCarAI) {
					float speedLoss = 0.75f * rpObstacleImpactNormalized * rpCurrentSpeed;
					rpCurrentSpeed = Mathf.Max(0f, rpCurrentSpeed - speedLoss);
				}
			}
		}
	}

	public void rpHandleHitOtherVehicle() {
		// Applies this car's own vehicle impact fraction, so a random AI's 10% applies even when
		// the player rams it.
		float speedLoss = rpVehicleImpactNormalized * rpCurrentSpeed;
		rpCurrentSpeed = Mathf.Max(0f, rpCurrentSpeed - speedLoss);
	}

	void GotHit(bool wasFirstHit, int layer, Collision collision) {
		// Launch physics run before the head-start check, so a mounted head-start car still
		// launches others but takes no damage or penalties.
		if (!GameplayManager.instance.GetRacingMode()) {
			HandlePhysics(wasFirstHit, layer, collision);
		}
		if (GameplayManager.instance.GetHeadStartMode() && mountedState == MountedState.Mounted) {
			return;
		}
		if (GameplayManager.instance.GetRacingMode()) {
			rpHandleHit(collision, layer);
		}
		// Obstacle damage is tiered: 0 is harmless, below 1 is a light hit, above 1000 is the
		// fatal class, and anything else is normal health loss.
		if (layer == ObstacleLayer) {
			float healthReduction = collision.gameObject.GetComponent<Obstacle>().GetHealthReduction();
			// Racing cars and ostriches are slowed by any harmful obstacle, mounted or not.
			// ChangeSpeed assigns rather than accumulates, so the repeated calls further down have
			// the same effect as one.
			if (vehicleType == VehicleType.SportsCarAI || vehicleType == VehicleType.SportsCar || normalVehicleType == NormalVehicleType.Ostrich) {
				if (healthReduction > 0f) {
					ChangeSpeed(-1f);
				}
			}
			collision.gameObject.GetComponent<Obstacle>().GotHit();
			if (mountedState == MountedState.Mounted) {
				if (healthReduction == 0f) {
					GameplayManager.instance.ShakeCamera(0.1f, 0.1f);
				}
				else if (healthReduction < 1f) {
					GameplayManager.instance.ShakeCamera(0.2f, 0.1f);
				}
				else {
					GameplayManager.instance.ShakeCamera(0.2f, 0.25f);
				}
			}
			// Fatal-class obstacles zero health outside racing unless the car is an elephant or
			// celebrations are on, and always zero it when the obstacle is indestructible; AI
			// racers are exempt from all of this.
			if (healthReduction > 1000f) {
				if (vehicleType == VehicleType.SportsCarAI) {
				}
				else {
					if (!GameplayManager.instance.GetRacingMode()) {
						if (normalVehicleType != NormalVehicleType.Elephant) {
							if (!GameplayManager.instance.GetCarCelebrations()) {
								currentHealth = 0f;
							}
						}
					}
					if (!collision.gameObject.GetComponent<Obstacle>().IsDestructible()) {
						currentHealth = 0f;
					}
					if (mountedState == MountedState.Mounted) {
						if (GameplayManager.instance.startedFromMenu) {
							GameplayManager.ingameTracker.GotHitByObstacle(collision.gameObject.GetComponent<Obstacle>().GetObstacleID());
							if (collision.gameObject.GetComponent<Obstacle>().GetObstacleID() == 1) {
								AudioManager.instance.PlaySoundEffect("RockImpact");
							}
							else {
								AudioManager.instance.PlaySoundEffect("HardCollision");
							}
						}
						if (normalVehicleType != NormalVehicleType.Elephant || vehicleType == VehicleType.SportsCar) {
							GameplayManager.instance.IncreasePoliceBarByHitDuringNormalMode();
						}
					}
				}
			}
			else {
				// Normal damage lowers health only for a mounted non-elephant that is not a sports
				// car, outside racing. The clamp keeps health at least 0 so the exact test in
				// CheckForHealthZero can match.
				if (mountedState == MountedState.Mounted && normalVehicleType != NormalVehicleType.Elephant) {
					if (!GameplayManager.instance.GetRacingMode() && vehicleType != VehicleType.SportsCar) {
						currentHealth -= healthReduction;
					}
					currentHealth = Mathf.Clamp(currentHealth, 0f, 100000f);
					if (GameplayManager.instance.startedFromMenu) {
						GameplayManager.ingameTracker.GotHitByObstacle(collision.gameObject.GetComponent<Obstacle>().GetObstacleID());
						AudioManager.instance.PlaySoundEffect("SoftCollision");
					}
				}
				if (mountedState == MountedState.Mounted && healthReduction > 0f) {
					if (normalVehicleType != NormalVehicleType.Elephant || vehicleType == VehicleType.SportsCar) {
						ChangeSpeed(-1f);
						GameplayManager.instance.IncreasePoliceBarByHitDuringNormalMode();
					}
					if (normalVehicleType != NormalVehicleType.Elephant && vehicleType == VehicleType.Normal) {
						ChangeSpeed(-1f);
					}
				}
			}
			if (mountedState == MountedState.Mounted && healthReduction > 0f) {
				GameplayManager.instance.SetDeathReason("obstacle-collision");
			}
			CheckForHealthZero();
		}
		else {
			// Unmounted cars get the short hit reaction; an unmounted player sports car does
			// nothing else.
			if (mountedState != MountedState.Mounted) {
				if (vehicleType == VehicleType.SportsCar) {
					GotHitNPC();
					return;
				}
				GotHitNPC();
			}
			float factor = 0.05f;
			if (wasFirstHit) {
				factor = 0.3f;
			}
			if (mountedState == MountedState.Mounted) {
				if (layer != CopCarLayer) {
					GameplayManager.instance.SetDeathReason("car-collision");
					if (!GameplayManager.instance.GetRacingMode()) {
						if (vehicleType != VehicleType.SportsCar) {
							// Outside racing, hitting a bigger vehicle kills the rider, except for
							// the vehicle they last rode.
							if (GetVehicleSize() < collision.gameObject.GetComponent<Vehicle>().GetVehicleSize()) {
								if (collision.gameObject.transform != GameplayManager.vehicleManager.GetLastMounted()) {
									currentHealth = 0f;
								}
							}
						}
					}
				}
				else {
					Debug.Log("COPHIT");
					GameplayManager.instance.SetDeathReason("cop-car-collision");
					// Outside racing, a cop car kills the mounted rider.
					if (!GameplayManager.instance.GetRacingMode()) {
						currentHealth = 0f;
					}
				}
			}
			currentHealth = Mathf.Clamp(currentHealth, 0f, 100000f);
			if (vehicleType == VehicleType.SportsCar) {
				Debug.Log("SPORTS CAR HIT");
				GameplayManager.instance.IncreasePoliceBarDuringCaptureMode();
				ChangeSpeed(-1f);
			}
			else if (vehicleType == VehicleType.SportsCarAI) {
				ChangeSpeed(-1f);
			}
			else if (mountedState == MountedState.Mounted) {
				if (normalVehicleType != NormalVehicleType.Elephant || vehicleType == VehicleType.SportsCar) {
					// Police pressure increases unless the other car is the one last ridden.
					if (collision.gameObject.transform != GameplayManager.vehicleManager.GetLastMounted()) {
						GameplayManager.instance.IncreasePoliceBarByHitDuringNormalMode();
					}
				}
				if (normalVehicleType != NormalVehicleType.Elephant && vehicleType == VehicleType.Normal) {
					ChangeSpeed(-1f);
				}
			}
			CheckForHealthZero();
		}
	}

	public float GetVehicleHealth() {
		return currentHealth;
	}

	void CheckForHealthZero() {
		// During celebrations, health is refilled instead. Outside racing, zero health makes the
		// car unmountable: a mounted car with death not yet underway triggers death and ejects the
		// rider with no rotater, and any other car is stopped. In racing mode, zero health has no
		// effect here.
		if (GameplayManager.instance.GetCarCelebrations()) {
			currentHealth = totalHealth;
			return ;
		}
		if (currentHealth == 0f) {
			if (!GameplayManager.instance.GetRacingMode()) {
				mountable = false;
				if (mountedState == MountedState.Mounted && !GameplayManager.instance.dead && !GameplayManager.instance.almostDead) {
					GameplayManager.instance.DeathByHealthZero();
					ForceJumpStart(false);
				} else {
					StopThisCar();
				}
			}
		}
	}

	void ChangeSpeed(float changeValue) {
		// A positive value boosts wantedSpeed to base +20, a negative one cuts it to 65% of base;
		// the base is mountedSpeed for the ridden car and racing cars and normalSpeed otherwise,
		// so mountedSpeed 30 gives 50 or 19.5. An ostrich hit only loses its extra speed and
		// starts no timer. The effect lasts 1.5 s through HandleSpeedChange, and the sports car's
		// needle swings to -90 or 90 for 2.2 s.
		bool isPositive = changeValue > 0f;
		if (normalVehicleType == NormalVehicleType.Ostrich && !isPositive) {
			ostrichExtraSpeed = 0f;
			return;
		}
		if (mountedState == MountedState.Mounted || vehicleType == VehicleType.SportsCarAI || vehicleType == VehicleType.SportsCar) {
			if (isPositive) {
				wantedSpeed = mountedSpeed + 20f;
			}
			else {
				wantedSpeed = mountedSpeed * 0.65f;
			}
		}
		else if (isPositive) {
			wantedSpeed = normalSpeed + 20f;
		}
		else {
			wantedSpeed = normalSpeed * 0.65f;
		}
		increasedSpeedTime = 1.5f;
		speedChanged = true;
		if (vehicleType == VehicleType.SportsCar) {
			if (isPositive) {
				speedometerNeedleRotationValue = -90f;
				SetNOSParticles(true);
			}
			else {
				speedometerNeedleRotationValue = 90f;
			}
			needleShowTime = 2.2f;
		}
	}

	void SetNOSParticles(bool shouldEnable) {
		// Only the player's sports car has nitro particle objects to toggle.
		if (vehicleType == VehicleType.SportsCar) {
			transform.Find("NitroR").gameObject.SetActive(shouldEnable);
			transform.Find("NitroL").gameObject.SetActive(shouldEnable);
		}
	}

	void OnCollisionEnter(Collision collision) {
		// After the car has been ridden once, contacts during pause or death are ignored, except
		// those with cop cars.
		if (onceMounted) {
			if (GameplayManager.instance.dead || GameplayManager.instance.gamePaused || GameplayManager.instance.almostDead) {
				if (collision.gameObject.layer != CopCarLayer) {
					return;
				}
			}
		}
		// Vehicle and cop contacts always count; obstacles count only when not already marked as
		// hit.
		if (collision.gameObject.layer == VehicleLayer || collision.gameObject.layer == CopCarLayer) {
			if (GameplayManager.instance.startedFromMenu && !GameplayManager.instance.gamePaused && !GameplayManager.instance.dead) {
				AudioManager.instance.PlaySoundEffect("CarCollision");
			}
			GotHit(true, collision.gameObject.layer, collision);
		}
		else if (collision.gameObject.layer == ObstacleLayer && !collision.gameObject.GetComponent<Obstacle>().GetAlreadyHit()) {
			GotHit(true, collision.gameObject.layer, collision);
		}
	}

	public void NitroCollected() {
		ChangeSpeed(1f);
	}

	public void ActivateNitro() {
		ChangeSpeed(1f);
	}

	void SetNeedle() {
		speedometerNeedleRotationCurrentValue = Mathf.Lerp(speedometerNeedleRotationCurrentValue, speedometerNeedleRotationValue, Time.deltaTime * 5f);
		speedometerNeedle.localEulerAngles = new Vector3(0f, 0f, speedometerNeedleRotationCurrentValue);
	}

	void OnCollisionStay(Collision collision) {
		// Continuous contact passes wasFirstHit false, so nothing is launched, but vehicle contact
		// penalties repeat on each physics step while the cars touch. During pause or death, all
		// stay contacts are ignored, cops included.
		if (onceMounted) {
			if (GameplayManager.instance.dead || GameplayManager.instance.gamePaused || GameplayManager.instance.almostDead) {
				return;
			}
		}
		if (collision.gameObject.layer == VehicleLayer || collision.gameObject.layer == CopCarLayer) {
			// Stay contacts pass VehicleLayer and ObstacleLayer, so cop-car contact here is
			// handled as a vehicle hit.
			GotHit(false, VehicleLayer, collision);
		}
		else if (collision.gameObject.layer == ObstacleLayer && !collision.gameObject.GetComponent<Obstacle>().GetAlreadyHit()) {
			GotHit(false, ObstacleLayer, collision);
		}
	}

	float GetCollisionIntensity(Collision givenCollision) {
		// Non-vehicles score 0 and a stationary other vehicle 1500. Each velocity is rescaled to
		// the length of its z part, and the relative velocity is projected on the line between the
		// cars, halved when the other car is behind or more to the side, then squared. Example:
		// this (0,0,2), other (0,0,1) straight ahead gives 1 * 1 = 1.
		if (givenCollision.gameObject.layer != VehicleLayer)
			return 0f;
		Vector3 velocityThis = manualVelocity;
		Vector3 velocityOther = givenCollision.rigidbody.GetComponent<Vehicle>().GetManualVelocity();
		if (velocityOther.magnitude < 0.001f)
			return 1500f;
		velocityThis = velocityThis / velocityThis.magnitude * Mathf.Abs(velocityThis.z);
		velocityOther = velocityOther / velocityOther.magnitude * Mathf.Abs(velocityOther.z);
		Vector3 relVel = velocityThis - velocityOther;
		Vector3 dirOfCollision = (givenCollision.transform.position - transform.position).normalized;
		float projectionMagnitude = Vector3.Project(relVel, dirOfCollision).magnitude;
		if (dirOfCollision.z < 0f || Mathf.Abs(dirOfCollision.z) < Mathf.Abs(dirOfCollision.x)) {
			projectionMagnitude = 0.5f * projectionMagnitude;
		}
		return projectionMagnitude * projectionMagnitude;
	}

	Vector3 GetManualVelocity() {
		return manualVelocity;
	}

	public void GotHitBySpikes(Obstacle obstacleScript) {
		// Every car slows, but only the mounted car takes damage. In racing, the tyres have a 2 s
		// cooldown and each hit removes 1/tyre count, so four tyres are gone after four hits.
		// Health is then zeroed unless celebrations are on, and CheckForHealthZero acts only
		// outside racing.
		ChangeSpeed(-1f);
		if (mountedState != MountedState.Mounted) {
			return;
		}
		if (GameplayManager.instance.GetRacingMode()) {
			if (tyreLastHitTime > 0f) {
				return;
			}
			tyreLastHitTime = 2f;
			tyreHealth -= 1f/(GameplayManager.instance.GetTyresCount());
			if (tyreHealth <= 0f) {
				currentHealth = 0f;
				GameplayManager.instance.SetTyreHealth();
				CheckForHealthZero();
			}
		}
		if (!GameplayManager.instance.GetCarCelebrations()) {
			currentHealth = 0f;
		}
		CheckForHealthZero();
		if (GameplayManager.instance.startedFromMenu) {
			GameplayManager.ingameTracker.GotHitByObstacle(obstacleScript.GetObstacleID());
		}
		if (mountedState == MountedState.Mounted && GameplayManager.instance.startedFromMenu) {
			AudioManager.instance.PlaySoundEffect("Spikes");
		}
	}

	public float GetTyreHealth() {
		return tyreHealth;
	}

	/// <summary>
	/// Names passed as strings to StartCoroutine; each must match a coroutine method name, as
	/// rpNitroModeSequence does.
	/// </summary>
	private enum rpCoroutineNames { rpNitroModeSequence }
}
