/*
 * A pickup that compares its "Visual" child with the player's "Collector" child every frame. When
 * the two come within range it reports cash or a mystery box to GameplayManager once. On later
 * frames it pulls the visual toward the collector, spawns particles and hands itself back to the
 * pool manager. Nothing happens while the game is paused or the player is dead or almost dead.
 */
using UnityEngine;
using TMPro;

public class Collectable : MonoBehaviour {

    [SerializeField] private CollectableType collectableType;
    /// <summary>
    /// This is compared with a squared distance, so the default of 10 means a radius of about 3.16
    /// units.
    /// </summary>
    [SerializeField] private float squareDistanceToCheck = 10.0f;
    [SerializeField] private Transform collectedParticles;

    private Transform collectorTransform;
    private Transform myVisualTransform;
    private bool collected = false;

    void Start()    {
        this.collectorTransform = GameplayManager.playerTransform.Find("Collector");
        this.myVisualTransform = transform.Find("Visual");
    }
    
    void Update () {

        if (GameplayManager.instance.dead || GameplayManager.instance.gamePaused || GameplayManager.instance.almostDead)
            return;

        if (!collected) {
            // Using the squared distance avoids a square root. The collected flag makes the report
            // happen exactly once, and the fly-in starts on the next frame.
            if ((myVisualTransform.position - this.collectorTransform.position).sqrMagnitude < this.squareDistanceToCheck) {
                this.collected = true;                

                if (this.collectableType == CollectableType.Cash)
                    GameplayManager.instance.CashCollected();
                else
                    GameplayManager.instance.MysteryBoxCollected();                    

                return;
            }            
        }

        else {

            // Each frame closes a fraction of the remaining gap, scaled by game speed. At 60 fps
            // and speed 1 that fraction is 25/60, so about 42% per frame.
            this.myVisualTransform.position = Vector3.Lerp(myVisualTransform.position, this.collectorTransform.position, Time.deltaTime * 25.0f * GameplayManager.instance.GetGameSpeed());
            if ((myVisualTransform.position - this.collectorTransform.position).sqrMagnitude < 1.5f) {

                // Particles spawn at the collector, under the scene object named "ParticlesGroup".
                // For cash, their text shows the randomizer's cash number followed by "X".
                Transform fx = Instantiate(this.collectedParticles, this.collectorTransform.position, Quaternion.identity, GameObject.Find("ParticlesGroup").transform);
                
                if (this.collectableType == CollectableType.Cash)
                    fx.Find("MultiplierGroup/Visual").GetComponent<TextMeshPro>().text = GameplayManager.randomizer.GetCashNumber() + "X";
   
                GameplayManager.poolManager.DestroyCollectable(this.transform);
                return;
            }
        }
    }
}
