/*
 * Shows the clothing worn by a character model by switching child objects on or off. Each child
 * carrying a ClothingItemIdentifier is matched by type and uid against an equipped uid: the match
 * is activated and every other child of that type is deactivated. UpdateCharacter changes one slot
 * from a given uid. UpdateCharacterForMainMenu first reads the equipped uid of each slot from the
 * InventoryManager lists and stores it in the fields behind the Equipped properties, then applies
 * all four slots in one pass over the children.
 */
using UnityEngine;

public class DisplayCharacterController : MonoBehaviour
{
    private int equipedIdTop;
    private int equipedIdBottom;
    private int equipedIdShoes;
    /// <summary>
    /// Starts at -1, while the other slots start at 0, so until an equipped accessory is found the
    /// accessory slot matches only a child whose uid is -1.
    /// </summary>
    private int equipedIdAccessories = -1;

    public int EquippedTop
    {
        get { return equipedIdTop; }
    }

    public int EquippedBottom
    {
        get { return equipedIdBottom; }
    }

    public int EquippedAccessory
    {
        get { return equipedIdAccessories; }
    }

    public int EquippedShoes
    {
        get { return equipedIdShoes; }
    }

    /// <summary>
    /// Passing true to GetComponentsInChildren includes inactive children, which is needed because
    /// hidden items must be found to be shown again. Children of other types are left untouched,
    /// and a uid that matches nothing hides every child of the given type.
    /// </summary>
    public void UpdateCharacter(CostumeItemTypes type, int uid)
    {
        ClothingItemIdentifier[] items = gameObject.GetComponentsInChildren<ClothingItemIdentifier>(true);

        for (int i = 0; i < items.Length; i++)
        {
            if (type == items[i].type)
            {
                if (uid == items[i].uid)
                {
                    EnableItem(items[i].transform);
                }
                else
                {
                    DisableItem(items[i].transform);
                }
            }
        }
    }

    public void UpdateCharacterForMainMenu()
    {
        // If more than one item in a list is marked Equipped, the last one in list order wins; if
        // none is, the field keeps its value from an earlier call or its initial value.
        foreach (var costume in InventoryManager.ClothingTops.ItemsList)
        {
            if (costume.status == ClothingItemStatus.Equipped)
            {
                Debug.Log(costume.uid + " " + costume.name);
                equipedIdTop = costume.uid;
            }
        }

        foreach (var costume in InventoryManager.ClothingBottoms.ItemsList)
        {
            if (costume.status == ClothingItemStatus.Equipped)
            {
                Debug.Log(costume.uid + " " + costume.name);
                equipedIdBottom = costume.uid;
            }
        }

        foreach (var costume in InventoryManager.Footwear.ItemsList)
        {
            if (costume.status == ClothingItemStatus.Equipped)
            {
                Debug.Log(costume.uid + " " + costume.name);
                equipedIdShoes = costume.uid;
            }
        }

        foreach (var costume in InventoryManager.ClothingAccessories.ItemsList)
        {
            if (costume.status == ClothingItemStatus.Equipped)
            {
                Debug.Log(costume.uid + " " + costume.name);
                equipedIdAccessories = costume.uid;
            }
        }

        // Same include-inactive lookup as UpdateCharacter, so items hidden by an earlier call can
        // be shown again.
        ClothingItemIdentifier[] items = gameObject.GetComponentsInChildren<ClothingItemIdentifier>(true);
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].type == CostumeItemTypes.Top)
            {
                if (equipedIdTop == items[i].uid)
                {
                    EnableItem(items[i].transform);
                }
                else
                {
                    DisableItem(items[i].transform);
                }
            }

            if (items[i].type == CostumeItemTypes.Bottom)
            {
                if (equipedIdBottom == items[i].uid)
                {
                    EnableItem(items[i].transform);
                }
                else
                {
                    DisableItem(items[i].transform);
                }
            }

            if (items[i].type == CostumeItemTypes.Shoes)
            {
                if (equipedIdShoes == items[i].uid)
                {
                    EnableItem(items[i].transform);
                }
                else
                {
                    DisableItem(items[i].transform);
                }
            }

            if (items[i].type == CostumeItemTypes.Accessories)
            {
                if (equipedIdAccessories == items[i].uid)
                {
                    EnableItem(items[i].transform);
                }
                else
                {
                    DisableItem(items[i].transform);
                }
            }
        }
    }

    public void EnableItem(Transform item)
    {
        item.gameObject.SetActive(true);
    }

    public void DisableItem(Transform item)
    {
        item.gameObject.SetActive(false);
    }

}
