using UnityEngine;

/// <summary>
/// Flying reward icon. It moves toward target at 1500 units per second and destroys itself once it
/// is there.
/// </summary>
public class HUDcurrencyPrefab : MonoBehaviour {

	public Vector3 target;
	public Vector3 currentpos;
	
	
	// Update is called once per frame
	void Update ()
	{
		currentpos = transform.position;
		Debug.Log("moving");

		transform.position = Vector3.MoveTowards (transform.position, target, 1500*Time.deltaTime);
		
		// MoveTowards stops exactly on target, so it has arrived once it is there; a paused frame
		// (no time) leaves it where it was. A target equal to the start destroys the icon on its
		// first frame.
		if(target == transform.position)
		{
			
			Destroy(this.gameObject);
		}
		
	}
}
