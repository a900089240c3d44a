/*
 * Runs a fire-starting bonus round: the player alternates a left and a right button to work a bow
 * and stick, and each press pays out the next precomputed entry until the list is used up. setup
 * must be called first. It takes the target score, hooks the buttons, builds the entry list,
 * caches the particle systems and leaves both buttons disabled. startBonus then shows the
 * instructions, and dismissing them enables the right button. Each press adds one entry to the
 * score, shakes the bow and tweens the stick sprite; when that tween completes, fire particles are
 * scaled by score over target and sounds play. After the last entry, endRoutine plays the win
 * effects, animates the score text and calls the close callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace MelriRia.Bonuses
{

    public class RobinsonCrusoeBonusLogics : MonoBehaviour, ITwoButtonsBonusLogics
    {
        // score per bonus 
        int LOWEST_BONUS_DENOMINATOR;

        //for instructions
        public tk2dUIItem instructionsButton;
        public GameObject instructions;
        public GameObject instructionsGraphics;

        //for fire particles
        public GameObject playRandomOnPressParticleGroup;
        public GameObject changeStartSizeByScoreParticleGroup;
        public GameObject changeStartLifetimeByScoreParticleGroup;
        public GameObject winnigParticlesGroup;

        ParticleSystem[] playRandomOnPressParticles;
        ParticleSystem[] changeStartSizeByScoreParticles;
        /// <summary>
        /// The Original arrays are indexed in parallel with their particle arrays and hold the
        /// values captured in initParticleSystems, so later scaling is always relative to them and
        /// never compounds.
        /// </summary>
        float[] changeStartSizeByScoreParticlesOriginalStartSizes;
        ParticleSystem[] changeStartLifetimeByScoreParticles;
        float[] changeStartLifetimeByScoreParticlesOriginalStartLifetimes;

        /// <summary>
        /// Set at the end of the first updateParticles call, so the size-scaled systems get Play
        /// only on the first press.
        /// </summary>
        bool isPlayingParticles = false;
        /// <summary>
        /// Set once every lifetime-scaled system has been started, so each of them is played only
        /// once.
        /// </summary>
        bool isWinningPatrticlesAreAlreadyPlaying = false;

        ParticleSystem[] winningParticles;

        //for flaming up the hut:
        public AudioClip fireBurningSound;

        //for stick breaking
        public List<AudioClip> sparksSounds;
        public List<AudioClip> stickSounds;

        System.Action onClose;
        
        tk2dUIItem leftButton;
        tk2dUIItem rightButton;

        //for stick breaking:
        public GameObject bow;
        public tk2dSprite stick;

        /// <summary>
        /// Sprite names for stick states 0 to 2; stateProp indexes this array.
        /// </summary>
        public static readonly string[] STICK_STATES_NAMES = { "stick1", "stick2", "stick3" };

        /// <summary>
        /// Target total score passed to setup; it is the amount given to the results generator and
        /// the divisor for both particle percentages.
        /// </summary>
        int STATE_TO_BREAK;

        int _state = 0;
        public int stateProp
        {
            get
            {
                return _state;
            }
            // Out-of-range values are silently ignored rather than clamped, so the sprite only
            // ever shows one of the three names. The press tween drives this property by its name
            // string, so renaming it breaks the animation.
            set
            {
                if (value < 0 || value >= STICK_STATES_NAMES.Length)
                {
                    return;
                }
                _state = value;
                stick.SetSprite(STICK_STATES_NAMES[_state]);
            }
        }

        //for flaming up and animating score text:
        public GameObject scoreTextObject;
        ITextComponent scoreText;

        int _score = 0;
        public int scoreProp
        {
            get
            {
                return _score;
            }
            // Every write, including +=, refreshes the score text, so scoreText must already be
            // resolved.
            set
            {
                _score = value;
                scoreText.text = "" + _score;
            }
        }

        //for main logics
        List<BonusResultEntry> _entries;

        /// <summary>
        /// Kept so that a new press can force the previous press's tweens to finish first.
        /// </summary>
        GoTween goingDownHutTween, goingToCrusoTween;

        /// <summary>
        /// Resolves the text component before scoreProp is written, because the setter uses it. The
        /// last line throws if the GameObject has no AbstractPresetScoreBonus.
        /// </summary>
        void Awake()
        {
            scoreText = (ITextComponent)scoreTextObject.GetComponent(typeof(ITextComponent));
            stick.SetSprite(STICK_STATES_NAMES[_state]);
            scoreProp = 0;
            stateProp = 0;

            LOWEST_BONUS_DENOMINATOR = GetComponent<AbstractPresetScoreBonus>().LOWEST_BONUS_DENOMINATOR;
        }

        /// <summary>
        /// Must run before startBonus and before any click, because it fills _entries and the
        /// particle arrays that the press handler reads.
        /// </summary>
        public void setup(int score, tk2dUIItem leftButton, tk2dUIItem rightButton, System.Action onClose)
        {
            STATE_TO_BREAK = score;
            this.leftButton = leftButton;
            this.rightButton = rightButton;
            this.onClose = onClose;

            leftButton.OnClick += onLeftButtonClicked;
            rightButton.OnClick += onRightButtonClicked;

            generateResults();

            initParticleSystems();

            setEnableLeft(false);
            setEnableRight(false);
        }

        public void startBonus()
        {
            instructions.SetActive(true);

            instructions.transform.localPosition = new Vector3(0, 0, instructions.transform.localPosition.z);

            // Each click slides the instructions to x 1700 over 0.25 s and only then hides them
            // and enables the right button, so the first press is always a right press.
            instructionsButton.OnClick += delegate
            {
                GoTween tween = instructionsGraphics.transform.localPositionTo(0.25f, new Vector3(1700, 0, -100));

                tween.setOnCompleteHandler(delegate
                {
                    instructions.SetActive(false);

                    setEnableLeft(false);
                    setEnableRight(true);

                });

                Go.addTween(tween);
            };
            
        }

        void endBonus()
        {
            StartCoroutine(endRoutine());
        }

        IEnumerator endRoutine()
        {
            // _entries is empty by now, so this disables both buttons whatever state is passed.
            updateButtonsState(stateProp);

            SoundManager.sharedManager().playEffect(fireBurningSound);

            ParticleSystem[] particleSystems = winningParticles;
            for (int i = 0; i < particleSystems.Length; i++)
            {
                ParticleSystem p = particleSystems[i];
                p.Play();
            }

            yield return new WaitForSeconds(2.5f);
            
            GameObject textParent = scoreTextObject.transform.parent.gameObject;

            // Moves the score text's parent up 450 units while scaling it to 1.5 over 2 s; the 4 s
            // wait that follows covers this tween before onClose runs.
            Go.addTween(textParent.transform.positionTo(2.0f, new Vector3(textParent.transform.position.x, textParent.transform.position.y + 450, textParent.transform.position.z)));
            Go.addTween(textParent.transform.scaleTo(2.0f, 1.5f));

            yield return new WaitForSeconds(4f);

            if (onClose != null)
                onClose();
            
        }

        void onLeftButtonClicked()
        {
            onButtonPressed(true);
        }

        void onRightButtonClicked()
        {
            onButtonPressed(false);
        }


        /// <summary>
        /// Ignores presses once all entries are used. Otherwise it disables both buttons and
        /// updateButtonsState re-enables only the opposite one, so presses must alternate: right
        /// (state 2) enables left, and left (state 0) enables right.
        /// </summary>
        void onButtonPressed(bool isLeft)
        {
            if (_entries.Count == 0)
            {
                return;
            }

            float animationTime = 0.1f;

            setEnableLeft(false);
            setEnableRight(false);

            float shakeRange = 20f;
            // The right button uses state 2 and +20; the left flips to state 0 and -20. Because
            // presses alternate, the offsets cancel and the bow swings around its start x.
            int state = 2;

            if (isLeft)
            {
                state = 0;
                shakeRange *= -1;
            }

            updateButtonsState(state);

            //throw shaking:
            if (goingToCrusoTween != null)
            {
                goingToCrusoTween.complete();
            }
            if (goingDownHutTween != null)
            {
                goingDownHutTween.complete();
            }
            Vector3 shake = new Vector3(bow.transform.position.x + shakeRange, bow.transform.position.y, bow.transform.position.z);

            goingToCrusoTween = bow.transform.positionTo(animationTime, shake);


            goingToCrusoTween.setOnCompleteHandler(

                delegate(AbstractGoTween tween)
                {
                }
            );

            GoTweenConfig depress = new GoTweenConfig();
            depress.addTweenProperty(new IntTweenProperty("stateProp", state));

            // The stick tween takes a third of the shake time, and its completion drives the
            // effects and the end check.
            goingDownHutTween = new GoTween(this, animationTime / 3, depress,
                delegate(AbstractGoTween tween)
                {

                    updateParticles();
                    playRandomSound(sparksSounds);
                    playRandomSound(stickSounds);

                    // The entry is removed below before this tween is added, so this check sees
                    // the reduced count and the press that takes the last entry ends the bonus.
                    if (_entries.Count == 0)
                    {
                        endBonus();
                        return;
                    }

                }
            );

            // The score is added before the animation runs, so updateParticles in the completion
            // handler reads the new total.
            scoreProp += (int)_entries[0].EntryValue;
            _entries.Remove(_entries[0]);
            
            Go.addTween(goingDownHutTween);
            Go.addTween(goingToCrusoTween);

        }

        /// <summary>
        /// State 1 leaves both buttons disabled; an empty entry list overrides every state.
        /// </summary>
        void updateButtonsState(int state)
        {
            if (_entries.Count == 0)
            {
                setEnableLeft(false);
                setEnableRight(false);
            }
            else if (state == 0)
            {
                setEnableLeft(false);
                setEnableRight(true);
            }
            else if (state == 1)
            {
                setEnableLeft(false);
                setEnableRight(false);
            }
            else if (state == 2)
            {
                setEnableLeft(true);
                setEnableRight(false);
            }
        }

        void generateResults()
        {
			UnlimitedLengthWithInventoryBonusResultsGenerator gen =
					  (UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);


			// Asks for entries built from 5, 10, 15, 20 and 25 with repetitions for the target
			// score; each press consumes one entry's EntryValue.
			_entries = gen.GenerateBonusResultWithRepetitions(STATE_TO_BREAK, new List<int>(){5, 10, 15, 20, 25});

        }

        void initParticleSystems()
        {

            playRandomOnPressParticles = playRandomOnPressParticleGroup.GetComponentsInChildren<ParticleSystem>();

            changeStartSizeByScoreParticles = changeStartSizeByScoreParticleGroup.GetComponentsInChildren<ParticleSystem>();
            changeStartSizeByScoreParticlesOriginalStartSizes = new float[changeStartSizeByScoreParticles.Length];

            // Stores each inspector size and starts the system at half that size before the first
            // press.
            for (int i = 0; i < changeStartSizeByScoreParticles.Length; i++ )
            {
                changeStartSizeByScoreParticlesOriginalStartSizes[i] = changeStartSizeByScoreParticles[i].startSize;
                changeStartSizeByScoreParticles[i].startSize *= 0.5f;       
            }

            changeStartLifetimeByScoreParticles = changeStartLifetimeByScoreParticleGroup.GetComponentsInChildren<ParticleSystem>();
            changeStartLifetimeByScoreParticlesOriginalStartLifetimes = new float[changeStartLifetimeByScoreParticles.Length];
            // Lifetimes start at 0, so these particles die at once until updateLifetimeOfParticles
            // raises them.
            for (int i = 0; i < changeStartLifetimeByScoreParticlesOriginalStartLifetimes.Length; i++)
            {
                changeStartLifetimeByScoreParticlesOriginalStartLifetimes[i] = changeStartLifetimeByScoreParticles[i].startLifetime;
                changeStartLifetimeByScoreParticles[i].startLifetime = 0;
            }

            winningParticles = winnigParticlesGroup.GetComponentsInChildren<ParticleSystem>();
        }

        void updateParticles()
        {
            playRandomParticle();
            updateSizeOfParticles();
            updateLifetimeOfParticles();
            
            isPlayingParticles = true;
        }

        void playRandomParticle()
        {
            // The integer Random.Range excludes its maximum, so the index is always in range; an
            // empty group makes the indexing throw.
            int randomIndex = Random.Range(0, playRandomOnPressParticles.Length);
            playRandomOnPressParticles[randomIndex].Play();
        }

        void playRandomSound(List<AudioClip> sounds)
        {
            int randomIndex = Random.Range(0, sounds.Count);

            SoundManager.sharedManager().playEffect(sounds[randomIndex]);
        }

        void updateSizeOfParticles()
        {
            // The ratio is floored to 0.05 steps and then square-rooted. For example, a score of
            // 37 out of 100 gives 0.37, then 7/20 = 0.35, then about 0.59 of the original size. A
            // score above the target gives a factor above 1.
            float percentage = (float)scoreProp / STATE_TO_BREAK;
            percentage = Mathf.Sqrt(((int)(percentage * 20) / 20f));    //round to 0.05 for posibility of 20 steps
            // At exactly the target the size becomes 0, so the flame shrinks away on the final
            // press.
            if (percentage == 1)    //we don't need size == 0
            {
                percentage = 0f;
            }
            for (int i = 0; i < changeStartSizeByScoreParticles.Length; i++)
            {
                changeStartSizeByScoreParticles[i].startSize = changeStartSizeByScoreParticlesOriginalStartSizes[i] * percentage;
                if(!isPlayingParticles)
                    changeStartSizeByScoreParticles[i].Play();
            }
        }

        void updateLifetimeOfParticles()
        {
            // Below a quarter the ratio is zeroed; otherwise it is floored to 0.2 steps and
            // squared. For example, 0.37 becomes 1/5 = 0.2 and then 0.04, 0.6 becomes 0.36, and
            // 1.0 stays 1.
            float percentage = (float)_score / STATE_TO_BREAK;
            if (percentage < 0.25f)
            {
                percentage = 0f;
            }
            percentage = Mathf.Pow(((int)(percentage * 5) / 5f), 2f);
            for (int i = 0; i < changeStartLifetimeByScoreParticles.Length; i++)
            {
                changeStartLifetimeByScoreParticles[i].startLifetime = changeStartLifetimeByScoreParticlesOriginalStartLifetimes[i] * percentage;
                // Each system is started only on the first call with a positive lifetime; the flag
                // flips after the last index of that loop, so later calls only adjust lifetimes.
                if (!isWinningPatrticlesAreAlreadyPlaying && percentage > 0)
                {
                    changeStartLifetimeByScoreParticles[i].Play();
                    if(i == changeStartLifetimeByScoreParticles.Length - 1)
                    {
                        isWinningPatrticlesAreAlreadyPlaying = true;
                    }
                }
            }
        }

        /// <summary>
        /// Disabling the tk2dUIItem stops clicks, and an alpha of 0.25 marks the disabled state
        /// while the sprite's RGB is kept.
        /// </summary>
        void setEnableLeft(bool enable)
        {
            leftButton.enabled = enable;
            float alpha = 1f;
            if(!enable)
            {
                alpha = 0.25f;
            }

            tk2dSprite sprite = leftButton.gameObject.GetComponent<tk2dSprite>();
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);

        }

        /// <summary>
        /// Same as setEnableLeft, for the right button.
        /// </summary>
        void setEnableRight(bool enable)
        {
            rightButton.enabled = enable;
			float alpha = 1f;
			if(!enable)
			{
				alpha = 0.25f;
			}
			
			tk2dSprite sprite = rightButton.gameObject.GetComponent<tk2dSprite>();
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }

    }

}
