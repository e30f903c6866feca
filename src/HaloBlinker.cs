/*
 * Pulses the attached Light's range between 1 and haloMaxScale along a sine wave that runs at
 * blinkSpeed radians per second.
 */
using UnityEngine;

public class HaloBlinker : MonoBehaviour {

    private Light lightComponent;
    [SerializeField] private float haloMaxScale = 8.0f;
    [SerializeField] private float blinkSpeed = 10.0f;

    void Start () {
        this.lightComponent = GetComponent<Light>();
    }
    
    void Update () {

        float currentHaloSize = 1.0f;
        // The range is the midpoint plus half the span times the sine. With a max of 8 that is 4.5
        // ± 3.5, so it swings from 1 to 8.
        currentHaloSize = (haloMaxScale - 1.0f) / 2.0f + 1.0f + (haloMaxScale - 1.0f) / 2.0f * Mathf.Sin(Time.time * blinkSpeed);
        this.lightComponent.range = currentHaloSize;
    }
}
