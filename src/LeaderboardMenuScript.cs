/*
 * Shows a leaderboard screen filled from GPGManager callbacks. Enable clears old rows, shows a
 * fetching overlay, subscribes to the score events and asks GameCenterGPGSManager for the scores
 * of the Android leaderboard id; Disable unsubscribes. A successful load builds one row per score
 * and hides the overlay. A failure leaves the overlay up with a failure message. The player's own
 * score event fills the heading, which Update also refreshes every frame while handling the back
 * key.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using Prime31;

public class LeaderboardMenuScript : BaseMenu
{






    [SerializeField]
    TextMeshProUGUI myHeadingRank;
    [SerializeField]
    TextMeshProUGUI myHeadingName;
    [SerializeField]
    TextMeshProUGUI myHeadingScore;

    [SerializeField]
    GameObject leaderBoardButtonPrefab;

    [SerializeField]
    GameObject myLeaderBoardButtonPrefab;
    [SerializeField]
    GameObject scrollViewContent;

    [SerializeField]
    string LeaderboardId;

    [SerializeField]
    string LeaderboardIdAndroid;

    [SerializeField]
    GameObject FetchingScoresOverlay;

    /// <summary>
    /// The player's rank from the latest own-score event. It stays 0 until that event arrives, so
    /// the heading reads 0 in the meantime.
    /// </summary>
    double playerRank = 0;








    List<GPGScore> scoreList = new List<GPGScore>();
    /// <summary>
    /// Starts as an empty score so SetPlayerData has an object to read before the own-score event
    /// replaces it.
    /// </summary>
    GPGScore currentPlayerScore = new GPGScore();

    public void Update()
    {
        SetPlayerData();
        // Unity reports the Android back button as Escape; here it returns to the main menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleAndroidBackButton();
        }
    }


    public override void Init()
    {
        base.Init();
    }


    public void SetPlayerData()
    {
        Debug.Log("DEBUG:: SetPlayerData Called");
        if (currentPlayerScore != null)
        {
            myHeadingName.SetText(currentPlayerScore.displayName);
            myHeadingScore.SetText(currentPlayerScore.value+"");
            // Any rank above 100 is shown as ">100".
            if(playerRank > 100)
            {
                myHeadingRank.SetText(">100");
            }
            else
            {
                myHeadingRank.SetText(playerRank + "");
            }
            
        }
    }



    public override void Disable()
    {
        gameObject.SetActive(false);
        GPGManager.loadScoresSucceededEvent -= GPGManager_LoadScoresSucceededEvent;
        GPGManager.loadScoresFailedEvent -= GPGManager_LoadScoresFailedEvent;

        GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= GPGManager_LoadCurrentPlayerLeaderboardScoreSucceededEvent;


    }

    public override void Enable()
    {

        FetchingScoresOverlay.gameObject.SetActive(true);
        // Rows from an earlier visit are destroyed before the new fetch, so they are not mixed
        // with the new ones.
        foreach (Transform child in scrollViewContent.transform)
        {
            Destroy(child.gameObject);
        }
        
        gameObject.SetActive(true);
        // Handlers are added on each Enable and removed in Disable, keeping one subscription per
        // visit.
        GPGManager.loadScoresSucceededEvent += GPGManager_LoadScoresSucceededEvent;
        GPGManager.loadScoresFailedEvent += GPGManager_LoadScoresFailedEvent;
        GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += GPGManager_LoadCurrentPlayerLeaderboardScoreSucceededEvent;
        
        GameCenterGPGSManager.RetrieveScores(LeaderboardIdAndroid);

    }


     void GameCenterManager_RetrieveScoresFailedEvent(string obj)
    {
        FetchingScoresOverlay.GetComponentInChildren<TextMeshProUGUI>().SetText("Failed to retrieve..");
        FetchingScoresOverlay.gameObject.SetActive(true);
        Debug.Log("DEBUG::" + obj);
    }

    private void GPGManager_LoadScoresFailedEvent(string arg1, string arg2)
    {
        // The overlay stays on screen, now showing the failure text instead of the fetching
        // message.
        FetchingScoresOverlay.GetComponentInChildren<TextMeshProUGUI>().SetText("Failed to retrieve..");
        FetchingScoresOverlay.gameObject.SetActive(true);
        Debug.Log("DEBUG::" + arg1 + arg2);
    }

    private void GPGManager_LoadScoresSucceededEvent(List<GPGScore> obj)
    {
        Debug.Log("IxberelDebug:: Before Logging objects");

        Utils.logObject(obj);
        Debug.Log("IxberelDebug::" + obj.Count); 
        Debug.Log("DEBUG:: GPGManager_LoadScoresSucceededEvent Fired");
        scoreList.Clear();
        scoreList = new List<GPGScore>();
        // An empty result builds no rows and leaves the fetching overlay showing.
        if (obj.Count != 0)
        {
            scoreList = obj;
            BuildScoreRows();
            FetchingScoresOverlay.gameObject.SetActive(false);

        }
        else
        {
            Debug.Log("Leaderboard List is null");
        }
    }

    private void GPGManager_LoadCurrentPlayerLeaderboardScoreSucceededEvent(GPGScore obj)
    {
        // Only this event sets the player's score and rank shown in the heading.
        currentPlayerScore = obj;
        playerRank = obj.rank;
        SetPlayerData();

    }




    /// <summary>
    /// Builds one row per fetched score, each showing its own rank.
    /// </summary>
    public void BuildScoreRows()
    {
        Debug.Log("DummyFunction::" + scoreList.Count);
        for (int x = 0; x < scoreList.Count; x++)
        {
            Debug.Log("DummyFunction::" + scoreList);


            Debug.Log("Name::" + scoreList[x].displayName + " Rank::" + scoreList[x].rank + " Score::" + scoreList[x].value);
            GameObject newButton = Instantiate(leaderBoardButtonPrefab);
            // Even rows get a fully opaque background and odd rows a transparent one, so rows 0, 2
            // and 4 are shaded and rows 1, 3 and 5 are not.
            if (x % 2 == 0)
            {
                Image image = newButton.GetComponent<Image>();
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
            }
            else
            {
                Image image = newButton.GetComponent<Image>();
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);

            }

            // Passing worldPositionStays as false keeps the prefab's local layout under the scroll
            // content.
            newButton.transform.SetParent(scrollViewContent.transform, false);


            // Passes false for every row, so each fetched row has its highlight hidden, the
            // player's own included.
            newButton.GetComponent<LeadderboardRow>().SetProperties(scoreList[x].rank, 0, scoreList[x].displayName, scoreList[x].value, false);
        }
    }


    public void HomeButtonCallback()
    {
        menuController.ShowMenu(MenuType.MainMenuScreen);
    }

    public void HandleAndroidBackButton()
    {
        HomeButtonCallback();
    }
}
