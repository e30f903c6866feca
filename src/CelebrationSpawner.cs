/*
 * Lines both sides of the track (x = ±5) with particle prefabs every 10 units, from 20 behind the
 * player to visualEnd ahead, all under one parent group, while fading a shared material in.
 * StopSpawningParticles halts spawning, fades the material out, and destroys the group and this
 * object 20 seconds later. The timers and fades use unscaled time, so they keep running when the
 * time scale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CelebrationSpawner : MonoBehaviour {

    [SerializeField] Transform particles;
    float currentEndDistance;
    Transform parent;
    [SerializeField] Material myMaterial;
    [SerializeField] float visualEnd = 100f;
    bool shouldSpawnParticles = true;
    float waitTimeBeforeDestroying = 100000f;

	// Use this for initialization
	void Start () {
        currentEndDistance = GameplayManager.instance.GetPlayerPositionZ() - 20f;
        parent = new GameObject("CelebrationParticlesGroup").transform;
        myMaterial.color = new Color(1f, 1f, 1f, 0f);
        StartCoroutine("AlphaLerp", 1f);
    }
	
	// Update is called once per frame
	void Update () {
        waitTimeBeforeDestroying -= Time.unscaledDeltaTime;
        if(waitTimeBeforeDestroying < 0f){
            Destroy(parent.gameObject);
            Destroy(gameObject);
        }
        GenerateTillVisual();
	}

    void GenerateTillVisual(){
        if(!shouldSpawnParticles){
            return;
        }
        int spawnedCount = 0;
        // This catches up within one frame when the player has moved far ahead. The cap of about
        // 101 rows per call limits the work in one frame and leaves the rest for later frames.
        while(currentEndDistance < GameplayManager.instance.GetPlayerPositionZ() + visualEnd){
            Instantiate(particles, new Vector3(-5f, 0f, currentEndDistance), Quaternion.identity, parent);
            Instantiate(particles, new Vector3(5f, 0f, currentEndDistance), Quaternion.identity, parent);
            currentEndDistance += 10f;
            spawnedCount++;
            if(spawnedCount > 100)
                break;
        }
    }

    public void StopSpawningParticles(){
        shouldSpawnParticles = false;
        waitTimeBeforeDestroying = 20f;
        StartCoroutine("AlphaLerp", 0f);
    }

    IEnumerator AlphaLerp(float finalAlpha){
        float currentAlpha = myMaterial.color.a;
        float currentLerp = 0f;
        while(currentLerp < 1f){
            myMaterial.color = new Color(1f, 1f, 1f, currentAlpha);
            // This lerps from the already moving value with a growing factor, so the alpha eases
            // quickly toward the target. currentLerp reaches 1 after 10 unscaled seconds, and then
            // the exact final alpha is set.
            currentAlpha = Mathf.Lerp(currentAlpha, finalAlpha, currentLerp);
            currentLerp += Time.unscaledDeltaTime*0.1f;
            yield return new WaitForEndOfFrame();
        }
        myMaterial.color = new Color(1f, 1f, 1f, finalAlpha);
    }

}
