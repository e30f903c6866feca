/*
 * Drives the player figure through three states: riding a vehicle's AttachPoint, flying through a
 * jump, and homing onto a new vehicle's origin until GameplayManager mounts it. Jump detaches the
 * figure and sets its velocities. Update then moves it each frame, holds x within ±14.5, and
 * places the lasso ring. When the figure falls below y = 0, Update sets groundHit, which halts
 * Update until Revive. Death runs a ground slide coroutine, which Revive stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour {

    /// <summary>
    /// Skin prefabs; each needs a CharacterSkin component, which the skin loop reads.
    /// </summary>
    [SerializeField] Transform[] allCharacters;
    CharacterSkinType currentCharacterSkin;
    CharacterAnimation characterAnimation;
    PlayerState playerState;
    Vector2 jumpVector;
    [SerializeField] float jumpHeight = 10f, mountingSpeed = 15f;
    float currentUpwardVelocity;
    Transform currentMountTarget;
    Transform lasso;
    [SerializeField] float lassoRadius = 5f;
    [SerializeField] float lassoOffset = 2f;
    float mountingSpeedFactor = 1f;
    bool groundHit;
    [SerializeField] Transform invisibleCharacter;

    [SerializeField] float deadForwardFactor = 3f;
    [SerializeField] float normalJumpFactor = 5f;

    Quaternion wantedJumpRotation;

    [SerializeField] Transform landingParticles;
    [SerializeField] Transform deathParticles;

    /// <summary>
    /// The half-width in x that jumps and death slides are held within.
    /// </summary>
    float sidesClampLimit = 14.5f;
    bool clampingStart;

	// Use this for initialization
	void Start () {
        characterAnimation = GetComponent<CharacterAnimation>();
        // The skin is always SyleTra1 here, so the prefab loop looks for that type.
        currentCharacterSkin = CharacterSkinType.SyleTra1;
        InstantiateCurrentCharacterSkin();
        lasso = transform.Find("Lasso");
        DisableLasso();
    }
	
    void Update(){
        // A pause, or a landing on the ground, freezes all movement; only Revive clears groundHit.
        if(GameplayManager.instance.gamePaused || groundHit){
            return;
        }
        SetLassoDifficulty();
        if(playerState == PlayerState.Mounted){

        }else if( playerState == PlayerState.InJump){
            SetPlayerPositionWhileJumping();
        }else if(playerState == PlayerState.GoingTowardsCar){
            SetPlayerPositionWhileMounting();
        }
	}

    void SetLassoDifficulty(){
        // The radius shrinks from 8 to 3 as difficulty rises. Lerp clamps, so any difficulty of
        // about 0.286 or more gives 3. For example, difficulty 0.1 gives t = 0.35 and radius 8 - 5
        // * 0.35 = 6.25.
        lassoRadius = Mathf.Lerp(8, 3f, GameplayManager.instance.GetDifficulty() * 3.5f);
    }

    void InstantiateCurrentCharacterSkin(){
        Transform currentCharacter = null;
        // Racing mode uses the invisible character and skips both the skin matching and the run
        // statistics.
        if(GameplayManager.instance.GetRacingMode()){
            currentCharacter = Instantiate(invisibleCharacter);
            currentCharacter.parent = transform;
            currentCharacter.localPosition = Vector3.zero;
            currentCharacter.localRotation = Quaternion.identity;
            characterAnimation.SetAnimator(currentCharacter.GetComponent<Animator>());
        }else{
            // Takes the first prefab whose type matches. If none matches, currentCharacter stays
            // null and no animator is set.
            for(int i=0; i<allCharacters.Length; i++){
                if(allCharacters[i].GetComponent<CharacterSkin>().GetCharacterSkinType() == currentCharacterSkin){
                    currentCharacter = Instantiate(allCharacters[i]);
                    currentCharacter.parent = transform;
                    currentCharacter.localPosition = Vector3.zero;
                    currentCharacter.localRotation = Quaternion.identity;
                    characterAnimation.SetAnimator(currentCharacter.GetComponent<Animator>());
                    if(GameplayManager.instance.startedFromMenu && currentCharacter.GetComponent<DisplayCharacterController>() != null){
                        currentCharacter.GetComponent<DisplayCharacterController>().UpdateCharacterForMainMenu();
                    }
                    break;
                }
            }
            // Stats and analytics are recorded only for menu starts with a matching skin that has
            // a DisplayCharacterController.
            if (GameplayManager.instance.GetStartedFromMenu() && currentCharacter != null)
            {
                DisplayCharacterController displayCharacter = currentCharacter.GetComponent<DisplayCharacterController>();
                if (null != displayCharacter)
                {
                    ProgressManager.Stats.IncrementEndlessRunsStartedCount();
                    
                    Dictionary<string, object> eventAttributes = new Dictionary<string, object>();
                    eventAttributes.Add("costume_top_id", displayCharacter.EquippedTop.ToString());
                    eventAttributes.Add("costume_bottom_id", displayCharacter.EquippedBottom.ToString());
                    eventAttributes.Add("costume_footwear_id", displayCharacter.EquippedShoes.ToString());
                    eventAttributes.Add("costume_accessory_id", displayCharacter.EquippedAccessory.ToString());
                    eventAttributes.Add("total_runs_started", ProgressManager.Stats.TotalEndlessRunsStarted);
                    AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.endless_mode_started.ToString(), eventAttributes);
                }
            }
        }
    }

    public void MountPlayerOnVehicle(Transform vehicleToMount, bool jumped){
        // Snaps the figure to the vehicle's AttachPoint and parents it there so it rides along;
        // identity local rotation lines it up with that point.
        transform.position = vehicleToMount.Find("AttachPoint").position;
        transform.parent = vehicleToMount.Find("AttachPoint");
        transform.localRotation = Quaternion.identity;

        playerState = PlayerState.Mounted;

        if(jumped){
            // The landing particles are parented to the attach point and removed after 2 seconds.
            Destroy(Instantiate(landingParticles, vehicleToMount.Find("AttachPoint")).gameObject, 2f);
        }
    }

    public void SetPlayerPositionVariable(){
        GameplayManager.instance.SetPlayerPositionVariable(transform.position);
    }

    public void Jump(Vector2 inputJumpVector){
        Debug.Log("Jump in Character");
        characterAnimation.Jump();
        transform.parent = null;
        // Builds a yaw-only target rotation by briefly zeroing pitch and roll, then restores the
        // current rotation so the jump can turn upright over time.
        Quaternion rot = transform.rotation;
        transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
        wantedJumpRotation = transform.rotation;
        transform.rotation = rot;
        playerState = PlayerState.InJump;

        // A dead, almost-dead or zero-health player gets a short hop with no lasso: the direction
        // is kept, the speed is fixed at deadForwardFactor, and the height is half of jumpHeight.
        if(GameplayManager.instance.dead || GameplayManager.instance.almostDead || GameplayManager.instance.GetPlayerHealth() == 0f){
            Debug.Log("DEAD");
            jumpVector = inputJumpVector.normalized * deadForwardFactor;
            currentUpwardVelocity = jumpHeight / 2f;
        }else{
            jumpVector = inputJumpVector * normalJumpFactor;
            currentUpwardVelocity = jumpHeight;
            EnableLasso();
            // Horizontal speed is held between 40 and 60, and upward speed is 0.4 of it, clamped
            // to 10..17. For example, input (0, 6) times 5 gives 30, raised to 40, so the upward
            // speed is 16. A zero input stays zero horizontally and gets the minimum upward speed
            // of 10.
            jumpVector = jumpVector.normalized * Mathf.Clamp(jumpVector.magnitude, 40f, 60f);
            currentUpwardVelocity = jumpVector.magnitude * 0.4f;
            currentUpwardVelocity = Mathf.Clamp(currentUpwardVelocity, 10f, 17f);
        }

    }

    void SetPlayerPositionWhileJumping(){

        // The jump's horizontal components map to world x and z. Gravity of 20 units/s² is applied
        // after the move.
        Vector3 finalVector = new Vector3(jumpVector.x, currentUpwardVelocity, jumpVector.y) * Time.deltaTime;
        // Once the figure has reached a side limit, the target rotation becomes identity, so the
        // figure turns to face straight ahead.
        if(clampingStart){
            wantedJumpRotation = Quaternion.identity;
        }
        transform.rotation = Quaternion.Lerp(transform.rotation, wantedJumpRotation, Time.deltaTime*5f);
        transform.localPosition += finalVector;
        if(transform.localPosition.x < -sidesClampLimit || transform.localPosition.x > sidesClampLimit){
            clampingStart = true;
        }
        // The parent is null during a jump, so this local clamp is a world-space clamp.
        transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, -sidesClampLimit, sidesClampLimit), transform.localPosition.y, transform.localPosition.z);
        currentUpwardVelocity -= 20f * Time.deltaTime;

        SetLasso();

        // Falling below ground ends the jump: the figure is set upright at y 0, and groundHit
        // freezes Update.
        if(transform.position.y < 0f){
            transform.rotation = wantedJumpRotation;
            groundHit = true;
            transform.position = new Vector3(transform.position.x, 0f, transform.position.z);

            Debug.Log("Almost Dead : " + GameplayManager.instance.almostDead);
            Debug.Log("Dead : " + GameplayManager.instance.dead);
            // A living, healthy player who lands here missed the jump, so that reason is recorded.
            // ContinueBeforeDeath runs whenever the player was not already dead or almost dead.
            if(!GameplayManager.instance.almostDead && !GameplayManager.instance.dead && GameplayManager.instance.GetPlayerHealth() > 0f)
                GameplayManager.instance.SetDeathReason("missed-jump");
            if (!GameplayManager.instance.almostDead && !GameplayManager.instance.dead)
            {
                GameplayManager.instance.ContinueBeforeDeath();
            }
            DisableLasso();
        }
        // Reports the position to GameplayManager on every jumping frame, including the landing
        // frame.
        SetPlayerPositionVariable();

    }

    public void StartGoingTowardsVehicle(Transform mountTarget){
        clampingStart = false;
        playerState = PlayerState.GoingTowardsCar;
        transform.parent = mountTarget;
        DisableLasso();
        characterAnimation.Land();
    }

    void SetPlayerPositionWhileMounting(){
        clampingStart = false;
        // This is an exponential approach: each frame covers deltaTime * 15 of the remaining
        // offset, so it never quite reaches zero, and the distance checks below finish the move.
        transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, Time.deltaTime * mountingSpeed * mountingSpeedFactor);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, Time.deltaTime * mountingSpeed * mountingSpeedFactor);
        SetPlayerPositionVariable();

        // Within about 3.16 units the landing animation plays. Within about 1.41 units the figure
        // snaps onto the origin and GameplayManager mounts the vehicle.
        if(transform.localPosition.sqrMagnitude < 10f){
            characterAnimation.Land();
            if(transform.localPosition.sqrMagnitude < 2f){
                transform.rotation = Quaternion.identity;
                transform.localPosition = Vector3.zero;
                SetPlayerPositionVariable();
                GameplayManager.instance.MountPlayerOnVehicle(GameplayManager.vehicleManager.GetVehicleToMount(), true);
            }
        }
    }

    public Transform GetLasso(){
        return lasso;
    }

    /// <summary>
    /// Places the ring 4 + lassoOffset ahead along the figure's yaw-only facing. World height 0.1
    /// is first converted to the lasso's local y, so the ring stays near the ground. The figure's
    /// own rotation is restored afterwards while the lasso's world position is kept.
    /// </summary>
    void SetLasso(){
        // Lasso Ka Maths
        Quaternion prevQuat = transform.rotation;
        transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
        lasso.position = new Vector3(0f, 0.1f, 0f);
        lasso.localPosition = new Vector3(0f, lasso.localPosition.y, 4f + lassoOffset);
        Vector3 prevPos = lasso.position;
        lasso.localScale = lassoRadius * Vector3.one;
        transform.rotation = prevQuat;
        lasso.position = prevPos;
        // Lays the ring flat, whatever the figure's turn.
        lasso.rotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
    }

    void EnableLasso(){
        lasso.gameObject.SetActive(true);
    }

    void DisableLasso(){
        lasso.gameObject.SetActive(false);
    }

    public void Death(){
        DisableLasso();
        StartCoroutine("DeathSlide");
    }

    /// <summary>
    /// Waits until the figure reaches the ground, keeping x within the side limits meanwhile.
    /// </summary>
    IEnumerator DeathSlide(){
        while(transform.position.y > 0f){
            transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, -sidesClampLimit, sidesClampLimit), transform.localPosition.y, transform.localPosition.z);
            yield return new WaitForEndOfFrame();
        }

        // The death particles follow the figure and are removed after 2 seconds.
        Destroy(Instantiate(deathParticles, transform).gameObject, 2f);

        characterAnimation.Death();
        // Slides 10 units along the facing toward a target clamped inside the side limits. If the
        // clamp changes the target, the figure also turns to identity while it slides.
        Vector3 finalDestination = transform.position + transform.forward * 10f;
        if(finalDestination.x < -sidesClampLimit || finalDestination.x > sidesClampLimit){
            clampingStart = true;
        }
        finalDestination = new Vector3(Mathf.Clamp(finalDestination.x, -sidesClampLimit, sidesClampLimit), finalDestination.y, finalDestination.z);
        while(true){
            transform.position = Vector3.Lerp(transform.position, finalDestination, Time.deltaTime * 2.5f);
            if(clampingStart){
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, Time.deltaTime * 5f);
            }
            // Stops within 1 unit of the target, because the lerp only approaches it.
            if((transform.position - finalDestination).sqrMagnitude < 1f)
                break;
            yield return new WaitForEndOfFrame();
        }
        clampingStart = false;

    }

    public void Revive(){
        // Stops the slide by the same string name it was started with. Clearing groundHit lets
        // Update resume.
        StopCoroutine("DeathSlide");
        groundHit = false;
        characterAnimation.Revive();
        clampingStart = false;
    }

}
