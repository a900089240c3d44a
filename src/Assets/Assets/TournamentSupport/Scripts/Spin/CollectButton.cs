/*
 * Drives a collect button. Display either shows it fully opaque with its collect sprite, or shows
 * the given time string instead. In the second case, if the button was last shown as collectable,
 * a routine waits five seconds, fades the text and graphic to transparent, then deactivates the
 * object. The bIsCollectable and bIsDisapearing flags stop the fade from being started twice, and
 * a later collectable Display stops a wait that is still pending. Presses are forwarded to
 * OnCollectPress, while setEnabled separately toggles input and dims the collect sprite.
 */
using UnityEngine;
using System;
using System.Collections;

public class CollectButton : MonoBehaviour {

    public tk2dUIItem button;
    public tk2dTextMesh textMesh;
    public tk2dSprite buttonGraphic;
    public GameObject collectSprite;

    public System.Action OnCollectPress;

    private bool bIsCollectable;
    private bool bIsDisapearing;

    private void Start() {
        button.OnDown += onCollect;
    }

    private void onCollect() {
        // OnCollectPress is invoked without a null check, so it must be assigned before the first
        // press.
        OnCollectPress();
    }

    public void Display(bool canCollect, string newTimeString) {
        if(canCollect) {
            StopAllCoroutines();
            bIsDisapearing = false;
            bIsCollectable = true;

            buttonGraphic.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            textMesh.color = new Color(1.0f,1.0f,1.0f,1.0f);

            gameObject.SetActive(true);
            collectSprite.SetActive(true);
            textMesh.text = string.Empty;
        }
        else {
            collectSprite.SetActive(false);
            textMesh.text = newTimeString;

            // A button never shown as collectable keeps its current look and only updates its
            // text.
            if(!bIsDisapearing && bIsCollectable) {
                StartCoroutine(DisapearRoutine());
            }
        }
    }

    IEnumerator DisapearRoutine() {
        bIsDisapearing = true;

        yield return new WaitForSeconds(5.0f);

        Fade(textMesh, 1.0f, 0.0f, () => { });
        Fade(buttonGraphic, 1.0f, 0.0f, onFadeComplete);

    }

    private void Fade(object target, float duration, float newAlpha, Action onCompletion) {
        GoTweenConfig tweenConfig = new GoTweenConfig().setEaseType(GoEaseType.SineIn);
        tweenConfig.addTweenProperty(new ColorTweenProperty("color", new Color(1.0f, 1.0f, 1.0f, newAlpha), false));
        // The tween length is fixed at 1.0 second whatever duration is passed.
        GoTween tween = new GoTween(target, 1.0f, tweenConfig, (completedTween) => {
            onCompletion();
        });
        Go.addTween(tween);
    }

    /// <summary>
    /// Runs when the graphic fade ends, hiding the whole button and clearing both flags so a later
    /// Display(true) starts fresh.
    /// </summary>
    private void onFadeComplete() {
        bIsCollectable = false;
        gameObject.SetActive(false);
        bIsDisapearing = false;
    }


    public void setEnabled(bool isEnabled) {
        button.enabled = isEnabled;

        if(isEnabled) {
            MelriRia.Tools.enableButton(button, "collect_btn_enabled");
            // Half alpha on the collect sprite is the disabled look; full alpha is the enabled
            // look.
            collectSprite.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        else {
            MelriRia.Tools.disableButton(button, "collect_btn_disabled");
            collectSprite.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        }
    }

    void Update() {

    }
}
