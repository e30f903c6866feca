/*
 * Hides every currency object in Start, then reveals them in list order one at a time, 0.04
 * seconds apart; with 10 items the last appears about 0.36 seconds after the first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CurrencyAnimationController : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> currency = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        foreach (var item in currency)
        {
            item.SetActive(false);
        }

        StartCoroutine("ActivateCurrency");
    }

    IEnumerator ActivateCurrency()
    {
        foreach (var item in currency)
        {
            item.SetActive(true);
            yield return new WaitForSeconds(0.04f);

        }
        StopCoroutine("ActivateCurrency");
    }

    void Update()
    {

    }
}
