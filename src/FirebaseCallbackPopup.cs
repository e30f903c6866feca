/*
 * Removes the popup by destroying its own GameObject when DisableMe runs.
 */
using UnityEngine;

public class FirebaseCallbackPopup : MonoBehaviour
{
    public void DisableMe()
    {
        Destroy(gameObject);
    }

}
