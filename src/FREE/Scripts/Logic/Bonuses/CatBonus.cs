using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MelriRia.Bonuses;

namespace MelriRia.Bonuses {

    [RequireComponent(typeof(Screen))]
    public class CatBonus : AbstractPresetScoreBonus {

        int lowestDenominator = 25;
        int totalWin = 0;
        int displayedScore = 0;
        int seletectCats = 0;
        int seletectCatsMax;
        int allCats;

        public AudioClip backgroundMusic;
        public AudioClip cashOut;
        public AudioClip collectBall;

        Cat[] catRound;

        List<int> winningCats = new List<int>();

        public tk2dTextMesh scoreText;

        private Action onBonusEnd;
        private Screen screen;

        void Start() {
            screen = GetComponent<Screen>();
            catRound = GetComponentsInChildren<Cat>();
            allCats = catRound.Length;
            foreach (Cat cat in catRound) {
                cat.onCatPress += onCatPress;
            }

            SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
        }

        void onCatPress(Cat cat) {
            // For example, with 3 generated amounts, presses 1 to 3 win and press 4 shows the
            // losing cat and ends.
            if (seletectCats < seletectCatsMax) {
                // Drawn without replacement, so the wins add up to exactly the generated amounts.
                int i = UnityEngine.Random.Range(0, winningCats.Count); 
                int winAmount = winningCats[i];
                winningCats.RemoveAt(i);
                addToScore(winAmount);
                cat.Display(true, winAmount);
                SoundManager.sharedManager().playEffect(collectBall);
            } else {
                cat.Display(false, 0);
                DisableAll();
                End();
                return;
            }

            seletectCats++;
            // Ends early when every cat has been picked, even if no losing press happened.
            if (seletectCats == allCats) {
                DisableAll();
                End();
            }
        }

        void DisableAll() {
            foreach (Cat cat in catRound) {
                cat.Disable();
            }
        }

        void End() {
            StartCoroutine(EndRoutine());
        }

        IEnumerator EndRoutine() {
            SoundManager.sharedManager().playEffect(cashOut);
            yield return new WaitForSeconds(3f);
            SoundManager.sharedManager().crossOutBackgroundMusic();
            screen.Close(delegate {
                onBonusEnd();
            });
        }

        /// <summary>
        /// Accepts only multiples of lowestDenominator, so 125 passes and 130 is rejected. On
        /// rejection winningCats stays empty and seletectCatsMax stays 0, so the first press loses.
        /// </summary>
        public void Display(int winAmount) {
            if (winAmount % lowestDenominator != 0) {
                Debug.Log("cant display bonus");
                return;
            }

            var resultsGenerator = (LimitedLengthBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
            var results = resultsGenerator.GenerateBonusResults(winAmount, 5, lowestDenominator);

            foreach (BonusResultEntry result in results) {
                winningCats.Add((int)result.EntryValue);
            }

            // One winning press per generated amount.
            seletectCatsMax = winningCats.Count;
        }

        void addToScore(int score) {
            totalWin += score;

            Go.killAllTweensWithTarget(this);
            GoTweenConfig scoreTweenConfig = new GoTweenConfig();
            scoreTweenConfig.setEaseType(GoEaseType.CircOut);
            scoreTweenConfig.addTweenProperty(new IntTweenProperty("displayedScoreProp", totalWin, false));

            GoTween scoreTween = new GoTween(this, 1f, scoreTweenConfig, delegate (AbstractGoTween tween) {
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

        public override void StartBonus(int scoreAmount, Action onBonusEnd) {
            // Stored before Display so EndRoutine always has a callback, even when Display rejects
            // the amount.
            this.onBonusEnd = onBonusEnd;
            Display(scoreAmount);
        }
    }
}
