/*
 * Start-of-game dialog that waits for its GO! button to be clicked. On the click it disables the
 * button, plays a short pop-then-shrink on the popup, and fades the background sprite to
 * transparent. When the fade ends, it deactivates its own GameObject and invokes OnClose.
 */
using System;
using UnityEngine;
namespace MelriRia.Bonuses
{
    public class StopToMatchStartDialog : MonoBehaviour
    {
        [SerializeField]
        /// <summary>
        /// Button which should start game.
        /// </summary>
        public tk2dUIItem _goButtonItem;

        public SpriteRenderer _backgroundSprite;

        public GameObject _popup;

        /// <summary>
        /// Delegate executed when dialog is closed.
        /// </summary>
        public Action OnClose;

        private void Start()
        {
            // The handler is hooked up in Start, so _goButtonItem must be assigned before this
            // object starts.
            _goButtonItem.OnClick += HandleGoButtonPress;
        }

        private void Update()
        {
        }

        /// <summary>
        /// Method which is called when press on GO! button is detected.
        /// </summary>
        private void HandleGoButtonPress()
        {
            _goButtonItem.enabled = false;
            
            AddDialogScaleDownTween(0.3f);
            // Closing is tied to the 0.3s fade, not the scale flow, so the dialog hides only after
            // the fade finishes.
            AddBackgroundFadeOutTween(0.3f, () => 
            {
                gameObject.SetActive(false);
                if (OnClose != null)
                {
                    OnClose();
                }
            });
        }

        private void AddBackgroundFadeOutTween(float duration, Action onComplete)
        {
            // White with alpha 0 fades the sprite to fully transparent.
            ColorTweenProperty colorTweenProperty = new ColorTweenProperty("color", new Color(1, 1, 1, 0));
            GoTweenConfig tweenConfig = new GoTweenConfig();
            tweenConfig.addTweenProperty(colorTweenProperty);

            GoTween tween = new GoTween(_backgroundSprite, duration, tweenConfig, t =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
            Go.addTween(tween);
        }

        private void AddDialogScaleDownTween(float duration)
        {
            GoTweenFlow goTweenFlow = new GoTweenFlow();

            // Over 0–0.1s the popup grows to 1.05, then over 0.1–0.2s it shrinks to zero,
            // finishing before the 0.3s fade.
            goTweenFlow.insert(0.0f, _popup.transform.scaleTo(0.1f, new Vector3(1.05f, 1.05f, 1.0f)));
            goTweenFlow.insert(0.1f, _popup.transform.scaleTo(0.1f, new Vector3(0.0f, 0.0f, 0.0f)));

            goTweenFlow.play();
        }
    }
}
