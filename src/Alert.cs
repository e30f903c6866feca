/*
 * Draws a flashing UI marker at a world object's screen position, kept inside a 180 by 320 area.
 * SetObjectToTrack must run before Init, because Init calls SetPosition, which reads the tracked
 * transform. After that, Update pulses the alpha, moves the marker again while the target exists,
 * and destroys it after 15 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert : MonoBehaviour {

    bool clampToY, clampToX;
    Transform objectToTrack;
    Image myImage;
    float alphaValue;
    RectTransform myRectTransform;

    float widthBy2 = 90f;
    float heightBy2 = 160f;
    float offset = 10f;
    float forceDestroyTime = 15f;

	// Use this for initialization
	void Start () {
		
	}
	
    public void Init() { 
        myImage = GetComponent<Image>();
        myRectTransform = GetComponent<RectTransform>();
        offset = myRectTransform.sizeDelta.x / 2f;
        SetPosition();
    }

	// Update is called once per frame
	void Update () {
        forceDestroyTime -= Time.deltaTime;
        if(forceDestroyTime <= 0f){
            Destroy(gameObject);
        }
        alphaValue = (Mathf.Sin(Time.time * 15f) + 1f) / 2f;
        myImage.color = new Color(1f,1f,1f,alphaValue);
        if(objectToTrack){
            SetPosition();
        }
	}

    void SetPosition(){

        Vector3 screenPoint = GameplayManager.mainCamera.WorldToViewportPoint(objectToTrack.position);
        screenPoint += new Vector3(-0.5f,-0.5f,0);
        Vector3 finalPoint;
        finalPoint = new Vector3(screenPoint.x * widthBy2 * 2f, screenPoint.y * heightBy2*2f, 0f);
        // The clamp uses half the marker's width as its margin, so the marker stays wholly inside
        // the area. For example, viewport x 1.2 becomes 0.7 * 180 = 126, which is clamped to 90
        // minus offset.
        finalPoint = new Vector3(Mathf.Clamp(finalPoint.x, -widthBy2 + offset, widthBy2 - offset), Mathf.Clamp(finalPoint.y, -heightBy2 + offset, heightBy2 - offset), 0f);
        myRectTransform.anchoredPosition3D = finalPoint;
    }

    public void SetObjectToTrack(Transform trackingObject, bool clampX, bool clampY){
        objectToTrack = trackingObject;
        clampToX = clampX;
        clampToY = clampY;
    }

}
