using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using MelriRia.Bonuses;

namespace MelriRia.Bonuses {

    /// <summary>
    /// Fortune cookie bonus. Each tap dequeues the next preset result; a VIP result resets every
    /// cookie to the VIP look, and an END result closes the screen.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class FortuneCookies : AbstractPresetScoreBonus {

        /// <summary>
        /// Ribbon thresholds on winAmount: 150 and up gets the biggest ribbon, 75 to 149 the middle
        /// one, and below 75 the smallest. For example, 120 gives "ribbon-this-is-your-lucky-day".
        /// </summary>
        readonly static int amountOfAmountsConsideredMid = 75;
        readonly static int amountOfAmountsConsideredBig = 150;
        private int totalWin = 0;
        private int displayedScore = 0;
        public Action onBonusEnd;

        public AudioClip backgroundMusic;
        public AudioClip cashOut;
        public AudioClip vipUpgrade;
        public AudioClip[] cookieCrunchSound;
        public tk2dTextMesh scoreText;

        public GameObject background;
        public GameObject vipBackground;

        private Screen screen;
        private Queue<CookieData> cookieDataQueue;
        private List<Cookie> cookies;



        void Start() {
            screen = GetComponent<Screen>();
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);

            cookies = new List<Cookie>();
            Cookie[] cookiesArray = this.gameObject.GetComponentsInChildren<Cookie>();
            cookies.AddRange(cookiesArray);

            foreach (Cookie cookie in cookiesArray) {
                cookie.onCookieTouch += onCookieTouch;
            }
        }

        string getSpriteForResult(CookieData cookieData, bool isLeft) {
            string spriteName = string.Empty;

            if (cookieData.type == CookieType.VIP) {
                spriteName = "ribbon-the-best-is-yet-to-come";
            } else if (cookieData.type == CookieType.END) {
                spriteName = "ribbon-better-luck-next-time";
            } else if (cookieData.winAmount >= amountOfAmountsConsideredBig) {
                spriteName = "ribbon-youre-about-to-get-rich";
            } else if (cookieData.winAmount >= amountOfAmountsConsideredMid) {
                spriteName = "ribbon-this-is-your-lucky-day";
            } else {
                spriteName = "ribbon-how-fortunate";
            }

            // Cookies that are not left use the "-1" variant of the same ribbon.
            if (!isLeft) {
                spriteName += "-1";
            }

            return spriteName;
        }

        void addToScore(int score) {
            totalWin += score;
            // Stops the running count-up so two quick wins don't fight over the text. The new
            // tween counts from the current displayed value: a total of 100 plus a win of 50
            // counts to 150 over 1 second.
            Go.killAllTweensWithTarget(this);
            GoTweenConfig scoreTweenConfig = new GoTweenConfig();
            scoreTweenConfig.setEaseType(GoEaseType.CircOut);
            // The tween sets this member by name, so it must match the displayedScoreProp
            // property; its setter is what refreshes the text.
            scoreTweenConfig.addTweenProperty(new IntTweenProperty("displayedScoreProp", totalWin, false));

            GoTween scoreTween = new GoTween(this, 1f, scoreTweenConfig, delegate (AbstractGoTween tween) {
                // Snaps the backing field to the exact total once counting ends.
                displayedScore = totalWin;
            });
            Go.addTween(scoreTween);
        }

        public int displayedScoreProp {
            get { return displayedScore; }
            set {
                displayedScore = value;
                scoreText.text = Tools.getNumericFormatString(value);
            }
        }



        /// <summary>
        /// Fades the background sprite's alpha to 0 over 2 seconds, then runs onCompletion, which
        /// must not be null.
        /// </summary>
        void fadeBackgroundToVip(Action onCompletion) {
            SpriteRenderer resultSprite = background.GetComponent<SpriteRenderer>();

            var fadeDownTweenConfig = new GoTweenConfig();
            fadeDownTweenConfig.setEaseType(GoEaseType.CircOut);
            fadeDownTweenConfig.addTweenProperty(new ColorTweenProperty("color", new Color(1f, 1f, 1f, 0f), false));

            var fadeDownTween = new GoTween(resultSprite, 2f, fadeDownTweenConfig, delegate (AbstractGoTween tween) {
                onCompletion();
            });

            Go.addTween(fadeDownTween);
        }

        void onCookieTouch(object sender, EventArgs args) {
            Cookie cookie = (Cookie)sender;
            CookieData nextResult = getNextResult();

            string sprite = getSpriteForResult(nextResult, cookie.isLeft);
            cookie.ribbonSprite.GetComponent<tk2dSprite>().SetSprite(sprite);

            // Disabled at once so a second tap on the same cookie cannot dequeue another result.
            cookie.cookieButton.enabled = false;

            // The integer Random.Range excludes its maximum, so every clip can be picked. The
            // array needs at least one clip.
            AudioClip randomCracking = cookieCrunchSound[UnityEngine.Random.Range(0, cookieCrunchSound.Length)];
            SoundManager.sharedManager().playEffect(randomCracking);
            cookie.CrackOpen(nextResult, delegate () {
                int won = nextResult.winAmount;
                addToScore(won);
                if (nextResult.type == CookieType.VIP) {
                    ResetToVip(cookie);
                } else if (nextResult.type == CookieType.END) {
                    End();
                }
            });
        }

        /// <summary>
        /// Every other cookie is closed right away while the VIP cookie stays open. Then all input
        /// stops until the VIP animation re-enables each cookie.
        /// </summary>
        void ResetToVip(Cookie vipCookie) {
            foreach (Cookie cookie in cookies) {
                if (cookie != vipCookie) {
                    cookie.Reset();
                }
            }
            Disable();
            StartCoroutine(VipRoutine());
        }

        IEnumerator VipRoutine() {
            // Leaves the VIP result on screen for 2 seconds before the upgrade starts.
            yield return new WaitForSeconds(2f);
            SoundManager.sharedManager().playEffect(vipUpgrade);
            fadeBackgroundToVip(delegate () {
                background.SetActive(false);
                // Includes the VIP cookie. Each cookie re-enables itself after its own 1.5 second
                // scale animation.
                foreach (Cookie cookie in cookies) {
                    cookie.ResetToVIP();
                }
            });
        }

        void End() {
            Disable();
            StartCoroutine(EndRoutine());
        }

        /// <summary>
        /// The cash-out sound plays first. The screen closes 4 seconds later, and onBonusEnd runs
        /// only after the close finishes.
        /// </summary>
        IEnumerator EndRoutine() {
            SoundManager.sharedManager().playEffect(cashOut);
            yield return new WaitForSeconds(4f);
            SoundManager.sharedManager().crossOutBackgroundMusic();
            screen.Close(delegate {
                onBonusEnd();
            });
        }

        void OnDestroy() {
            foreach (Cookie cookie in cookies) {
                cookie.onCookieTouch -= onCookieTouch;
            }
        }

        void Enable() {
            foreach (Cookie cookie in cookies) {
                cookie.Enable();
            }
        }

        void Disable() {
            foreach (Cookie cookie in cookies) {
                cookie.Disable();
            }
        }

        CookieData getNextResult() {
            // Needs StartGameWithResult to have run first. Once the queue is empty, every further
            // tap yields a 100 point SCORE result.
            return (0 < cookieDataQueue.Count) ? cookieDataQueue.Dequeue() : new CookieData(100, CookieType.SCORE);
        }

        public void StartGameWithResult(Queue<CookieData> bonusGameResult) {
            cookieDataQueue = bonusGameResult;
        }



        /// <summary>
        /// Builds the result queue. Decimal entries become SCORE cookies; any other entry becomes a
        /// VIP cookie worth 0.
        /// </summary>
        public override void StartBonus(int scoreAmount, Action onBonusEnd) {
            var resultsGenerator = (LimitedLengthWithLevelsBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithLevels);
            resultsGenerator.m_MaxLevels = 1;
            resultsGenerator.m_LevelItemsAmount = 6;
            var results = resultsGenerator.GenerateBonusResults(scoreAmount, 11, 25);

            Queue<CookieData> adaptedResults = new Queue<CookieData>();

            for (int i = 0; i < results.Count; i++) {
                if (results[i].EntryType == BonusEntryType.DecimalValue) {
                    CookieData cookieData = new CookieData((int)results[i].EntryValue, CookieType.SCORE);
                    adaptedResults.Enqueue(cookieData);
                } else {
                    CookieData cookieData = new CookieData(0, CookieType.VIP);
                    adaptedResults.Enqueue(cookieData);
                }
            }

            // END is always queued last, so reaching it closes the bonus.
            CookieData endCookieData = new CookieData(0, CookieType.END);
            adaptedResults.Enqueue(endCookieData);

            // Handlers accumulate: each StartBonus call adds one more to run at the end.
            this.onBonusEnd += onBonusEnd;
            StartGameWithResult(adaptedResults);
        }
    }
}
