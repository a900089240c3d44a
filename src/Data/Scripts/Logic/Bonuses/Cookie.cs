using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses {

    /// <summary>
    /// One tappable fortune cookie. It only reports taps through onCookieTouch; the owner picks the
    /// result, sets the ribbon sprite and then calls CrackOpen.
    /// </summary>
    public class Cookie : MonoBehaviour {

        public Action onAnimationEnd;

        public tk2dUIItem cookieButton;
        public tk2dTextMesh cookieText;
        public GameObject ribbonSprite;
        public GameObject cookieButtonImage;
        public SpriteRenderer spriteRenderer;

        public CookieData cookieData;
        public bool isLeft;

        EventHandler onCookieTouchInternal;
        public EventHandler onCookieTouch {
            get { return onCookieTouchInternal; }
            set { onCookieTouchInternal = value; }
        }

        EventHandler onCookieAnimationEndInternal;
        public EventHandler onCookieAnimationEnd {
            get { return onCookieAnimationEndInternal; }
            set { onCookieAnimationEndInternal = value; }
        }


        List<Sprite> spritesInternal;
        public List<Sprite> sprites {
            get { return spritesInternal; }
            set { spritesInternal = value; }
        }

        bool wasRevealedInternal = false;
        public bool wasRevealed {
            get { return wasRevealedInternal; }
            protected set { wasRevealedInternal = value; }
        }

        /// <summary>
        /// The ribbon renderer starts hidden and is shown only by CrackOpen.
        /// </summary>
        void Start() {
            cookieText.gameObject.SetActive(false);

            cookieButton.OnClick += OnCookieClick;


            tk2dSprite resultSprite = ribbonSprite.GetComponent<tk2dSprite>();
            resultSprite.GetComponent<Renderer>().enabled = false;
        }

        public void OnCookieClick() {
            // Invoking an unassigned handler throws, so a subscriber must exist before the first
            // click. FortuneCookies subscribes in its Start.
            onCookieTouch(this, null);
        }

        public void Disable() {
            cookieButton.enabled = false;
        }

        public void Enable() {
            cookieButton.enabled = true;
        }

        /// <summary>
        /// Order matters: Reset re-enables the button, so Disable must follow to block taps during
        /// the scale animation. The completion delegate re-enables it.
        /// </summary>
        public void ResetToVIP() {
            Reset();
            Disable();
            switchToVipCookie(delegate {
                Enable();
            });
        }

        /// <summary>
        /// Leaves wasRevealed and the cookie sprite as they are; only the button, text and ribbon
        /// are reset.
        /// </summary>
        public void Reset() {
            cookieButton.enabled = true;
            cookieText.gameObject.SetActive(false);
            tk2dSprite resultSprite = ribbonSprite.GetComponent<tk2dSprite>();
            resultSprite.GetComponent<Renderer>().enabled = false;
        }

        void switchToVipCookie(Action onCompletion) {
            // Captured before the tweens start, because the first tween drives the scale to zero
            // and the second must return to this value.
            Vector3 oldScale = this.cookieButtonImage.transform.localScale;
            var aGoTweenConfig = new GoTweenConfig();
            aGoTweenConfig.setEaseType(GoEaseType.BackIn);
            aGoTweenConfig.addTweenProperty(new ScaleTweenProperty(new Vector3(0, 0, 0), false));
            // The sprite is swapped while the image is at zero scale, so the change is never
            // visible mid-size.
            var circCrTween = new GoTween(this.cookieButtonImage.transform, 1f, aGoTweenConfig, delegate (AbstractGoTween c) {
                tk2dSprite s = this.cookieButtonImage.GetComponent<tk2dSprite>();
                if (isLeft)
                    s.SetSprite("cookie");
                else
                    s.SetSprite("cookie-2");
            });

            var circFadeConfig = new GoTweenConfig();
            circFadeConfig.setEaseType(GoEaseType.BackOut);
            circFadeConfig.addTweenProperty(new ScaleTweenProperty(oldScale, false));
            var circCrTween2 = new GoTween(this.cookieButtonImage.transform, 0.5f, circFadeConfig, delegate (AbstractGoTween c) {
                if (onCompletion != null)
                    onCompletion();
            });

            GoTweenChain tweeChain = new GoTweenChain();
            tweeChain.append(circCrTween);
            tweeChain.append(circCrTween2);
            tweeChain.play();
        }


        /// <summary>
        /// Uses the passed data. The cookieData field is left unchanged, and the callback is also
        /// stored in onAnimationEnd.
        /// </summary>
        public void CrackOpen(CookieData cookieData, Action onAnimationEnd) {
            this.onAnimationEnd = onAnimationEnd;

            wasRevealed = true;
            cookieText.gameObject.SetActive(true);
            cookieButton.enabled = false;

            // Stays empty for a win of zero or less, so VIP and END cookies show no number.
            string scoreText = string.Empty;

            if (cookieData.winAmount > 0) {
                scoreText = cookieData.winAmount.ToString();
            }

            WinSound winSound = WinSound.NONE;
            if (cookieData.type == CookieType.VIP) {
                winSound = WinSound.SPARK;
            } else if (cookieData.type != CookieType.END) {
                winSound = WinSound.WIN;
            }

            tk2dSprite resultSprite = ribbonSprite.GetComponent<tk2dSprite>();
            resultSprite.GetComponent<Renderer>().enabled = true;

            this.cookieText.text = scoreText;

            // Runs at once, within this call, so the owner's follow-up happens in the same frame
            // as the tap.
            onAnimationEnd();
        }

        void Update() {

        }

        private enum WinSound {
            NONE,
            SPARK,
            WIN
        }
    }
}
