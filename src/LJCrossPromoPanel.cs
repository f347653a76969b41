/*
 * A promotion dialog that publishes its most recently woken instance through a static property.
 * Either button hides it, then starts a coroutine for that choice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LJCrossPromoPanel : FullScreenDialogBase
{
    public static LJCrossPromoPanel instance { get; private set; }
    public Button confirmButton;
    public Button closeButton;

    void Awake () {
        instance = this;
        confirmButton.onClick.AddListener (OnConfirm);
        closeButton.onClick.AddListener (OnClose);
        // Keeps Show and Hide from changing Time.timeScale.
        showWithPause = false;
    }

    void OnConfirm () {
        Hide ();
        StartCoroutine (Accepted ());
    }

    IEnumerator Accepted () {
        // Yielding a float waits one frame, not 0.1 seconds.
        yield return 0.1f;
    }

    void OnClose () {
        Hide ();
        StartCoroutine (Rejected ());
    }
    IEnumerator Rejected () {
        yield return 0.1f;
    }
}
