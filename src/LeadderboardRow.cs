/*
 * Fills one leaderboard row's rank, name and score texts, and hides the row's green highlight
 * unless the row is flagged as the player's own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeadderboardRow : MonoBehaviour
{

    [SerializeField]
    private TextMeshProUGUI rankText;
    [SerializeField]
    private TextMeshProUGUI nameText;
    [SerializeField]
    private TextMeshProUGUI scoreText;
    [SerializeField]
    private Image greenBg;
    

    public void SetProperties(double rankAndroid, int rank, string name, long score , bool isMyButton)
    {
        if (!isMyButton) {
            greenBg.gameObject.SetActive(false);
        } 

        // The rank text comes from rankAndroid using its default ToString.
        rankText.text = rankAndroid.ToString();
        nameText.text = name;
        scoreText.text = score.ToString();

    }

}
