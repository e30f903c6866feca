/*
 * Fades the splash image in from transparent and, once it is nearly opaque, loads the main menu
 * and counts one app launch.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour {

	[SerializeField]
	private Image spalshImage;

	private bool canFadeOut;

	private float targetAlpha = 1.0f;
	private float fadeRate = 4;

	private bool canShowAppodeal = true;

	void Start () {
		spalshImage.color = new Color (spalshImage.color.r, spalshImage.color.g, spalshImage.color.b, 0f);
		canFadeOut = true;
	}

	void Update() {
		if (canFadeOut) {
			Color curColor = spalshImage.color;
			float alphaDiff = Mathf.Abs (curColor.a - targetAlpha);
			if (alphaDiff > 0.0001f) {
				// Each frame closes 4*deltaTime of the remaining gap, so alpha only approaches 1;
				// the 0.96 threshold below is what ends the fade.
				curColor.a = Mathf.Lerp (curColor.a, targetAlpha, fadeRate * Time.deltaTime);
				spalshImage.color = curColor;
			}
			if (spalshImage.color.a > 0.96f) {
				canFadeOut = false;
				GameController.instance.LoadMenu (MenuType.MainMenuScreen);
				ProgressManager.Stats.IncrementAppLaunchCount ();
			}
		}
	}
}
