/*
 * A loading screen that, once enabled, waits half a second and then calls LoadGameplay(false) on
 * GameController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingScreen : BaseMenu
{
    public override void Disable()
    {
        gameObject.SetActive(false);
    }

    public override void Enable()
    {
        gameObject.SetActive(true);
        // Started by name so that it can be stopped by the same name.
        StartCoroutine("WaitBeforeGamplay");
    }

    IEnumerator WaitBeforeGamplay() {

        yield return new WaitForSeconds(0.5f);
        StopCoroutine("WaitBeforeGamplay");
        GameController.instance.LoadGameplay(false);
    }
}
