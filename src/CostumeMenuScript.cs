/*
 * Runs the costume shop menu: it builds a scrollable list of preview items for each clothing
 * category, lets the player spend currency to unlock items, equip one item per category, and
 * preview the centered item on a display character. Init loads the preview and currency sprites,
 * creates the UI items from the inventory lists, lays them into one drawer per category and
 * dresses the character from saved state. Each item's status lives in PlayerPrefs under keys such
 * as "Top3" and is mirrored in four status arrays, which Update reloads from PlayerPrefs every
 * frame. The category buttons switch currentSubmenu and snap the scroller, Update tracks the
 * centered item while the scroller moves, and EquipButtonCallBack unlocks or equips that item and
 * writes the statuses back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using UnityEngine.SceneManagement;

public class CostumeMenuScript : BaseMenu
{
    [SerializeField] private GameObject blackOverlay;
    [SerializeField] private GameObject notEnoughCurrency;
    [SerializeField] TextMeshProUGUI equipButtonText;
    [SerializeField] TextMeshProUGUI accessoriesAmountText;
    [SerializeField] TextMeshProUGUI shoesAmountText;
    [SerializeField] TextMeshProUGUI topAmountText;
    [SerializeField] TextMeshProUGUI bottomAmountText;
    [SerializeField] Image currencyImage;
    [SerializeField] GameObject character;
    [SerializeField] TextMeshProUGUI costumeName;
    /// <summary>
    /// Found on the character object in Init; every item change ends in a call to its
    /// UpdateCharacter with the item's type and uid.
    /// </summary>
    private DisplayCharacterController characterController;
    
    [SerializeField] GameObject clothingMenuItem;

    /// <summary>
    /// One image per category, indexed by (int)CostumeItemTypes; ClothingSelectionAdjuster hides
    /// the selected category's image and shows the others.
    /// </summary>
    [SerializeField] private Image[] disableImages;
    /// <summary>
    /// One drawer per category in enum order; AddItemsInScrollView parents that category's items
    /// into it and ResetScrollViewData keeps only the current one active.
    /// </summary>
    [SerializeField] private GameObject[] scrollDrawers;
    [SerializeField] private GameObject contentArea;  

    [SerializeField] private GameObject scrollView;
    /// <summary>
    /// Taken from scrollView in Init; Update reads its element index and the category buttons snap
    /// it.
    /// </summary>
    private ScrollSnapper snapper;
    
    /// <summary>
    /// UpdateUIForClothingItems indexes these lists by an item's uid, so list position and uid are
    /// expected to agree.
    /// </summary>
    private List<UIClothingItem> accessoriesList = new List<UIClothingItem>();
    private List<UIClothingItem> topsList = new List<UIClothingItem>();
    private List<UIClothingItem> bottomList = new List<UIClothingItem>();
    private List<UIClothingItem> shoesList = new List<UIClothingItem>();

    private List<ClothingItemData> tempListTop = new List<ClothingItemData>();
    
    /// <summary>
    /// UpdateUIforSubmenu, UpdateUIForClothingItems, Update and EquipButtonCallBack all read this,
    /// so it must be set before they run.
    /// </summary>
    private CostumeItemTypes currentSubmenu;
    private int currentlySelectedItemIndex;
    /// <summary>
    /// Last item Update pushed to the UI, so a scroll that stays on one item refreshes it only
    /// once.
    /// </summary>
    private ClothingItemData previousCenteredItem;

    /// <summary>
    /// Item currently or last centered in each category, one slot per (int)CostumeItemTypes;
    /// EquipButtonCallBack acts on the slot of currentSubmenu.
    /// </summary>
    private ClothingItemData[] currentItems = new ClothingItemData[4];

    /// <summary>
    /// Indexed by uid: seven slots for tops, bottoms and shoes, ten for accessories; these sizes
    /// set how many PlayerPrefs keys are read and saved.
    /// </summary>
    private int[] topStatus = new int[7];
     private int[] bottomStatus = new int[7];
      private int[] shoesStatus = new int[7];
    private int[] accessoriesStatus = new int[10];
    /// <summary>
    /// Maps a currency's integer value to its position in the loaded currency sprite array; filled
    /// by sprite name in Init.
    /// </summary>
    private int[] currencySpritesMapper;

    /// <summary>
    /// Uid of the equipped item per category, refreshed from PlayerPrefs by
    /// SetCurrentlyEquippedFromPrefs; the category buttons snap the scroller to it.
    /// </summary>
    private int equipedIdTop;
    private int equipedIdBottom;
    private int equipedIdAccessories;
    private int equipedIdShoes;

    /// <summary>
    /// Returns the shared inventory list for a category; any other value gives null.
    /// </summary>
    public List<ClothingItemData> GetInventory(CostumeItemTypes type)
        {
            if (type == CostumeItemTypes.Top)
            {
                return InventoryManager.ClothingTops.ItemsList;
            }
            else if (type == CostumeItemTypes.Bottom)
            {
                return InventoryManager.ClothingBottoms.ItemsList;
            }
            else if (type == CostumeItemTypes.Accessories)
            {
                return InventoryManager.ClothingAccessories.ItemsList;
            }
            else if (type == CostumeItemTypes.Shoes)
            {
                return InventoryManager.Footwear.ItemsList;
            }
            return null;
        }

    /// <summary>
    /// Builds one UI item per preview sprite, pairing sprite i with inventory entry i, so the
    /// inventory list needs at least as many entries as there are sprites. Each item's currency
    /// icon is picked through currencySpritesMapper, so Init fills the mapper before calling this.
    /// </summary>
    public List<UIClothingItem> GetUIClothingItemList(Sprite[] uiClothingSprites, Sprite[] currencySprites, CostumeItemTypes costumeItemType)
    {
        List<UIClothingItem> tempList = new List<UIClothingItem>();
        List<ClothingItemData> items = GetInventory(costumeItemType);
        for (int i = 0; i < uiClothingSprites.Length; i++)
        {
            GameObject draggableItem = Instantiate(clothingMenuItem);
            UIClothingItem uIClothingItem = draggableItem.GetComponent<UIClothingItem>();
            uIClothingItem.itemPreview.sprite = uiClothingSprites[i];
			// Each UI item holds its own ClothingItemData built from the inventory entry.
			uIClothingItem.data = new ClothingItemData(items[i]);
            uIClothingItem.Initialize(currencySprites[currencySpritesMapper[(int)uIClothingItem.data.cost.Currency]]);
            tempList.Add(uIClothingItem);
        }
        return tempList;
    }

    /// <summary>
    /// Reads every status key and records, per category, the last index whose status is 2. If none
    /// is 2 the equipped id keeps its previous value, which starts at 0. Missing keys read as 0.
    /// Example: Top0 = 1 and Top4 = 2 give equipedIdTop = 4.
    /// </summary>
    public void SetCurrentlyEquippedFromPrefs()
    {
        // One loop of ten covers the ten accessory slots; the j < 7 guard limits tops, bottoms and
        // shoes to their seven slots.
        for (int j = 0; j < 10; j++)
        {
            if (j < 7)
            {
                topStatus[j] = PlayerPrefs.GetInt("Top" + j);
                if (topStatus[j] == 2)
                {
                    equipedIdTop = j;
                }

                bottomStatus[j] = PlayerPrefs.GetInt("Bottom" + j);
                if (bottomStatus[j] == 2)
                {
                    equipedIdBottom = j;
                }

                shoesStatus[j] = PlayerPrefs.GetInt("Shoes" + j);
                if (shoesStatus[j] == 2)
                {
                    equipedIdShoes = j;
                }
            }

            accessoriesStatus[j] = PlayerPrefs.GetInt("Accessories" + j);
            if (accessoriesStatus[j] == 2)
            {
                equipedIdAccessories = j;
            }
        }
    }

    /// <summary>
    /// Steps are ordered because later ones use earlier results: equipped ids are read first, the
    /// currency mapper is filled before the UI items are built, and currentItems is filled before
    /// UpdateUIforSubmenu reads it.
    /// </summary>
    public override void Init()
    {
        base.Init();

        SetCurrentlyEquippedFromPrefs();

        characterController = character.GetComponent<DisplayCharacterController>();

        snapper = scrollView.GetComponent<ScrollSnapper>();

        // Resources.LoadAll returns the sprites found under each folder; their count decides how
        // many UI items each category gets.
        Sprite[] topSprites = Resources.LoadAll<Sprite>("CostumeItemsPreview/Tops");
        Sprite[] bottomSprites = Resources.LoadAll<Sprite>("CostumeItemsPreview/Bottoms");
        Sprite[] accessoriesSprites = Resources.LoadAll<Sprite>("CostumeItemsPreview/Accessories");
        Sprite[] shoesSprites = Resources.LoadAll<Sprite>("CostumeItemsPreview/Shoes");

        Sprite[] currencySprites = Resources.LoadAll<Sprite> ("CurrencySprites");

        GetCostumeStatuses();

        // Sized to the sprite count but written at fixed slots 0 to 6, so at least seven currency
        // sprites must load. A currency whose sprite name isn't matched keeps the default 0 and
        // shows the first sprite.
        currencySpritesMapper = new int[currencySprites.Length];
        for(int i = 0; i < currencySprites.Length; i++)
        {
            if(currencySprites[i].name == "Gear_Gear")
            {
                currencySpritesMapper[6] = i;
            }
            if(currencySprites[i].name == "Gear_Tops")
            {
                currencySpritesMapper[2] = i;
            } 
            if(currencySprites[i].name == "Gear_Pants")
            {
                currencySpritesMapper[3] = i;
            }
            if(currencySprites[i].name == "Gear_Coin")
            {
                currencySpritesMapper[1] = i;
            }
            if(currencySprites[i].name == "Gear_Glasses")
            {
                currencySpritesMapper[4] = i;
            } 
            if(currencySprites[i].name == "Gear_Cash")
            {
                currencySpritesMapper[0] = i;
            }
            if(currencySprites[i].name == "Gear_Shoes")
            {
                currencySpritesMapper[5] = i;
            }
        }
        
        topsList = GetUIClothingItemList(topSprites, currencySprites, CostumeItemTypes.Top);
        bottomList = GetUIClothingItemList(bottomSprites, currencySprites, CostumeItemTypes.Bottom);
        accessoriesList = GetUIClothingItemList(accessoriesSprites, currencySprites, CostumeItemTypes.Accessories); 
        shoesList = GetUIClothingItemList(shoesSprites, currencySprites, CostumeItemTypes.Shoes);

        // Hides the fourth child of each first item, the same child UpdateUIForClothingItems hides
        // for unlocked or equipped items, so item 0 starts without it.
        topsList[0].transform.GetChild(3).gameObject.SetActive(false);
        bottomList[0].transform.GetChild(3).gameObject.SetActive(false);
        accessoriesList[0].transform.GetChild(3).gameObject.SetActive(false);
        shoesList[0].transform.GetChild(3).gameObject.SetActive(false);

        // Each category starts on its last item. Slots 0 to 3 go to accessories, top, bottom and
        // shoes, an order that must match the integer values of CostumeItemTypes because every
        // other access indexes currentItems by (int) of the type.
        currentItems[0] = accessoriesList[accessoriesSprites.Length - 1].data;
        currentItems[1] = topsList[topSprites.Length - 1].data;
        currentItems[2] = bottomList[bottomSprites.Length - 1].data;
        currentItems[3] = shoesList[shoesSprites.Length - 1].data;

        // Each call also resets the content height, so after these four it fits the shoes list
        // until a category button recomputes it.
        AddItemsInScrollView(topsList, CostumeItemTypes.Top);
        AddItemsInScrollView(bottomList, CostumeItemTypes.Bottom);
        AddItemsInScrollView(accessoriesList, CostumeItemTypes.Accessories);
        AddItemsInScrollView(shoesList, CostumeItemTypes.Shoes);

        currentSubmenu = CostumeItemTypes.Top;
        // Starts in the tops category, reporting the tops count to the scroller.
        snapper.SetNumberOfElements(topsList.Count, topsList.Count);

        UpdateUIforSubmenu(CostumeItemTypes.Top);
        // These run after UpdateUIforSubmenu has previewed the last top, so the character ends up
        // wearing the saved equipped item of every category.
        characterController.UpdateCharacter(CostumeItemTypes.Top, equipedIdTop);
        characterController.UpdateCharacter(CostumeItemTypes.Bottom, equipedIdBottom);
        characterController.UpdateCharacter(CostumeItemTypes.Accessories, equipedIdAccessories);
        characterController.UpdateCharacter(CostumeItemTypes.Shoes, equipedIdShoes);
    }

    /// <summary>
    /// Loads every status key into the status arrays; missing keys read as 0.
    /// </summary>
    private void GetCostumeStatuses()
    {
        for(int i = 0; i < topStatus.Length; i++)
        {
            topStatus[i] = PlayerPrefs.GetInt("Top" + i);
            bottomStatus[i] = PlayerPrefs.GetInt("Bottom" + i);
            shoesStatus[i] = PlayerPrefs.GetInt("Shoes" + i);
        }
        
        for(int i = 0; i < accessoriesStatus.Length; i++)
        {
            accessoriesStatus[i] = PlayerPrefs.GetInt("Accessories" + i);
        }
    }

    /// <summary>
    /// Writes every status array back under the same keys. Update reloads the arrays from
    /// PlayerPrefs each frame, so a status change that isn't saved here is lost on the next frame.
    /// </summary>
    private void SaveCostumeStatuses()
    {
        for(int i = 0; i < topStatus.Length; i++)
        {
            PlayerPrefs.SetInt("Top" + i, topStatus[i]);
            PlayerPrefs.SetInt("Bottom" + i, bottomStatus[i]);
            PlayerPrefs.SetInt("Shoes" + i, shoesStatus[i]);
        }
        
        for(int i = 0; i < accessoriesStatus.Length; i++)
        {
            PlayerPrefs.SetInt("Accessories" + i, accessoriesStatus[i]);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Reloading PlayerPrefs every frame keeps the equipped ids in step with what
        // EquipButtonCallBack saved.
        SetCurrentlyEquippedFromPrefs();
        // Balances of the four clothing currencies are redrawn every frame.
        topAmountText.SetText(InventoryManager.Currencies.GetBalance(CurrencyType.ClothingTop).ToString());
        bottomAmountText.SetText(InventoryManager.Currencies.GetBalance(CurrencyType.ClothingBottom).ToString());
        accessoriesAmountText.SetText(InventoryManager.Currencies.GetBalance(CurrencyType.ClothingAccessories).ToString());
        shoesAmountText.SetText(InventoryManager.Currencies.GetBalance(CurrencyType.Footwear).ToString());
        // The centered item is tracked only while the scroller is moving.
        if(snapper.IsLerping())
        {
            // Example: snapper index 3 selects list item 2 of the current category.
            currentlySelectedItemIndex = snapper.GetElementIndex();
            // The snapper's index is offset by one from the list index; the category buttons apply
            // the matching +1 when snapping.
            var currentItem = GetItemAtIndex(currentSubmenu, currentlySelectedItemIndex-1);
            
            // Only a change of centered item updates currentItems and the UI.
            if(previousCenteredItem != currentItem)
            {
                currentItems[(int)currentSubmenu] = currentItem;
                UpdateUIForClothingItems(currentItem);
                previousCenteredItem = currentItem;
            }
        }
    }

    /// <summary>
    /// Returns the data of the UI item at a list index in the given category; an unknown category
    /// gives null. The index must lie within that list.
    /// </summary>
    private ClothingItemData GetItemAtIndex(CostumeItemTypes submenu, int currentIndex)
    {
       if(submenu == CostumeItemTypes.Top)
        return topsList[currentIndex].data;
       else if(submenu == CostumeItemTypes.Bottom)
        return bottomList[currentIndex].data;
       else if(submenu == CostumeItemTypes.Accessories)
        return accessoriesList[currentIndex].data;
       else if(submenu == CostumeItemTypes.Shoes)
        return shoesList[currentIndex].data;
       return null;
    }

    /// <summary>
    /// The slot is chosen by the item's own type, not by currentSubmenu.
    /// </summary>
    private void SetCurrentItem(ClothingItemData itemData)
    {
        currentItems[(int)itemData.type] = itemData;
    }

    /// <summary>
    /// Lays a category's items out top to bottom in that category's drawer. Content height is 186
    /// plus 50 per extra item, e.g. 7 items give 186 + 300 = 486. Items start at y = 80, or 155 for
    /// exactly ten items, and each next one sits its own height plus 5 lower: with height 45 the
    /// third item is at 80 − 50·2 = −20.
    /// </summary>
    public void AddItemsInScrollView(List<UIClothingItem> dataList, CostumeItemTypes type)
    {
        contentArea.GetComponent<RectTransform>().sizeDelta = new Vector2(contentArea.GetComponent<RectTransform>().sizeDelta.x, (186) + 50 * (dataList.Count - 1));

        int startPosition = 80;
        if(dataList.Count == 10) //to fix the first item displacement
        {
            startPosition = 155;
        }
        for(int i = 0; i < dataList.Count; i++)
        {
            RectTransform myTransform = scrollDrawers[(int)type].GetComponent<RectTransform>();
            
            dataList[i].GetComponent<RectTransform>().SetParent(myTransform);
            dataList[i].GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
            dataList[i].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,50,0);
            dataList[i].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, startPosition - (dataList[i].GetComponent<RectTransform>().sizeDelta.y + 5) * i, 0);
        }
    }

    /// <summary>
    /// Activates only the drawer of the given category; the loop runs over the number of
    /// CostumeItemTypes names, so scrollDrawers needs one entry per value.
    /// </summary>
    public void ResetScrollViewData(CostumeItemTypes type)
    {
        for(int i = 0; i < System.Enum.GetNames(typeof(CostumeItemTypes)).Length; i++)
        {
            if((int)type == i)
            {
                scrollDrawers[i].transform.gameObject.SetActive(true);
            }
            else
            {
                scrollDrawers[i].transform.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Switches to tops: currentSubmenu is set first because UpdateUIforSubmenu reads it, the
    /// scroller snaps to the equipped top at uid + 1, and the content height is recomputed with the
    /// same formula as AddItemsInScrollView.
    /// </summary>
    public void TopsButtonFunction()
    {
        Debug.Log("Tops:");
        currentSubmenu = CostumeItemTypes.Top;
        snapper.SetNumberOfElements(topsList.Count, equipedIdTop + 1);
        snapper.SnapToIndex(equipedIdTop + 1);
        contentArea.GetComponent<RectTransform>().sizeDelta = new Vector2(contentArea.GetComponent<RectTransform>().sizeDelta.x, (186) + 50 * (topsList.Count - 1));
        UpdateUIforSubmenu(CostumeItemTypes.Top);
    }

    /// <summary>
    /// Same steps as TopsButtonFunction, for bottoms.
    /// </summary>
    public void BottomsButtonFunction()
    {
        Debug.Log("Bottoms");
        currentSubmenu = CostumeItemTypes.Bottom;
        snapper.SetNumberOfElements(bottomList.Count, equipedIdBottom + 1);
        snapper.SnapToIndex(equipedIdBottom + 1);
        contentArea.GetComponent<RectTransform>().sizeDelta = new Vector2(contentArea.GetComponent<RectTransform>().sizeDelta.x, (186) + 50 * (bottomList.Count - 1));
        UpdateUIforSubmenu(CostumeItemTypes.Bottom);
    }

    /// <summary>
    /// Same steps as TopsButtonFunction, for accessories.
    /// </summary>
    public void AccessoriesButtonFunction()
    {
        Debug.Log("Accessories");
        currentSubmenu = CostumeItemTypes.Accessories;
        snapper.SetNumberOfElements(accessoriesList.Count, equipedIdAccessories + 1);
        snapper.SnapToIndex(equipedIdAccessories + 1);
        contentArea.GetComponent<RectTransform>().sizeDelta = new Vector2(contentArea.GetComponent<RectTransform>().sizeDelta.x, (186) + 50 * (accessoriesList.Count - 1));
        UpdateUIforSubmenu(CostumeItemTypes.Accessories);
    }
    
    /// <summary>
    /// Same steps as TopsButtonFunction, for shoes.
    /// </summary>
    public void ShoesButtonFunction()
    {
        Debug.Log("Shoes");
        currentSubmenu = CostumeItemTypes.Shoes;
        snapper.SetNumberOfElements(shoesList.Count, equipedIdShoes + 1);
        snapper.SnapToIndex(equipedIdShoes + 1);
        contentArea.GetComponent<RectTransform>().sizeDelta = new Vector2(contentArea.GetComponent<RectTransform>().sizeDelta.x, (186) + 50 * (shoesList.Count - 1));
         UpdateUIforSubmenu(CostumeItemTypes.Shoes);
    }


    /// <summary>
    /// Hides the disable image of the selected category and shows the others; disableImages is
    /// indexed by (int)CostumeItemTypes.
    /// </summary>
    void ClothingSelectionAdjuster(CostumeItemTypes currentImage)
    {
        for(int i = 0; i < disableImages.Length; i++)
        {
            if(i == (int)currentImage)
            {
                disableImages[i].transform.gameObject.SetActive(false);
            }
            else
            {
                disableImages[i].transform.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows the category's drawer and the item held in its currentItems slot. The slot is read
    /// through currentSubmenu rather than the parameter, so callers set currentSubmenu first.
    /// </summary>
    void UpdateUIforSubmenu(CostumeItemTypes currentlySelectedMenu)
    {
        ClothingSelectionAdjuster(currentlySelectedMenu);
        ResetScrollViewData(currentlySelectedMenu);
        UpdateUIForClothingItems(currentItems[(int)currentSubmenu]);
    }

    /// <summary>
    /// Shows the item's name and sets the action button from the item's status in the current
    /// category; a status other than 0, 1 or 2 leaves the button text as it was. The fourth child
    /// is hidden for unlocked and equipped items and is not shown again here.
    /// </summary>
    void UpdateUIForClothingItems(ClothingItemData clothingItem)
    {
        costumeName.SetText(clothingItem.name);

        Debug.Log("DEBUG:: CostumeStatus" + clothingItem.status);

        // The status array is chosen by currentSubmenu, not the item's type, so the item must
        // belong to the current category; its uid indexes both the status array and the UI list.
        if(currentSubmenu == CostumeItemTypes.Top)
        {
            switch(topStatus[clothingItem.uid])
            {
                case 0://locked
                    equipButtonText.SetText("Buy");
                    break;
                case 1://unlocked
                    equipButtonText.SetText("Equip");
                    topsList[clothingItem.uid].transform.GetChild(3).gameObject.SetActive(false);
                    break;
                case 2://equiped
                    equipButtonText.SetText("Equipped");
                    topsList[clothingItem.uid].transform.GetChild(3).gameObject.SetActive(false);
                    break;
            }
        }
        else if(currentSubmenu == CostumeItemTypes.Bottom)
        {
            switch(bottomStatus[clothingItem.uid])
            {
                case 0://locked
                    equipButtonText.SetText("Buy");
                    break;
                case 1://unlocked
                    equipButtonText.SetText("Equip");
                    bottomList[clothingItem.uid].transform.GetChild(3).gameObject.SetActive(false);
                    break;
                case 2://equiped
                    equipButtonText.SetText("Equipped");
                    bottomList[clothingItem.uid].transform.GetChild(3).gameObject.SetActive(false);
                    break;
            }
        }
        else if(currentSubmenu == CostumeItemTypes.Shoes)
        {
            switch(shoesStatus[clothingItem.uid])
            {
                case 0://locked
                    equipButtonText.SetText("Buy");
                    break;
                case 1://unlocked
                    equipButtonText.SetText("Equip");
                    shoesList[clothingItem.uid].transform.GetChild(3).gameObject.SetActive(false);
                    break;
                case 2://equiped
                    equipButtonText.SetText("Equipped");
                    shoesList[clothingItem.uid].transform.GetChild(3).gameObject.SetActive(false);
                    break;
            }
        }
        else if(currentSubmenu == CostumeItemTypes.Accessories)
        {
            switch(accessoriesStatus[clothingItem.uid])
            {
                case 0://locked
                    equipButtonText.SetText("Buy");
                    break;
                case 1://unlocked
                    equipButtonText.SetText("Equip");
                    accessoriesList[clothingItem.uid].transform.GetChild(3).gameObject.SetActive(false);
                    break;
                case 2://equiped
                    equipButtonText.SetText("Equipped");
                    accessoriesList[clothingItem.uid].transform.GetChild(3).gameObject.SetActive(false);
                    break;
            }
        }
        // The character previews the item whatever its status, so locked items are shown on the
        // character too.
        characterController.UpdateCharacter(clothingItem.type, clothingItem.uid);
    }

    /// <summary>
    /// Deactivating the GameObject also stops Update from running until Enable.
    /// </summary>
    public override void Disable()
    {
        gameObject.SetActive(false);
    }

    public override void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the popup and overlay that EquipButtonCallBack opens when the item can't be afforded.
    /// </summary>
    public void notEnoughCurrencyOkCallback()
    {
        blackOverlay.SetActive(false);
        notEnoughCurrency.SetActive(false);
    }

    /// <summary>
    /// Acts on the current category's item in currentItems. Locked and affordable: the cost is
    /// deducted, game state saved, the status set to unlocked and saved, and the UI refreshed.
    /// Locked and not affordable: the popup and overlay open. Unlocked: it becomes the equipped
    /// item. Already equipped: nothing happens.
    /// </summary>
    public void EquipButtonCallBack()
    {
        if(currentSubmenu == CostumeItemTypes.Top)
        {
            if(topStatus[currentItems[(int)currentSubmenu].uid] == 0)//locked
            {
                if(InventoryManager.Currencies.CanAfford(currentItems[(int)currentSubmenu].cost))
                {
                    // The currency is deducted and the game state saved before the item is marked
                    // unlocked.
                    InventoryManager.Currencies.Deduct(currentItems[(int)currentSubmenu].cost);
                    GameStateManager.SaveCurrentState();
                    topStatus[currentItems[(int)currentSubmenu].uid] = 1;  //set state to unlocked
                    SaveCostumeStatuses();
                    UpdateUIForClothingItems(currentItems[(int)currentSubmenu]);
                }
                else
                {
                    Debug.Log("DEBUG::You don't have enogh currency popup" + InventoryManager.Currencies.GetBalance(currentItems[(int)currentSubmenu].cost.Currency));
                    blackOverlay.SetActive(true);
                    notEnoughCurrency.SetActive(true);
               }
            }
            else if(topStatus[currentItems[(int)currentSubmenu].uid] == 1)
            {

                // Every status 2 is lowered to 1 before the selected uid is set to 2, so at most
                // one top stays equipped.
                for(int i = 0; i < topStatus.Length; i++)
                {
                    if(topStatus[i] == 2)
                    {
                        topStatus[i] = 1;  //set state to unlocked
                        SaveCostumeStatuses();
                    } 
                }

                topStatus[currentItems[(int)currentSubmenu].uid] = 2;  //set state to equiped
                UpdateUIForClothingItems(currentItems[(int)currentSubmenu]);
                // equipedIdTop isn't set directly; the next Update reads the new equipped id from
                // these saved keys.
                SaveCostumeStatuses(); 
            }
        }
        else if(currentSubmenu == CostumeItemTypes.Bottom)

        {
            // Same purchase and equip steps as the tops branch, on bottomStatus.
            if(bottomStatus[currentItems[(int)currentSubmenu].uid] == 0)//locked
            {
                if(InventoryManager.Currencies.CanAfford(currentItems[(int)currentSubmenu].cost))
                {
                    InventoryManager.Currencies.Deduct(currentItems[(int)currentSubmenu].cost);
                    GameStateManager.SaveCurrentState();
                    bottomStatus[currentItems[(int)currentSubmenu].uid] = 1; //set state to unlocked
                    SaveCostumeStatuses();
                    UpdateUIForClothingItems(currentItems[(int)currentSubmenu]);
                }
                else
                {
                    Debug.Log("DEBUG::You don't have enogh currency popup" + InventoryManager.Currencies.GetBalance(currentItems[(int)currentSubmenu].cost.Currency));
                    blackOverlay.SetActive(true);
                    notEnoughCurrency.SetActive(true);
                }
            }
            else if(bottomStatus[currentItems[(int)currentSubmenu].uid] == 1)
            {
                for(int i = 0; i < topStatus.Length; i++)
                {
                    if(bottomStatus[i] == 2)
                    {
                        bottomStatus[i] = 1;  //set state to unlocked
                        SaveCostumeStatuses();
                    } 
                }

                bottomStatus[currentItems[(int)currentSubmenu].uid] = 2; //set state to equiped
                UpdateUIForClothingItems(currentItems[(int)currentSubmenu]);
                SaveCostumeStatuses();
            }
        }
        else if(currentSubmenu == CostumeItemTypes.Shoes)
        {
            // Same purchase and equip steps as the tops branch, on shoesStatus.
            if(shoesStatus[currentItems[(int)currentSubmenu].uid] == 0)//locked
            {
                if(InventoryManager.Currencies.CanAfford(currentItems[(int)currentSubmenu].cost))
                {
                    InventoryManager.Currencies.Deduct(currentItems[(int)currentSubmenu].cost);
                    GameStateManager.SaveCurrentState();
                    shoesStatus[currentItems[(int)currentSubmenu].uid] = 1; //set state to unlocked
                    SaveCostumeStatuses();
                    UpdateUIForClothingItems(currentItems[(int)currentSubmenu]);
                }
                else
                {
                    Debug.Log("DEBUG::You don't have enogh currency popup" + InventoryManager.Currencies.GetBalance(currentItems[(int)currentSubmenu].cost.Currency));
                    blackOverlay.SetActive(true);
                    notEnoughCurrency.SetActive(true);
                }
            }
            else if(shoesStatus[currentItems[(int)currentSubmenu].uid] == 1)
            {
                for(int i = 0; i < shoesStatus.Length; i++)
                {
                    if(shoesStatus[i] == 2)
                    {
                        shoesStatus[i] = 1;  //set state to unlocked
                        SaveCostumeStatuses();
                    } 
                }

                shoesStatus[currentItems[(int)currentSubmenu].uid] = 2; //set state to equiped
                UpdateUIForClothingItems(currentItems[(int)currentSubmenu]);
                SaveCostumeStatuses();
            }
        }
        else if(currentSubmenu == CostumeItemTypes.Accessories)
        {
            // Same purchase and equip steps as the tops branch, on accessoriesStatus.
            if(accessoriesStatus[currentItems[(int)currentSubmenu].uid] == 0)//locked
            {
                if(InventoryManager.Currencies.CanAfford(currentItems[(int)currentSubmenu].cost))
                {
                    InventoryManager.Currencies.Deduct(currentItems[(int)currentSubmenu].cost);
                    GameStateManager.SaveCurrentState();
                    accessoriesStatus[currentItems[(int)currentSubmenu].uid] = 1; //set state to unlocked
                    SaveCostumeStatuses();
                    UpdateUIForClothingItems(currentItems[(int)currentSubmenu]);
                }
                else
                {
                    Debug.Log("DEBUG::You don't have enogh currency popup" + InventoryManager.Currencies.GetBalance(currentItems[(int)currentSubmenu].cost.Currency));
                    blackOverlay.SetActive(true);
                    notEnoughCurrency.SetActive(true);
                }
            }
            else if(accessoriesStatus[currentItems[(int)currentSubmenu].uid] == 1)
            {
                for(int i = 0; i < accessoriesStatus.Length; i++)
                {
                    if(accessoriesStatus[i] == 2)
                    {
                        accessoriesStatus[i] = 1;  //set state to unlocked
                        SaveCostumeStatuses();
                    }
                }

                accessoriesStatus[currentItems[(int)currentSubmenu].uid] = 2; //set state to equiped
                UpdateUIForClothingItems(currentItems[(int)currentSubmenu]);
                SaveCostumeStatuses();
            }
        }
    }

    /// <summary>
    /// Asks menuController to show the main menu screen.
    /// </summary>
    public void HomeButtonCallback()
    {
        menuController.ShowMenu(MenuType.MainMenuScreen);
    }
}
