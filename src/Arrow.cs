using UnityEngine;

public class Arrow : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Bobs one unit up and down on unscaled time, so it keeps moving while paused.
        transform.localPosition = new Vector3(0f, Mathf.Sin(Time.unscaledTime * 10f), 0f);
	}
}
