/*
 * Runs one mystery box opening. ShowMysteryBox picks one of six box models by an integer type and
 * clears earlier rewards. On the first click or Escape press, GetRewards rolls cash, one clothing
 * type, gold and a possible cash double, all depending on the box type. ShowRewards then grants
 * each non-zero amount to InventoryManager, fills the text fields and containers, and plays the
 * open animation. A second Escape runs BackButtonCallBack, which clears the pending box in
 * GameController, notifies GameplayManager if present, and destroys this object.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class MysteryBoxScript : MonoBehaviour {

    [SerializeField] GameObject commonMysteryBox;
    [SerializeField] GameObject epicMysteryBox;
    [SerializeField] GameObject rareMysteryBox;

    [SerializeField] GameObject raceCommonMysteryBox;
    [SerializeField] GameObject raceEpicMysteryBox;
    [SerializeField] GameObject raceRareMysteryBox;

    [SerializeField] GameObject rewardsContainer;
    [SerializeField] GameObject continueButton;

    [SerializeField] GameObject commonHeading;
    [SerializeField] GameObject epicHeading;
    [SerializeField] GameObject rareHeading;
    [SerializeField] TextMeshProUGUI cashText;
    [SerializeField] TextMeshProUGUI clothingText;
    [SerializeField] TextMeshProUGUI goldText;
    [SerializeField] TextMeshProUGUI headstartText;

    [SerializeField] GameObject cashImage;
    [SerializeField] GameObject accessoryImage;
    [SerializeField] GameObject topImage;
    [SerializeField] GameObject bottomImage;
    [SerializeField] GameObject shoesImage;
    [SerializeField] GameObject goldImage;
    [SerializeField] GameObject headstartImage;

    [SerializeField] GameObject cashContainer;
    [SerializeField] GameObject clothesContainer;
    [SerializeField] GameObject goldContainer;
    [SerializeField] GameObject headstartContainer;

    int cashAdded;
    int topAdded;
    int accessoriesAdded;
    int shoesAdded;
    int bottomAdded;
    int goldAdded;
    int headStartAdded;

    bool canLerpCash;
    bool canLerpClothing;
    bool canLerpGold;
    bool canLerpHeadstart;


    /// <summary>
    /// Animator of the box chosen in ShowMysteryBox. ShowRewards triggers it, so ShowMysteryBox
    /// must run with a type from 1 to 6 first.
    /// </summary>
    Animator mysteryBoxAnim;

    /// <summary>
    /// Set on the first click or Escape and not cleared by ShowMysteryBox, so Update and
    /// HandleAndroidBackButton roll rewards only once per instance.
    /// </summary>
    bool isOpened;

    /// <summary>
    /// Box type given to ShowMysteryBox: 1 to 3 show the common, epic and rare boxes, and 4 to 6
    /// their race variants. GetRewards branches on it.
    /// </summary>
    int currentMysteryBox;

    /// <summary>
    /// Hides all six box models, the continue button and the reward containers, and zeroes every
    /// amount, so rewards from an earlier opening cannot carry over. A type outside 1 to 6 shows no
    /// box and leaves the animator unchanged.
    /// </summary>
    public void ShowMysteryBox(int mysteryBoxType) {
        currentMysteryBox = mysteryBoxType;
        commonMysteryBox.SetActive(false);
        epicMysteryBox.SetActive(false);
        rareMysteryBox.SetActive(false);

        raceCommonMysteryBox.SetActive(false);
        raceEpicMysteryBox.SetActive(false);
        raceRareMysteryBox.SetActive(false);

        continueButton.SetActive(false);

        canLerpCash = false;
        canLerpClothing = false;
        canLerpGold = false;
        canLerpHeadstart = false;

        cashAdded=0;
        topAdded = 0;
        accessoriesAdded = 0;
        shoesAdded = 0;
        bottomAdded = 0;
        goldAdded = 0;
        headStartAdded = 0;

        rewardsContainer.SetActive(false);
        cashContainer.SetActive(false);
        clothesContainer.SetActive(false);
        goldContainer.SetActive(false);
        headstartContainer.SetActive(false);
        if (mysteryBoxType == 1) {
            mysteryBoxAnim = commonMysteryBox.GetComponent<Animator>();
            commonMysteryBox.SetActive(true);
        } else if(mysteryBoxType == 2) {
            mysteryBoxAnim = epicMysteryBox.GetComponent<Animator>();
            epicMysteryBox.SetActive(true);
        } else if(mysteryBoxType == 3) {
            mysteryBoxAnim = rareMysteryBox.GetComponent<Animator>();
            rareMysteryBox.SetActive(true);
        } else if (mysteryBoxType == 4) {
            mysteryBoxAnim = raceCommonMysteryBox.GetComponent<Animator>();
            raceCommonMysteryBox.SetActive(true);
        } else if (mysteryBoxType == 5) {
            mysteryBoxAnim = raceEpicMysteryBox.GetComponent<Animator>();
            raceEpicMysteryBox.SetActive(true);
        } else if (mysteryBoxType == 6) {
            mysteryBoxAnim = raceRareMysteryBox.GetComponent<Animator>();
            raceRareMysteryBox.SetActive(true);
        }
    }

    public void GetRewards() {
        // Unity's integer Random.Range excludes its upper bound, so each range below ends one
        // under its second argument. Cash is rounded to tens with Math.Round, which rounds halves
        // to even. For example, 125 gives 12.5, which rounds to 12, so 120; 135 gives 13.5, which
        // rounds to 14, so 140.
        int roll = 0;
        if(currentMysteryBox == 1) {
            commonHeading.SetActive(true);
            epicHeading.SetActive(false);
            rareHeading.SetActive(false);
            // Common box: cash from 100 to 150 in tens.
            roll = Random.Range(100, 151);
            roll = (int)System.Math.Round(roll / 10f) * 10;
            cashAdded = roll;

            //---check if double
            roll = Random.Range(1, 11);
            // The roll runs from 1 to 10 and only 10 passes, so cash doubles one time in ten.
            if(roll > 9) {
                cashAdded = cashAdded * 2;
            }
            // One roll from 1 to 4 picks exactly one clothing type, so only one clothing amount is
            // non-zero. Here the amount is 10 or 20: a draw of 14 gives 1.4, which rounds to 1, so
            // 10; a draw of 15 gives 1.5, which rounds to 2, so 20.
            roll = Random.Range(1, 5);

            if (roll == 1) {
                topAdded = (int)System.Math.Round(Random.Range(10, 21) / 10f) * 10;
            }
            if (roll == 2) {
                bottomAdded = (int)System.Math.Round(Random.Range(10, 21) / 10f) * 10;
            }
            if (roll == 3) {
                accessoriesAdded = (int)System.Math.Round(Random.Range(10, 21) / 10f) * 10;
            }
            if (roll == 4) {
                shoesAdded = (int)System.Math.Round(Random.Range(10, 21) / 10f) * 10;
            }

            roll = Random.Range(1, 101);
            // Rolls 90 to 100 are 11 of the 100 values, so the common box gives one gold 11% of
            // the time and none otherwise.
            if(roll >= 90) {
                goldAdded = 1;
            }
        } else if(currentMysteryBox == 2) {
            commonHeading.SetActive(false);
            epicHeading.SetActive(true);
            rareHeading.SetActive(false);

            rewardsContainer.SetActive(true);
            // Epic box: cash from 200 to 300 in tens, doubled on a roll of 10.
            roll = Random.Range(200, 301);
            roll = (int)System.Math.Round(roll / 10f) * 10;
            cashAdded = roll;

            //---check if double
            roll = Random.Range(1, 11);
            if (roll > 9) {
                cashAdded = cashAdded * 2;
            }

            roll = Random.Range(1, 5);

            if (roll == 1) {
                // Tops draw from 15 to 30, giving 20 or 30, because 25 rounds half to even to 20.
                // The other clothing types draw from 10 to 30 and can also give 10.
                topAdded = (int)System.Math.Round(Random.Range(15, 31) / 10f) * 10;
            }
            if (roll == 2) {
                bottomAdded = (int)System.Math.Round(Random.Range(10, 31) / 10f) * 10;
            }
            if (roll == 3) {
                accessoriesAdded = (int)System.Math.Round(Random.Range(10, 31) / 10f) * 10;
            }
            if (roll == 4) {
                shoesAdded = (int)System.Math.Round(Random.Range(10, 31) / 10f) * 10;
            }

            roll = Random.Range(1, 101);
            // The epic box always gives gold: 2 on rolls 90 to 100, otherwise 1.
            if (roll >= 90) {
                goldAdded = 2;
            } else {
                goldAdded = 1;
            }
        } else if (currentMysteryBox == 3) {

            commonHeading.SetActive(false);
            epicHeading.SetActive(false);
            rareHeading.SetActive(true);

            rewardsContainer.SetActive(true);
            // Rare box: draws run from 400 to 551, so cash is 400 to 550 in tens, with 551
            // rounding to 550.
            roll = Random.Range(400, 552);
            roll = (int)System.Math.Round(roll / 10f) * 10;
            cashAdded = roll;

            //---check if double
            roll = Random.Range(1, 11);
            // Doubles on 9 or 10, two chances in ten, where the other boxes double one time in
            // ten.
            if (roll > 8) {
                cashAdded = cashAdded * 2;
            }

            roll = Random.Range(1, 5);

            if (roll == 1) {
                topAdded = (int)System.Math.Round(Random.Range(15, 31) / 10f) * 10;
            }
            if (roll == 2) {
                bottomAdded = (int)System.Math.Round(Random.Range(10, 31) / 10f) * 10;
            }
            if (roll == 3) {
                accessoriesAdded = (int)System.Math.Round(Random.Range(10, 31) / 10f) * 10;
            }
            if (roll == 4) {
                shoesAdded = (int)System.Math.Round(Random.Range(10, 31) / 10f) * 10;
            }

            roll = Random.Range(1, 101);
            // Rolls 80 to 100 (21 values) give 3 gold; the rest give 2.
            if (roll >= 80) {
                goldAdded = 3;
            } else {
                goldAdded = 2;
            }
        }else if(currentMysteryBox == 4) {
            commonHeading.SetActive(true);
            epicHeading.SetActive(false);
            rareHeading.SetActive(false);

            rewardsContainer.SetActive(true);

            // Race boxes: draws of 200 to 249 can still reach 250 after rounding (246 gives 24.6,
            // so 250). Their clothing amounts below are fixed, not rolled.
            roll = Random.Range(200, 250);
            roll = (int)System.Math.Round(roll / 10f) * 10;
            cashAdded = roll;

            roll = Random.Range(1, 11);
            if (roll > 9) {
                cashAdded = cashAdded * 2;
            }

            roll = Random.Range(1, 101);
            if (roll >= 75) {
                goldAdded = 2;
            } else {
                goldAdded = 1;
            }

            roll = Random.Range(1, 5);

            if (roll == 1) {
                topAdded = 10;
            }
            if (roll == 2) {
                bottomAdded = 10;
            }
            if (roll == 3) {
                accessoriesAdded = 10;
            }
            if (roll == 4) {
                shoesAdded = 10;
            }
        } else if (currentMysteryBox == 5) {

            commonHeading.SetActive(false);
            epicHeading.SetActive(true);
            rareHeading.SetActive(false);

            rewardsContainer.SetActive(true);

            roll = Random.Range(350, 400);
            roll = (int)System.Math.Round(roll / 10f) * 10;
            cashAdded = roll;

            roll = Random.Range(1, 11);
            if (roll > 9) {
                cashAdded = cashAdded * 2;
            }

            
            roll = Random.Range(1, 101);
            // Rolls 50 to 100, which are 51 of the 100 values, give 2 gold; otherwise 1.
            if (roll >= 50) {
                goldAdded = 2;
            } else {
                goldAdded = 1;
            }

            roll = Random.Range(1, 5);

            if (roll == 1) {
                topAdded = 15;
            }
            if (roll == 2) {
                bottomAdded = 15;
            }
            if (roll == 3) {
                accessoriesAdded = 15;
            }
            if (roll == 4) {
                shoesAdded = 15;
            }
        } else if (currentMysteryBox == 6) {
            commonHeading.SetActive(false);
            epicHeading.SetActive(false);
            rareHeading.SetActive(true);

            rewardsContainer.SetActive(true);
            // Race rare box: draws of 500 to 599 round to cash from 500 to 600.
            roll = Random.Range(500, 600);
            roll = (int)System.Math.Round(roll / 10f) * 10;
            cashAdded = roll;

            roll = Random.Range(1, 11);
            if (roll > 9) {
                cashAdded = cashAdded * 2;
            }

            roll = Random.Range(1, 101);
            if (roll >= 50) {
                goldAdded = 4;
            } else {
                goldAdded = 2;
            }

            roll = Random.Range(1, 5);

            if (roll == 1) {
                topAdded = 15;
            }
            if (roll == 2) {
                bottomAdded = 15;
            }
            if (roll == 3) {
                accessoriesAdded = 15;
            }
            if (roll == 4) {
                shoesAdded = 15;
            }
        }
        // Amounts this call does not set keep the zero that ShowMysteryBox gave them, so
        // ShowRewards skips them.
        ShowRewards();
    }

    /// <summary>
    /// Each non-zero amount is credited and its container shown; zero amounts leave their container
    /// hidden from ShowMysteryBox. The four clothing branches share one text field and one
    /// container, and each shows only its own icon. This works because GetRewards sets just one
    /// clothing amount.
    /// </summary>
    void ShowRewards() {
        
        Debug.Log("Dev: <color=green> cashadded " + cashAdded + "</color>");
        Debug.Log("Dev: <color=green> accessoriesAdded" + accessoriesAdded + "</color>");
        Debug.Log("Dev: <color=green> topAdded" + topAdded + "</color>");
        Debug.Log("Dev: <color=green> bottomAdded" + bottomAdded + "</color>");
        Debug.Log("Dev: <color=green> shoesAdded" + shoesAdded + "</color>");
        Debug.Log("Dev: <color=green> goldAdded" + goldAdded + "</color>");
        Debug.Log("Dev: <color=green> headStartAdded" + headStartAdded + "</color>");

        
        if (cashAdded > 0) {
            cashContainer.SetActive(true);
            cashText.text = cashAdded.ToString();
            // Cash is credited as Standard currency. Clothing and gold use their own currency
            // types below, and headstarts go to consumables.
            InventoryManager.Currencies.Add(new Cost(cashAdded, CurrencyType.Standard));
        }
        if (accessoriesAdded > 0) {
            accessoryImage.SetActive(true);
            topImage.SetActive(false);
            bottomImage.SetActive(false);
            shoesImage.SetActive(false);
            clothesContainer.SetActive(true);
            clothingText.text = accessoriesAdded.ToString();
            InventoryManager.Currencies.Add(new Cost(accessoriesAdded, CurrencyType.ClothingAccessories));
        }
        if (topAdded > 0) {
            accessoryImage.SetActive(false);
            topImage.SetActive(true);
            bottomImage.SetActive(false);
            shoesImage.SetActive(false);
            clothingText.text = topAdded.ToString();
            clothesContainer.SetActive(true);
            InventoryManager.Currencies.Add(new Cost(topAdded, CurrencyType.ClothingTop));
        }
        if (bottomAdded > 0) {
            accessoryImage.SetActive(false);
            topImage.SetActive(false);
            bottomImage.SetActive(true);
            shoesImage.SetActive(false);

            clothingText.text = bottomAdded.ToString();

            clothesContainer.SetActive(true);
            InventoryManager.Currencies.Add(new Cost(bottomAdded, CurrencyType.ClothingBottom));
        }
        if (shoesAdded > 0) {
            accessoryImage.SetActive(false);
            topImage.SetActive(false);
            bottomImage.SetActive(false);
            shoesImage.SetActive(true);


            clothingText.text = shoesAdded.ToString();

            clothesContainer.SetActive(true);
            InventoryManager.Currencies.Add(new Cost(shoesAdded, CurrencyType.Footwear));
        }
        if (goldAdded > 0) {
            goldText.text = goldAdded.ToString();
            goldContainer.SetActive(true);
            InventoryManager.Currencies.Add(new Cost(goldAdded, CurrencyType.Premium));
        }
        if (headStartAdded > 0) {

            headstartText.text = headStartAdded.ToString();
            headstartContainer.SetActive(true);
            InventoryManager.Consumables.AddToHeadstarts(headStartAdded);
        }

        // The box animation and the continue button appear only after every reward has been
        // credited.
        mysteryBoxAnim.SetTrigger("openTrigger");
        rewardsContainer.SetActive(true);
        continueButton.SetActive(true);
    }

    public void BackButtonCallBack()
    {
        // Clears the pending mystery box in GameController. GameplayManager is notified only when
        // an instance exists.
        GameController.instance.SetMysteryBox(0);
        if (GameplayManager.instance)
        {
            GameplayManager.instance.MysteryBoxScreenDisabled();
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Escape first opens a still-closed box; only a second press leaves the screen.
    /// </summary>
    public void HandleAndroidBackButton()
    {
        if (isOpened)
        {
            BackButtonCallBack();
        }
        else
        {
            isOpened = true;
            GetRewards();
        }
    }

    private void Update()
    {
        // A primary click opens the box once; after that, clicks do nothing here.
        if (Input.GetMouseButtonDown(0) && !isOpened)
        {
            isOpened = true;
            Debug.Log("Pressed primary button.");
            GetRewards();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleAndroidBackButton();
        }
        if (canLerpCash) {

        }
        if (canLerpGold) {

        }
        if (canLerpClothing) {

        }
        if (canLerpHeadstart) {

        }
    }
}
