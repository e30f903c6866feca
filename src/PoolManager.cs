/*
 * Thin spawn and destroy wrappers over Object.Instantiate and Object.Destroy, with no pooling
 * state of their own.
 */
using UnityEngine;
using UnityEngine.UI;

public class PoolManager : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Destruction takes effect at the end of the current frame, as Unity's Destroy does.
    /// </summary>
    public void DestroyPatch(Transform patchToDestroy)
    {
        GameObject.Destroy(patchToDestroy.gameObject);
    }

    /// <summary>
    /// Returns the Transform of a new clone of the given prefab; callers set its position
    /// afterwards.
    /// </summary>
    public Transform SpawnVehicle(Transform vehicleToSpawn)
    {
        return GameObject.Instantiate(vehicleToSpawn);
    }

    public void DestroyVehicle(Transform vehicleToDestroy)
    {
        GameObject.Destroy(vehicleToDestroy.gameObject);
    }

    public void DestroyCollectable(Transform collectableToDestroy)
    {
        GameObject.Destroy(collectableToDestroy.gameObject);
    }

    public void DestroyObstacle(Transform obstacleToDestroy)
    {
        GameObject.Destroy(obstacleToDestroy.gameObject);
    }

    public void DestroyObject(Transform objectToDestroy)
    {
        GameObject.Destroy(objectToDestroy.gameObject);
    }
}
