/*
 * Plays the dragon animations, particles and sounds that turn chosen reel symbols into wilds.
 * There are two routines: a build-up run aimed at a single symbol, and a two-pass run in which the
 * dragon sweeps once in each direction. Both routines share the particle and burned-symbol lists.
 * The burn step spawns fire on each symbol and records it, and the extinguish step swaps every
 * recorded symbol to a wild, stops the fire and then calls the completion action. Init must run
 * before any shake, SetMachineSettings before any symbol swap, and Start hooks frame 170 of the
 * burn animation to the jaw flame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

namespace MelriRia
{
    public class WildDragonAnimationController:MonoBehaviour
    {
        public AfterEffectAnimation _wildDragonBuildupAnimation;
        public AfterEffectAnimation _wildDragonBurnAnimation;
        public ParticleSystem _symbolFireParticlesPrefab;
        public ParticleSystem _dragonFlameParticlesRightToLeftPrefab;
        public ParticleSystem _dragonFlameParticlesLeftToRightPrefab;
        public GameObject _dragonJaw;

        public AudioClip _symbolOnFireAudioClip;
        public AudioClip _dragonPassAudioClip;
        public AudioClip _dragonPassWithFireAudioClip;
        public AudioClip _dragonFiringAudioClip;
        public AudioClip _symbolReplaceAudioClip;

        private GameObject _background;
        private GameObject _symbolsCollection;
        private AEAnimationEventNotifier _wildDragonBurnAnimationEventNotifier;
        /// <summary>
        /// Fire systems spawned by BurnSymbolsCoroutine; the list is cleared at the start of each
        /// run and each entry is told to stop by ExtinguishSymbolsFireCoroutine.
        /// </summary>
        private List<ParticleSystem> _symbolParticlesInUse = new List<ParticleSystem>();
        /// <summary>
        /// Written by each burn pass so that OnDragonMouthOpen, fired later from the animation
        /// frame, picks the flame prefab for the pass that is playing.
        /// </summary>
        private Direction _currentDirection;
        /// <summary>
        /// Symbols to be turned wild; in the two-pass run it collects the symbols from both passes
        /// before the single extinguish step reads it.
        /// </summary>
        private List<Symbol> _burnedSymbolsList = new List<Symbol>();
        private MachineSettings _machineSettings;

        public enum Direction
        {
            RightToLeft = 0,
            LeftToRight = 1
        }

        public void Init(GameObject background, GameObject symbolsCollection)
        {
            _background = background;
            _symbolsCollection = symbolsCollection;
        }

        void Start()
        {
            _wildDragonBurnAnimationEventNotifier = _wildDragonBurnAnimation.GetComponent<AEAnimationEventNotifier>();
            // The burn run starts playback at frame 60, so the flame appears partway through each
            // pass.
            _wildDragonBurnAnimationEventNotifier.RegisterActionWithFrame(170, OnDragonMouthOpen);
        }

        void Update()
        {

        }

        public void SetMachineSettings(MachineSettings machineSettings)
        {
            _machineSettings = machineSettings;
        }

        /// <summary>
        /// The jaw position is added to the prefab's own position, so the prefab position acts as
        /// an offset from the jaw; the flame is then parented to the jaw so it follows the dragon.
        /// </summary>
        private void OnDragonMouthOpen()
        {
            ParticleSystem flameParticles = null;
            if (_currentDirection == Direction.RightToLeft)
            {
                flameParticles = Instantiate(_dragonFlameParticlesRightToLeftPrefab);
            }
            else
            {
                flameParticles = Instantiate(_dragonFlameParticlesLeftToRightPrefab);
            }

            flameParticles.transform.parent = _dragonJaw.transform;
            flameParticles.transform.position += _dragonJaw.transform.position;
            flameParticles.Play();
        }

        public void RunBuildUpBurnAnimation(List<Symbol> symbolsList, Action onCompletion)
        {
            StartCoroutine(BuildUpBurnAnimationCoroutine(symbolsList, onCompletion));
        }

        /// <summary>
        /// Sequence: shake, aim the build-up dragon at the symbol, burn after 2 s, wait the burn's
        /// own 0.5 s and then 1.5 s more, then extinguish, which calls onCompletion before the fire
        /// loop sound here is stopped.
        /// </summary>
        private IEnumerator<object> BuildUpBurnAnimationCoroutine(List<Symbol> symbolsList, Action onCompletion)
        {
            _symbolParticlesInUse.Clear();
            _burnedSymbolsList.Clear();
            ShakeMachine(2f, 10f, 0.3f);

            float dragonAngle = 0;
            Vector3 animationOffset = Vector3.zero;
            float offsetX = 80;
            float offsetY = 80;
            // Only the first symbol is read, so the aim depends on symbolsList[0] alone.
            Vector3 symbolPosition = symbolsList[0].gameObject.transform.position;

            // Chooses the quadrant around (512, 384) and shifts the dragon 80 units toward that
            // point; e.g. a symbol at (600, 200) gives angle 45 and offset (-80, 80).
            if (symbolPosition.x >= 512f)
            {
                if (symbolPosition.y >= 384f)
                {
                    dragonAngle = 135;
                    animationOffset = new Vector3(-offsetX, -offsetY, 0);
                }
                else
                {
                    dragonAngle = 45;
                    animationOffset = new Vector3(-offsetX, offsetY, 0);
                }
            }
            else
            {
                if (symbolPosition.y >= 384f)
                {
                    dragonAngle = 225;
                    animationOffset = new Vector3(offsetX, -offsetY, 0);
                }
                else
                {
                    dragonAngle = 315f;
                    animationOffset = new Vector3(offsetX, offsetY, 0);
                }
            }

            // Jitter of up to ±10°, so an angle of 45 ends up somewhere between 35 and 55.
            dragonAngle += UnityEngine.Random.Range(-10f, 10f);

            // Kept because the offset is added with +=; without the restore below, each run would
            // push the dragon further from its start.
            Vector3 originalPosition = _wildDragonBuildupAnimation.gameObject.transform.position;

            _wildDragonBuildupAnimation.gameObject.SetActive(true);
            _wildDragonBuildupAnimation.gameObject.transform.localEulerAngles = new Vector3(0, 0, dragonAngle);
            _wildDragonBuildupAnimation.gameObject.transform.position += animationOffset;
            _wildDragonBuildupAnimation.GoToAndPlay(0);

            SoundManager.sharedManager().playEffect(_dragonPassAudioClip);

            // Hides the dragon and puts it back at its saved position once the animation ends.
            _wildDragonBuildupAnimation.OnAnimationComplete = () =>
            {
                _wildDragonBuildupAnimation.gameObject.SetActive(false);
                _wildDragonBuildupAnimation.gameObject.transform.position = originalPosition;
            };

            yield return new WaitForSeconds(2f);

            // Waits for the burn, including its 0.5 s pause, before the extinguish timer starts.
            yield return StartCoroutine(BurnSymbolsCoroutine(symbolsList));

            // This on-fire loop plays through the 1.5 s wait and the whole extinguish step.
            AudioSource extinguishingfireAudio = SoundManager.sharedManager().playEffectFromClip(_symbolOnFireAudioClip);

            yield return new WaitForSeconds(1.5f); ;

            yield return StartCoroutine(ExtinguishSymbolsFireCoroutine(onCompletion));

            SoundManager.sharedManager().StopEffect(extinguishingfireAudio);
        }

        /// <summary>
        /// The first direction is random and the second is its opposite; the passes and the
        /// extinguish step are chained through completion callbacks, so each starts only after the
        /// previous one ends.
        /// </summary>
        public void RunSymbolsBurnAnimation(List<Symbol> symbolsList, Action onCompletion)
        {
            _symbolParticlesInUse.Clear();
            _burnedSymbolsList.Clear();

            Direction firstDirection = (UnityEngine.Random.Range(0, 2) == 0) ? Direction.RightToLeft : Direction.LeftToRight;
            Direction secondDirection = (firstDirection == Direction.RightToLeft) ? Direction.LeftToRight : Direction.RightToLeft;

            StartCoroutine(SymbolsBurnAnimationCoroutine(symbolsList, firstDirection, () =>
                StartCoroutine(SymbolsBurnAnimationCoroutine(symbolsList, secondDirection, () =>
                    StartCoroutine(ExtinguishSymbolsFireCoroutine(onCompletion))))));
        }

        /// <summary>
        /// One sweep: shake for 5 s, mirror and play the dragon from frame 60, burn this side's
        /// symbols after 2 s, then after 4 s more stop and hide the dragon, stop the sound and call
        /// onCompletion.
        /// </summary>
        private IEnumerator<object> SymbolsBurnAnimationCoroutine(List<Symbol> symbolsList, Direction direction, Action onCompletion)
        {
            _currentDirection = direction;
            ShakeMachine(5f, 10f);
            _wildDragonBurnAnimation.gameObject.SetActive(true);

            // A negative x scale mirrors the dragon for a left-to-right sweep.
            float dragonHorizontalLayout = direction == Direction.LeftToRight ? -1f : 1f;
            _wildDragonBurnAnimation.gameObject.transform.localScale = new Vector3(dragonHorizontalLayout, 1, 1);

            _wildDragonBurnAnimation.GoToAndPlay(60);
            SoundManager.sharedManager().playEffect(_dragonPassWithFireAudioClip);

            yield return new WaitForSeconds(2f);

            List<Symbol> burningSymbolsList = new List<Symbol>();

            foreach (Symbol symbol in symbolsList)
            {
                if (ShouldBurnSymbol(symbol, direction))
                {
                    burningSymbolsList.Add(symbol);
                }
            }

            // Not yielded, so the 4 s wait below runs alongside the burn's own 0.5 s pause.
            StartCoroutine(BurnSymbolsCoroutine(burningSymbolsList));
            AudioSource fireBuildUpSound = SoundManager.sharedManager().playEffectFromClip(_symbolOnFireAudioClip);
            yield return new WaitForSeconds(4);
           
            _wildDragonBurnAnimation.GoToAndStop(0);
            _wildDragonBurnAnimation.gameObject.SetActive(false);
            fireBuildUpSound.Stop();
            if (onCompletion != null)
            {
                onCompletion();
            }
        }

        /// <summary>
        /// Splits symbols at x = 512: a right-to-left pass takes x &lt; 512, a left-to-right pass
        /// takes x &gt;= 512, so a symbol at exactly 512 burns only in the left-to-right pass.
        /// </summary>
        private bool ShouldBurnSymbol(Symbol symbol, Direction dragonDirection)
        {
            return dragonDirection == Direction.RightToLeft && symbol.gameObject.transform.position.x < 512
                   || (dragonDirection == Direction.LeftToRight && symbol.gameObject.transform.position.x >= 512);
        }

        /// <summary>
        /// Each fire's position is the prefab position plus the symbol position; the 0.5 s pause
        /// comes after every fire has been spawned.
        /// </summary>
        private IEnumerator<object> BurnSymbolsCoroutine(List<Symbol> symbolsList)
        {
            foreach (Symbol symbol in symbolsList)
            {
                GameObject symbolGameobject = symbol.gameObject;
                ParticleSystem flameParticles = Instantiate(_symbolFireParticlesPrefab);
                flameParticles.gameObject.transform.position += symbolGameobject.transform.position;
                _symbolParticlesInUse.Add(flameParticles);
                _burnedSymbolsList.Add(symbol);
            }
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// After the delay, the symbol shrinks to zero over duration, is replaced by a wild sprite,
        /// then grows back to scale one over the same duration; with 0.25 s that is 0.5 s in all.
        /// </summary>
        private IEnumerator<object> SwapSymbolToWildCoroutine(Symbol symbol, float startDelay, float duration)
        {
            yield return new WaitForSeconds(startDelay);

            GoTweenChain onFireScaleDown = new GoTweenChain();
            onFireScaleDown.append(symbol.gameObject.transform.scaleTo(duration, Vector3.zero));
            onFireScaleDown.play();

            onFireScaleDown.setOnCompleteHandler(
            (chain) =>
            {
                List<string> symbolsPool = _machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
                symbol.setSymbol((int)OddsData.SYMBOLS.WILD, symbolsPool, _machineSettings.HEIGHT_CONFIGURATION);

                GoTweenChain normalScaleUp = new GoTweenChain();
                normalScaleUp.append(symbol.gameObject.transform.scaleTo(duration, Vector3.one));
                normalScaleUp.play();
            });
        }

        private IEnumerator<object> ExtinguishSymbolsFireCoroutine(Action onCompletion)
        {
            // Start times are staggered by 0.03 s per index, so symbol 4 begins shrinking 0.12 s
            // after symbol 0; these coroutines are not awaited.
            for (int i = 0; i < _burnedSymbolsList.Count; ++i)
            {
                Symbol symbol = _burnedSymbolsList[i];
                StartCoroutine(SwapSymbolToWildCoroutine(symbol, 0.03f * i, 0.25f));
            }

            SoundManager.sharedManager().playEffect(_symbolReplaceAudioClip);
            yield return new WaitForSeconds(0.5f);

            // The fires are told to stop 0.5 s after the swaps begin, while the symbols are still
            // scaling.
            foreach (ParticleSystem symbolParticles in _symbolParticlesInUse)
            {
                symbolParticles.Stop();
            }

            yield return new WaitForSeconds(1f);

            if (onCompletion != null)
            {
                onCompletion(); 
            }
        }

        /// <summary>
        /// The background shakes at 1.5 times the amount (10 becomes 15), and the symbols shake 0.5
        /// s longer than the background; both start after startDelay.
        /// </summary>
        public void ShakeMachine(float duration, float shakeAmount, float startDelay = 0f)
        {
            float backgroundShakeAmount = shakeAmount * 1.5f;

            GoTweenFlow shakeFlow = new GoTweenFlow();
            shakeFlow.autoRemoveOnComplete = true;
            shakeFlow.insert(startDelay, _background.transform.shake(duration, new Vector3(backgroundShakeAmount, backgroundShakeAmount, 0), GoShakeType.Position));
            shakeFlow.insert(startDelay, _symbolsCollection.transform.shake(duration + 0.5f, new Vector3(shakeAmount, shakeAmount, 0), GoShakeType.Position));
            shakeFlow.play();
        }
    }
}
