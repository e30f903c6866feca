/*
 * A nitro pickup that compares its "Collector" child with one or more collector transforms. One
 * source is the "EndPoint" under the player's grandparent; in racing mode the collectors come from
 * racingModeManager instead. The first collector found in range is passed to
 * GameplayManager.NitroCollected. On the next frame the whole object moves toward that collector,
 * spawns particles there and returns to the pool. Nothing happens while the game is paused or the
 * player is dead or almost dead.
 */
using UnityEngine;

public class Nitro : MonoBehaviour {

    private Transform myVisualTransform;

    private Transform[] collectorTransforms;
    private bool collected = false;
    private bool disabled = false;
    private Transform finalCollector;

    [SerializeField] private Transform collectedParticles;
    [SerializeField] private float squareDistanceToCheck = 10.0f;
    
    void Start () {

        this.myVisualTransform = transform.Find("Collector");
        // If the player has no parent and racing mode is off, the array stays null and this nitro
        // can never be collected.
        if (GameplayManager.playerTransform.parent) {
            this.collectorTransforms = new Transform[1];
            this.collectorTransforms[0] = GameplayManager.playerTransform.parent.parent.Find("EndPoint");
        }

        if (GameplayManager.instance.GetRacingMode()) {
            collectorTransforms = GameplayManager.racingModeManager.GetCollectorTransforms();
        }
	}

    void Update() {

        if (GameplayManager.instance.dead || GameplayManager.instance.gamePaused || GameplayManager.instance.almostDead)
            return;

        if (!this.collected && collectorTransforms != null) {
            for (int i = 0; i < collectorTransforms.Length; i++) {

                // Unity's bool test skips entries that are null or already destroyed.
                if (collectorTransforms[i]) {
                    if ((myVisualTransform.position - collectorTransforms[i].position).sqrMagnitude < this.squareDistanceToCheck) {

                        this.collected = true;
                        finalCollector = collectorTransforms[i];
                        GameplayManager.instance.NitroCollected(finalCollector);
                        // From here on the whole object moves, not just the child.
                        myVisualTransform = transform;
                        break;
                    }
                }
            }
        }

        else if (finalCollector) {


            // The factor deltaTime × 120 already exceeds 1 at 60 fps, where it is 2. Lerp clamps
            // it, so the object lands on the collector in a single step.
            this.myVisualTransform.position = Vector3.Lerp(myVisualTransform.position, this.finalCollector.position, Time.deltaTime * 120.0f);
            // Both branches spawn particles at the collector and return the object to the pool.
            // That means it happens on the frame after collection whether or not the range check
            // passes.
            if ((myVisualTransform.position - this.finalCollector.position).sqrMagnitude < 1.5f) {

                Instantiate(this.collectedParticles, this.finalCollector.position, Quaternion.identity, GameObject.Find("ParticlesGroup").transform);
                GameplayManager.poolManager.DestroyCollectable(this.transform);

                return;
            }

            else {
                Instantiate(this.collectedParticles, this.finalCollector.position, Quaternion.identity, GameObject.Find("ParticlesGroup").transform);
                GameplayManager.poolManager.DestroyCollectable(this.transform);
            }
        }
    }
}
