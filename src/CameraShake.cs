/*
 * Drives the camera through a random shake and several scripted glides, chosen each frame by
 * transitionState and the race-finish flag. State 1 glides to a raised view and after 2 seconds
 * hands over to state 2. State 2 climbs higher until EndTransition sets state 10. State 10 returns
 * to the local origin and then drops back to state 0. In state 0, shakes play around originalPos.
 * Each glide zeroes lerpSpeed when it starts, and lerpSpeed itself eases toward 1, so the movement
 * starts slowly and speeds up. Glides move this object's transform, while shakes move
 * camTransform.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour {
	public Transform camTransform;
	//How long the object should shake for.
	public float shakeDuration ;
	public float shakeAmount= 0.25f;
	public float decreaseFactor = 1f;
	[SerializeField]private Vector3 originalPos = Vector3.zero;
	private int transitionState = 0;
	private Vector3 startingOriginalPos;
	private Quaternion startingOriginalRotation;
	private float transitionWaitTime = 0;
	private bool raceAboutToFinish;
	private float lerpSpeed;

	void Awake() {
		if (camTransform == null) {
			// Without an assigned camTransform, the shake acts on this object's own transform.
			camTransform = GetComponent (typeof(Transform)) as Transform;
		}
	}
		
	void OnEnable() {
		// The rest position is recorded on enable. In racing mode, Start replaces it with a fixed
		// lowered position.
		originalPos = camTransform.localPosition;
	}
	private void Start(){
		if (GameplayManager.instance.GetRacingMode ()) {
			originalPos = new Vector3 (0, -4f, 0f);
			camTransform.localEulerAngles = new Vector3 (-3.3f, 0, 0);
		}
	}
	void Update () {
		if (raceAboutToFinish) {
			// Glides use unscaled time, so they keep moving when Time.timeScale is slowed or zero.
			transform.localRotation = Quaternion.Lerp (transform.localRotation, Quaternion.Euler (-11f, 0f, 0f), Time.unscaledDeltaTime * 3 * lerpSpeed);
			transform.localPosition = Vector3.Lerp (transform.localPosition, new Vector3 (0, -2.3f, 5.7f), Time.unscaledDeltaTime * 3 * lerpSpeed);
			lerpSpeed = Mathf.Lerp (lerpSpeed, 1f, Time.unscaledDeltaTime);
			// Once the race-finish glide has begun, the transition states and shaking are no
			// longer processed.
			return;
		}
		if (transitionState == 1) {
			transform.localPosition = Vector3.Lerp (transform.localPosition, new Vector3 (0.5f, 6f, 9f), Time.unscaledDeltaTime * 2 * lerpSpeed);
			transform.localRotation = Quaternion.Lerp (transform.localRotation, Quaternion.Euler (40, 0, 0), Time.unscaledDeltaTime * 1 * lerpSpeed);
			lerpSpeed = Mathf.Lerp (lerpSpeed, 1f, Time.unscaledDeltaTime);
			transitionWaitTime += Time.unscaledDeltaTime;
			// The wait uses unscaled seconds. State 2 has no exit of its own and lasts until
			// EndTransition is called.
			if (transitionWaitTime > 2f) {
				lerpSpeed = 0;
				transitionState = 2;
			}
		} else if (transitionState == 2) {
			transform.localPosition = Vector3.Lerp (transform.localPosition, new Vector3 (1f, 22f, 6f), Time.unscaledDeltaTime * 2 * lerpSpeed);
			transform.localRotation = Quaternion.Lerp (transform.localRotation, Quaternion.Euler (40, 0, 0), Time.unscaledDeltaTime * 1 * lerpSpeed);
			transitionWaitTime += Time.unscaledDeltaTime;
			lerpSpeed = Mathf.Lerp (lerpSpeed, 1f, Time.unscaledDeltaTime*0.5f);
		} else if (transitionState == 10) {
			transform.localPosition = Vector3.Lerp (transform.localPosition, Vector3.zero, Time.unscaledDeltaTime * 2.5f*lerpSpeed);
			transform.localRotation = Quaternion.Lerp (transform.localRotation, Quaternion.identity, Time.unscaledDeltaTime * 1.5f*lerpSpeed);
			lerpSpeed = Mathf.Lerp (lerpSpeed, 1f, Time.unscaledDeltaTime*0.8f);
			// The glide toward zero never lands exactly on it, so the camera is snapped once it is
			// within 0.001 units.
			if (transform.localPosition.magnitude < 0.001f) {
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
				transitionState = 0;
			}
		} else {
			
			if (shakeDuration > 0) {
				camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

				// The shake countdown uses scaled time. It freezes while the time scale is zero.
				shakeDuration -= Time.deltaTime * decreaseFactor;
			} else {
				shakeDuration = 0f;
				camTransform.localPosition = originalPos;
			}

		}
	}
	/// <summary>
	/// Replaces any running shake instead of adding to it.
	/// </summary>
	public void ShakeCamera(float duration, float intensity){
		shakeDuration = duration;
		shakeAmount = intensity;
	}
	public void StartTransition(){
		lerpSpeed = 0;
		transitionWaitTime = 0;
		transitionState = 1;
	}
	public void EndTransition(){
		lerpSpeed = 0;
		transitionState = 10;
	}
	public void RaceAboutToFinish(){
		StartCoroutine ("WaitBeforeLerpingCamera");
	}
	private IEnumerator WaitBeforeLerpingCamera(){
		yield return new WaitForSeconds (0.4f);
		// lerpSpeed is reset only on the first call. Later calls do not restart the easing.
		if (!raceAboutToFinish) {
			lerpSpeed = 0;
		}
		raceAboutToFinish = true;
	}
}
