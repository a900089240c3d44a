/*
 * Plays the timed enter and exit animations of a lobby scene by activating, fading and scaling its
 * background, decorations and machine buttons through the Go tween library and coroutines. Init
 * must run first, because hiding the scene and both sequences iterate the stored button list.
 * Entering hides everything synchronously, then over 1.7 seconds scales and fades in the
 * background, pops the buttons out, and fades every decoration in together before invoking the
 * callback. Exiting fades the same objects out over 0.5 seconds, pops the buttons in, deactivates
 * the menu and then invokes the callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using TMPro;

namespace MelriRia
{
    /// <summary>
    /// Both public sequence methods start coroutines, so this component's GameObject must be active
    /// when they are called.
    /// </summary>
    public class PandaJungleLobbyInOutAnimationController : MonoBehaviour, ILobbyInOutAnimationController
    {

        public GameObject _backgroundObj;
        public SpriteRenderer _backgroundTopImageObj;
        public SpriteRenderer _backgroundBottomImageObj;

        public AfterEffectAnimation _moreGamesObj;
        public AfterEffectAnimation _pandaObj;
        public SpriteRenderer _leftVinesObj;
        public SpriteRenderer _rightVinesObj;
        public AfterEffectAnimation _parrot1Obj;
        public AfterEffectAnimation _parrot2Obj;
        public AfterEffectAnimation _crocodileObj;
        public AfterEffectAnimation _butterflyObj;
        public tk2dSprite _frogObj;
        public tk2dSprite _comingSoonSign;
        public TextMeshPro _comingSoonSignText;
        public tk2dSprite _prevChapterSign;
        public TextMeshPro _prevChapterSignText;


        public GameObject _menu;

        public SpriteRenderer _fortuneCookieObj;
        public ParticleSystem _fortuneCookieParticles;


        /// <summary>
        /// Only Init sets this list, so it is null until Init runs and any sequence started before
        /// then throws in its foreach.
        /// </summary>
        private List<BrameRenLobbyMachineButton> _machineButtons;

        public void Init(List<BrameRenLobbyMachineButton> machineButtons)
        {
            // The list reference itself is stored, so buttons added to or removed from the
            // caller's list later are seen by the sequences.
            _machineButtons = machineButtons;
        }

	    // Use this for initialization
	    void Start ()
        {
		
	    }
	
	    // Update is called once per frame
	    void Update ()
        {
		
	    }

        public void RunStageEnterAnimationSequence(Action onCompletion)
        {
            // Everything is hidden before the coroutine starts, so no decoration is visible at
            // full color before its fade-in.
            SetInitialSceneState();

            StartCoroutine(StageEnterAnimationSequenceCoroutine(onCompletion));

        }

        public void RunStageExitAnimationSequence(Action onCompletion)
        {



            // No reset happens here; fades start from the objects' current colors, so the exit
            // assumes the enter sequence has already shown them.
            StartCoroutine(StageExitAnimationSequenceCoroutine(onCompletion));


        }


        /// <summary>
        /// The background is not touched here because FadeInBackground sets its own starting scale
        /// and colors.
        /// </summary>
        private void SetInitialSceneState()
        {
            foreach (var machineButton in _machineButtons)
            {
                machineButton.gameObject.SetActive(false);
            }


            _moreGamesObj.gameObject.SetActive(false);
            _pandaObj.gameObject.SetActive(false);
            _parrot1Obj.gameObject.SetActive(false);
            _parrot2Obj.gameObject.SetActive(false);

            _leftVinesObj.gameObject.SetActive(false);
            _rightVinesObj.gameObject.SetActive(false);

            _crocodileObj.gameObject.SetActive(false);

            _butterflyObj.gameObject.SetActive(false);


         
            _frogObj.gameObject.SetActive(false);

            _comingSoonSign.gameObject.SetActive(false);
            _comingSoonSignText.gameObject.SetActive(false);
            _prevChapterSign.gameObject.SetActive(false);
            _prevChapterSignText.gameObject.SetActive(false);

            _fortuneCookieObj.gameObject.SetActive(false);
            // Particles are stopped here and restarted only late in the enter sequence.
            _fortuneCookieParticles.Stop();
        }


        void FadeInBackground(float duration)
        {
            // The background starts 20% larger and shrinks to normal size while both images fade
            // from clear to their material colors, all three tweens running in parallel over the
            // same duration.
            _backgroundObj.transform.localScale = new Vector3(1.2f, 1.2f, 1f);

            new GoTweenChain().append(_backgroundObj.transform.scaleTo(duration, Vector3.one)).play();

            new GoTweenChain().append(_backgroundTopImageObj.material.colorFrom(duration, Color.clear,"_Color")).play();

            new GoTweenChain().append(_backgroundBottomImageObj.material.colorFrom(duration, Color.clear, "_Color")).play();
        }

        IEnumerator StageEnterAnimationSequenceCoroutine(Action onCompletion)
        {

            FadeInBackground(1f);
            


            // The wait matches the 1 second background tween, so the buttons appear only after the
            // background has settled.
            yield return new WaitForSeconds(1f);


            foreach (var spriteMachineButton in _machineButtons)
            {
                spriteMachineButton.gameObject.SetActive(true);
                spriteMachineButton.RunPopOutAnimation();
            }

            // This 0.2 second gap staggers the decorations after the button pop-out.
            yield return new WaitForSeconds(0.2f);

            _leftVinesObj.gameObject.SetActive(true);
            _rightVinesObj.gameObject.SetActive(true);

            FadeInVines(0.5f);

            _comingSoonSign.gameObject.SetActive(true);
            _comingSoonSignText.gameObject.SetActive(true);
            // The target color is read before TweenSpriteColor overwrites it with clear, so the
            // fade ends at whatever color the sign had when this line ran.
            TweenSpriteColor(_comingSoonSign, Color.clear, _comingSoonSign.color, 0.5f);
            TweenTMProObjectColor(_comingSoonSignText, Color.clear, _comingSoonSignText.color, 0.5f);

            _prevChapterSign.gameObject.SetActive(true);
            _prevChapterSignText.gameObject.SetActive(true);
            TweenSpriteColor(_prevChapterSign, Color.clear, _prevChapterSign.color, 0.5f);
            TweenTMProObjectColor(_prevChapterSignText, Color.clear, _prevChapterSignText.color, 0.5f);


            _moreGamesObj.gameObject.SetActive(true);
            // Opacity is zeroed right after activation and then animated from 0 to 1 over 0.5
            // seconds, the same span as every other fade in this step.
            _moreGamesObj.opacity = 0;
            _moreGamesObj.AnimateOpacity(0f, 1f, 0.5f);

            _pandaObj.gameObject.SetActive(true);
            _pandaObj.opacity = 0;
            _pandaObj.AnimateOpacity(0f, 1f, 0.5f);

            _parrot1Obj.gameObject.SetActive(true);
            _parrot1Obj.opacity = 0;
            _parrot1Obj.AnimateOpacity(0f, 1f, 0.5f);

            _parrot2Obj.gameObject.SetActive(true);
            _parrot2Obj.opacity = 0;
            _parrot2Obj.AnimateOpacity(0f, 1f, 0.5f);

            _frogObj.gameObject.SetActive(true);
            TweenSpriteColor(_frogObj, Color.clear, _frogObj.color, 0.5f);
            
            _crocodileObj.gameObject.SetActive(true);
            _crocodileObj.opacity = 0;
            _crocodileObj.AnimateOpacity(0f, 1f, 0.5f);

            _butterflyObj.gameObject.SetActive(true);
            _butterflyObj.opacity = 0;
            _butterflyObj.AnimateOpacity(0f, 1f, 0.5f);
           
            
            _fortuneCookieObj.gameObject.SetActive(true);
            // colorFrom tweens from clear up to the material's current color.
            new GoTweenChain().append(_fortuneCookieObj.material.colorFrom(0.5f, Color.clear, "_Color")).play();
            _fortuneCookieParticles.Play();


            // This wait matches the 0.5 second fades, so the callback fires at 1 + 0.2 + 0.5 = 1.7
            // seconds after the coroutine starts.
            yield return new WaitForSeconds(0.5f);





            // A null callback is allowed and simply skipped.
            if(onCompletion != null) { onCompletion(); }


        }

        void TweenTMProObjectColor(TextMeshPro textObj, Color from, Color to, float duration)
        {
            // The start color is applied immediately, so the object shows it in this frame before
            // the tween's first update.
            textObj.color = from;

            // The false flag makes the color an absolute target rather than an offset from the
            // start color.
            var colorProperty = new ColorTweenProperty("color", to, false);
            var config = new GoTweenConfig().addTweenProperty(colorProperty);

            var t = new GoTween(textObj, duration, config, t1 =>
            {

            });

            // The tween has an empty completion handler and runs once it is added to Go.
            Go.addTween(t);
        }

        void TweenSpriteColor(tk2dSprite sprite, Color from, Color to, float duration)
        {
            // Same pattern as the text tween, applied to the sprite's color property.
            sprite.color = from;

            var colorProperty = new ColorTweenProperty("color", to, false);
            var config = new GoTweenConfig().addTweenProperty(colorProperty);

            var t = new GoTween(sprite, duration, config, t1 =>
            {

            });

            Go.addTween(t);

        }

        IEnumerator StageExitAnimationSequenceCoroutine(Action onCompletion)
        {
            // Each fade-out starts from the object's current color, so anything already clear
            // stays clear.
            TweenSpriteColor(_comingSoonSign, _comingSoonSign.color, Color.clear, 0.5f);
            TweenTMProObjectColor(_comingSoonSignText, _comingSoonSignText.color, Color.clear, 0.5f);
            TweenSpriteColor(_prevChapterSign, _prevChapterSign.color, Color.clear, 0.5f);
            TweenTMProObjectColor(_prevChapterSignText, _prevChapterSignText.color, Color.clear, 0.5f);

            foreach (var buttonSprite in _machineButtons)
            {
                // Buttons are reactivated before RunPopInAnimation so the pop-in is visible even
                // if one was hidden.
                buttonSprite.gameObject.SetActive(true);
                buttonSprite.RunPopInAnimation();
            }

            // These opacity animations always start at 1, regardless of the objects' current
            // opacity.
            _moreGamesObj.AnimateOpacity(1f, 0f, 0.5f);
            _pandaObj.AnimateOpacity(1f, 0f, 0.5f);
            _parrot1Obj.AnimateOpacity(1f, 0f, 0.5f);
            _parrot2Obj.AnimateOpacity(1f, 0f, 0.5f);
            TweenSpriteColor(_frogObj, _frogObj.color, Color.clear, 0.5f);
            _crocodileObj.AnimateOpacity(1f, 0f, 0.5f);
            _butterflyObj.AnimateOpacity(1f, 0f, 0.5f);

            new GoTweenChain().append(_fortuneCookieObj.material.colorTo(0.5f, Color.clear, "_Color")).play();
            // The particles stop at once instead of fading with the cookie sprite.
            _fortuneCookieParticles.Stop();

            FadeOutVines(0.5f);

            yield return new WaitForSeconds(0.5f);

            // The menu is deactivated only after the 0.5 second fades have had time to finish, and
            // before the callback runs.
            _menu.SetActive(false);

            if (onCompletion != null) { onCompletion(); }
        }

        void TweenSpriteRendererColor(SpriteRenderer obj, Color from, Color to, float duration)
        {
            // Like the other color helpers, this one writes the start color first and then tweens
            // toward the target.
            obj.color = from;

            var colorProperty = new ColorTweenProperty("color", to, false);
            var config = new GoTweenConfig().addTweenProperty(colorProperty);

            var t = new GoTween(obj, duration, config, t1 =>
            {

            });

            Go.addTween(t);

        }

        void FadeInVines(float duration)
        {
            // The target is each vine's current color, captured before the helper sets it to
            // clear.
            TweenSpriteRendererColor(_leftVinesObj, Color.clear, _leftVinesObj.color, duration);
            TweenSpriteRendererColor(_rightVinesObj, Color.clear, _rightVinesObj.color, duration);
        }

        void FadeOutVines(float duration)
        {
            // Fades each vine from its current color down to fully transparent over the given
            // duration.
            TweenSpriteRendererColor(_leftVinesObj, _leftVinesObj.color, Color.clear, duration);
            TweenSpriteRendererColor(_rightVinesObj, _rightVinesObj.color, Color.clear, duration);
        }
    }
}
