/*
 * Once the spikes are less than 50 units ahead of the player on z, their scale eases toward one
 * each frame, and the sibling Alert object is hidden once the x scale passes 0.99.
 */
using UnityEngine;

public class SpikesAnimation : MonoBehaviour {

    private bool animationStarted = false;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if (!animationStarted)
        {
            if (transform.position.z < GameplayManager.instance.GetPlayerPositionZ() + 50)
            {
                animationStarted = true;
            }

        }else if( animationStarted)
        {
           
            // Each frame covers 7 times deltaTime of the remaining gap, so the scale only
            // approaches one; this is why a 0.99 threshold is used.
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime*7);

            if (transform.localScale.x > 0.99f)
            {
                transform.parent.Find("Alert").gameObject.SetActive(false);
            }

        }
	}
}
