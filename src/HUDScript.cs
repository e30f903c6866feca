/*
 * Keeps three currency readouts (standard cash, premium coins and car-part gears) in step with the
 * inventory balances and animates each change. A balance-changed event records where a readout
 * starts and the balance it must reach, starts a flicker on that readout's animator and raises
 * that currency's flag. Update then counts the text toward the target over about two seconds and
 * clears the flag when it arrives. While no count runs in a scene with a GameController, Update
 * rewrites all three texts from the balances every frame. The same Update gates the three plus
 * buttons on tutorial progress, and OpenShop picks the shop that fits the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Globalization;

public class HUDScript : MonoBehaviour
{
    [SerializeField]
    private GameObject hudGroup;
    [SerializeField]
    private TextMeshProUGUI premiumCurrencyHUDText;
    [SerializeField]
    private TextMeshProUGUI gearsCurrencyHUDText;
    [SerializeField]
    private TextMeshProUGUI cashCurrencyHUDText;

    [SerializeField]
    private Transform coinHudPosition;
    [SerializeField]
    private Transform cashHudPosition;
    [SerializeField]
    private Transform gearHudPosition;

    [SerializeField]
    private GameObject coinPrefab;
    [SerializeField]
    private GameObject cashPrefab;
    [SerializeField]
    private GameObject gearPrefab;
    [SerializeField]
    private GameObject coinPlusButton;
    [SerializeField]
    private GameObject cashPlusButto;
    [SerializeField]
    private GameObject gearPlusButto;

    [SerializeField]
    private GameObject cashAnimPrefab;
    [SerializeField]
    private GameObject gearAnimPrefab;
    [SerializeField]
    private GameObject goldAnimPrefab;

    /// <summary>
    /// Length of one count in seconds. Each frame adds deltaTime divided by this to a progress
    /// value, so progress goes from 0 to 1 in about two seconds.
    /// </summary>
    float duration = 2.0f;
    public bool canLerp;
    /// <summary>
    /// Set by the balance-changed handler and cleared when the shown number reaches its target, or
    /// by HUDDisable. While any of the three is set, the idle refresh in Update is skipped.
    /// </summary>
    public bool canLerpGear;
    public bool canLerpCash;
    public bool canLerpCoins;

    private Cost cashCostTochange;
    private Cost gearCostTochange;
    private Cost coinCostTochange;

    /// <summary>
    /// Start and target of each count. The start is parsed from the text already on screen; the
    /// target is the inventory balance read when the event fired.
    /// </summary>
    private int cashStartAmount;
    private int cashfinalAmount;
    private int coinStartAmount;
    private int coinfinalAmount;
    private int gearStartAmount;
    private int gearfinalAmount;

    private Cost costTochange;

    /// <summary>
    /// Count progress per currency, from 0 upward. It goes back to 0 when a count finishes or
    /// HUDDisable runs.
    /// </summary>
    private float cashlerp = 0f;
    private float coinlerp = 0f;
    private float gearlerp = 0f;
    private float lerp = 0f;

    /// <summary>
    /// Looked up by name in Start, and only when no GameplayManager exists. OpenShop uses it only
    /// in that same case.
    /// </summary>
    protected MenuController menuController;
    [SerializeField]
    GameObject canvas;


    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps one handler registered per enable
    /// cycle. An inactive HUD gets no balance events.
    /// </summary>
    void OnEnable()
    {
        CurrencyManager.balanceChangedEvent += CurrencyManager_BalanceChangedEvent;
    }


    void OnDisable()
    {
        CurrencyManager.balanceChangedEvent -= CurrencyManager_BalanceChangedEvent;
    }

    void Start()
    {
        if(!GameplayManager.instance){
            menuController = GameObject.Find("MenuController").GetComponent<MenuController>();
        }
    }


    /// <summary>
    /// Handles one currency per event, chosen by its type; other types are ignored. The sign of
    /// Amount separates a gain from spending.
    /// </summary>
    void CurrencyManager_BalanceChangedEvent(Cost obj)
    {
        Debug.Log("Balanced Changed event");
        Debug.Log(obj.Amount + " " + obj.Currency);

        if (obj.Currency == CurrencyType.Standard)
        {
            // Starting from the text on screen lets a count that is still running carry on from
            // the number the player sees. The text is written with the n0 format, so group
            // separators must be allowed when parsing it back; for example "1,250" parses to 1250.
            cashStartAmount = int.Parse(cashCurrencyHUDText.text, NumberStyles.AllowThousands);
            // The count ends on the real balance, so a second change during a count ends right too.
            cashfinalAmount = InventoryManager.Currencies.GetBalance(CurrencyType.Standard);
            cashCostTochange = obj;
            cashHudPosition.gameObject.GetComponent<Animator>().SetTrigger("ShowFlicking");
            // The reward effect is spawned only for gains and where a GameController gives its
            // position; spending still counts down and flickers, but without the effect.
            if (obj.Amount >= 0 && GameController.instance)
            {
                RunCashAddAnim();
            }
            
            // Progress is not reset here. If a count is already running, the new one starts from
            // the shown number with the progress already made, so it ends sooner than two seconds.
            canLerpCash = true;
            

        }
        else if (obj.Currency == CurrencyType.Premium)
        {

            coinStartAmount = int.Parse(premiumCurrencyHUDText.text, NumberStyles.AllowThousands);
            coinfinalAmount = InventoryManager.Currencies.GetBalance(CurrencyType.Premium);
            coinCostTochange = obj;
            coinHudPosition.gameObject.GetComponent<Animator>().SetTrigger("ShowFlicking");
            // Coins and gears spawn their effect beside their own readout, so unlike cash they
            // need no GameController.
            if (obj.Amount >= 0)
            {
                RunCoinAddAnim();
            }
           
            canLerpCoins = true;
            

        }
        else if (obj.Currency == CurrencyType.CarParts)
        {
            gearStartAmount = int.Parse(gearsCurrencyHUDText.text, NumberStyles.AllowThousands);
            gearfinalAmount = InventoryManager.Currencies.GetBalance(CurrencyType.CarParts);
            gearCostTochange = obj;
            gearHudPosition.gameObject.GetComponent<Animator>().SetTrigger("ShowFlicking");
            if (obj.Amount >= 0)
            {
                RunGearAddAnim();
            }
            canLerpGear = true;
           
        }
    }

    void Update()
    {

        if (canLerpCash)
        {
            cashlerp += (Time.deltaTime / duration);

            // Mathf.Lerp clamps progress at 1, and the cast truncates toward zero. From 1000 to
            // 1500, one second gives progress 0.5 and shows "1,250"; an upward count ends only
            // once progress reaches 1. From 1500 to 1000, progress 0.999 gives 1000.5, truncated
            // to 1000, so a downward count ends a little early.
            int displayedAmount = (int)Mathf.Lerp(cashStartAmount, cashfinalAmount, cashlerp);
            cashCurrencyHUDText.text = string.Empty + string.Format("{0:n0}", displayedAmount);
            // Equality is the only stop condition. Because Lerp clamps, it is reached at the
            // latest when progress passes 1.
            if (displayedAmount == cashfinalAmount)
            {
                cashlerp = 0f;
                canLerpCash = false;
                cashHudPosition.gameObject.GetComponent<Animator>().SetTrigger("HideFlickering");
            }
        }
        if (canLerpCoins)
        {
            coinlerp += (Time.deltaTime / duration);

            int displayedAmount = (int)Mathf.Lerp(coinStartAmount, coinfinalAmount, coinlerp);
            premiumCurrencyHUDText.text = string.Empty + string.Format("{0:n0}", displayedAmount);
            if (displayedAmount == coinfinalAmount)
            {
                coinlerp = 0f;
                canLerpCoins = false;
                coinHudPosition.gameObject.GetComponent<Animator>().SetTrigger("HideFlickering");
            }
        }
        if (canLerpGear)
        {
            gearlerp += (Time.deltaTime / duration);

            int displayedAmount = (int)Mathf.Lerp(gearStartAmount, gearfinalAmount, gearlerp);
            gearsCurrencyHUDText.text = string.Empty + string.Format("{0:n0}", displayedAmount);
            if (displayedAmount == gearfinalAmount)
            {
                gearlerp = 0f;
                canLerpGear = false;
                gearHudPosition.gameObject.GetComponent<Animator>().SetTrigger("HideFlickering");
            }
        }
        // With no count running and a GameController present, all three texts are rewritten from
        // the balances and HideFlickering is triggered every frame. This way the readouts follow
        // the balances even for changes that raised no event.
        if (!canLerpGear && !canLerpCash && !canLerpCoins)
        {
            if (GameController.instance)
            {
                premiumCurrencyHUDText.text = string.Empty + string.Format("{0:n0}", InventoryManager.Currencies.GetBalance(CurrencyType.Premium));
                gearsCurrencyHUDText.text = string.Empty + string.Format("{0:n0}", InventoryManager.Currencies.GetBalance(CurrencyType.CarParts));
                cashCurrencyHUDText.text = string.Empty + string.Format("{0:n0}", InventoryManager.Currencies.GetBalance(CurrencyType.Standard));
                cashHudPosition.gameObject.GetComponent<Animator>().SetTrigger("HideFlickering");
                coinHudPosition.gameObject.GetComponent<Animator>().SetTrigger("HideFlickering");
                gearHudPosition.gameObject.GetComponent<Animator>().SetTrigger("HideFlickering");
            }
        }

        // When a GameController exists, the plus buttons stay disabled until the tutorial is
        // complete; without one they are always enabled. This is reapplied every frame.
        if (GameController.instance)
        {
            if (GameController.instance.tutorialManager.GetTutorialStage() != TutorialStage.TutorialComplete)
            {
                coinPlusButton.GetComponent<Button>().interactable = false;
                cashPlusButto.GetComponent<Button>().interactable = false;
                gearPlusButto.GetComponent<Button>().interactable = false;
            }
            else
            {
                coinPlusButton.GetComponent<Button>().interactable = true;
                cashPlusButto.GetComponent<Button>().interactable = true;
                gearPlusButto.GetComponent<Button>().interactable = true;
            }
        }
        else
        {
            coinPlusButton.GetComponent<Button>().interactable = true;
            cashPlusButto.GetComponent<Button>().interactable = true;
            gearPlusButto.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Stops all counts at once and resets their progress. With a GameController present it also
    /// shows the final balances directly and stops the flicker, so no readout is left mid-count.
    /// </summary>
    public void HUDDisable()
    {
        canLerpGear = false;
        canLerpCash = false;
        canLerpCoins = false;
        cashlerp = 0f;
        coinlerp = 0f;
        gearlerp = 0f;
        if (GameController.instance)
        {
            premiumCurrencyHUDText.text = string.Empty + string.Format("{0:n0}", InventoryManager.Currencies.GetBalance(CurrencyType.Premium));
            gearsCurrencyHUDText.text = string.Empty + string.Format("{0:n0}", InventoryManager.Currencies.GetBalance(CurrencyType.CarParts));
            cashCurrencyHUDText.text = string.Empty + string.Format("{0:n0}", InventoryManager.Currencies.GetBalance(CurrencyType.Standard));
            cashHudPosition.gameObject.GetComponent<Animator>().SetTrigger("HideFlickering");
            coinHudPosition.gameObject.GetComponent<Animator>().SetTrigger("HideFlickering");
            gearHudPosition.gameObject.GetComponent<Animator>().SetTrigger("HideFlickering");
        }
    }

    /// <summary>
    /// During gameplay the in-game menu opens the shop. Otherwise the menu controller found in
    /// Start sets canOpenBundles and then opens the shop screen.
    /// </summary>
    public void OpenShop()
    {
        if (GameplayManager.instance)
        {
            GameplayManager.ingameMenuController.ShowShop();
        }
        else
        {
            
            menuController.canOpenBundles = true;
            menuController.ShowMenu(MenuType.ShopScreen);
        }

    }

    public void RunGearAddAnim()
    {
        // Spawns the effect half a unit right of and 0.75 units below the gear readout.
        var myCoin = Instantiate(gearAnimPrefab, new Vector3(gearHudPosition.transform.position.x + 0.5f, gearHudPosition.transform.position.y - 0.75f, gearHudPosition.transform.position.z), Quaternion.identity);
        // Assigning parent keeps the world scale, so the local scale is reset to 1 to take on the
        // canvas's own scaling. The cash and coin effects do the same.
        myCoin.transform.parent =  GameObject.Find("Canvas").transform;
        myCoin.transform.localScale = new Vector3(1, 1, 1);
    }

    public void RunCashAddAnim()
    {
            // Reads lastTappedPos from GameController.instance, so a GameController must exist
            // whenever this runs.
            var myCoin = Instantiate(cashAnimPrefab, GameController.instance.lastTappedPos, Quaternion.identity);
            myCoin.transform.parent = GameObject.Find("Canvas").transform;
            myCoin.transform.localScale = new Vector3(1, 1, 1);
      
       

    }
    public void RunCoinAddAnim()
    {      var myCoin = Instantiate(goldAnimPrefab, new Vector3(coinHudPosition.transform.position.x + 0.25f, coinHudPosition.transform.position.y - 0.75f, coinHudPosition.transform.position.z), Quaternion.identity);
            myCoin.transform.parent =GameObject.Find("Canvas").transform;
            myCoin.transform.localScale = new Vector3(1, 1, 1);

        
       
    }

   

}
