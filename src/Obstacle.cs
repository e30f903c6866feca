/*
 * When a Vehicle enters its trigger, the obstacle passes itself to that vehicle's GotHitBySpikes.
 * GotHit spawns hit particles under the ParticlesGroup object; destructible obstacles are then
 * flagged and destroyed, while the others can spawn particles on every hit.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

    [SerializeField]
    private int obstacleID = 0;

    [SerializeField]
    private ObstacleType obstacleType;

    [SerializeField]
    private Transform hitParticles;

    /// <summary>
    /// This is only set on destructible obstacles, so it blocks repeat hits only for them.
    /// </summary>
    private bool alreadyHit = false;

    [SerializeField]
    float healthReduction = 0.1f;
    [SerializeField]
    bool destructible = true;
    
    public void GotHit()
    {
        if (!alreadyHit)
        {
            // Needs an object named ParticlesGroup in the scene, which is searched for on every
            // hit.
            Instantiate(hitParticles, transform.position, Quaternion.identity, GameObject.Find("ParticlesGroup").transform);

            if (destructible)
            {
                alreadyHit = true;

                Destroy(gameObject);
            }
        }
    }

    public bool GetAlreadyHit()
    {
        return this.alreadyHit;
    }

    public int GetObstacleID()
    {
        return this.obstacleID;
    }

    public float GetHealthReduction()
    {
        return this.healthReduction;
    }
    public bool IsDestructible()
    {
        return this.destructible;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Vehicle>())
        {
            other.GetComponent<Vehicle>().GotHitBySpikes(this);
        }
    }
}
