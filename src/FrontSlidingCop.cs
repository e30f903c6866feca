/*
 * A cop car that waits ahead of the player, turns solid within 100 units, slides along its own
 * forward axis once within 40, then eases to a stop. Update drives this four-state machine and
 * freezes while paused or almost dead; once dead, finished or before the chase starts, the car
 * instead coasts to rest. Init is guarded so that a call from outside before Start is not
 * repeated.
 */
using UnityEngine;

public class FrontSlidingCop : MonoBehaviour {

    FrontSlidingCopState frontSlidingCopState;
    float slideTime = 100;
    float slidingSpeed = 20;
    float currentSpeed = 0;

    bool initCalled = false;

    [SerializeField] Transform alert;
    Transform myAlert;
    bool alertDestroyed = false;

    [SerializeField] Renderer myRenderer;

	private void Start () {
        Init();
	}

    public void Init()
    {
        if (initCalled)
            return;
        initCalled = true;

        frontSlidingCopState = FrontSlidingCopState.Waiting;
    }

	void Update () {

        if (GameplayManager.instance.gamePaused || GameplayManager.instance.almostDead)
            return;

        if (GameplayManager.instance.dead || GameplayManager.instance.GetRaceFinished() || GameplayManager.instance.GetCopChaseState() == CopChaseState.NotStarted)
        {
            transform.Translate(new Vector3(0, 0, currentSpeed) * Time.deltaTime * GameplayManager.instance.GetGameSpeed());
            // Speed decays toward zero at four times frame time; at 60 fps a speed of 15 drops to
            // about 14 in one frame. Zeroing the rigidbody velocity keeps physics from moving the
            // car meanwhile.
            currentSpeed = Mathf.Lerp(currentSpeed, 0, Time.deltaTime * 4);
            GetComponent<Rigidbody>().velocity = Vector3.zero;

            if (myAlert && !alertDestroyed && myRenderer.isVisible)
            {
                alertDestroyed = true;
                Destroy(myAlert.gameObject, 1f);
            }

            return;
        }

        if (frontSlidingCopState == FrontSlidingCopState.Waiting)
        {
            // Once the car is less than 100 units ahead, it stops being a trigger and gets a
            // non-kinematic rigidbody so that it collides.
            if (transform.position.z < GameplayManager.instance.GetPlayerPositionZ() + 100)
            {
                GetComponent<Collider>().isTrigger = false;
                GetComponent<Rigidbody>().isKinematic = false;
                frontSlidingCopState = FrontSlidingCopState.WaitingToSlide;
            }
        }
        else if (frontSlidingCopState == FrontSlidingCopState.WaitingToSlide)
        {
            if (transform.position.z < GameplayManager.instance.GetPlayerPositionZ() + 40)
            {
                // Within 40 units the slide starts, lasting at most one second and aiming for
                // speed 15.
                slideTime = 1f;
                frontSlidingCopState = FrontSlidingCopState.Sliding;
                slidingSpeed = 15;
            }
        }
        else if (frontSlidingCopState == FrontSlidingCopState.Sliding)
        {
            if (myAlert && !alertDestroyed && myRenderer.isVisible)
            {
                alertDestroyed = true;
                Destroy(myAlert.gameObject, 1f);
            }


            // At 60 fps the factor is about 0.18, so from rest the first frame reaches roughly
            // 2.75.
            currentSpeed = Mathf.Lerp(currentSpeed, slidingSpeed, Time.deltaTime * 11);
            transform.Translate(new Vector3(0, 0, currentSpeed) * Time.deltaTime * GameplayManager.instance.GetGameSpeed());
            slideTime -= Time.deltaTime;

            // The slide ends on timeout or once the car's x is within one unit of the player's.
            if (slideTime < 0 || Mathf.Abs(transform.position.x - GameplayManager.instance.GetPlayerPosition().x)<1)
            {
                frontSlidingCopState = FrontSlidingCopState.Stopping;
            }
        }
        else if (frontSlidingCopState == FrontSlidingCopState.Stopping)
        {
            // No branch leaves Stopping, so from here the car only brakes.
            currentSpeed = Mathf.Lerp(currentSpeed,0, Time.deltaTime * 15);
            transform.Translate(new Vector3(0, 0, currentSpeed) * Time.deltaTime*GameplayManager.instance.GetGameSpeed());
        }

    }

    public void SetOrientation(int laneIndex)
    {
        Debug.Log("frontsliding : "+laneIndex);
        if (laneIndex == 0)
            transform.localEulerAngles = new Vector3(0, 90, 0);
        else
            transform.localEulerAngles = new Vector3(0, -90, 0);
    }

    public void GotHit()
    {
        // Ends a slide early; the Stopping branch then brakes the car.
        frontSlidingCopState = FrontSlidingCopState.Stopping;
    }

}
