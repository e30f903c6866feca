/*
 * Plays one of the Animator triggers hit1, hit2 or hit3, chosen at random, once on start.
 */
using UnityEngine;

public class BarrierAnimation : MonoBehaviour {

    [SerializeField]
    private Animator myAnimator;

	// Use this for initialization
	void Start () {
        myAnimator.SetTrigger("hit" + Random.Range(1, 4));
	}
	
}
