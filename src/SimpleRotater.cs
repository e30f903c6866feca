using UnityEngine;

public class SimpleRotater : MonoBehaviour {

    [SerializeField] Vector3 rotationVector;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // rotationVector is in degrees per second. Unscaled time keeps it spinning while paused.
        transform.Rotate(rotationVector * Time.unscaledDeltaTime);
	}
}
