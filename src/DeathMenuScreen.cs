/*
 * Runs the end-of-run results panel. SetScreen decides whether the cash doubler is offered, starts
 * the count-up of cash and score through SetScoreAndCash, and lays out the sports car block from
 * GameplayManager state. SetScoreAndCash keeps the last shown totals and restarts LerpScoreCash,
 * which counts cash and then score from those totals up to the current ones. CashDoubled plays the
 * 2x effect, asks GameplayManager to apply the doubling, then sets cashDoubled and calls SetScreen
 * again so the labels count up to the new totals. Nothing here clears cashDoubled once it is true.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class DeathMenuScreen : MonoBehaviour
{

    [SerializeField] private GameObject cashDoubledParticles;

    /// <summary>
    /// True once the doubler should not be offered: after doubling, when no cash was collected, or
    /// when the run started from the menu and no ad is available.
    /// </summary>
    private bool cashDoubled = false;

    /// <summary>
    /// Latest totals read from GameplayManager; each count-up ends on these.
    /// </summary>
    private int score;
    private int cashCollected;

    /// <summary>
    /// Totals shown before a count-up starts; they begin at zero, so the first count-up runs from
    /// zero.
    /// </summary>
    private int previousScore;
    private int previousCashCollected;
    

    public void SetScoreAndCash()
    {
        // Carrying the old totals over makes a second call count from what was shown; for example,
        // cash shown as 120 and then doubled to 240 counts up from 120 instead of from 0.
        previousScore = score;
        previousCashCollected = cashCollected;

        transform.Find("ScoreGroup/CashGroup/Value").GetComponent<TextMeshProUGUI>().text = "" + string.Format("{0:n0}", previousCashCollected);
        transform.Find("ScoreGroup/ScoreGroup/Value").GetComponent<TextMeshProUGUI>().text = "" + string.Format("{0:n0}", previousScore);

        // These are read only after the labels are written, so the labels keep the old totals
        // until LerpScoreCash advances them.
        score = GameplayManager.instance.GetScore();
        cashCollected = GameplayManager.instance.GetCashCollected();

        // A coroutine started by name must be stopped by the same name; stopping it first keeps
        // two count-ups from writing the labels at once.
        StopCoroutine("LerpScoreCash");
        StartCoroutine("LerpScoreCash");
    }

    /// <summary>
    /// Hides the doubler without doubling; SetScreen then re-reads the totals and reruns the
    /// count-up.
    /// </summary>
    public void RemoveCashDoubler()
    {
        cashDoubled = true;
        SetScreen();
    }

    private IEnumerator LerpScoreCash()
    {
        // The first showing waits one second before counting; once cashDoubled is set the wait is
        // 0.2 seconds.
        if (cashDoubled)
            yield return new WaitForSeconds( 0.26f / 1.3f);
        else
            yield return new WaitForSeconds(1f);

        float lerpValue = 0f;

        float startingValue = this.previousCashCollected;
        float finalVaue = this.cashCollected;
        float currentValue = startingValue;

        // lerpValue grows by 2.5 per second, so the cash count takes about 0.4 seconds; it is
        // skipped when cashCollected is zero or below.
        while (lerpValue <= 1f && cashCollected > 0)
        {
            currentValue = Mathf.Lerp(startingValue, finalVaue, lerpValue);
            transform.Find("ScoreGroup/CashGroup/Value").GetComponent<TextMeshProUGUI>().text = "" + string.Format("{0:n0}", (int)(currentValue));

            lerpValue += Time.deltaTime * 2.5f;
            yield return new WaitForEndOfFrame();
        }
        // The loop ends with its last shown value at a lerpValue of 1 or less and truncated to
        // int, so the exact total is written afterwards.
        transform.Find("ScoreGroup/CashGroup/Value").GetComponent<TextMeshProUGUI>().text = "" + string.Format("{0:n0}", cashCollected);

        yield return new WaitForSeconds(0.26f / 1.3f);

        startingValue = this.previousScore;
        finalVaue = this.score;
        currentValue = this.score;
        lerpValue = 0f;

        

        // Unlike cash, the score count runs even when the score is zero.
        while (lerpValue <= 1f)
        {
            currentValue = Mathf.Lerp(startingValue, finalVaue, lerpValue);
            transform.Find("ScoreGroup/ScoreGroup/Value").GetComponent<TextMeshProUGUI>().text = "" + string.Format("{0:n0}", (int)(currentValue));

            lerpValue += Time.deltaTime * 2.5f;
            yield return new WaitForEndOfFrame();
        }
        transform.Find("ScoreGroup/ScoreGroup/Value").GetComponent<TextMeshProUGUI>().text = "" +  string.Format("{0:n0}", score);
    }

    public void SetHUD()
    {

    }

    public void SetScreen()
    {
        // With no cash collected there is nothing to double, so the doubler is hidden.
        if (GameplayManager.instance.GetCashCollected() <= 0)
        {
            cashDoubled = true;
        }
        // A run started from the menu with no ad available also gets no doubler; FindObjectOfType
        // searches for the ad manager on every call.
        if (GameplayManager.instance.GetStartedFromMenu() && !FindObjectOfType<AdPluginManager>().IsAdAvailable())
        {
            cashDoubled = true;
        }

        SetScoreAndCash();
        SetHUD();

        // Block codes: 4 car captured, 3 capture available with the distance ratio at 1 or more, 2
        // available with the ratio below 1, 5 no capture available.
        int topBlockType = 0;

        if (GameplayManager.instance.GetSportsCarCaptured())
            topBlockType = 4;
        else if (GameplayManager.instance.GetIsNextSportsCarAvailableToCapture())
        {
            if (GameplayManager.instance.GetDistanceLeftRatio() >= 1)
                topBlockType = 3;
            else
                topBlockType = 2;
        }
        else
            topBlockType = 5;

        transform.Find("DoublerGroup").gameObject.SetActive(!cashDoubled);
        Debug.Log(topBlockType);
        Debug.Log(cashDoubled);

        if (topBlockType == 4)
        {
            transform.Find("CarCaptureInProgressGroup").gameObject.SetActive(false);
            transform.Find("CarCapturedGroup").gameObject.SetActive(true);

            // With the doubler shown, score moves to y -12, the doubler to -90.5 and the car block
            // to 65; without it, score sits at -53 and the car block at 41. Both car groups get
            // the same position because only one of them is active.
            if (!cashDoubled)
            {
                transform.Find("ScoreGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -12, 0);
                transform.Find("DoublerGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -90.5f, 0);
                transform.Find("CarCapturedGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 65, 0);
                transform.Find("CarCaptureInProgressGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 65, 0);
            }
            else
            {
                transform.Find("ScoreGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -53f, 0);
                transform.Find("CarCapturedGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 41f, 0);
                transform.Find("CarCaptureInProgressGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 41f, 0);
            }

            transform.Find("GarageRaceGroup").gameObject.SetActive(false);

            transform.Find("CarCapturedGroup/CarName").GetComponent<TextMeshProUGUI>().text = GameplayManager.ingameMenuController.GetSportsCarsNames(GameplayManager.instance.GetSportsCarCaptureIndex());
            transform.Find("CarCapturedGroup/CarIcon").GetComponent<UnityEngine.UI.Image>().sprite = GameplayManager.ingameMenuController.GetSportsCarSprite(GameplayManager.instance.GetSportsCarCaptureIndex());

        }
        else if (topBlockType == 3 || topBlockType == 2)
        {
            transform.Find("CarCaptureInProgressGroup").gameObject.SetActive(true);
            transform.Find("CarCapturedGroup").gameObject.SetActive(false);



            if (!cashDoubled)
            {
                transform.Find("ScoreGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -12, 0);
                transform.Find("DoublerGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -90.5f, 0);
                transform.Find("CarCapturedGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 65, 0);
                transform.Find("CarCaptureInProgressGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 65, 0);
            }
            else
            {
                transform.Find("ScoreGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -53f, 0);
                transform.Find("CarCapturedGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 41f, 0);
                transform.Find("CarCaptureInProgressGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 41f, 0);
            }

            transform.Find("GarageRaceGroup").gameObject.SetActive(false);

            transform.Find("CarCaptureInProgressGroup/CarName").GetComponent<TextMeshProUGUI>().text = GameplayManager.ingameMenuController.GetSportsCarsNames(GameplayManager.instance.GetSportsCarCaptureIndex());
            transform.Find("CarCaptureInProgressGroup/CarIcon").GetComponent<UnityEngine.UI.Image>().sprite = GameplayManager.ingameMenuController.GetSportsCarSprite(GameplayManager.instance.GetSportsCarCaptureIndex());
            transform.Find("CarCaptureInProgressGroup/TotalDistance").GetComponent<TextMeshProUGUI>().text = string.Format("{0:n0}", GameplayManager.instance.GetTotalAggregateDistance()) + " m";
            // Fill equals the distance ratio; Unity clamps fillAmount to 0..1, so a type 3 ratio
            // of 1 or more shows a full bar.
            transform.Find("CarCaptureInProgressGroup/ProgressBar").GetComponent<UnityEngine.UI.Image>().fillAmount = GameplayManager.instance.GetDistanceLeftRatio();

            // Only type 3 shows a status message; type 2 clears the text.
            if(topBlockType == 3)
                transform.Find("CarCaptureInProgressGroup/CarStatus").GetComponent<TextMeshProUGUI>().text = "Sports Car not Captured yet!";
            else if(topBlockType == 2)
                transform.Find("CarCaptureInProgressGroup/CarStatus").GetComponent<TextMeshProUGUI>().text = "";
        }

        else if (topBlockType == 5)
        {
            transform.Find("CarCaptureInProgressGroup").gameObject.SetActive(false);
            transform.Find("CarCapturedGroup").gameObject.SetActive(false);

            if (!cashDoubled)
            {
                // With no car block, score moves up to y 20 and the doubler to -75; without the
                // doubler, score sits at -12.
                transform.Find("ScoreGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 20, 0);
                transform.Find("DoublerGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -75f, 0);
            }
            else
            {
                transform.Find("ScoreGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -12, 0);
            }

            transform.Find("GarageRaceGroup").gameObject.SetActive(false);
        }

  
        // Shows ready missions out of three; runs not started from the menu always show 1/3.
        transform.Find("ScoreGroup/MissionsButtonGroup/Value").GetComponent<TextMeshProUGUI>().text = this.GetNumMissionsReadyForClaim() + "/3";
    }

  
    public void CashDoubled()
    {
        StartCoroutine("CashDoubleEffect");
    }

    private IEnumerator CashDoubleEffect()
    {
        transform.Find("ScoreGroup/CashGroup/2X").gameObject.SetActive(true);
        GetComponent<Animator>().SetTrigger("2x");

        yield return new WaitForSeconds(0.65f);

        // The particles spawn at the cash label's world position, offset by -0.5 on x and -5 on z.
        Instantiate(cashDoubledParticles, transform.Find("ScoreGroup/CashGroup/Value").position + new Vector3(-0.5f, 0, -5), Quaternion.identity);

        // GameplayManager applies the doubling here; the later SetScreen reads the doubled cash
        // and counts up to it from the earlier total.
        GameplayManager.instance.WaitForActualCashDoubleAfterEffect();

        yield return new WaitForSeconds(0.3f);
        // This is set before SetScreen so that the doubler hides and the compact layout and short
        // delay apply.
        cashDoubled = true;
        SetScreen();
    }

    /// <summary>
    /// Counts Completed missions among the first three active ones; runs not started from the menu
    /// return 1 without reading any missions.
    /// </summary>
    public int GetNumMissionsReadyForClaim()
    {
        int numMissions = 0;

        if (!GameplayManager.instance.GetStartedFromMenu())
        {
            return 1;
        }

        List<Mission> activeMissions = ProgressManager.MissionsManager.ActiveMissions;

        for (int i = 0; i < Mathf.Min(3, activeMissions.Count); i++)
        {
            if (activeMissions[i].Status == MissionStatus.Completed)
            {
                numMissions++;
            }
        }

        return numMissions;
    }
}
