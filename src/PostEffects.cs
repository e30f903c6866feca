/*
 * Controls motion blur on a post-processing profile. SetMotionBlurNow sets frame blending and
 * shutter angle at once, and SetMotionBlur eases them through the ChangeMotionBlur coroutine. Both
 * force blur off outside racing mode or once the race has finished. While isAndroid is true, which
 * Start sets first, every method returns before touching the profile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PostEffects : MonoBehaviour {

    [SerializeField]
    private UnityEngine.PostProcessing.PostProcessingProfile ppProfile;

    [SerializeField]
    private UnityEngine.PostProcessing.PostProcessingBehaviour cameraPostScript;

    private bool isAndroid;

    // Use this for initialization
    void Start()
    {
        isAndroid = true;

        if (isAndroid)
        {
            return;
        }
        // The motion blur effect is switched on only in racing mode, then started at zero
        // strength.
        if (GameplayManager.instance.GetRacingMode())
        {
            ppProfile.motionBlur.enabled = true;
        }
        else
        {
            ppProfile.motionBlur.enabled = false;
        }

        SetMotionBlur(false);
    }

    public void SetMotionBlur(bool shouldEnable)
    {
        if (isAndroid) return;

        // Outside racing mode the blur is turned off at once instead of eased.
        if (!GameplayManager.instance.GetRacingMode())
        {
            SetMotionBlurNow(false);
            return;
        }

        // Stopping by name first cancels an earlier ease so that two eases never write the
        // settings together.
        StopCoroutine("ChangeMotionBlur");
        StartCoroutine("ChangeMotionBlur", shouldEnable);
    }

    public void SetMotionBlurNow(bool shouldEnable)
    {
        if (isAndroid) return;

        if (GameplayManager.instance.GetRacingMode())
        {
            if (GameplayManager.instance.GetRaceFinished())
                shouldEnable = false;
        }
        var mbSettings = ppProfile.motionBlur.settings;

        float finalFrameBlending = 0;
        float finalShutterAngle = 0;

        if (shouldEnable)
        {
            // Full blur is frame blending 1 and shutter angle 270; off is 0 for both.
            finalFrameBlending = 1f;
            finalShutterAngle = 270;
        }

        mbSettings.frameBlending = finalFrameBlending;
        mbSettings.shutterAngle = finalShutterAngle;
        ppProfile.motionBlur.settings = mbSettings;
    }

    private IEnumerator ChangeMotionBlur(bool shouldEnable)
    {
        yield return new WaitForEndOfFrame();

        if (isAndroid) yield break;

        if (GameplayManager.instance.GetRacingMode())
        {
            if (GameplayManager.instance.GetRaceFinished())
                shouldEnable = false;
        }

        var mbSettings = ppProfile.motionBlur.settings;

        

        // Starting from the current values lets an interrupted ease continue from where it
        // stopped.
        float startingFrameBlending = mbSettings.frameBlending;
        float startingShutterAngle = mbSettings.shutterAngle;

        float finalFrameBlending = 0;
        float finalShutterAngle = 0;
        // Using unscaled time, disabling takes about one second at speed 1 and enabling about 1/30
        // second at speed 30, whatever the time scale.
        float lerpSpeed = 1; 

        if (shouldEnable)
        {
            finalFrameBlending = 1f;
            finalShutterAngle = 270;
            lerpSpeed = 30f;
        }

        float lerpValue = 0;

        while( lerpValue <= 1)
        {
            mbSettings.frameBlending = Mathf.Lerp(startingFrameBlending, finalFrameBlending, lerpValue);
            mbSettings.shutterAngle = Mathf.Lerp(startingShutterAngle, finalShutterAngle, lerpValue);
            ppProfile.motionBlur.settings = mbSettings;

            lerpValue += Time.unscaledDeltaTime * lerpSpeed;
            yield return new WaitForEndOfFrame();
        }

        // The loop can end just short of the targets, so the exact values are written after it.
        mbSettings.frameBlending = finalFrameBlending;
        mbSettings.shutterAngle = finalShutterAngle;
        ppProfile.motionBlur.settings = mbSettings;

    }
}
