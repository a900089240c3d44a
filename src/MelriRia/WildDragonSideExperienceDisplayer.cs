/*
 * Runs the wild dragon side experience for a slot machine. Create adds this component to a parent
 * and stores the settings, background and symbol container. Start then loads the
 * "WildDragonExperience" prefab, parents it here and passes those values to its animation
 * controller. When a wild dragon win is displayed, its symbols are shuffled and sent to the
 * single-target build-up run if there is exactly one, or to the two-pass burn otherwise; onWinEnd
 * receives the win amount when the animations finish. Exit and spin hooks do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = System.Diagnostics.Debug;
using Random = System.Random;

namespace MelriRia
{
    public class WildDragonSideExperienceDisplayer:MonoBehaviour, ISideExperienceDisplayer
    {
        private MachineSettings _machineSettings;

        private WildDragonAnimationController _animationController;

        private GameObject _background;
        private GameObject _symbolsCollection;

        public void OnMachineExit() { }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        /// <summary>
        /// Construct stores values before Start runs; DisplaySideExperience needs Start to have run
        /// first, since _animationController is only set there.
        /// </summary>
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings, GameObject background, GameObject symbolsCollection)
        {
            WildDragonSideExperienceDisplayer wildDragonSideExperienceDisplayer = parent.AddComponent<WildDragonSideExperienceDisplayer>();
            wildDragonSideExperienceDisplayer.Construct(machineSettings, background, symbolsCollection);
            return wildDragonSideExperienceDisplayer;
        }

        private void Construct(MachineSettings machineSettings, GameObject background, GameObject symbolsCollection)
        {
            _machineSettings = machineSettings;
            _background = background;
            _symbolsCollection = symbolsCollection;
        }

        void Start()
        {
            var wildDragonBurnParticlesPrefab = ResourceManager.sharedManager.LoadPrefab("WildDragonExperience");
            GameObject wildDragonBurnLogic = Instantiate(wildDragonBurnParticlesPrefab);
            wildDragonBurnLogic.transform.parent = gameObject.transform;
            _animationController = wildDragonBurnLogic.GetComponent<WildDragonAnimationController>();
            _animationController.Init(_background, _symbolsCollection);
            _animationController.SetMachineSettings(_machineSettings);
        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
            // A direct cast, so a win that is not an ISideExperienceWin throws instead of
            // returning false.
            ISideExperienceWin sideWin = (ISideExperienceWin)win;
            if (sideWin.getSideWinType() == SIDE_WIN_TYPE.WILD_DRAGON_WIN)
            {
                return true;
            }
            return false;
        }

        public void DisplaySideExperience(IWin win, Action<long> onWinEnd)
        {
            StartCoroutine(DisplaySideExperienceCoroutine(win, onWinEnd));

        }


        /// <summary>
        /// Only SIDE_EXPERIENCE wins are cast and animated; any other win type is logged. The
        /// animations run in the controller's own coroutines, so this one ends after a single
        /// yield.
        /// </summary>
        private System.Collections.IEnumerator DisplaySideExperienceCoroutine(IWin win, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                WildDragonSideExperienceWin wildDragonWin = (WildDragonSideExperienceWin)win;
                List<WildDragonSideExperienceSymbolData> symbolsData = wildDragonWin.getSymbolsSideExperienceData();
                // Shuffles the win's own list in place, which changes the burn order and therefore
                // the stagger of the wild swaps.
                Shuffle(symbolsData);
                List<Symbol> symbolsList = new List<Symbol>();
                foreach (WildDragonSideExperienceSymbolData symbolSideExperienceData in symbolsData)
                {
                    symbolsList.Add(symbolSideExperienceData.symbol);
                }
                // Reports the win amount once the extinguish step finishes.
                Action onCompletion = () => { onWinEnd(wildDragonWin.getWinAmount()); };

                // An empty list takes the two-pass branch; both passes burn nothing, and the
                // completion action still runs.
                if (symbolsList.Count == 1)
                {
                    _animationController.RunBuildUpBurnAnimation(symbolsList, onCompletion);
                }
                else
                {
                    _animationController.RunSymbolsBurnAnimation(symbolsList, onCompletion);
                }
            }
            else
            {
                LogManager.sharedManager.LogError("Wrong win passed to side experience!");
            }
            yield return null;
        }

        /// <summary>
        /// Fisher–Yates shuffle: from the last index down, swap with a random index from 0 to n;
        /// e.g. for 3 items, index 2 swaps with one of 0 to 2, then index 1 with 0 or 1.
        /// </summary>
        private void Shuffle<T>(IList<T> list)
        {
            Random rng = new Random();
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) { }

        public void DisplaySideExperienceOnSpinEnd() { }

        public void DisplayInitialState(ResultSet spinResult) { }

    }
}
