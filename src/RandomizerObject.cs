/*
 * Holds inspector settings for a spawnable pattern (allowed lane indices, count range, spacing and
 * whether it sits in the lane center) and picks lanes for it. GetRandomLaneIndex rolls a lane
 * count. When the count is 1 and both the center and sports car lane checks report clear, it
 * returns one random allowed lane. Otherwise it drops blocked lanes and draws distinct lanes from
 * the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomizerObject : MonoBehaviour {

    [SerializeField]
    private int[] laneIndices;

    [SerializeField]
    private bool laneCenterObstacle = true;

    [SerializeField]
    private int minNumber = 4;

    [SerializeField]
    private int maxNumber = 10;

    [SerializeField]
    private float distanceBetween = 5;

    [SerializeField]
    private int maxNumLanes = 1;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public float GetDistanceBetween()
    {
        return this.distanceBetween;
    }

    public int[] GetLaneIndices()
    {
        return this.laneIndices;
    }

    public int[] GetRandomLaneIndex()
    {
        // Integer Random.Range excludes the top value, so this yields 1 through maxNumLanes.
        int numLanes = Random.Range(1, maxNumLanes + 1);

        if (GameplayManager.instance.GetIsSportsCarLaneClear()
            && GameplayManager.instance.GetIsCenterLaneClear()
            && numLanes == 1)
        {
            return new int[] { laneIndices[Random.Range(0, laneIndices.Length)] };
        }
        else
        {
            // Lane flags are indexed by lane number, so laneIndices values must lie in 0..3; lane
            // 2 is blocked by the center check and lane 3 by the sports car check.
            bool[] availableLanes = new bool[] { true, true, true, true };

            if (!GameplayManager.instance.GetIsCenterLaneClear())
                availableLanes[2] = false;

            if (!GameplayManager.instance.GetIsSportsCarLaneClear())
                availableLanes[3] = false;

            List<int> possibleLaneIndices = new List<int>();

            for (int i = 0; i < laneIndices.Length; i++)
            {
                if (availableLanes[laneIndices[i]])
                {
                    possibleLaneIndices.Add(laneIndices[i]);
                }
            }

            if (gameObject.name.Contains("Box"))
                Debug.Log(possibleLaneIndices.Count);

            // Callers get null when every allowed lane is blocked.
            if (possibleLaneIndices.Count == 0)
                return null;

            int index = -1;

            // For example, rolling 3 with laneIndices {1, 2, 3} and lane 3 blocked leaves {1, 2},
            // so two lanes are returned.
            numLanes = Mathf.Min(numLanes, possibleLaneIndices.Count);

            int[] lanesToSpawn = new int[numLanes];

            for (int i = 0; i < numLanes; i++)
            {
                index = Random.Range(0, possibleLaneIndices.Count);
                lanesToSpawn[i] = possibleLaneIndices[index];
                // Removing each pick keeps the returned lanes distinct.
                possibleLaneIndices.RemoveAt(index);
            }

            return lanesToSpawn;
        }
    }

    public int GetMinNumber()
    {
        return this.minNumber;
    }

    public int GetMaxNumber()
    {
        return this.maxNumber;
    }

    public bool IsCenterOfLane()
    {
        return this.laneCenterObstacle;
    }

    
}
