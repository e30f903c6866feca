/*
 * Reads mouse or single-touch input and drives the player's vehicle through a small state machine.
 * After a short wait it waits for a press, then strafes while the button is held, and on release
 * it either jumps or, when jumping is disabled, goes back to waiting. While airborne, a new press
 * can start moving toward a nearby vehicle, and PlayerMounted returns to waiting for a press. Drag
 * distance is converted from pixels to inches so strafing feels alike across screen densities, and
 * a separate click counter feeds IsDoubleClick.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    public InputController()
    {
    }

    /// <summary>
    /// Racing mode always disables jumping, so releasing the drag just recentres the vehicle.
    /// </summary>
    private void Start()
    {
        this.inputState = InputState.WaitBeforeInput;
        this.startingMousePosition = Vector3.zero;
        this.inchesFactor = 1;
        this.dpi = Screen.dpi > 0 ? Screen.dpi : this.dpi;
        // Converts pixels to inches. For example, a screen with a dpi of 326 gives a factor of
        // about 0.00307. If Screen.dpi reports 0 (unknown), the default dpi is kept.
        this.inchesFactor = 1 / this.dpi;
        if( GameplayManager.instance.GetRacingMode())
        {
            this.jumpDisabled = true;
        }
    }

    public bool rpUserStartedNitro()
    {
        return Input.GetKeyDown(KeyCode.N);
    }

    /// <summary>
    /// On the frame the button is released this is true only when exactly two presses fell within
    /// the double-click window; on other frames it falls back to the N key check.
    /// </summary>
    public bool IsDoubleClick()
    {
        if (Input.GetMouseButtonUp(0))
        {
            return 2 == this.clickChainCount;
        }
        else
        {
            return rpUserStartedNitro();
        }
    }

    /// <summary>
    /// Counts presses that follow each other within referenceDoubleClickInterval: a press 0.3 s
    /// after the previous one raises the count from 1 to 2, while a press after 0.6 s restarts it
    /// at 1. Idling past the interval drops the count to 0. Only the rising edge of the button
    /// counts, tracked through lastClickState.
    /// </summary>
    private int UpdateClickChainCount()
    {
        bool hasMouseClicked = Input.GetMouseButton(0);
        timeSinceLastClickDown += Time.deltaTime;

        // Check if we are still within the limits for a double click
        if (timeSinceLastClickDown > referenceDoubleClickInterval)
            clickChainCount = 0;

        // We got a new click
        if (lastClickState != hasMouseClicked && hasMouseClicked)
        {
            if (timeSinceLastClickDown <= referenceDoubleClickInterval)  // It's within the interval, continue the chain
                clickChainCount += 1;
            else
                // It's not within the interval, reset the chain
                clickChainCount = 1;

            timeSinceLastClickDown = 0f;
        }
        else
        {
        }

        lastClickState = hasMouseClicked;
        return clickChainCount;
    }

    /// <summary>
    /// Nothing is processed while dead, paused, in headstart, almost dead, with more than one
    /// touch, or after a race has finished. These early returns also skip UpdateClickChainCount, so
    /// click timing does not advance on those frames.
    /// </summary>
    private void Update()
    {
        if (GameplayManager.instance.dead || GameplayManager.instance.gamePaused ||
            GameplayManager.instance.GetHeadStartMode() || GameplayManager.instance.almostDead || Input.touchCount > 1)
        {
            return;
        }

        if (GameplayManager.instance.GetRacingMode() && GameplayManager.instance.GetRaceFinished())
        {
            return;
        }

        if (inputState == InputState.BeforeStrafe)
        {
            if (Input.GetMouseButton(0))
            {
                this.startingMousePosition = Input.mousePosition;
                this.inputState = InputState.Strafing;
            }
        }
        else if (this.inputState == InputState.Strafing)
        {
            if (Input.GetMouseButton(0))
            {
                if (!this.draggingDisabled)
                {
                    Vector2 roadBorder = GameplayManager.vehicleManager.GetRoadMinMax();
                    float currentX = GameplayManager.vehicleManager.GetMountedVehicle().Find("EndPoint").position.x;

                    // Strafe is the horizontal drag in inches divided by limitInInches, measured
                    // from where the press began: at 108 dpi with limitInInches 1, a 54 px drag to
                    // the right gives 0.5.
                    this.strafeValue = ((Input.mousePosition.x - this.startingMousePosition.x) / this.limitInInches) * this.inchesFactor;

                    // At a road edge only movement further outward is cancelled; dragging back
                    // toward the road still applies.
                    if (this.strafeValue > 0 && currentX >= roadBorder[1])
                    {
                        this.strafeValue = 0;
                    }

                    if (this.strafeValue < 0 && currentX <= roadBorder[0])
                    {
                        this.strafeValue = 0;
                    }

                    GameplayManager.vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().SetRotationValue(this.strafeValue);
                }
            }
            else
            {
                // Release: strafe values are cleared before choosing between recentring and
                // jumping.
                this.previousStrafeValue = 0;
                this.strafeValue = 0;
                this.deltaStrafeValue = 0;

                if (jumpDisabled)
                {
                    GameplayManager.vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().SetRotationValue(strafeValue);
                    this.inputState = InputState.BeforeStrafe;
                }
                else
                {
                    this.inputState = InputState.InJump;
                    this.Jump(this.GetSwipeVector());
                }
            }
        }
        else if (this.inputState == InputState.InJump)
        {
            // Every airborne frame lets the vehicle manager look for a vehicle in reach; a press
            // only takes effect if one is available.
            GameplayManager.vehicleManager.CheckForVehicleToMount();
            if (Input.GetMouseButtonDown(0))
            {
                if (GameplayManager.vehicleManager.IsVehicleAvailableToMount())
                {
                    this.StartGoingTowardsVehicle();
                }
            }
        }
        else if (this.inputState == InputState.GoingTowardsCar)
        {
            // Leaving this state takes an outside call to PlayerMounted.
            if (!Input.GetMouseButton(0))
            {
                waitForMouseUp = false;
            }
        }
        else if (this.inputState == InputState.WaitBeforeInput)
        {
            // Waits eleven frames: frameWait reaches 11 on the eleventh frame and only then
            // exceeds 10.
            this.frameWait += 1;
            if (this.frameWait > 10)
            {
                this.frameWait = 0;
                this.inputState = InputState.BeforeStrafe;
            }
        }
        UpdateClickChainCount();
    }

    /// <summary>
    /// Keeps the vehicle's forward direction but clamps its length between 30 and 1000: a magnitude
    /// of 5 becomes 30 and one of 2000 becomes 1000.
    /// </summary>
    private Vector2 GetSwipeVector()
    {
        Vector2 forwardVector = GameplayManager.vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().GetForwardVector();
        forwardVector = forwardVector.normalized * Mathf.Clamp(forwardVector.magnitude, 30, 1000);
        return forwardVector;
    }

    public void PlayerMounted()
    {
        this.inputState = InputState.BeforeStrafe;
    }

    private void Jump(Vector2 jumpVector)
    {
        GameplayManager.instance.Jump(jumpVector);
        this.inputState = InputState.InJump;
        waitForMouseUp = true;
    }

    private void StartGoingTowardsVehicle()
    {
        GameplayManager.instance.StartGoingTowardsVehicle();
        this.inputState = InputState.GoingTowardsCar;
        waitForMouseUp = true;
    }

    /// <summary>
    /// Lets outside code put the player into a jump whatever the current state.
    /// </summary>
    public void ForceJumped(Vector2 jumpVector)
    {
        inputState = InputState.InJump;
        Jump(jumpVector);
    }

    public void SportsCarChaseStarted()
    {
        jumpDisabled= true;
    }

    public void SportsCarChaseEnded()
    {
        jumpDisabled = false;
    }

    /// <summary>
    /// Only the ground states fall back to the frame wait, so after resuming, input is ignored for
    /// those frames again; jump and approach states are left as they are.
    /// </summary>
    public void GamePaused()
    {
        if (inputState == InputState.Strafing ||
            this.inputState == InputState.BeforeStrafe)
        {
            this.frameWait = 0;
            this.inputState = InputState.WaitBeforeInput;
        }
    }

    #region Novelty :-)

    public void SetJump(bool shouldEnable)
    {
        this.jumpDisabled = !shouldEnable;
    }

    public void SetDragging(bool shouldEnable)
    {
        draggingDisabled = !shouldEnable;
    }

    // Event tracking stuff.
    private float referenceClickDuration = 0.2f;
    private float referenceDoubleClickInterval = 0.5f;
    private int clickChainCount = 0;
    private float currentClickDuration = -1.0f;
    private float timeSinceLastClickEnded = -1.0f;
    private float timeSinceLastClickDown = -1.0f;
    private bool lastClickState = false;

    #endregion

    [SerializeField]
    private float sensitivity = 10;

    /// <summary>
    /// Drag length in inches that yields a strafe value of 1.
    /// </summary>
    [SerializeField]
    private float limitInInches = 1.0f;

    private InputState inputState;

    private Vector3 startingMousePosition;

    private float inchesFactor;

    private bool waitForMouseUp;

    private float deltaStrafeValue;

    private float previousStrafeValue;

    private float strafeValue;

    private bool draggingDisabled = false;

    private int frameWait;

    private float dpi = 108;

    [SerializeField]
    private bool jumpDisabled= true;
}
