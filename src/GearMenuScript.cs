/*
 * Runs the clothing shop screen: it shows the tops, accessories, bottoms or shoes from
 * InventoryManager as tiles in a snapping scroll view and previews the item under the snap on a
 * display character. Enable loads the four category lists, sets the camera's start and targets,
 * dresses the character in what is equipped and opens a submenu. Each Show method rebuilds the
 * tiles and records currentSubmenu. Every frame, Update reads the snapper position, refreshes the
 * item name and buttons, eases the camera and refreshes balances and indicators. The buy and equip
 * callbacks find the selected item, change statuses, save the inventories and refresh the tiles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GearMenuScript : BaseMenu
{
    /// <summary>
    /// Prefab cloned once per list entry by the Show methods; each clone needs a GearItem
    /// component, because SetProperties and UpdateProperties are called on it.
    /// </summary>
    [SerializeField]
    private GameObject gearItem;

    [SerializeField]
    private RectTransform scrollviewContent;

    [SerializeField]
    private GameObject inactiveAccessoriesImage;

    [SerializeField]
    private GameObject inactiveShirtImage;

    [SerializeField]
    private GameObject inactiveBottomImage;

    [SerializeField]
    private GameObject inactiveShoesImage;

    /// <summary>
    /// Holds the selected scroll position. Its positions are one-based against the gear lists
    /// (position 1 is list entry 0), and 0 is what the Show methods pass when nothing in the list
    /// is equipped.
    /// </summary>
    [SerializeField]
    private ScrollSnapper snapper;

    [SerializeField]
    private TextMeshProUGUI itemName;

    [SerializeField]
    private GameObject buyButton;

    [SerializeField]
    private GameObject equipButton;

    /// <summary>
    /// Marker shown in place of the buy and equip buttons when the selected item is already
    /// equipped.
    /// </summary>
    [SerializeField]
    private GameObject equippedGo;

    // CUSTOM BUY ITEMS

    [SerializeField]
    private GameObject buyShirtImage;

    /// <summary>
    /// The four buy images and the four cost objects work as a group: CheckStatus hides all of
    /// them, then shows only the pair for the locked item's type.
    /// </summary>
    [SerializeField]
    private GameObject buyAccesoriesImage;

    [SerializeField]
    private GameObject buyBottomImage;

    [SerializeField]
    private GameObject buyShoesImage;

    // Cost SPOT

    [SerializeField]
    private GameObject shirtCost;

    /// <summary>
    /// Each cost object must carry a TextMeshProUGUI, which CheckStatus fetches to write the price.
    /// </summary>
    [SerializeField]
    private GameObject accesoriesCost;

    [SerializeField]
    private GameObject bottomCost;

    [SerializeField]
    private GameObject shoesCost;

    /// <summary>
    /// These four labels are rewritten every frame from the matching clothing currency balances.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI accessoriesAmount;

    [SerializeField]
    private TextMeshProUGUI topAmount;

    [SerializeField]
    private TextMeshProUGUI bottomAmount;

    [SerializeField]
    private TextMeshProUGUI shoesAmount;

    [SerializeField]
    private GameObject character;

    [SerializeField]
    private GameObject accessoriesCamera;

    [SerializeField]
    private GameObject normalCamera;

    [SerializeField]
    private TextMeshProUGUI buyButtonText;

    [SerializeField]
    private GameObject notEnoughPopup;

    [SerializeField]
    private Button mysteryBoxBuyButton;

    [SerializeField]
    private GameObject notEnoughCashText;

    /// <summary>
    /// Dots on the category tabs; GetGearIndicator lights one when its category holds a locked item
    /// the player can afford.
    /// </summary>
    [SerializeField]
    private GameObject accessoiresIndicator;

    [SerializeField]
    private GameObject topIndicator;

    [SerializeField]
    private GameObject bottomIndicator;

    [SerializeField]
    private GameObject shoesIndicator;


    /// <summary>
    /// Tile sprites are looked up by the same position as the gear list, so each sprite list needs
    /// at least as many entries as its category list, in the same order. Otherwise the Show method
    /// throws partway through the build.
    /// </summary>
    [SerializeField]
    private List<Sprite> accessoryImages = new List<Sprite>();    

    [SerializeField]
    private List<Sprite> topImages = new List<Sprite>();
      
    [SerializeField]
    private List<Sprite> bottomImages = new List<Sprite>();  
      
    [SerializeField]
    private List<Sprite> shoesImages = new List<Sprite>();

    private DisplayCharacterController characterController;

    /// <summary>
    /// When true, Update eases the camera toward target and targetRot; it turns itself off once the
    /// camera is close enough.
    /// </summary>
    public bool canLerpPos = false;

    /// <summary>
    /// Filled from InventoryManager in Enable. The Show methods, GetGearDetail and the callbacks
    /// read these lists, while Equip and UpdateUI go to InventoryManager directly.
    /// </summary>
    private List<ClothingItemData> accessoriesGear = new List<ClothingItemData>();

    private List<ClothingItemData> topGear = new List<ClothingItemData>();

    private List<ClothingItemData> bottomGear = new List<ClothingItemData>();

    private List<ClothingItemData> shoesGear = new List<ClothingItemData>();

    /// <summary>
    /// normalPos and normalRot frame the whole character, and accessoriesPos and accessoryRot frame
    /// the closer accessories view. target and targetRot hold whichever pair the camera is easing
    /// toward.
    /// </summary>
    private Vector3 normalPos;
    private Vector3 accessoriesPos;
    private Vector3 target;

    private Quaternion normalRot;
    private Quaternion accessoryRot;
    private Quaternion targetRot;

    /// <summary>
    /// The snapper position read in the last Update. BuyCallBack and EquipCallBack subtract one
    /// from it to index the current list.
    /// </summary>
    private int currentlySelectedItemIndex;

    /// <summary>
    /// Selects which list GetGearDetail, the callbacks and UpdateUI use. Only the Accessories value
    /// moves the camera away from the normal view.
    /// </summary>
    private CostumeItemTypes currentSubmenu;

    void Start()
    {
        // Enable fetches this again because Start only runs before the first Update after
        // activation. Enable uses the controller right away in GetCurrentClothes.
        characterController = character.GetComponent<DisplayCharacterController>();
    }

    public override void Disable ()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The order matters: the lists and camera targets are set before SetActive, and
    /// GetCurrentClothes runs after them because it opens a submenu that reads both.
    /// </summary>
    public override void Enable ()
    {
        characterController = character.GetComponent<DisplayCharacterController>();
        accessoriesGear = InventoryManager.ClothingAccessories.ItemsList;
        topGear = InventoryManager.ClothingTops.ItemsList;
        bottomGear = InventoryManager.ClothingBottoms.ItemsList;
        shoesGear = InventoryManager.Footwear.ItemsList;

        // Starting at Top means the first Show call leaves the camera target from Enable alone,
        // unless that call is ShowAccessories.
        currentSubmenu = CostumeItemTypes.Top;
        
        // The camera jumps to a start point 1.25 units along x from normalPos and is then eased to
        // normalPos by Update, since canLerpPos is set just below.
        normalCamera.transform.position = new Vector3(-3, 2.75f, 5f);
        normalCamera.transform.rotation = Quaternion.Euler(-3f, 150, 0);

        canLerpPos = true;
        normalPos = new Vector3(-1.75f, 2.75f, 5f);
        target = normalPos;
        accessoriesPos = new Vector3(0, 2f, 3.45f);

        normalRot = Quaternion.Euler(11, 150, 0);
        accessoryRot = Quaternion.Euler(-0.5f, 172, 0);
        targetRot = normalRot;

        // GetCurrentClothes comes after activation so the menu's own objects are live when the
        // submenu is built.
        this.gameObject.SetActive(true);
        GetCurrentClothes();
        notEnoughPopup.SetActive(false);
    }

    /// <summary>
    /// First dresses the display character in every Equipped item of each category. If a category
    /// has more than one, the last one in the list is applied last. It then picks the submenu to
    /// open.
    /// </summary>
    private void GetCurrentClothes()
    {
        foreach (ClothingItemData item in InventoryManager.ClothingAccessories.ItemsList)
        {
            if (item.status == ClothingItemStatus.Equipped)
            {
                Debug.Log(item.uid);
                characterController.UpdateCharacter(CostumeItemTypes.Accessories, item.uid);
            }
        }

        foreach (ClothingItemData item in InventoryManager.ClothingTops.ItemsList)
        {
            if (item.status == ClothingItemStatus.Equipped)
            {
                Debug.Log(item.uid);
                characterController.UpdateCharacter(CostumeItemTypes.Top, item.uid);
            }
        }

        foreach (ClothingItemData item in InventoryManager.ClothingBottoms.ItemsList)
        {
            if (item.status == ClothingItemStatus.Equipped)
            {
                Debug.Log(item.uid);
                characterController.UpdateCharacter(CostumeItemTypes.Bottom, item.uid);
            }
        }

        foreach (ClothingItemData item in InventoryManager.Footwear.ItemsList)
        {
            if (item.status == ClothingItemStatus.Equipped)
            {
                Debug.Log(item.uid);
                characterController.UpdateCharacter(CostumeItemTypes.Shoes, item.uid);
            }
        }

        // On a profile that has not seen the tutorial (flag 0), the screen opens on the first
        // category, in the order tops, accessories, bottoms, shoes, that holds an affordable
        // locked item, and the flag is set to 1. If no such item exists, tops are shown and the
        // flag stays 0, so the check runs again on the next Enable.
        if(GameController.instance.profile.GetHasSeenGearScreenTutorial() == 0)
        {
            foreach (ClothingItemData item in InventoryManager.ClothingTops.ItemsList)
            {
                if (InventoryManager.Currencies.CanAfford(item.cost))
                {
                    if(item.status == ClothingItemStatus.Locked)
                    {
                        Debug.Log("can afford: " + item.name);
                        ShowTopGear();
                        GameController.instance.profile.SetHasSeenGearScreenTutorial(1);
                        return;
                    }
                    
                }                
            }
            
            foreach (ClothingItemData item in InventoryManager.ClothingAccessories.ItemsList)
            {
                if (InventoryManager.Currencies.CanAfford(item.cost))
                {
                    if (item.status == ClothingItemStatus.Locked)
                    {
                        Debug.Log("can afford: " + item.name);
                        ShowAccessories();
                        GameController.instance.profile.SetHasSeenGearScreenTutorial(1);
                        return;
                    }
                }                        
            }

            foreach (ClothingItemData item in InventoryManager.ClothingBottoms.ItemsList)
            {
                if (InventoryManager.Currencies.CanAfford(item.cost))
                {
                    if (item.status == ClothingItemStatus.Locked)
                    {
                        Debug.Log("can afford: " + item.name);
                        ShowBottoms();
                        GameController.instance.profile.SetHasSeenGearScreenTutorial(1);
                        return;
                    }
                }                         
            }

            foreach (ClothingItemData item in InventoryManager.Footwear.ItemsList)
            {
                if (InventoryManager.Currencies.CanAfford(item.cost))
                {
                    if (item.status == ClothingItemStatus.Locked)
                    {
                        Debug.Log("can afford: " + item.name);
                        ShowShoes();
                        GameController.instance.profile.SetHasSeenGearScreenTutorial(1);
                        return;
                    }
                }                           
            }
            
            ShowTopGear();
        }
        else
        {
            ShowTopGear();
        }
    }
    /// <summary>
    /// Leaving the accessories view sends the camera back to the normal framing. Coming from
    /// another tab leaves the camera target as it is.
    /// </summary>
    public void ShowTopGear()
    {
        if(currentSubmenu == CostumeItemTypes.Accessories)
        {
            target = normalPos;
            targetRot = normalRot;
            canLerpPos = true;
        }

        Debug.Log("show top gear" + topGear.Count + " " + InventoryManager.ClothingAccessories.ItemsList.Count);

        // Unity's Destroy takes effect at the end of the frame, so the old tiles remain children
        // of scrollviewContent alongside the new ones until then.
        foreach (Transform child in scrollviewContent)
        {
            Destroy(child.gameObject);
        }

        // Stays 0 when nothing is equipped. Otherwise it holds the one-based position of the last
        // equipped entry: for example, an equipped third top (itemIndex 2) gives 3.
        int equippedElementIndex = 0;
        int itemIndex = 0;

        foreach (ClothingItemData itemData in topGear)
        {
            Debug.Log(itemData.name + " " + itemData.cost + " " + itemData.type + " " + itemData.status);
            GameObject clonedItem = Instantiate<GameObject>(gearItem);
            // Passing false keeps the prefab's local layout values, so the tile fits the scroll
            // content instead of keeping its world placement.
            clonedItem.transform.SetParent(scrollviewContent, false);

            clonedItem.GetComponent<GearItem>().SetProperties(topImages[itemIndex], itemData.cost, CostumeItemTypes.Top, itemData.status);

            if (itemData.status == ClothingItemStatus.Equipped)
            {
                equippedElementIndex = itemIndex + 1;
                Debug.Log("cloth equipped: " + itemData.name);
            }

            itemIndex++;
        }

        // The snapper is given the count and the equipped position before SnapToIndex, so the snap
        // lands on the equipped tile. With 0, no tile is marked equipped.
        snapper.SetNumberOfElements(topGear.Count, equippedElementIndex);
        // Exactly one inactive overlay is hidden, the one for the open tab, which marks that tab
        // as selected.
        inactiveAccessoriesImage.SetActive(true);
        inactiveShirtImage.SetActive(false);
        inactiveBottomImage.SetActive(true);
        inactiveShoesImage.SetActive(true);

        currentSubmenu = CostumeItemTypes.Top;

        snapper.SnapToIndex(equippedElementIndex);
        accessoriesCamera.SetActive(false);
    }

    /// <summary>
    /// Always moves the camera to the accessories framing, even when called while accessories are
    /// already showing. The rest follows the same rebuild as the other Show methods.
    /// </summary>
    public void ShowAccessories()
    {
        target = accessoriesPos;
        targetRot = accessoryRot;
        canLerpPos = true;

        foreach (Transform child in scrollviewContent)
        {
            Destroy(child.gameObject);
        }

        int itemIndex = 0;
        int equippedElementIndex = 0; 

        foreach (ClothingItemData itemData in accessoriesGear)
        {
            Debug.Log(itemData.name + " " + itemData.cost + " " + itemData.type + " " + itemData.status);
            GameObject clonedItem = Instantiate<GameObject>(gearItem);
            clonedItem.transform.SetParent(scrollviewContent, false);

            clonedItem.GetComponent<GearItem>().SetProperties(accessoryImages[itemIndex], itemData.cost, CostumeItemTypes.Accessories, itemData.status);

            if(itemData.status == ClothingItemStatus.Equipped)
            {
                equippedElementIndex = itemIndex + 1;
                Debug.Log("cloth equipped: " + itemData.name);
            }            

            itemIndex++;
        }

        inactiveAccessoriesImage.SetActive(false);
        inactiveShirtImage.SetActive(true);
        inactiveBottomImage.SetActive(true);
        inactiveShoesImage.SetActive(true);

        snapper.SetNumberOfElements(accessoriesGear.Count, equippedElementIndex);
        currentSubmenu = CostumeItemTypes.Accessories;
        snapper.SnapToIndex(equippedElementIndex);
    }

    /// <summary>
    /// Same rebuild as ShowTopGear for the bottoms list and sprites; only the tab overlay and
    /// currentSubmenu differ.
    /// </summary>
    public void ShowBottoms()
    {
        if (currentSubmenu == CostumeItemTypes.Accessories)
        {
            target = normalPos;
            targetRot = normalRot;
            canLerpPos = true;
        }

        foreach (Transform child in scrollviewContent)
        {
            Destroy(child.gameObject);
        }

        int itemIndex = 0;
        int equippedElementIndex = 0;

        foreach (ClothingItemData itemData in bottomGear)
        {
            Debug.Log(itemData.name + " " + itemData.cost + " " + itemData.type + " " + itemData.status);
            GameObject clonedItem = Instantiate<GameObject>(gearItem);
            clonedItem.transform.SetParent(scrollviewContent, false);

            clonedItem.GetComponent<GearItem>().SetProperties(bottomImages[itemIndex], itemData.cost, CostumeItemTypes.Bottom, itemData.status);

            if (itemData.status == ClothingItemStatus.Equipped)
            {
                equippedElementIndex = itemIndex + 1;
                Debug.Log("cloth equipped: " + itemData.name);
            }

            itemIndex++;
        }

        inactiveAccessoriesImage.SetActive(true);
        inactiveShirtImage.SetActive(true);
        inactiveBottomImage.SetActive(false);
        inactiveShoesImage.SetActive(true);

        snapper.SetNumberOfElements(bottomGear.Count, equippedElementIndex);
        currentSubmenu = CostumeItemTypes.Bottom;
        accessoriesCamera.SetActive(false);
        snapper.SnapToIndex(equippedElementIndex);
    }

    /// <summary>
    /// Same rebuild as ShowTopGear for the shoes list and sprites.
    /// </summary>
    public void ShowShoes()
    {
        if (currentSubmenu == CostumeItemTypes.Accessories)
        {
            target = normalPos;
            targetRot = normalRot;
            canLerpPos = true;
        }

        foreach (Transform child in scrollviewContent)
        {
            Destroy(child.gameObject);
        }

        int itemIndex = 0;
        int equippedElementIndex = 0;

        foreach (ClothingItemData itemData in shoesGear)
        {
            Debug.Log(itemData.name + " " + itemData.cost + " " + itemData.type + " " + itemData.status);
            GameObject clonedItem = Instantiate<GameObject>(gearItem);
            clonedItem.transform.SetParent(scrollviewContent, false);

            clonedItem.GetComponent<GearItem>().SetProperties(shoesImages[itemIndex], itemData.cost, CostumeItemTypes.Shoes, itemData.status);

            if (itemData.status == ClothingItemStatus.Equipped)
            {
                equippedElementIndex = itemIndex + 1;
                Debug.Log("cloth equipped: " + itemData.name);
            }

            itemIndex++;
        }

        inactiveAccessoriesImage.SetActive(true);
        inactiveShirtImage.SetActive(true);
        inactiveBottomImage.SetActive(true);
        inactiveShoesImage.SetActive(false);

        snapper.SetNumberOfElements(shoesGear.Count, equippedElementIndex);
        currentSubmenu = CostumeItemTypes.Shoes;
        accessoriesCamera.SetActive(false);
        snapper.SnapToIndex(equippedElementIndex);
    }

    /// <summary>
    /// Called every frame with the snapper's one-based position. It shows the name, sets the
    /// buttons and dresses the character in the entry under the snap, so scrolling previews items
    /// whether or not they are owned.
    /// </summary>
    void GetGearDetail(int index)
    {
        // Converts to a list index: for example, snapper position 2 reads entry 1 of the current
        // list.
        index--;

        ClothingItemData item = null;
        if (currentSubmenu == CostumeItemTypes.Top)
        {
            item = topGear[index];
            itemName.text = item.name;
            CheckStatus(item);

            characterController.UpdateCharacter(CostumeItemTypes.Top, item.uid);
        }
        else if (currentSubmenu == CostumeItemTypes.Accessories)
        {
            item = accessoriesGear[index];
            itemName.text = item.name;
            CheckStatus(item);

            characterController.UpdateCharacter(CostumeItemTypes.Accessories, item.uid);
        }
        else if (currentSubmenu == CostumeItemTypes.Bottom)
        {
            item = bottomGear[index];
            itemName.text = item.name;
            CheckStatus(item);

            characterController.UpdateCharacter(CostumeItemTypes.Bottom, item.uid);
        }
        else if (currentSubmenu == CostumeItemTypes.Shoes)
        {
            item = shoesGear[index];
            itemName.text = item.name;
            CheckStatus(item);

            characterController.UpdateCharacter(CostumeItemTypes.Shoes, item.uid);
        }
    }

    /// <summary>
    /// Sets the action area for one item. Equipped shows only the marker, Unlocked shows only the
    /// equip button, and Locked shows the buy button with the price. Any other status leaves the
    /// buttons as they were.
    /// </summary>
    private void CheckStatus(ClothingItemData clothingItem)
    {
        if (clothingItem.status == ClothingItemStatus.Equipped)
        {
            //Show equipped object
            buyButton.SetActive(false);
            equipButton.SetActive(false);
            equippedGo.SetActive(true);
        }
        else if (clothingItem.status == ClothingItemStatus.Unlocked)
        {
            //show equip button
            buyButton.SetActive(false);
            equipButton.SetActive(true);
            equippedGo.SetActive(false);
        }
        else if (clothingItem.status == ClothingItemStatus.Locked)
        {
            //Show buy button
            buyButton.SetActive(true);

            // All four category images and prices are hidden first, so switching from a locked top
            // to a locked shoe leaves only the shoe pair visible.
            buyShirtImage.SetActive(false);
            buyAccesoriesImage.SetActive(false);
            buyBottomImage.SetActive(false);
            buyShoesImage.SetActive(false);

            shirtCost.SetActive(false);
            accesoriesCost.SetActive(false);
            bottomCost.SetActive(false);
            shoesCost.SetActive(false);
            
            if (clothingItem.type == CostumeItemTypes.Accessories)
            {
                buyAccesoriesImage.SetActive(true);
                accesoriesCost.SetActive(true);
                // Shows only the cost amount. For example, a cost of 300 shows "300", next to the
                // image that stands for its currency.
                accesoriesCost.GetComponent<TextMeshProUGUI>().text = clothingItem.cost.Amount.ToString();
            }
            else if (clothingItem.type == CostumeItemTypes.Bottom)
            {
                buyBottomImage.SetActive(true);
                bottomCost.SetActive(true);
                bottomCost.GetComponent<TextMeshProUGUI>().text =  clothingItem.cost.Amount.ToString();
            }
            else if (clothingItem.type == CostumeItemTypes.Shoes)
            {
                buyShoesImage.SetActive(true);
                shoesCost.SetActive(true);
                shoesCost.GetComponent<TextMeshProUGUI>().text =  clothingItem.cost.Amount.ToString();
            }
            else if(clothingItem.type == CostumeItemTypes.Top)
            {
                buyShirtImage.SetActive(true);
                shirtCost.SetActive(true);
                shirtCost.GetComponent<TextMeshProUGUI>().text = clothingItem.cost.Amount.ToString();
            }

            equipButton.SetActive(false);
            equippedGo.SetActive(false);
        }
    }

    void Update()
    {
        // CheckStatus, reached through GetGearDetail in this same frame, shows the right button
        // again for the selected item. These lines therefore only hold when the status is none of
        // the three CheckStatus handles.
        if (!snapper.IsLerping())
        {
            equipButton.SetActive(false);
            buyButton.SetActive(false);
        }

        

        currentlySelectedItemIndex = snapper.GetElementIndex();
        GetGearDetail(currentlySelectedItemIndex);

        if (canLerpPos)
        {
            // Moves a fixed share of the remaining gap each frame. At 60 fps, deltaTime * 3 is
            // about 0.05, so about 5% of the distance is closed per frame.
            normalCamera.transform.position = Vector3.Lerp(normalCamera.transform.position, target, Time.deltaTime * 3);
            normalCamera.transform.rotation = Quaternion.Lerp(normalCamera.transform.rotation, targetRot, Time.deltaTime * 3);

            // Only the position gap is measured. The rotation is snapped together with the
            // position, whatever angle remains.
            float proximity = (normalCamera.transform.position - target).magnitude;

            // Within 0.005 units the camera is placed exactly on target. This ends the easing,
            // since the step otherwise shrinks without reaching zero.
            if (proximity < 0.005)
            {
                normalCamera.transform.position = target;
                normalCamera.transform.rotation = targetRot;

                canLerpPos = false;
            }                
        }

        accessoriesAmount.text = InventoryManager.Currencies.GetBalance(CurrencyType.ClothingAccessories).ToString();
        topAmount.text = InventoryManager.Currencies.GetBalance(CurrencyType.ClothingTop).ToString();
        bottomAmount.text = InventoryManager.Currencies.GetBalance(CurrencyType.ClothingBottom).ToString();
        shoesAmount.text = InventoryManager.Currencies.GetBalance(CurrencyType.Footwear).ToString();

        // Runs every frame, so the tab indicators follow balance changes from purchases or rewards
        // without another call.
        GetGearIndicator();

        // Escape is the key Unity reports for the Android back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleAndroidBackButton();
        }
    }

    /// <summary>
    /// Called by the buy button. It finds the selected item from currentSubmenu and the last
    /// snapper position, one-based as in GetGearDetail. An affordable item goes through Buy;
    /// otherwise the not-enough popup opens.
    /// </summary>
    public void BuyCallBack()
    {
        ClothingItemData item = null;
        if (currentSubmenu == CostumeItemTypes.Top)
        {
            item = topGear[currentlySelectedItemIndex-1];
        }
        else if (currentSubmenu == CostumeItemTypes.Accessories)
        {
            item = accessoriesGear[currentlySelectedItemIndex - 1];
        }
        else if (currentSubmenu == CostumeItemTypes.Bottom)
        {
            item = bottomGear[currentlySelectedItemIndex - 1];
        }
        else if (currentSubmenu == CostumeItemTypes.Shoes)
        {
            item = shoesGear[currentlySelectedItemIndex - 1];
        }

        Debug.Log("trying to buy: " + item.name + " for " + item.cost.Amount + item.cost.Currency + " " + item.type + " " + item.uid);

        if (InventoryManager.Currencies.CanAfford(item.cost))
        {
            Buy(item);
        }
        else
        {
            //POP UP NOT ENOUGH CASH
            if(InventoryManager.Currencies.GetBalance(CurrencyType.Standard) < 2200)
            {
                mysteryBoxBuyButton.gameObject.SetActive(false);
                notEnoughCashText.gameObject.SetActive(true);
            }
            else
            {
                mysteryBoxBuyButton.gameObject.SetActive(true);
                notEnoughCashText.gameObject.SetActive(false);
            }
            notEnoughPopup.SetActive(true);
        }
    }

    public void HideNotEnoughPopUp()
    {
        notEnoughPopup.SetActive(false);
    }

    /// <summary>
    /// Called by the equip button. It finds the item as BuyCallBack does, with no status or
    /// currency check, and hands it to Equip.
    /// </summary>
    public void EquipCallBack()
    {
        ClothingItemData item = null;
        if (currentSubmenu == CostumeItemTypes.Top)
        {
            item = topGear[currentlySelectedItemIndex-1];
        }
        else if (currentSubmenu == CostumeItemTypes.Accessories)
        {
            item = accessoriesGear[currentlySelectedItemIndex - 1];
        }
        else if (currentSubmenu == CostumeItemTypes.Bottom)
        {
            item = bottomGear[currentlySelectedItemIndex - 1];
        }
        else if (currentSubmenu == CostumeItemTypes.Shoes)
        {
            item = shoesGear[currentlySelectedItemIndex - 1];
        }

        Debug.Log("trying to equip: " + item.name + " for " + item.cost.Amount + item.cost.Currency + " " + item.type + " " + item.uid);

        //Equip
        Equip(item);
    }

    /// <summary>
    /// Unlocks the item in its own category's inventory by uid, then equips it at once. The
    /// affordability check happens in BuyCallBack before this is called.
    /// </summary>
    private void Buy(ClothingItemData itemData)
    {
        if (itemData.type == CostumeItemTypes.Top)
        {
            InventoryManager.ClothingTops.UnlockItem(itemData.uid);
        }
        else if (itemData.type == CostumeItemTypes.Bottom)
        {
            InventoryManager.ClothingBottoms.UnlockItem(itemData.uid);
        }
        else if (itemData.type == CostumeItemTypes.Shoes)
        {
            InventoryManager.Footwear.UnlockItem(itemData.uid);
        }
        else if (itemData.type == CostumeItemTypes.Accessories)
        {
            InventoryManager.ClothingAccessories.UnlockItem(itemData.uid);
        }

        Equip(itemData);
    }

    /// <summary>
    /// Marks the chosen uid Equipped, then turns every other Equipped item in the same category
    /// back to Unlocked. After the call that category has one equipped item, the chosen one. The
    /// character is redressed, then state is saved and the tiles are refreshed.
    /// </summary>
    private void Equip(ClothingItemData itemData)
    {
        if (itemData.type == CostumeItemTypes.Top)
        {
            // The status is set on the inventory's copy fetched by uid, not on the passed object.
            // The loop below compares uids so it does not demote that entry.
            InventoryManager.ClothingTops.GetItemForID(itemData.uid).status = ClothingItemStatus.Equipped;

            foreach (ClothingItemData item in InventoryManager.ClothingTops.ItemsList)
            {
                if(item.uid != itemData.uid && item.status == ClothingItemStatus.Equipped)
                {
                    item.status = ClothingItemStatus.Unlocked;
                }
            }

            characterController.UpdateCharacter(CostumeItemTypes.Top, itemData.uid);
        }
        else if (itemData.type == CostumeItemTypes.Bottom)
        {
            InventoryManager.ClothingBottoms.GetItemForID(itemData.uid).status = ClothingItemStatus.Equipped;

            foreach (ClothingItemData item in InventoryManager.ClothingBottoms.ItemsList)
            {
                if (item.uid != itemData.uid && item.status == ClothingItemStatus.Equipped)
                {
                    item.status = ClothingItemStatus.Unlocked;
                }
            }

            characterController.UpdateCharacter(CostumeItemTypes.Bottom, itemData.uid);
        }
        else if (itemData.type == CostumeItemTypes.Shoes)
        {
            InventoryManager.Footwear.GetItemForID(itemData.uid).status = ClothingItemStatus.Equipped;

            foreach (ClothingItemData item in InventoryManager.Footwear.ItemsList)
            {
                if (item.uid != itemData.uid && item.status == ClothingItemStatus.Equipped)
                {
                    item.status = ClothingItemStatus.Unlocked;
                }
            }

            characterController.UpdateCharacter(CostumeItemTypes.Shoes, itemData.uid);
        }
        else if (itemData.type == CostumeItemTypes.Accessories)
        {
            InventoryManager.ClothingAccessories.GetItemForID(itemData.uid).status = ClothingItemStatus.Equipped;

            foreach (ClothingItemData item in InventoryManager.ClothingAccessories.ItemsList)
            {
                if (item.uid != itemData.uid && item.status == ClothingItemStatus.Equipped)
                {
                    item.status = ClothingItemStatus.Unlocked;
                }
            }

            characterController.UpdateCharacter(CostumeItemTypes.Accessories, itemData.uid);
        }

        // Saving comes before UpdateUI, so the stored state already holds the new statuses when
        // the tiles redraw.
        SaveCostumesStateToDisk();

        UpdateUI();
    }

    public void BackButtonCallBack()
    {
        menuController.ShowMenu(MenuType.MainMenuScreen);
    }

    /// <summary>
    /// All four inventories are copied into the current game state before SaveCurrentState, so a
    /// save written from this screen holds every category, not only the one just changed.
    /// </summary>
    private void SaveCostumesStateToDisk()
    {
        GameStateManager.CurrentState.ClothingTopsInventory = InventoryManager.ClothingTops;
        GameStateManager.CurrentState.ClothingBottomsInventory = InventoryManager.ClothingBottoms;
        GameStateManager.CurrentState.ClothingAccessoriesInventory = InventoryManager.ClothingAccessories;
        GameStateManager.CurrentState.FootwearInventory = InventoryManager.Footwear;

        GameStateManager.SaveCurrentState();
    }

    /// <summary>
    /// Refreshes the tile statuses for the open category without rebuilding the tiles. It takes the
    /// inventory's list order to match the tile order the Show method built, and needs at least as
    /// many children as entries, or GetChild throws.
    /// </summary>
    private void UpdateUI()
    {
        //Accessories

        if (currentSubmenu == CostumeItemTypes.Accessories)
        {
            int index = 0;
            foreach (ClothingItemData itemData in InventoryManager.ClothingAccessories.ItemsList)
            {
                var currentItem = scrollviewContent.GetChild(index);
                currentItem.GetComponent<GearItem>().UpdateProperties(itemData.status);
                index++;
            }
        }

        //Top
        else if (currentSubmenu == CostumeItemTypes.Top)
        {
            int index = 0;
            foreach (ClothingItemData itemData in InventoryManager.ClothingTops.ItemsList)
            {
                var currentItem = scrollviewContent.GetChild(index);
                currentItem.GetComponent<GearItem>().UpdateProperties(itemData.status);
                index++;
            }
        }

        //Bottom
        else if (currentSubmenu == CostumeItemTypes.Bottom)
        {
            int index = 0;
            foreach (ClothingItemData itemData in InventoryManager.ClothingBottoms.ItemsList)
            {
                var currentItem = scrollviewContent.GetChild(index);
                currentItem.GetComponent<GearItem>().UpdateProperties(itemData.status);
                index++;
            }
        }

        //Shoes
        else if (currentSubmenu == CostumeItemTypes.Shoes)
        {
            int index = 0;
            foreach (ClothingItemData itemData in InventoryManager.Footwear.ItemsList)
            {
                var currentItem = scrollviewContent.GetChild(index);
                currentItem.GetComponent<GearItem>().UpdateProperties(itemData.status);
                index++;
            }
        }
    }

    /// <summary>
    /// Does nothing below 2200 Standard. Otherwise it picks and shows the box through
    /// GameController, deducts 2200 and logs a mystery_box_purchased event whose data holds one
    /// entry.
    /// </summary>
    public void OpenMysteryBox()
    {
        if (InventoryManager.Currencies.GetBalance(CurrencyType.Standard) >= 2200)
        {
            GameController.instance.DetermineMysteryBox();
            GameController.instance.ShowMysteryBox();
            InventoryManager.Currencies.Deduct(new Cost(2200, CurrencyType.Standard));
            var eventData = new Dictionary<string, object>();
            eventData.Add("none", "none");

            AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.mystery_box_purchased.ToString(), eventData);
        }
    }

    /// <summary>
    /// Turns all four tab indicators off, then back on for each category that has at least one
    /// locked item whose cost CanAfford accepts. Called from Update every frame.
    /// </summary>
    public void GetGearIndicator()
    {
        accessoiresIndicator.SetActive(false);
        topIndicator.SetActive(false);
        bottomIndicator.SetActive(false);
        shoesIndicator.SetActive(false);

        foreach (ClothingItemData item in InventoryManager.ClothingTops.ItemsList)
        {
            if (InventoryManager.Currencies.CanAfford(item.cost))
            {
                if (item.status == ClothingItemStatus.Locked)
                {
                    topIndicator.SetActive(true);
                }
            }
        }

        foreach (ClothingItemData item in InventoryManager.ClothingAccessories.ItemsList)
        {
            if (InventoryManager.Currencies.CanAfford(item.cost))
            {
                if (item.status == ClothingItemStatus.Locked)
                {
                    accessoiresIndicator.SetActive(true);
                }
            }
        }

        foreach (ClothingItemData item in InventoryManager.ClothingBottoms.ItemsList)
        {
            if (InventoryManager.Currencies.CanAfford(item.cost))
            {
                if (item.status == ClothingItemStatus.Locked)
                {
                    bottomIndicator.SetActive(true);
                }
            }
        }

        foreach (ClothingItemData item in InventoryManager.Footwear.ItemsList)
        {
            if (InventoryManager.Currencies.CanAfford(item.cost))
            {
                if (item.status == ClothingItemStatus.Locked)
                {
                    shoesIndicator.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Back closes the not-enough popup first. Only when the popup is not shown does it return to
    /// the main menu.
    /// </summary>
    public void HandleAndroidBackButton()
    {
        if (notEnoughPopup.activeInHierarchy)
        {
            HideNotEnoughPopUp();
        }
        else
        {
            BackButtonCallBack();
        }
    }
}
