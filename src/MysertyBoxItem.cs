/*
 * Exposes a GenerateReward method whose body is empty, so a call changes nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MysertyBoxItem : MonoBehaviour
{
    public void GenerateReward()
    {

    }
}
