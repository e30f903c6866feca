/*
 * Keeps an icon at a followed transform's position and destroys itself once that transform is
 * gone. Only the Angry type animates. Before StartBlinking, it is hidden once its 1.5-second delay
 * runs out. After StartBlinking, it blinks and is destroyed once timeShown seconds have passed.
 */
using UnityEngine;

public class WTFAngry : MonoBehaviour {

    [SerializeField] WTFAngryType myType;
    [SerializeField] AngryType myAngryType;
    [SerializeField] float timeShown = 2f, blinkSpeed = 10f;

    float blinkValue, sinValue;

    Transform transformToFollow;

    float initialDelayTime = 1.5f;

    bool startBlinking;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // A destroyed Unity object compares equal to null, so this also catches a destroyed
        // target.
        if(transformToFollow == null){
            Destroy(gameObject);
            return;
        }
        transform.position = transformToFollow.position;
        if(myType == WTFAngryType.Angry){
            if(startBlinking){
                Blink();
                timeShown -= Time.deltaTime;
                if(timeShown < 0f){
                    Destroy(gameObject);
                }
            }else{
                if(initialDelayTime < 0f){
                    transform.localScale = Vector3.zero;
                }
            }
            initialDelayTime -= Time.deltaTime;

        }
	}

    void Blink(){
        // The icon shows while the sine is positive, which is half of each cycle. At blinkSpeed
        // 10, one cycle lasts about 0.63 seconds.
        blinkValue = Mathf.Sin(sinValue);
        sinValue += Time.deltaTime * blinkSpeed;
        if(blinkValue > 0f){
            transform.localScale = Vector3.one;
        }else{
            transform.localScale = Vector3.zero;
        }
    }

    public void SetTransformToFollow(Transform followThisTransform){
        transformToFollow = followThisTransform;
    }

    public void StartBlinking(){
        startBlinking = true;
    }
}
