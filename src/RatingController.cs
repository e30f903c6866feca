/*
 * Shows a rate-the-game prompt and remembers the player's choice in PlayerPrefs. HasUserRated set
 * to 1, by rating or by choosing never, stops further prompts. Otherwise
 * GetSessionsSinceRatingsPopup shows the prompt on first use and then on every fourth call,
 * counting calls in SessionsSinceReview. Rating opens the store page and shows a thank-you panel
 * one second later.
 */
using UnityEngine;
using System.Collections;

public class RatingController : MonoBehaviour 
{
    private bool canSeeReview;
    [SerializeField] private GameObject ratingPopup;
    [SerializeField] private GameObject thankyouPopup;

	// Use this for initialization
	void Start () 
    {
        ratingPopup.SetActive(true);
        thankyouPopup.SetActive(false);
	}

    /// <summary>
    /// Each call counts as a session: with the counter at 0, 1 or 2 it increments and returns
    /// false, and at 3 it shows the prompt, resets to 0 and returns true. A missing key for either
    /// setting shows the prompt at once.
    /// </summary>
    public bool GetSessionsSinceRatingsPopup()
    {
        if (PlayerPrefs.HasKey("HasUserRated"))
        {
            if(PlayerPrefs.GetInt("HasUserRated") == 1)
            {
                return false;
            }

            if (PlayerPrefs.HasKey("SessionsSinceReview"))
            {
                int value = PlayerPrefs.GetInt("SessionsSinceReview");

                if (value == 3)
                {
                    ratingPopup.SetActive(true);
                    PlayerPrefs.SetInt("SessionsSinceReview", 0);
                    return true;
                }
                else
                {
                    value++;
                    PlayerPrefs.SetInt("SessionsSinceReview", value);
                    return false;
                }
            }
            else
            {
                ratingPopup.SetActive(true);
                PlayerPrefs.SetInt("SessionsSinceReview", 0);
                return true;
            }
        }
        else
        {
            ratingPopup.SetActive(true);
            PlayerPrefs.SetInt("HasUserRated", 0);
            PlayerPrefs.SetInt("SessionsSinceReview", 0);
            return true;
        }
    }

    public void RateTheGame()
    {
        ratingPopup.SetActive(false);
        // The thank-you panel appears one second after this call, provided this object stays
        // active while the coroutine waits.
        StartCoroutine("WaitBeforeThanking");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racinggame");
        PlayerPrefs.SetInt("HasUserRated", 1);
    }

    public void DontRateTheGame()
    {
        gameObject.SetActive(false);
    }

    public void NeverRateTheGame()
    {
        PlayerPrefs.SetInt("HasUserRated", 1);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the prompt panel before hiding the whole object, so the next time it is shown it
    /// opens on the prompt rather than the thanks.
    /// </summary>
    public void ThanksSeen()
    {
        thankyouPopup.SetActive(false);
        ratingPopup.SetActive(true);
        gameObject.SetActive(false);
    }

    IEnumerator WaitBeforeThanking()
    {
        yield return new WaitForSeconds(1f);
        thankyouPopup.SetActive(true);

        yield break;
    }

    void Update()
    {
        // Escape dismisses the prompt for this session only, as DontRateTheGame does, without
        // setting HasUserRated.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleAndroidBackButton();
        }
    }

    public void HandleAndroidBackButton()
    {
        DontRateTheGame();
    }
}
