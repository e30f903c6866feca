/*
 * Eases a text popup toward local point (0, 7, 3.5) while fading its child Visual text to
 * transparent.
 */
using UnityEngine;

using TMPro;

public class CashMultiplier : MonoBehaviour {

    Color startingColor, endingColor;
    float colorLerp;

	// Use this for initialization
	void Start () {
        startingColor = transform.Find("Visual").GetComponent<TextMeshPro>().color;
        endingColor = new Color(startingColor.r, startingColor.g, startingColor.b, 0f);
	}
	
	// Update is called once per frame
	void Update () {
        transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0, 7f, 3.5f), Time.deltaTime * 4f);
        transform.Find("Visual").GetComponent<TextMeshPro>().color = Color.Lerp(startingColor, endingColor, colorLerp);
        // colorLerp grows by 3 each second, so the fade ends after about a third of a second.
        // Color.Lerp clamps any value past 1.
        colorLerp += Time.deltaTime * 3f;
	}
}
