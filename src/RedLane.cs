using UnityEngine;

public class RedLane : MonoBehaviour {

    Material myMaterial;
    Color alphaColor = new Color(1f, 0f, 0f, 0f);
    Color redColor = new Color(1f, 0f, 0f, 0.25f);

	// Use this for initialization
	public void Init() {
        myMaterial = GetComponent<Renderer>().material;
        myMaterial.color = alphaColor;
	}
	
	// Update is called once per frame
	void Update () {

        // Init must run first. The lane pulses between 25% red and fully transparent.
        myMaterial.color = Color.Lerp(redColor, alphaColor, (Mathf.Sin(Time.time * 5f) + 1f) / 2f);

	}
}
