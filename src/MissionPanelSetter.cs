/*
 * Drives one mission row in a list. SetMission stores the mission and writes its text, reward,
 * progress, skip cost and status into child objects found by path, or hides the row when given
 * null. The status shown is derived from progress, not taken from the mission alone.
 * PanelAnimation slides the row in or out along a curve from GameplayManager and reports back when
 * done, and GetCanSkip decides whether the skip may be taken.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MissionPanelSetter : MonoBehaviour
{
    private Mission associatedMission;

    public Mission AssociatedMission
    {
        get { return associatedMission; }
        
    }
	
    public void SetMission(Mission givenMission)
    {
        // A null mission clears the stored one and deactivates the row; SetValues does not run, so
        // the row keeps its old texts until it is set again.
        if (givenMission == null)
        {
            associatedMission = null;
            gameObject.SetActive(false);
            return;
        }   

        associatedMission = givenMission;

        SetValues(givenMission.Descripttion, givenMission.Reward.Amount, givenMission.StepsCompleted, givenMission.TotalSteps, givenMission.SkipCost.Amount, givenMission.Status);
    }

    private void SetValues(string description, int rewardValue, int progress, int total, int skipValue, MissionStatus status)
    {
        // Progress overrides the stored status: zero or negative progress shows as Unstarted, and
        // progress at or past the total shows as Completed unless the reward was already
        // collected. For example, 5 of 5 steps with status Active displays Completed, and 0 of 5
        // with status Completed displays Unstarted.
        if (progress <= 0)
        {
            status = MissionStatus.Unstarted;
        }
        else if (progress  >= total && status != MissionStatus.RewardCollected)
        {
            status = MissionStatus.Completed;
        }

        transform.Find("MissionDescription").GetComponent<TMPro.TextMeshProUGUI>().text = description;
        // The n0 format adds group separators and no decimals, so 12500 shows as 12,500 in an
        // English culture.
        transform.Find("RewardGroup/GearCountText").GetComponent<TMPro.TextMeshProUGUI>().text = "" + string.Format("{0:n0}",rewardValue);

        // The skip button is reset to interactable and white on every call, so dimming applied
        // elsewhere does not carry over between missions.
        transform.Find("SkipButton").GetComponent<Button>().interactable = true;
        transform.Find("SkipButton/Icon").GetComponent<Image>().color = Color.white;
        transform.Find("SkipButton/Value").GetComponent<TMPro.TextMeshProUGUI>().color = Color.white;

        // Only Unstarted, Active and Completed change the rest of the row; other statuses such as
        // RewardCollected keep what the row showed before, apart from the texts and skip button
        // reset above.
        if (status == MissionStatus.Unstarted)
        {
            transform.Find("MissionDescription").GetComponent<TMPro.TextMeshProUGUI>().color = Color.white;
            transform.Find("StatusText").GetComponent<TMPro.TextMeshProUGUI>().text = "";
            transform.Find("StatusNumbersGroup/Progress").GetComponent<TMPro.TextMeshProUGUI>().text = "";
            transform.Find("StatusNumbersGroup/Total").GetComponent<TMPro.TextMeshProUGUI>().text = "";
            transform.Find("SkipButton").localScale = Vector3.one;
            transform.Find("SkipButton/Value").GetComponent<TMPro.TextMeshProUGUI>().text = "" + string.Format("{0:n0}",skipValue);
            transform.Find("ClaimButton").gameObject.SetActive(false);
            transform.Find("StatusImage/StatusImageCompleted").GetComponent<Image>().fillAmount = 0;
        }
        else if (status == MissionStatus.Active)
        {
            transform.Find("MissionDescription").GetComponent<TMPro.TextMeshProUGUI>().color = Color.white;
            transform.Find("StatusText").GetComponent<TMPro.TextMeshProUGUI>().text = "In Progress...";
            transform.Find("StatusNumbersGroup/Progress").GetComponent<TMPro.TextMeshProUGUI>().text = "" + string.Format("{0:n0}",progress);
            transform.Find("StatusNumbersGroup/Total").GetComponent<TMPro.TextMeshProUGUI>().text = "/" + string.Format("{0:n0}",total);
            transform.Find("SkipButton").localScale = Vector3.one;
            transform.Find("SkipButton/Value").GetComponent<TMPro.TextMeshProUGUI>().text = "" + string.Format("{0:n0}",skipValue);
            transform.Find("ClaimButton").gameObject.SetActive(false);
            // Both values are made float so that 3 of 4 fills 0.75 rather than integer 0. This
            // branch is reached only with progress above zero and below total, because other
            // progress values were remapped above, so total is never zero here.
            transform.Find("StatusImage/StatusImageCompleted").GetComponent<Image>().fillAmount = (progress * 1f) / (total * 1f);
        }
        else if (status == MissionStatus.Completed)
        {
            transform.Find("MissionDescription").GetComponent<TMPro.TextMeshProUGUI>().color = Color.grey;
            transform.Find("StatusText").GetComponent<TMPro.TextMeshProUGUI>().text = "Completed";
            transform.Find("StatusNumbersGroup/Progress").GetComponent<TMPro.TextMeshProUGUI>().text = "";
            transform.Find("StatusNumbersGroup/Total").GetComponent<TMPro.TextMeshProUGUI>().text = "";
            // A zero scale hides the skip button while it stays active and interactable.
            transform.Find("SkipButton").localScale = Vector3.zero;
            transform.Find("SkipButton/Value").GetComponent<TMPro.TextMeshProUGUI>().text = "" + string.Format("{0:n0}",skipValue);
            transform.Find("ClaimButton").gameObject.SetActive(true);
            transform.Find("StatusImage/StatusImageCompleted").GetComponent<Image>().fillAmount = 1f;
        }


    }

    public void DisableClaimButton()
    {
        transform.Find("ClaimButton").gameObject.SetActive(false);
    }

    public void StartAnimation(bool goingOut)
    {
        StartCoroutine("PanelAnimation", goingOut);	
    }

    /// <summary>
    /// Slides from x 0 to 200 when going out, or from -200 to 0 when coming in, keeping y and z.
    /// lerpValue grows by frame time, so a slide lasts about one second, and LerpUnclamped lets
    /// curve values outside 0 to 1 move the row past either end.
    /// </summary>
    private IEnumerator PanelAnimation(bool goingOut)
    {
        Vector3 position = GetComponent<RectTransform>().anchoredPosition3D;
        float startingX = 0;
        float finalX = 200;


        if (goingOut == false)
        {
            finalX = 0;
            startingX = -200;
        }

        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(startingX, GetComponent<RectTransform>().anchoredPosition3D.y, GetComponent<RectTransform>().anchoredPosition3D.z);

        float currentX = startingX;
        float lerpValue = 0;
        float evaluatedCurveValue = 0;

        // The loop ends once lerpValue passes 1, so the last position set comes from the last step
        // at or below 1 and may not be exactly finalX; with steps of 0.3 the last evaluated value
        // is 0.9.
        while (lerpValue <= 1)
        {
            evaluatedCurveValue = GameplayManager.instance.GetElasticIn().Evaluate(lerpValue);
            currentX = Mathf.LerpUnclamped(startingX, finalX, evaluatedCurveValue);

            GetComponent<RectTransform>().anchoredPosition3D = new Vector3(currentX, GetComponent<RectTransform>().anchoredPosition3D.y, GetComponent<RectTransform>().anchoredPosition3D.z);
            lerpValue += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // GameplayManager is notified after every slide, in or out.
        GameplayManager.instance.PanelAnimationFinished();
    }

    public bool GetCanSkip()
    {
        // When started from the menu the skip cost must be covered by the current balance, and
        // associatedMission must be set; otherwise skipping is allowed whatever the cost.
        if (GameplayManager.instance.GetStartedFromMenu())
        {
            return InventoryManager.Currencies.CanAfford(associatedMission.SkipCost);
        }

        return true;
    }
    
}
