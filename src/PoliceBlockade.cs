/*
 * Picks one car at random from policeCars to become a live sliding cop. Every collider turns
 * solid; the chosen car gets a dynamic rigidbody and an initialised FrontSlidingCop, while the
 * rest stay kinematic with that script disabled. The component then removes itself, leaving the
 * cars in place.
 */
using UnityEngine;

public class PoliceBlockade : MonoBehaviour {

    [SerializeField]Transform[] policeCars;
	// Use this for initialization
	void Start () {

        int couldBeSliding = Random.Range(0,policeCars.Length);
        for (int i = 0; i < policeCars.Length; i++)
        {
            if (i != couldBeSliding)
            {
                policeCars[i].GetComponent<Collider>().isTrigger = false;
                policeCars[i].GetComponent<Rigidbody>().isKinematic = true;
                policeCars[i].GetComponent<FrontSlidingCop>().enabled = false;
            }
            else
            {
                policeCars[i].GetComponent<Collider>().isTrigger = false;
                policeCars[i].GetComponent<Rigidbody>().isKinematic = false;
                policeCars[i].GetComponent<FrontSlidingCop>().Init();
            }
                

        }


        Destroy(this);
	}
	
    // Update is called once per frame
    void Update () {
	
	}
}
