/*
 * Fires a random idle animation trigger on the Animator every few seconds.
 */
using UnityEngine;

public class IdleAnimationController : MonoBehaviour
{
    private float timePassed;
    private const float IDLE_TIME = 5f;

    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void RunIdleAnimation()
    {
        // Integer Random.Range excludes the upper bound, so roll is 1 to 100; rolls of 1 to 25
        // fire no trigger, and each of the three triggers has a 25 percent chance. The timer
        // resets in every case.
        int roll = Random.Range(1, 101);

        if (roll > 25 && roll <= 50)
        {
            animator.SetTrigger("Idle4");
        }
        else if (roll > 50 && roll <= 75)
        {
            animator.SetTrigger("Idle3");
        }
        else if (roll > 75 && roll <= 100)
        {
            animator.SetTrigger("Idle5");
        }

        timePassed = 0;
    }

    void FixedUpdate()
    {
        // Read inside FixedUpdate, Time.deltaTime returns the fixed timestep.
        timePassed += Time.deltaTime;

        if (timePassed > 3.5f)
        {
            RunIdleAnimation();
        }
    }
}
