/*
 * Maps normalized health to smoke and fire emission rates on two child particle systems, both
 * cleared and silent at start.
 */
using UnityEngine;

public class DamageParticleManagerController : MonoBehaviour {

	public float smokeStart = 0.9f;
	public float smokeEnd = 0.4f;
	public float smokeMaxEmission = 7;
	public float smokeMinEmmision;

	public float fireStart = 0.4f;
	public float fireEnd;
	public float fireMaxEmision = 40;
	public float fireMinEmission;

	private ParticleSystem.EmissionModule emissionModuleSmoke;
	private ParticleSystem.EmissionModule emissionModuleFire;

	private ParticleSystem smokeParticles;
	private ParticleSystem fireParticles;
	// Use this for initialization
	void Start () {
		smokeParticles = transform.Find ("SmokeDark").GetComponent<ParticleSystem> ();
		fireParticles = transform.Find ("Fire Ball PS").GetComponent<ParticleSystem> ();

		// EmissionModule is a handle onto the system, so later writes to rateOverTime through this
		// stored copy change live emission.
		emissionModuleSmoke = smokeParticles.emission;
		smokeParticles.Clear ();
		emissionModuleSmoke.rateOverTime = 0f;

		emissionModuleFire = fireParticles.emission;
		fireParticles.Clear ();
		emissionModuleFire.rateOverTime = 0f;
	}

	/// <summary>
	/// Smoke starts below 0.9 health: at 0.5 health, damage 0.5 gives (0.5-0.1)/0.5 = 0.8 and a
	/// rate of 0.1 + 6.9*0.8 = 5.62. Fire starts at 0.4 or lower, where damage is at least 0.6, so
	/// its normalized value is at least 1 and Lerp clamps it to the full 40.
	/// </summary>
	public void HandleHealthChanged(float healthNormalized){
		float wantedSmokeEmission = 0f;
		float wantedFireEmission = 0f;

		if (healthNormalized > 0.9f) {
			wantedSmokeEmission = 0f;
		} else {
			float damageNormalized = 1f - healthNormalized;
			float smokeNormalized = (damageNormalized - 0.1f) / 0.5f;
			wantedSmokeEmission = Mathf.Lerp (0.1f, 7f, smokeNormalized);
		}

		if (healthNormalized > 0.4) {
			wantedFireEmission = 0f;
		} else if (healthNormalized <= 0.4f) {
			float damageNormalized = 1f - healthNormalized;
			float fireNormalized = (damageNormalized - 0.1f) / 0.5f;
			wantedFireEmission = Mathf.Lerp (0f, 40f, fireNormalized);
		}

		emissionModuleSmoke.rateOverTime = wantedSmokeEmission;
		emissionModuleFire.rateOverTime = wantedFireEmission;
	}
}
