/*
 * Pulses the object's scale between 1 and glowMaxScale with a sine around their midpoint, or holds
 * it at 1 while blinking is disabled.
 */
using UnityEngine;

public class GlowBlinker : MonoBehaviour {

    [SerializeField] float glowMaxScale = 8f, glowSpeed = 10f;
    bool blinkEnabled = true;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        float glowFinalScale = 1f;
        if(blinkEnabled)
            glowFinalScale = (glowMaxScale-1f)/2f + 1f + ((glowMaxScale - 1f) / 2f) * Mathf.Sin(Time.time * glowSpeed);

        transform.localScale = Vector3.one * glowFinalScale;
        
	}

    public void SetBlinking(bool shouldEnable){
        blinkEnabled = shouldEnable;
    }
}
