/*
 * Plays an intro story made of pages whose panels start covered in opaque black and are uncovered
 * one at a time. ShowStory plays it only at the ShowStory tutorial stage. StartStory resets all
 * state and must run before Update, which reads the panel array. Update alternates between state
 * 0, which uncovers panels, and state 10, a pause before the next page; state -1 ends the story
 * through DestroyStory. The next button and the Escape key skip the current step.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryScreen : MonoBehaviour {

    [SerializeField]
    private GameObject[] storyPages;
    [SerializeField]
    private float panelSpeed = 3f;
    [SerializeField]
    private float panelEndWaitTime = 1.0f;
    [SerializeField]
    private float pageEndWaitTime = 1.5f;

    [SerializeField]
    private MenuController menuController;

    /// <summary>
    /// 0 = uncovering panels, 10 = pause between pages, -1 = finished.
    /// </summary>
    private int storyState;
    private int currentPage;
    private Image[] currentPanels;
    private int panelIndex;

    /// <summary>
    /// Fade progress for the current panel; Color.Lerp clamps it, so the panel is fully clear after
    /// 1/panelSpeed seconds, about 0.33 s by default.
    /// </summary>
    private float colorLerp;

    private Color transparent;
    private Color opaque;

    private float panelCurrentTime = 0;
    private float pageCurrentTime = 0;

    private void Awake(){
    }

    public void ShowStory(){
        if (GameController.instance.tutorialManager.GetTutorialStage () == TutorialStage.ShowStory) {
            StartStory ();
        } else {
            gameObject.SetActive (false);
        }
    }

    public void StartStory(){
        storyState = 0;
        currentPage = 0;
        panelIndex = 0;

        panelCurrentTime = 0f;
        pageCurrentTime = 0f;
        colorLerp = 0f;

        Debug.Log ("Show Story");

        transparent = new Color (0f, 0f, 0f, 0f);
        opaque = new Color (0f, 0f, 0f, 1f);

        // Order matters: GetPanels reads the current page's children, and DisableAllOnCurrentPage
        // paints the panels it found.
        EnableCurrentPage ();
        GetPanels ();
        DisableAllOnCurrentPage ();

        this.gameObject.SetActive (true);
    }

    // Update is called once per frame
    void Update () {
        if (storyState == 0) {
            currentPanels [panelIndex].color = Color.Lerp (opaque, transparent, colorLerp);
            colorLerp += Time.deltaTime * panelSpeed;

            panelCurrentTime += Time.deltaTime;

            // Each panel takes panelEndWaitTime seconds whatever the fade speed; a 3-panel page
            // takes about 3 s plus the 1.5 s page pause.
            if (panelCurrentTime > panelEndWaitTime) {
                panelCurrentTime = 0f;
                colorLerp = 0f;
                currentPanels [panelIndex].color = transparent;
                panelIndex++;

                // currentPage is advanced here, before the pause, so the end check in state 10
                // compares the next page index with the page count.
                if (panelIndex > currentPanels.Length - 1) {
                    panelIndex = 0;
                    currentPage++;
                    storyState = 10;
                } 
            }
        } else if (storyState == 10) {
            pageCurrentTime += Time.deltaTime;

            if (pageCurrentTime > pageEndWaitTime) {
                if (currentPage > storyPages.Length - 1) {
                    storyState = -1;
                    DestroyStory();
                } else {
                    pageCurrentTime = 0f;
                    storyState = 0;
                    EnableCurrentPage ();
                    GetPanels ();
                    DisableAllOnCurrentPage ();
                    pageCurrentTime = 0f;
                }
            }
        } 

        // Escape, which Unity also reports for the Android back key, acts like the next button.
        if (Input.GetKeyDown (KeyCode.Escape)) {
            HandleAndroidBackButton ();
        }
    }

    public void NextButton(){
        // Pressed next button
        if (storyState == 0) {
            // Uncovers every panel on the page at once and jumps straight to the pause.
            EnableAllOnCurrentPage ();
            panelIndex = 0;
            panelCurrentTime = 0f;
            colorLerp = 0f;
            currentPage++;
            storyState = 10;
        } else if (storyState == 10) {
            // Pushes the timer past pageEndWaitTime so the next Update ends the pause.
            pageCurrentTime = 1000f;
        }
    }

    void EnableAllOnCurrentPage(){
        for (int i = 0; i < currentPanels.Length; i++) {
            currentPanels [i].color = transparent;
        }
    }

    void DisableAllOnCurrentPage(){
        for (int i = 0; i < currentPanels.Length; i++) {
            currentPanels [i].color = opaque;
        }
    }

    void EnableCurrentPage(){
        // Disable all
        for (int i = 0; i < storyPages.Length; i++) {
            storyPages [i].SetActive (false);
        }

        // Enable current one
        storyPages [currentPage].SetActive (true);
    }

    void GetPanels(){
        // The array is sized by the page's child count and filled by the names Panel1 to PanelN,
        // so each child is expected to follow that naming.
        currentPanels = new Image[storyPages [currentPage].transform.childCount];

        for (int i = 0; i < currentPanels.Length; i++) {
            currentPanels [i] = storyPages [currentPage].transform.Find ("Panel" + (i + 1)).GetComponent<Image>();
        }
    }

    public void DestroyStory() {
        Debug.Log ("Not first launch anymore");

        // Only at the ShowStory stage does finishing move the tutorial on to ShowInGameTutorial
        // and show the loading screen; the screen is hidden either way.
        if (GameController.instance.tutorialManager.GetTutorialStage () == TutorialStage.ShowStory) {
            Debug.Log("Velmeria: <color=green>Show In Game Tutorial</color>");
            GameController.instance.tutorialManager.SetTutorialStage (TutorialStage.ShowInGameTutorial);
            menuController.ShowMenu (MenuType.LoadingScreen);
        }
        
        gameObject.SetActive (false);
    }

	public void HandleAndroidBackButton(){
		NextButton ();

	}
}
