/*
 * When tutorial mode is on, this runs the player through a fixed chain of prompts from Update:
 * touch and hold, release to jump, press and hold for a vehicle, then drag to steer. Each step
 * sets HUD children that it finds by name. It switches jump and drag input on the shared input
 * controller, and it restarts ChangeTimeScale to slow the game down or bring it back up. The
 * Release and Drag coroutines loop their thumb animations until they are stopped. Timers use
 * unscaled time because timeScale can sit near zero. Death or the End state puts timeScale back to
 * 1 and destroys the object.
 */
using UnityEngine;
using TMPro;

public class InGameTutorial : MonoBehaviour {

    /// <summary>
    /// This is Empty both when tutorial mode is off and while InitialWait runs, and in that state
    /// Update does nothing.
    /// </summary>
    private InGameTutState inGameTutState;
    /// <summary>
    /// A counter in unscaled seconds that each step reuses for its own wait or hold. Every
    /// transition sets it back to 0.
    /// </summary>
    private float mainWaitTime = 0.0f;
    /// <summary>
    /// Makes ResumeFromPause ignore its first call.
    /// </summary>
    private bool firstTime = true;

    // Use this for initialization
    void Start () {
        if (GameplayManager.instance.GetTutorialMode()) {
            DisableAllTutorialHUDItems();
            inGameTutState = InGameTutState.WaitBeforeInit;

            // Jump and drag input start out disabled. Later steps turn each one on when its prompt
            // appears.
            GameplayManager.inputController.SetJump(false);
            GameplayManager.inputController.SetDragging(false);
        }

        else
            inGameTutState = InGameTutState.Empty;
    }

    /// <summary>
    /// Waits 0.2 seconds of scaled time, then lets Update start the first real step.
    /// </summary>
    private System.Collections.IEnumerator InitialWait()   {
        yield return new WaitForSeconds(0.2f);
        inGameTutState = InGameTutState.Init;
    }
    
    // Update is called once per frame
    void Update () {

        // A pause freezes the whole state machine. ChangeTimeScale quits on pause, and
        // ResumeFromPause sets the speed again afterwards.
        if (GameplayManager.instance.gamePaused)
            return;

        // If the player dies mid-tutorial, the game returns to normal speed and the prompts are
        // hidden before this object goes away.
        if (GameplayManager.instance.dead) {
            Time.timeScale = 1.0f;
            DisableAllTutorialHUDItems();
            Destroy(gameObject);
            return;
        }

        if (inGameTutState == InGameTutState.WaitBeforeInit) {
            // Coroutines are started by name so that StopCoroutine can cancel them by the same
            // string. Moving to Empty makes sure this runs only once.
            StartCoroutine("InitialWait");
            inGameTutState = InGameTutState.Empty;
        }

        else if (inGameTutState == InGameTutState.Init) {

            GameplayManager.inputController.SetJump(false);
            GameplayManager.inputController.SetDragging(false);

            mainWaitTime = 0.0f;

            DisableAllTutorialHUDItems();
            inGameTutState = InGameTutState.WaitBeforeTouchAndHold;

            // Stopping before starting leaves only one ChangeTimeScale driving timeScale at a
            // time. Every step below follows the same pattern.
            this.StopCoroutine("ChangeTimeScale");
            this.StartCoroutine("ChangeTimeScale", 0.4f);

        }

        else if (inGameTutState == InGameTutState.WaitBeforeTouchAndHold) {
            
            // Unscaled time matters here because scaled time barely advances once timeScale has
            // dropped toward 0.001.
            mainWaitTime += Time.unscaledDeltaTime;
            if (mainWaitTime > 1.0f) {
                inGameTutState = InGameTutState.TouchAndHold;

                this.transform.Find("Circle").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                this.transform.Find("ThumbGroup/Thumb").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                this.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Touch & Hold";

                mainWaitTime = 0.0f;

                this.StopCoroutine("ChangeTimeScale");
                this.StartCoroutine("ChangeTimeScale", 0.2f);
            }
        }

        else if (inGameTutState == InGameTutState.TouchAndHold) {

            if (Input.GetMouseButton(0)) {
                mainWaitTime += Time.unscaledDeltaTime;
                // The fill follows the hold time, so 0.75 s gives half a circle. Lifting the
                // finger on any frame resets both the timer and the fill.
                this.transform.Find("CircleFill").GetComponent<UnityEngine.UI.Image>().fillAmount = mainWaitTime / 1.5f;
            }
            
            else {
                mainWaitTime = 0.0f;
                this.transform.Find("CircleFill").GetComponent<UnityEngine.UI.Image>().fillAmount = mainWaitTime / 1.5f;
            }

            // The step completes only after 1.5 s of unbroken holding.
            if (mainWaitTime > 1.5f) {
                DisableAllTutorialHUDItems();
                this.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Hold On";
                mainWaitTime = 0.0f;
                inGameTutState = InGameTutState.WaitBeforeRelease;

                this.StopCoroutine("ChangeTimeScale");
                this.StartCoroutine("ChangeTimeScale", 0.2f);

                // Analytics events are sent with an empty parameter set, and only when the run was
                // started from the menu.
                if (GameplayManager.instance.GetStartedFromMenu()) {
                    var parameters = new System.Collections.Generic.Dictionary<string, object>();
                    AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.tutorial_ingame_touch_and_hold_finished.ToString(), parameters);
                }
            }
        }

        else if (inGameTutState == InGameTutState.WaitBeforeRelease) {

            mainWaitTime += Time.unscaledDeltaTime;
            if (mainWaitTime > 1.0f) {
                // Jump input turns on here, so the player's release from now on produces a jump.
                GameplayManager.inputController.SetJump(true);

                DisableAllTutorialHUDItems();
                this.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Release to Jump";
                mainWaitTime = 0.0f;
                // The Release animation keeps looping until the player lets go and the state moves
                // on.
                StartCoroutine("Release");

                inGameTutState = InGameTutState.Release;
                this.StopCoroutine("ChangeTimeScale");
                this.StartCoroutine("ChangeTimeScale", 0.2f);
            }
        }

        else if (inGameTutState == InGameTutState.Release) {
            // The step moves on only once the finger is up and no vehicle is mounted. The speed
            // then ramps toward 0.6, and at that target ChangeTimeScale skips its decay.
            if (!Input.GetMouseButton(0) && GameplayManager.vehicleManager.GetMountedVehicle() == null) {
                inGameTutState = InGameTutState.WaitForMountableVehicle;
                StopCoroutine("Release");

                DisableAllTutorialHUDItems();

                this.StopCoroutine("ChangeTimeScale");
                this.StartCoroutine("ChangeTimeScale", 0.6f);
                if (GameplayManager.instance.GetStartedFromMenu()) {
                    var parameters = new System.Collections.Generic.Dictionary<string, object>();
                    AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.tutorial_ingame_release_to_jump_finished.ToString(), parameters);
                }
            }
        }

        else if (inGameTutState == InGameTutState.WaitForMountableVehicle) {
            // The step waits here until the vehicle manager reports a mountable vehicle, then
            // slows the game toward 0.1.
            if (GameplayManager.vehicleManager.IsVehicleAvailableToMount()) {
                inGameTutState = InGameTutState.TapAndHoldToLand;

                this.StopCoroutine("ChangeTimeScale");
                this.StartCoroutine("ChangeTimeScale", 0.1f);

                DisableAllTutorialHUDItems();
                this.transform.Find("Circle").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                this.transform.Find("ThumbGroup/Thumb").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                this.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Press & Hold";

                // Drag input is enabled for the first time at this point.
                GameplayManager.inputController.SetDragging(true);
            }
        }

        else if (inGameTutState == InGameTutState.TapAndHoldToLand) {
            if (Input.GetMouseButton(0)) {

                inGameTutState = InGameTutState.WaitForDrag;

                DisableAllTutorialHUDItems();
                this.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Hold On";

                // Jump input goes off again while the player holds. It comes back on when the Drag
                // step ends.
                GameplayManager.inputController.SetJump(false);

                this.StopCoroutine("ChangeTimeScale");
                // With a target of 1.0, ChangeTimeScale brings the game back to normal speed and
                // never decays it.
                this.StartCoroutine("ChangeTimeScale", 1.0f);

                mainWaitTime = 0.0f;
                if (GameplayManager.instance.GetStartedFromMenu()) {
                    var parameters = new System.Collections.Generic.Dictionary<string, object>();
                    AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.tutorial_ingame_hold_to_land_finished.ToString(), parameters);
                }
            }
        }

        else if (inGameTutState == InGameTutState.WaitForDrag) {

            mainWaitTime += Time.unscaledDeltaTime;
            if (mainWaitTime > 1.0f) {
                // Vehicles are set up 1.5 real seconds from now by EnableVehicles.
                StartCoroutine("EnableVehicles");

                DisableAllTutorialHUDItems();
                this.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Drag to Steer";
                mainWaitTime = 0.0f;
                StartCoroutine("Drag");

                inGameTutState = InGameTutState.Drag;
            }
        }

        else if (inGameTutState == InGameTutState.Drag) {

            mainWaitTime += Time.unscaledDeltaTime;
            // The Drag step lasts 6 real seconds, whatever the player does.
            if (mainWaitTime > 6.0f) {

                GameplayManager.inputController.SetJump(true);

                DisableAllTutorialHUDItems();

                StopCoroutine("Drag");
                inGameTutState = InGameTutState.End;

                if (GameplayManager.instance.GetStartedFromMenu()) {
                    var parameters = new System.Collections.Generic.Dictionary<string, object>();
                    AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.tutorial_ingame_drag_to_steer_finished.ToString(), parameters);
                }
            }
        }

        else if (inGameTutState == InGameTutState.End) {
            // End is handled on the frame after Drag finishes, and it tells GameplayManager that
            // the tutorial is done.
            GameplayManager.instance.InGameTutorialFinished();
            Time.timeScale = 1.0f;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Because ChangeTimeScale stops on pause, this sets the current step's speed directly. It uses
    /// 0.6 while waiting for a vehicle and 1 during the drag steps, where it also restarts Drag. It
    /// uses 0.001 everywhere else, restarting Release during that step.
    /// </summary>
    public void ResumeFromPause() {

        if (firstTime) {
            firstTime = false;
            return;
        }
            

        if (inGameTutState == InGameTutState.WaitForMountableVehicle) {
            Time.timeScale = 0.6f;
        }

        else if (inGameTutState == InGameTutState.Drag || inGameTutState == InGameTutState.WaitForDrag) {
            StopCoroutine("Drag");
            StartCoroutine("Drag");
            Time.timeScale = 1.0f;
            
        }

        else if (inGameTutState == InGameTutState.Release) {
            StopCoroutine("Release");
            StartCoroutine("Release");
            Time.timeScale = 0.001f;

        }

        else
            Time.timeScale = 0.001f;
    }
  
    /// <summary>
    /// After 1.5 real seconds, this switches the vehicle manager to instantiate from the visual end
    /// and passes 2 to ShouldShowVehicles.
    /// </summary>
    private System.Collections.IEnumerator EnableVehicles() {

        yield return new WaitForSecondsRealtime(1.5f);
        GameplayManager.vehicleManager.SetInstantiateFromVisualEnd();
        GameplayManager.vehicleManager.ShouldShowVehicles(2);
    }

    /// <summary>
    /// Ramps timeScale to the target over 0.5 real seconds and holds it 1 s. Unless the state moved
    /// on, the target was 1.0, or the state is WaitForMountableVehicle, it then decays toward 0.001
    /// over about 2 s. From 1.0 to 0.2, halfway gives 0.6. A pause ends it, and ResumeFromPause
    /// sets the state's timescale.
    /// </summary>
    System.Collections.IEnumerator ChangeTimeScale(float finalTimeScale) {

        // Storing the state at start lets the decay phase notice when a later step has taken over.
        InGameTutState savedInGameTutState = inGameTutState;

        float startingTimeScale = Time.timeScale;
        float lerpValue = 0.0f;

        while (true)   {

            // The pause check runs after every frame wait, so a pause ends the ramp straight away.
            yield return new WaitForEndOfFrame();
            if (GameplayManager.instance.gamePaused)
                yield break;
            Time.timeScale = Mathf.Lerp(startingTimeScale, finalTimeScale, lerpValue);
            lerpValue += Time.unscaledDeltaTime * 2.0f;
            if (lerpValue >= 1.0f)
                break;
        }

        Time.timeScale = finalTimeScale;
        Debug.Log("Timescale : " + Time.timeScale);

        yield return new WaitForSecondsRealtime(1.0f);

        startingTimeScale = Time.timeScale;
        lerpValue = 0.0f;
        if (inGameTutState != savedInGameTutState || finalTimeScale == 1.0f || inGameTutState == InGameTutState.WaitForMountableVehicle) {
            yield break;
        }
        
        else {
            while (true)  {
                // These conditions are checked again every frame, so the decay stops as soon as
                // the step changes.
                if (inGameTutState != savedInGameTutState || finalTimeScale == 1.0f || inGameTutState == InGameTutState.WaitForMountableVehicle) {
                    yield break;
                }

                else {
                    yield return new WaitForEndOfFrame();
                    if (GameplayManager.instance.gamePaused)
                        yield break;
                    Time.timeScale = Mathf.Lerp(startingTimeScale, 0.001f, lerpValue);
                    // Nothing ends this loop except a state change or a pause. The lerp value
                    // passes 1 after about 2 s, and because Mathf.Lerp clamps, timeScale then
                    // stays at 0.001.
                    lerpValue += Time.unscaledDeltaTime * 0.5f;
                }
            }
        }
    }
    
    /// <summary>
    /// Loops until stopped. The first pass shows the ellipse and a centred thumb. After that the
    /// thumb swings horizontally by ±23 units on a sine at 2 radians per real second, a period of
    /// about 3.1 s.
    /// </summary>
    private System.Collections.IEnumerator Drag() {
        int state = 0;
        float waitTime = 0.0f;
        float sinValue = 0.0f;

        while (true) {
            if (state == 0) {
                this.transform.Find("Ellipse").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                this.transform.Find("ThumbGroup/Thumb").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                this.transform.Find("ThumbGroup").GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                this.transform.Find("ThumbGroup").localScale = new Vector3(1.0f, 1.0f, 1.0f);
                waitTime = 0.0f;
                state = 10;
            }

            else if (state == 10) {
                // sinValue persists across loop passes, so the swing continues smoothly from frame
                // to frame.
                float thumbPosition = Mathf.Sin(sinValue) * 23.0f;
                sinValue += Time.unscaledDeltaTime * 2.0f;

                this.transform.Find("ThumbGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(thumbPosition, 0.0f, 0.0f);

            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Loops three phases until stopped. Phase 0 shows the held thumb and the circle. After 0.3 s,
    /// phase 10 swaps in the released thumb. Phase 20 then grows the thumb group over 1 s before
    /// the cycle restarts.
    /// </summary>
    private System.Collections.IEnumerator Release()  {

        int state = 0;
        float waitTime = 0.0f;

        while (true) {

            if (state == 0) {
                this.transform.Find("Circle").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                this.transform.Find("ThumbGroup/Thumb").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                this.transform.Find("ThumbGroup/ThumbReleased").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                transform.Find("ThumbGroup").localScale = new Vector3(1.0f, 1.0f, 1.0f);
                waitTime = 0.0f;
                state = 10;
            }

            else if (state == 10) {

                waitTime += Time.unscaledDeltaTime;
                if (waitTime > 0.3f) {
                    this.transform.Find("ThumbGroup/Thumb").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                    this.transform.Find("ThumbGroup/ThumbReleased").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    transform.Find("ThumbGroup").localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    waitTime = 0.0f;

                    state = 20;
                }
            }

            else if (state == 20) {
                waitTime += Time.unscaledDeltaTime;
                // Over one second the scale goes from 1 to 1.5. Multiplying by 4 makes the circle
                // fade out within the first 0.25 s.
                transform.Find("ThumbGroup").localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.5f, waitTime);
                this.transform.Find("Circle").GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 1.0f, 0.0f), waitTime * 4.0f);
                if (waitTime > 1.0f) {
                    waitTime = 0.0f;
                    state = 0;
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Hides every prompt element by setting alpha to 0, empties the fill and text, and resets the
    /// thumb group's scale and position. Each step calls this before showing its own items.
    /// </summary>
    private void DisableAllTutorialHUDItems()  {

        this.transform.Find("Ellipse").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        this.transform.Find("Circle").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        this.transform.Find("CircleFill").GetComponent<UnityEngine.UI.Image>().fillAmount = 0.0f;
        this.transform.Find("ThumbGroup/Thumb").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        this.transform.Find("ThumbGroup/ThumbReleased").GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        this.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = string.Empty;
        transform.Find("ThumbGroup").localScale = new Vector3(1.0f, 1.0f, 1.0f);
        transform.Find("ThumbGroup").GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }
}
