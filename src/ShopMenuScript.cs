/*
 * Runs the shop menu, which sells headstarts and mystery boxes for standard currency and
 * real-money bundles through Unity IAP, and animates its own opening and closing by scaling. Init
 * registers each IAP item's Android product ID, and the store controller arrives later in
 * OnInitialized and is kept in static fields. Enable copies localized prices into the matching
 * items. A purchase runs PurchaseProcessStarted, then BuyProductID, then ProcessPurchase or
 * OnPurchaseFailed, with a processing overlay that the Wait coroutine hides two seconds later.
 * Closing sets a small target scale, and Update hands control back once the shrink ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ShopMenuScript : BaseMenu, UnityEngine.Purchasing.IStoreListener
{
    [SerializeField]
    private List<IAPItem> iapItems = new List<IAPItem>();

    [SerializeField]
    private GameObject notEnoughCurrencyPopUpWithOkButtonBundles;

    [SerializeField]
    private TextMeshProUGUI notEnoughCurrencyPopUpWithOkButtonBundlesText;

    [SerializeField]
    private GameObject notEnoughCurrencyPopUpWithOkButtonBoosts;

    [SerializeField]
    private GameObject processingBG;

    [SerializeField]
    private TextMeshProUGUI processingText;

    [SerializeField]
    private TextMeshProUGUI errorText;

    [SerializeField]
    private GameObject Plugin;

    [SerializeField]
    private GameObject boostButtonActive;

    [SerializeField]
    private GameObject bundleButtonActive;

    [SerializeField]
    private GameObject headStartGameObject;

    [SerializeField]
    private GameObject mysteryBoxGameObject;

    [SerializeField]
    private GameObject bundlesGameobject;

    [SerializeField]
    private GameObject purchaseSucessful;

    [SerializeField]
    private GameObject purchaseNonSucessful;

    [SerializeField]
    private GameObject notEnoughPopup;

	[SerializeField]
	public Button cashDoublerButton;
	[SerializeField]

	public TextMeshProUGUI cashDoublerText;
	[SerializeField]
	public TextMeshProUGUI priceText;

	[SerializeField]
	private TextMeshProUGUI headstartText;

	[SerializeField]
	private GameObject prizesPopup;

    /// <summary>
    /// base.Init runs only outside gameplay, when no GameplayManager instance exists. The overlay
    /// reads Fetching data until Enable hides it; neither initialization callback hides it.
    /// </summary>
    public override void Init()
    {
        if (!GameplayManager.instance)
        {
            base.Init();
        }

        Debug.Log("INAPP:: INIT CALLED");
        processingText.SetText("Fetching data...");
        processingBG.SetActive(true);

        // products is rebuilt on each call, and only Consumable and NonConsumable items are added,
        // each under its Android ID, so items of other types never reach the builder.
        products = new List<ProductTypeAndIDs>();
        var builder = UnityEngine.Purchasing.ConfigurationBuilder.Instance(UnityEngine.Purchasing.StandardPurchasingModule.Instance());

        foreach (var item in iapItems)
        {
            ProductTypeAndIDs product = new ProductTypeAndIDs();

            if (item.GetComponent<IAPItem>().type == UnityEngine.Purchasing.ProductType.Consumable)
            {
                product.type = item.GetComponent<IAPItem>().type;
                product.productId = item.GetComponent<IAPItem>().productIDAndroid;
                products.Add(product);
            }
            else if (item.GetComponent<IAPItem>().type == UnityEngine.Purchasing.ProductType.NonConsumable)
            {
                product.type = item.GetComponent<IAPItem>().type;
                product.productId = item.GetComponent<IAPItem>().productIDAndroid;
                products.Add(product);
            }

        }

        foreach (var item in products)
        {
            builder.AddProduct(item.productId, item.type);
        }
        // Initialization completes asynchronously through the listener methods below, so on a
        // first run the store references are still null right after this call returns.
        UnityEngine.Purchasing.UnityPurchasing.Initialize(this, builder);
        
        Debug.Log("INAPP:: INIT ENDED");
    }

    /// <summary>
    /// Resetting the scale to 0.75 means the next opening grows from that size.
    /// </summary>
    public override void Disable()
    {
        gameObject.SetActive(false);
        gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
    }

    /// <summary>
    /// Each opening clears the popups, picks a tab and restarts the grow animation from 0.75 to
    /// full scale by setting target and canLerp for Update.
    /// </summary>
    public override void Enable()
    {
        gameObject.SetActive(true);
        HidePurchaseSuccessful();
        HidePurchaseNonSuccessful();
        HideNotEnoughCurrency();

        // During gameplay the bundles tab always opens; in the menus, the menu controller's
        // canOpenBundles flag decides, and Update clears that flag when the shop closes.
        if (GameplayManager.instance)
        {
            ShowBundles();
        }
        else
        {
            if (menuController.canOpenBundles)
            {
                ShowBundles();
            }
            else
            {
                ShowBoosts();
            }
        }
		HidePrizes();
		int headstartCount = InventoryManager.Consumables.Headstarts;
		headstartText.text = "You have: " + headstartCount;
		gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        target = normalScale;
        canLerp = true;
        processingBG.SetActive(false);

        // Prices are applied only once the store has initialized, possibly through an earlier
        // instance because the controller is static; an item matches on either its productID or
        // its productIDAndroid.
        if (m_StoreController != null)
        {
            foreach (var product in m_StoreController.products.all)
            {
                Debug.Log(product.metadata.localizedDescription + " " + product.metadata.localizedPrice + " " + product.metadata.localizedTitle + product.metadata.localizedPriceString + " " + product.definition.id);
                foreach (var iap in iapItems)
                {
                    if (product.definition.id == iap.productID || product.definition.id == iap.productIDAndroid)
                    {
                        Debug.Log("IAP matched with store: " + iap.ShowInformation() + " " + iap.productID);
                        iap.LocalizedIAPcost(product.metadata.localizedPriceString);
                    }
                }
            }
        }

		// CashDoublerBought is 1 once the doubler is owned, which disables the button and greys
		// its texts; a missing key is created as 0, and the button is left as the scene set it.
		if (PlayerPrefs.HasKey("CashDoublerBought"))
		{
			if (PlayerPrefs.GetInt("CashDoublerBought") == 0)
			{
				cashDoublerButton.interactable = true;
			}
			else if (PlayerPrefs.GetInt("CashDoublerBought") == 1)
			{
				cashDoublerButton.interactable = false;
				cashDoublerText.color = Color.grey;
				priceText.color = Color.grey;
			}
		}
		else
		{
			PlayerPrefs.SetInt("CashDoublerBought", 0);
		}
    }

    public void ShowBoosts()
    {
        boostButtonActive.SetActive(true);
        bundleButtonActive.SetActive(false);
        headStartGameObject.SetActive(true);
        mysteryBoxGameObject.SetActive(true);
        bundlesGameobject.SetActive(false);
    }

    public void ShowBundles()
    {
        boostButtonActive.SetActive(false);
        bundleButtonActive.SetActive(true);
        headStartGameObject.SetActive(false);
        mysteryBoxGameObject.SetActive(false);
        bundlesGameobject.SetActive(true);
    }

	public void CashDoublerButtonCallback()
	{
		Debug.Log("CashDoublerButtonCallback");
	}

	public void OpenMysteryBox()
    {
        if (!GameController.instance)
        {
            return;
        }

        // The mystery box costs 2200 standard currency; a balance of exactly 2200 is enough and
        // leaves 0.
        int mysteryBoxCost = 2200;

        if (InventoryManager.Currencies.GetBalance(CurrencyType.Standard) >= mysteryBoxCost)
        {
            // The box is determined and shown before the cost is deducted, and an analytics event
            // then records the amount and currency.
            GameController.instance.DetermineMysteryBox();
            GameController.instance.ShowMysteryBox();
            InventoryManager.Currencies.Deduct(new Cost(mysteryBoxCost, CurrencyType.Standard));
            ShowPurchaseSuccessful();

            Dictionary<string, object> purchasedParams = new Dictionary<string, object>();
            purchasedParams.Add("cost_amount", mysteryBoxCost);
            purchasedParams.Add("cost_currency", CurrencyType.Standard.ToString());
            AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.mystery_box_purchased.ToString(), purchasedParams);

        }
        else
        {
            notEnoughCurrencyPopUpWithOkButtonBoosts.SetActive(true);
        }
    }

    public void BuyHeadStart()
    {
        if (!GameController.instance)
        {
            return;
        }

        // A headstart costs 1000; the counter text is refreshed from the inventory right after the
        // headstart is added and before the cost is deducted.
        int headstartCost = 1000;

        if (InventoryManager.Currencies.GetBalance(CurrencyType.Standard) >= headstartCost)
        {
            InventoryManager.Consumables.HandleHeadstartObtained();
            int headstartCount = InventoryManager.Consumables.Headstarts;
            headstartText.text = "You have: " + headstartCount;
            InventoryManager.Currencies.Deduct(new Cost(headstartCost, CurrencyType.Standard));
            Debug.Log(InventoryManager.Currencies.GetBalance(CurrencyType.Standard));

            Dictionary<string, object> purchasedParams = new Dictionary<string, object>();
            purchasedParams.Add("cost_amount", headstartCost);
            purchasedParams.Add("cost_currency", CurrencyType.Standard.ToString());
            AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.headstart_purchased.ToString(), purchasedParams);

        }
        else
        {
            notEnoughCurrencyPopUpWithOkButtonBoosts.SetActive(true);
        }
    }
   
    public void NotEnoughCurrencyPopUpOkCallbackBoosts()
    {
        ShowBoosts();
        notEnoughCurrencyPopUpWithOkButtonBoosts.SetActive(false);
    }

    /// <summary>
    /// Resets the shared bundles popup text to the currency message, because OnPurchaseFailed
    /// reuses the same popup for its failure text.
    /// </summary>
    public void NotEnoughCurrencyPopUpOkCallbackBBundles()
    {
        ShowBundles();
        notEnoughCurrencyPopUpWithOkButtonBundlesText.SetText("You don't have enough currency!");
        notEnoughCurrencyPopUpWithOkButtonBundles.SetActive(false);
    }

    /// <summary>
    /// When the store is not ready the call still goes to BuyProductID, which shows the failure
    /// text; otherwise the purchase starts only if productID is one of the store's products.
    /// </summary>
    public void PurchaseProcessStarted(string productID)
    {
        processingText.SetText("Processing...");
        processingBG.SetActive(true);
        Debug.Log("INAPP:: ProcessingTextShown");

        if (!IsInitialized())
        {
            BuyProductID(productID);
            return;
        }

        foreach (var product in m_StoreController.products.all)
        {
            if (product.definition.id == productID)
            {
                BuyProductID(productID);
                Debug.Log("INAPP:: Product Found");
            }
        }
    }

    public void ShowPurchaseSuccessful()
    {
        purchaseSucessful.SetActive(true);
    }

    public void HidePurchaseSuccessful()
    {
        purchaseSucessful.SetActive(false);
    }

    /// <summary>
    /// Shows the shared bundles popup, whose text is set elsewhere, by OnPurchaseFailed or by the
    /// bundles OK callback.
    /// </summary>
    public void ShowPurchaseNonSuccessful()
    {
        notEnoughCurrencyPopUpWithOkButtonBundles.SetActive(true);
    }

    public void HidePurchaseNonSuccessful()
    {
        purchaseNonSucessful.SetActive(false);
    }

    public void HideNotEnoughCurrency()
    {
        notEnoughPopup.SetActive(false);
    }

    /// <summary>
    /// Only sets a shrink target of 0.1 and raises canClose; Update runs the animation and switches
    /// menus once the scale gets close to it.
    /// </summary>
    public void BackButtonCallBack()
    {
        Debug.Log("HomeButtonCallBack");
        target = new Vector3(0.1f, 0.1f, 0.1f);
        canClose = true;
    }

    /// <summary>
    /// Outside gameplay the shop screen is reshown through the menu controller before the bundles
    /// tab is selected.
    /// </summary>
    public void ProcessingBackButtonCallBack()
    {
        Debug.Log("ProcessingBackButtonCallBack");
        if (!GameplayManager.instance)
        {
            menuController.ShowMenu(MenuType.ShopScreen);
        }
        ShowBundles();
    }

    /// <summary>
    /// OnInitialized sets both references together, so either one being null means the store has
    /// not finished initializing.
    /// </summary>
    bool IsInitialized() {
       return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// InitiatePurchase only starts the purchase, and the result arrives later through
    /// ProcessPurchase or OnPurchaseFailed. The Wait started at the end runs on every call and
    /// hides the overlay two seconds later, whatever the outcome.
    /// </summary>
    public void BuyProductID(string productId)
    {
        Debug.Log("INAPP:: Buy Product");
        if (IsInitialized())
        {
            var product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            processingText.SetText("Failed to purchase!");
            processingBG.gameObject.SetActive(true);
            StartCoroutine("Wait");
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
        StartCoroutine("Wait");
    }

    /// <summary>
    /// Restoring is attempted only on iPhone, through the Apple extension; the callback only logs
    /// the result, and restored items come in through ProcessPurchase.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<UnityEngine.Purchasing.IAppleExtensions>();

            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    
    
    // --- IStoreListener
    public void OnInitialized(UnityEngine.Purchasing.IStoreController controller, UnityEngine.Purchasing.IExtensionProvider extensions)
    {
        Debug.Log("INAPP:: Initialized");
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        
        m_StoreController = controller;
        // The fields are static, so shop instances created later can also see this controller.
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(UnityEngine.Purchasing.InitializationFailureReason error)
    {
        // The overlay stays up with this message until Enable next hides it.
        processingText.SetText("Products Not found");
        Debug.Log("INAPP:: Initialization Failure Reason::" + error);
        
    }


    public UnityEngine.Purchasing.PurchaseProcessingResult ProcessPurchase(UnityEngine.Purchasing.PurchaseEventArgs args)
    {
        // i counts positions in products and is used to index iapItems, so the two lists are
        // expected to line up one for one in the order Init built them.
        int i = 0;
        foreach (var item in products)
        {
            if (String.Equals(args.purchasedProduct.definition.id, item.productId, StringComparison.Ordinal))
            {
                Debug.Log("INAPP::ProductId After purchasing::" + item.productId + ":::" + i);
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // The purchase count is incremented before it is logged, so total_iaps_completed
                // includes this purchase; the matching IAP item's OnSuccessCallback runs
                // afterwards.
                ProgressManager.Stats.IncrementTotalInAppPurchasesCompleted();
                Dictionary<string, object> purchasedParams = new Dictionary<string, object>();
                purchasedParams.Add("iap_id", item.productId);
                purchasedParams.Add("iap_cost_amount", m_StoreController.products.WithID(item.productId).metadata.localizedPriceString);
                purchasedParams.Add("iap_cost_currency", m_StoreController.products.WithID(item.productId).metadata.isoCurrencyCode);
                purchasedParams.Add("total_iaps_completed", ProgressManager.Stats.TotalInAppPurchases);
         
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.in_app_purchase_completed.ToString(), purchasedParams);
                iapItems[i].GetComponent<IAPItem>().OnSuccessCallback();
                StartCoroutine("Wait");
            }
            i++;
        }
        // Complete is returned for every purchase, matched or not, which tells Unity Purchasing
        // the transaction is finished and need not be delivered again.
        return UnityEngine.Purchasing.PurchaseProcessingResult.Complete;
    }
    
    
    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, UnityEngine.Purchasing.PurchaseFailureReason failureReason)
    {
        // The overlay is hidden at once here, and the bundles popup is reused with a failure
        // message; its OK callback restores the currency text.
        processingBG.SetActive(false);
        notEnoughCurrencyPopUpWithOkButtonBundlesText.SetText("Purchase failed!");
        notEnoughCurrencyPopUpWithOkButtonBundles.SetActive(true);

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        Dictionary<string, object> purchasedParams = new Dictionary<string, object>();
        purchasedParams.Add("iap_id", product.definition.id);
        purchasedParams.Add("reason", failureReason.ToString());
        AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.in_app_purchase_failed.ToString(), purchasedParams);
    }

    /// <summary>
    /// Shared by the purchase paths: waits two seconds, then hides the processing overlay.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(2);
        processingBG.SetActive(false);
    }

	public void ShowPrizes()
	{
		prizesPopup.SetActive(true);
	}

	public void HidePrizes()
	{
		prizesPopup.SetActive(false);
	}

	public void DecideMysteryBoxType()
	{
	}

	//Animation 

	void Update()
    {
        // Each frame the scale moves 20 times deltaTime of the remaining gap toward target; at 60
        // fps that is about a third of the gap, and the scale snaps to target once it is within
        // 0.005.
        if (canLerp)
        {
            gameObject.transform.localScale = Vector3.Lerp(gameObject.transform.localScale, target, Time.deltaTime * 20);
            if ((gameObject.transform.localScale - target).magnitude < 0.005f)
            {
                canLerp = false;
                gameObject.transform.localScale = target;
            }
        }
        // The close path uses the same lerp toward 0.1; after the snap, control passes to the
        // in-game controller during gameplay and otherwise back to the previous menu.
        if (canClose)
        {
            gameObject.transform.localScale = Vector3.Lerp(gameObject.transform.localScale, target, Time.deltaTime * 20);
            if ((gameObject.transform.localScale - target).magnitude < 0.005f)
            {
                gameObject.transform.localScale = target;
                canClose = false;
                if (GameplayManager.instance)
                {
                    GameplayManager.ingameMenuController.SetShop(false);
                }
                else
                {
                    menuController.ShowMenu(menuController.previousMenu);
                    menuController.canOpenBundles = false;
                }
            }
        }


        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleAndroidBackButton();
        }
    }

    /// <summary>
    /// The back key closes the topmost visible layer first, in this order: prizes, then the boosts
    /// popup, then the bundles popup, and only then the shop itself.
    /// </summary>
    public void HandleAndroidBackButton()
    {
        if (prizesPopup.activeInHierarchy)
        {
            HidePrizes();
        }
        else if (notEnoughCurrencyPopUpWithOkButtonBoosts.activeInHierarchy)
        {
            NotEnoughCurrencyPopUpOkCallbackBoosts();
        }
        else if (notEnoughCurrencyPopUpWithOkButtonBundles.activeInHierarchy)
        {
            NotEnoughCurrencyPopUpOkCallbackBBundles();
        }
        else
        {
            BackButtonCallBack();
        }
    }

    /// <summary>
    /// normalScale is the fully open size, and target is the size Update is currently moving
    /// toward.
    /// </summary>
    Vector3 normalScale = new Vector3(1, 1, 1);
    Vector3 target = new Vector3(1, 1, 1);
    bool up = true;
    bool canLerp;
    bool canClose;
    bool canShake;
    bool down;
    float timer = 0;

    // Cached Unity Purchasing references
    static UnityEngine.Purchasing.IStoreController m_StoreController;
    static UnityEngine.Purchasing.IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Mirrors the registered IAP items in order and is rebuilt by each Init call.
    /// </summary>
    List<ProductTypeAndIDs> products;
    /// <summary>
    /// Pairs a store product ID with its consumable or non-consumable type for registration with
    /// the builder.
    /// </summary>
    public struct ProductTypeAndIDs
    {
        public string productId;
        public UnityEngine.Purchasing.ProductType type;
    }
}
