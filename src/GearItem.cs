/*
 * Fills one gear tile from an item's sprite, cost, slot type and ownership status. SetProperties
 * sets everything and marks a locked item as affordable when the current currencies can pay its
 * cost. UpdateProperties refreshes only the status visuals after the item is bought or equipped.
 * Both methods first deactivate the objects they may turn on, so a reused tile shows no leftover
 * state from its previous item.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// GearItem is a shared prefab used for displaying gear items on various screens (Costume, Inventory).
/// </summary>
public class GearItem : MonoBehaviour
{
    [SerializeField] GameObject equippedImage;
    [SerializeField] GameObject unEquippedImage;
    [SerializeField] GameObject lockedImage;
    [SerializeField] Image itemPreviewImage;
    [SerializeField] TextMeshProUGUI costText;
    [SerializeField] GameObject accessoryImage;
    [SerializeField] GameObject bottomImage;
    [SerializeField] GameObject shoesImage;
    [SerializeField] GameObject topImage;
    [SerializeField] GameObject priceGroup;
    [SerializeField] GameObject ownedGroup;
    [SerializeField] GameObject equippedGroup;
    [SerializeField] GameObject affordImage;


    public void SetProperties(Sprite previewImage, Cost cost, CostumeItemTypes types, ClothingItemStatus status)
    {
        itemPreviewImage.sprite = previewImage;
        costText.text = cost.Amount.ToString();

        // All four type badges and the afford marker are cleared first, so exactly one badge shows
        // for the four known types and none for any other type.
        accessoryImage.SetActive(false);
        bottomImage.SetActive(false);
        shoesImage.SetActive(false);
        topImage.SetActive(false);
        affordImage.SetActive(false);
        
        //Set the types
        if (types == CostumeItemTypes.Accessories)
        {
            accessoryImage.SetActive(true);
        }else if (types == CostumeItemTypes.Bottom)
        {
            bottomImage.SetActive(true);
        }else if (types == CostumeItemTypes.Shoes)
        {
            shoesImage.SetActive(true);
        }else if (types == CostumeItemTypes.Top)
        {
            topImage.SetActive(true);
        }

        // Status images are cleared before one is chosen; Unlocked shows only the owned group and
        // no status image.
        equippedImage.SetActive(false);
        unEquippedImage.SetActive(false);
        lockedImage.SetActive(false);
        
        //Set Cost or not
        if (status == ClothingItemStatus.Equipped)
        {
            equippedImage.SetActive(true);
            equippedGroup.SetActive(true);
            ownedGroup.SetActive(false);
            priceGroup.SetActive(false);;
        }
        else if (status == ClothingItemStatus.Unlocked)
        {
            equippedGroup.SetActive(false);
            ownedGroup.SetActive(true);
            priceGroup.SetActive(false);
        }
        else if(status == ClothingItemStatus.Locked)
        {
            lockedImage.SetActive(true);
            equippedGroup.SetActive(false);
            ownedGroup.SetActive(false);
            priceGroup.SetActive(true);
            
            // The afford marker appears only for locked items whose cost the player can pay from
            // the current balance.
            if (InventoryManager.Currencies.CanAfford(cost))
            {
                affordImage.SetActive(true);    
            }
        }
    }
    
    /// <summary>
    /// Unlike SetProperties, this clears the afford marker and never sets it again, so after a
    /// status change a tile that stays Locked no longer shows affordability. Sprite, cost text and
    /// type badge keep what SetProperties set.
    /// </summary>
    public void UpdateProperties(ClothingItemStatus status)
    {
        equippedImage.SetActive(false);
        unEquippedImage.SetActive(false);
        lockedImage.SetActive(false);
        affordImage.SetActive(false);
        
        //Set Cost or not
        if (status == ClothingItemStatus.Equipped)
        {
            equippedImage.SetActive(true);
            equippedGroup.SetActive(true);
            ownedGroup.SetActive(false);
            priceGroup.SetActive(false);
        }
        else if (status == ClothingItemStatus.Unlocked)
        {
            equippedGroup.SetActive(false);
            ownedGroup.SetActive(true);
            priceGroup.SetActive(false);
        }
        else if(status == ClothingItemStatus.Locked)
        {
            lockedImage.SetActive(true);
            equippedGroup.SetActive(false);
            ownedGroup.SetActive(false);
            priceGroup.SetActive(true);
        }
    }

    void Update()
    {

    }
}
