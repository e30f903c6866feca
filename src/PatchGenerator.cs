/*
 * Builds the road ahead of the player by instantiating patch prefabs end to end under this object
 * until they reach visualDistance past the player's z position, checking again every frame.
 * Patches come from the subset of allBasePatches that matches the current environment area, picked
 * in order or at random. When environment changes are allowed, the area switches between City and
 * Desert after a set number of patches, with a connector prefab placed between them.
 */
using UnityEngine;

public class PatchGenerator : MonoBehaviour
{
    /// <summary>
    /// Race locations other than City and Desert keep the current area.
    /// </summary>
    public void Init(RaceLocation raceLocation, bool canChange)
    {
        if (raceLocation == RaceLocation.City)
        {
            this.currentArea = EnvArea.City;
        }
        else if (raceLocation == RaceLocation.Desert)
        {
            this.currentArea = EnvArea.Desert;
        }
        canChangeEnvironment = canChange;

        this.SetCurrentEnvPatches();
        GeneratePatchesTillVisualEnd();
    }

    private void Update()
    {
        this.GeneratePatchesTillVisualEnd();
    }

    /// <summary>
    /// Two passes: count the matching prefabs to size the array, then fill it in their original
    /// order.
    /// </summary>
    private void SetCurrentEnvPatches()
    {
        int count = 0;
        for (int i = 0; i < this.allBasePatches.Length; i++)
        {
            if (this.allBasePatches[i].GetComponent<Patch>().GetEnvArea() == this.currentArea)
            {
                count++;
            }
        }

        this.currentEnvPatches = new Transform[count];

        count = 0;
        for (int i = 0; i < this.allBasePatches.Length; i++)
        {
            if (this.allBasePatches[i].GetComponent<Patch>().GetEnvArea() == this.currentArea)
            {
                this.currentEnvPatches[count] = this.allBasePatches[i];
                count++;
            }
        }
    }

    private void GeneratePatchesTillVisualEnd()
    {
        float playerPositionZ = GameplayManager.instance.GetPlayerPositionZ();
        // Example: with the player at z 40, visualDistance 100 and patches ending at 120, patches
        // are added until their end reaches at least 140.
        while (this.currentEndOfPatches < playerPositionZ + this.visualDistance)
        {
            this.GenerateNextPatch();
        }
    }

    private void GenerateNextPatch()
    {
        Transform patch = null;
        if (this.currentNumPatches == this.numPatchesToTransition)
        {
            patch = GameObject.Instantiate(this.connector);
        }
        else
        {
            if (this.shouldRandomize)
            {
                this.patchIndex = Random.Range(0, this.currentEnvPatches.Length);
            }
            patch = GameObject.Instantiate(this.currentEnvPatches[this.patchIndex]);
        }

        patch.parent = this.transform;
        patch.localPosition = new Vector3(0, 0, this.currentEndOfPatches);
        patch.localRotation = Quaternion.identity;
        // Length comes from the world positions of the StartPoint and EndPoint children after
        // placement, so the next patch begins where this one ends.
        float apparentPatchLength = patch.Find("EndPoint").position.z - patch.Find("StartPoint").position.z;
        this.currentEndOfPatches += apparentPatchLength;

        if (!this.shouldRandomize)
        {
            this.patchIndex++;
            if (this.patchIndex >= this.currentEnvPatches.Length)
            {
                this.patchIndex = 0;
            }
        }
        // With numPatchesToTransition 2 the counter goes 1, 2; on reaching 2 the area switches and
        // the next call places the connector, after which the counter passes 2 and wraps to 0. The
        // road then runs two patches, a connector, then two of the other area. Without environment
        // changes the counter stays 0, so a nonzero setting never places the connector.
        if (this.canChangeEnvironment)
        {
            this.currentNumPatches++;
            if (this.currentNumPatches > this.numPatchesToTransition)
            {
                this.currentNumPatches = 0;
            }
            if (this.currentNumPatches == this.numPatchesToTransition)
            {
                if (this.currentArea == EnvArea.City)
                {
                    this.currentArea = EnvArea.Desert;
                }
                else if (this.currentArea == EnvArea.Desert)
                {
                    this.currentArea = EnvArea.City;
                }
                this.SetCurrentEnvPatches();
                this.patchIndex = 0;
            }
        }
    }

    [SerializeField]
    private Transform[] allBasePatches;

    [SerializeField]
    private float visualDistance = 100;

    [SerializeField]
    private bool shouldRandomize;

    [SerializeField]
    private int numPatchesToTransition = 2;

    private EnvArea currentArea = EnvArea.City;

    private Transform[] currentEnvPatches;

    private float currentEndOfPatches = 0;

    private int patchIndex = 0;

    [SerializeField]
    private Transform connector;

    private int currentNumPatches = 0;

    private bool canChangeEnvironment = true;
}
