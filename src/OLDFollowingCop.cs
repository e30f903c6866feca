/*
 * A cop that trails the mounted vehicle's StartPoint child by replaying a rolling buffer of its
 * last 100 recorded positions and rotations. Each Update records a sample unless Busted. During
 * InitialRecording the cop is a trigger sitting behind the newest sample; once the buffer is full
 * it turns solid, and Following walks the path back a set distance. Jumped drops the target into a
 * forward-driving Fallback, Mounted re-acquires it and restarts recording, and SetDistance sets
 * how far back the cop follows.
 */
using UnityEngine;
using System.Collections.Generic;

public class OLDFollowingCop : MonoBehaviour
{
    List<Vector3> positions;
    List<Quaternion> rotations;
    CopState copState;
    Transform currentMounted;
    float totalDistance;

    float startingOffset;
    [SerializeField]float distanceOffset = 12f;
    [SerializeField]float zOffset = 2f;

    float startingOffsetIncrement = 20f;



    float startingDistance = 7f;
    float endDistance = 14f;
    void Start()
    {
        // With the defaults this is (12 - 2) + 20 = 30 behind the newest sample, easing toward 10
        // as the increment decays in Update.
        startingOffset = (distanceOffset - zOffset) + startingOffsetIncrement;
        positions = new List<Vector3>();
        rotations = new List<Quaternion>();
        copState = CopState.InitialRecording;
        currentMounted = GameplayManager.vehicleManager.GetMountedVehicle().Find("StartPoint");
       
    }

    // Update is called once per frame
    void Update()
    {
        if (copState == CopState.CopsEvaded)
            return;


        if (copState != CopState.Busted)
            Record();

        if (copState == CopState.InitialRecording)
        {
            GetComponent<BoxCollider>().isTrigger = true;
            if (positions.Count > 1)
            {
                startingOffsetIncrement = Mathf.Lerp(startingOffsetIncrement,0,Time.deltaTime * 3);

                startingOffset = (distanceOffset - zOffset) + startingOffsetIncrement;
                transform.position = positions[positions.Count - 1] + new Vector3(0, 0, -startingOffset);
                transform.rotation = rotations[positions.Count - 1];
            }
            else
            {
                transform.position = new Vector3(10000,10000,10000);
                transform.rotation = Quaternion.identity;
            }

            // Record caps the buffer at 100, so this fires on the frame it fills, about 100
            // recorded frames after mounting.
            if (positions.Count >= 100)
            {
                GetComponent<BoxCollider>().isTrigger = false;
                copState = CopState.Following;
            }
        }
        else if (copState == CopState.Fallback)
        {
            transform.Translate(0, 0, 15 * Time.deltaTime);
            return;
        }
        else if (copState == CopState.Following)
        {
            float sum = 0;
            for (int i = positions.Count - 1; i >= 1; i--)
            {
                float distance = (positions[i] - positions[i - 1]).magnitude;
                sum += distance;
                
                // Example: with samples 1 unit apart and distanceOffset 12.5, sum reaches 13 on
                // the thirteenth segment and diff is 0.5, so the cop sits halfway along that
                // segment, 12.5 back from the newest sample. A path shorter than distanceOffset
                // leaves the cop where it was.
                if (sum > distanceOffset)
                {
                    float diff = sum - distanceOffset;

                    float amount = Mathf.InverseLerp(0, distance, diff);

                    Vector3 pos = Vector3.Lerp(positions[i - 1], positions[i], amount) + new Vector3(0, 0, zOffset);
                    Quaternion rotation = Quaternion.Lerp(rotations[i - 1], rotations[i], amount);

                    transform.position = pos;
                    transform.rotation = rotation;
                    break;
                }

            }
        }


    }

    void Record()
    {
        // Without a target the history is discarded, so a later mount starts from an empty buffer.
        if (!currentMounted)
        {
            positions.Clear();
            rotations.Clear();
            return;
        }
            

        positions.Add(currentMounted.position);
        rotations.Add(currentMounted.rotation);

        if (positions.Count > 100)
        {
            positions.RemoveAt(0);
            rotations.RemoveAt(0);
        }
 
    }

    public void Busted()
    {
        copState = CopState.Busted;
        // Busted stops both recording and following, so parenting is what keeps the cop moving
        // with the vehicle.
        transform.parent = currentMounted;
    }

    public void Jumped()
    {
        currentMounted = null;
        copState = CopState.Fallback;
        GetComponent<BoxCollider>().isTrigger = true;
    }

    public void Mounted()
    {
        currentMounted = GameplayManager.vehicleManager.GetMountedVehicle().Find("StartPoint");

        copState = CopState.InitialRecording;
        startingOffsetIncrement = 20f;
    }
    public void CopsEvaded()
    {
        copState = CopState.CopsEvaded;
        Destroy(gameObject);
    }

    public void SetDistance(float copBarValue)
    {
        // A copBarValue of 0 gives 14, 1 gives 7 and 0.5 gives 10.5; Lerp clamps the value to
        // 0..1.
        distanceOffset = Mathf.Lerp(endDistance, startingDistance, copBarValue );
    }
}
