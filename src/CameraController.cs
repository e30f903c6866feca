/*
 * Places the camera behind the player each frame, with its sideways position and yaw following the
 * player's x over a -12 to 12 range. LateUpdate repeats the placement after the player has moved
 * that frame.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	[SerializeField]private Vector3 offsetFromPlayer;
	private float cameraX;
	private float offsetX;
	[SerializeField]private float cameraStrafeLerpSpeed = 5f;
	[SerializeField]private float rotationX = 45f;
	private float lerpValue;
	[SerializeField]private float lerpXFactor = 0.8f;
	private float wantedRotY;
	private float currentRotY;
	private float extraDeadFactor = 0f;
	private float currentDeadFactor = 0f;
	
	void Start () {
		cameraX = 0;
		SetCamera ();
		// The first SetCamera call only fills wantedRotY. The camera x and yaw are then snapped
		// straight to their targets, so the camera does not ease in from zero on the first frames.
		cameraX = GameplayManager.instance.GetPlayerPosition ().x * lerpXFactor;
		currentRotY = wantedRotY;

		SetCamera ();

	}
	void LateUpdate () {
		SetCamera ();
	}

	private void SetCamera(){
		Vector3 playerPos = GameplayManager.instance.GetPlayerPosition ();
		// Example: player x 6 gives lerpValue 0.75. That makes offsetX -0.25 and, outside racing
		// mode, wantedRotY 12 - 27*0.75 = -8.25. Positions past ±12 are clamped to 0 or 1.
		lerpValue = Mathf.InverseLerp (-12f, 12f, playerPos.x);
		// offset x
		offsetX = Mathf.Lerp (0.5f, -0.5f, lerpValue );

		// y rot 
		if (GameplayManager.instance.GetRacingMode ()) {
			wantedRotY = Mathf.Lerp (8f, -10f, lerpValue);
		} else {
			wantedRotY = Mathf.Lerp (12f, -15f, lerpValue);
		}
		currentRotY = Mathf.Lerp (currentRotY, wantedRotY, Time.deltaTime*1.5f);


		cameraX = Mathf.Lerp (cameraX, playerPos.x * lerpXFactor, Time.deltaTime * cameraStrafeLerpSpeed);
		float clampedCameraX = Mathf.Clamp (cameraX + offsetX, -12.5f, 12.5f);

		// The height is half the player's y plus the offset's y. The x component of
		// offsetFromPlayer is not used.
		transform.localPosition = new Vector3 (clampedCameraX, playerPos.y / 2 + offsetFromPlayer.y, playerPos.z + offsetFromPlayer.z);
		transform.localEulerAngles = new Vector3(rotationX, currentRotY, 0);
	}
		
}
