/*
 * Backs one shop entry, which is either a store purchase passed through ShopMenuScript or an
 * exchange of premium currency for another currency. After the store reports success,
 * OnSuccessCallback either adds currency or, for a non-consumable product, records the cash
 * doubler in PlayerPrefs and greys out its button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using TMPro;

public class IAPItem : MonoBehaviour
{
    [SerializeField] private CurrencyType currencyType;
    [SerializeField] private float cost;
    [SerializeField] private int amountToAdd;
    [SerializeField] private ShopMenuScript shopMenuScript;
    [SerializeField] public string productID; // For IOS
    [SerializeField] public string productIDAndroid;
    [SerializeField] public ProductType type;
    [SerializeField] public TextMeshProUGUI itemCostText;

    public void OnBuyCallback()
    {
        // Only productIDAndroid is passed to the shop script; productID appears here only in
        // ShowInformation.
        shopMenuScript.PurchaseProcessStarted(productIDAndroid);
    }

    public void BuyCashFromGoldBar()
    {
        Debug.Log("Buying " + amountToAdd + " " + currencyType + " for " + cost + " gold bars");

        // The float cost is cast to int, so a fractional price is truncated: 2.9 gold bars become
        // a charge of 2. The check and the deduction use the same amount, so the player is charged
        // only when the balance covers it.
        if (InventoryManager.Currencies.CanAfford(new Cost((int)cost, CurrencyType.Premium)))
        {
            GameController.instance.lastTappedPos = itemCostText.transform.position;
            InventoryManager.Currencies.Deduct(new Cost((int) cost, CurrencyType.Premium));
            InventoryManager.Currencies.Add(new Cost(amountToAdd, currencyType));
        }
        else
        {
            shopMenuScript.ShowPurchaseNonSuccessful();
        }
    }

    public string ShowInformation()
    {
       string shout = "in " + productID + " to buy " + amountToAdd + " " + type + " for " +  cost;
       return shout;
    }

    public void OnSuccessCallback()
    {
        // NonConsumable products are treated as the cash doubler and add no currency; every other
        // product type adds amountToAdd of currencyType.
        if (ProductType.NonConsumable == type)
        {
            Debug.Log("Cash Doubler On success callback");
            ActivateCashDoubler();
        }
        else
        {
            Debug.Log("Buying " + amountToAdd + " " + currencyType + " for " + cost);
            Debug.Log(InventoryManager.Currencies.GetBalance(currencyType));
            InventoryManager.Currencies.Add(new Cost(amountToAdd, currencyType));
            Debug.Log(InventoryManager.Currencies.GetBalance(currencyType));
            shopMenuScript.ShowPurchaseSuccessful();
        }
    }

    public void ActivateCashDoubler()
    {
        Debug.Log("Activate Cash Doubler here");
        PlayerPrefs.SetInt("CashDoublerBought", 1);
        shopMenuScript.cashDoublerButton.interactable = false;
        shopMenuScript.cashDoublerText.color = Color.grey;
        shopMenuScript.priceText.color = Color.grey;
    }

    public void LocalizedIAPcost(string cost)
    {
        itemCostText.text = cost;
    }

}
