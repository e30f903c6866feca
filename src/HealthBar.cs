/*
 * Shows a value by stretching BarFillGroup along x and tinting it from half-transparent red to
 * green. Init must run before SetValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {

    Transform barFillGroup;
    Renderer barFillRenderer;
    Color redColor, greenColor;

    public void Init(){
        barFillGroup = transform.Find("VisualGroup/BarFillGroup");
        barFillRenderer = barFillGroup.Find("BarFill").GetComponent<Renderer>();
        redColor = new Color(1f, 0f, 0f, 0.5f);
        greenColor = new Color(0f, 1f, 0f, 0.5f);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetValue(float value){
        // Expects a value in 0..1: 0.5 gives half length and a colour midway between red and
        // green. The colour lerp clamps, but the scale does not.
        barFillGroup.localScale = new Vector3(value, 1f, 1f);
        barFillRenderer.material.color = Color.Lerp(redColor, greenColor, value);
    }

}
