/*
 * Fills one clothing shop entry from its ClothingItemData and shows one of three state views, all
 * addressed by child position.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIClothingItem : MonoBehaviour
{
    public ClothingItemData data;

    public Image itemPreview;

    public GameObject equippedImage;

    public GameObject unEquippedImage;

    /// <summary>
    /// Child 0 takes itemPreview's sprite rather than the argument; the argument goes to child 3's
    /// second image next to the cost amount text, so the children's hierarchy order must not
    /// change.
    /// </summary>
    public void Initialize(Sprite sprite)
    {
        gameObject.transform.GetChild(0).GetComponent<Image>().sprite = itemPreview.sprite;
        gameObject.transform.GetChild(3).transform.GetChild(1).GetComponent<TextMeshProUGUI>().SetText(data.cost.Amount.ToString());
        gameObject.transform.GetChild(3).transform.GetChild(2).GetComponent<Image>().sprite = sprite;

        // Locked shows only child 3 with the price, Unlocked only child 1, Equipped only child 2;
        // any other status leaves all three as they were.
        switch (data.status)
        {
            case ClothingItemStatus.Locked:
                {
                    gameObject.transform.GetChild(1).gameObject.SetActive(false);
                    gameObject.transform.GetChild(2).gameObject.SetActive(false);
                    gameObject.transform.GetChild(3).gameObject.SetActive(true);
                    break;
                }
            case ClothingItemStatus.Unlocked:
                {
                    gameObject.transform.GetChild(2).gameObject.SetActive(false);
                    gameObject.transform.GetChild(1).gameObject.SetActive(true);
                    gameObject.transform.GetChild(3).gameObject.SetActive(false);
                    break;
                }
            case ClothingItemStatus.Equipped:
                {
                    gameObject.transform.GetChild(2).gameObject.SetActive(true);
                    gameObject.transform.GetChild(1).gameObject.SetActive(false);
                    gameObject.transform.GetChild(3).gameObject.SetActive(false);
                    break;
                }
        }
    }
}
