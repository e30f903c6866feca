/*
 * Removes an object once the player has passed its "EndPoint" child by more than 13 units in z.
 * Patches, vehicles and other objects each go back to their own manager.
 */
using UnityEngine;

public class DestroyRearObjects : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
        if (GameplayManager.instance.GetPlayerPositionZ() > transform.Find("EndPoint").position.z + 13f)
        {
            if (GetComponent<Patch>())
            {
                // A patch is kept until the player is 50 units past it.
                if (GameplayManager.instance.GetPlayerPositionZ() > transform.Find("EndPoint").position.z + 50f)
                {
                    GameplayManager.poolManager.DestroyPatch(transform);
                }
            }
            else if (GetComponent<Vehicle>())
            {
                GameplayManager.vehicleManager.DestroyVehicle(transform);
            }
            else
            {
                GameplayManager.poolManager.DestroyObject(transform);
            }
        }
	}
}
