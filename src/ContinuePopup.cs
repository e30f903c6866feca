/*
 * Runs a continue prompt whose countdown ring drains each frame and, once empty, tells
 * GameplayManager the continue was skipped. SetScreen prepares the prompt before it is shown: it
 * lays out the premium and ad buttons, writes the current premium price and refills the timer.
 * AdOnTop pauses the countdown, and IncrementContinueTries doubles the price for the next showing.
 */
using UnityEngine.UI;
using UnityEngine;

public class ContinuePopup : MonoBehaviour {
    /// <summary>
    /// Fill fraction of the timer ring, from 1 (full) down to 0.
    /// </summary>
    float timerCurrentTime = 1;
    bool adOnTop = false;
    /// <summary>
    /// Price shown on the premium button; it starts at 1 and changes only through
    /// IncrementContinueTries.
    /// </summary>
    int numPremiumCost = 1;

	// Update is called once per frame
	void Update () {
        transform.Find("ContinueGroup/TimerGroup/Timer").GetComponent<Image>().fillAmount = timerCurrentTime;
        // Nothing here resets the timer, so ContinueSkipped is called on every Update while the
        // value stays at or below zero.
        if (timerCurrentTime <= 0)
        {
            GameplayManager.instance.ContinueSkipped();
        }

        if(!adOnTop)
        {
            // Drains 0.2 per second, so a full ring empties after 5 seconds of unpaused time.
            timerCurrentTime -= Time.deltaTime * 0.2f;
        }
    }

    public void SetHUD()
    {
    }

    public void SetScreen(bool showPremium, bool showAdButton)
    {
        SetHUD();

        transform.Find("ContinueGroup/ContinueWithAds").gameObject.SetActive(showAdButton);

        // Both buttons sit side by side. A single button is centred at x 0 and the other is pushed
        // far off screen. With neither shown, positions stay as they were and only the ad button
        // is hidden.
        if (showAdButton && showPremium)
		{
            transform.Find("ContinueGroup/ContinueWithPremiumButton").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-29, -7, 0);
            transform.Find("ContinueGroup/ContinueWithAds").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(30, -7, 0);
		}
        else if(showAdButton)
		{
            transform.Find("ContinueGroup/ContinueWithPremiumButton").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(10000, 10000, 0);
            transform.Find("ContinueGroup/ContinueWithAds").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -7, 0);
		}
        else if (showPremium)
		{
            transform.Find("ContinueGroup/ContinueWithPremiumButton").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -7, 0);
            transform.Find("ContinueGroup/ContinueWithAds").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(10000, 10000, 0);
		}

        transform.Find("ContinueGroup/ContinueWithPremiumButton/Value").GetComponent<TMPro.TextMeshProUGUI>().text = "" + numPremiumCost;

        // Each showing starts with a full ring and an unpaused countdown.
        timerCurrentTime = 1;
        adOnTop = false;
    }

    public void IncrementContinueTries()
    {
        // Doubles on each try, giving prices of 1, 2, 4, 8 and so on.
        numPremiumCost *= 2;
    }

    public int GetNumPremiumCost()
    {
        return numPremiumCost;
    }

    public void AdOnTop(bool value)
    {
        adOnTop = value;
    }
}
