/*
 * Pulses the alpha of the object's Image, or else its TextMeshProUGUI text, or else its Renderer
 * material, while keeping the RGB captured in Start. Only the first of these found, in that order,
 * is used.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AlphaBlinker : MonoBehaviour {

    Color startingColor;

    // Use this for initialization
    void Start () {
        if(GetComponent<Image>()){
            startingColor = GetComponent<Image>().color;
        }else if(GetComponent<TextMeshProUGUI>()){
            startingColor = GetComponent<TextMeshProUGUI>().color;
        }else if(GetComponent<Renderer>()){
            startingColor = GetComponent<Renderer>().material.color;
        }
	}
	
	// Update is called once per frame
	void Update () {
        // The sine at 10 rad/s is mapped from -1..1 into 0..1, so one full fade cycle takes about
        // 0.63 seconds.
        float alpha = Mathf.Sin(Time.time * 10f) / 2f + 0.5f;
        if(GetComponent<Image>()){
            GetComponent<Image>().color = new Color(startingColor.r, startingColor.g, startingColor.b, alpha);
        }else if(GetComponent<TextMeshProUGUI>()){
            GetComponent<TextMeshProUGUI>().color = new Color(startingColor.r, startingColor.g, startingColor.b, alpha);
        }else if(GetComponent<Renderer>()){
            GetComponent<Renderer>().material.color = new Color(startingColor.r, startingColor.g, startingColor.b, alpha);
        }
	}
}
