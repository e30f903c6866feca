/*
 * Exposes the EnvArea assigned to this patch in the inspector.
 */
using UnityEngine;

public class Patch : MonoBehaviour {

    [SerializeField]
    private EnvArea envArea;

    public EnvArea GetEnvArea()
    {
        return this.envArea;
    }
}
