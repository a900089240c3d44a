/*
 * Drives one flippable bonus card. A click is forwarded to the base touch handler. startFlip
 * stores the result data and sprite, plays the flip sound and starts the animator. endFlip swaps
 * in the result sprite, and onFlipEnd plays any win effects, runs the caller's callback and
 * triggers the end animation. Particle lifetime and size are scaled up by winAmount/25 on a win
 * and scaled back down at the start of the next flip, so those two particle methods must stay
 * paired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class GameCard : AbstractGameCard
    {
        public tk2dUIItem cardButton;
        public SpriteRenderer spriteRenderer;
        public Sprite startSprite;
        /// <summary>
        /// Face that endFlip shows, set by startFlip before the animation starts.
        /// </summary>
        private Sprite resultSprite;
        public CardData endCardData;
        public Action OnAnimatedEnd;
        public Animator animator;
        public AudioClip flipSound;
        public AudioClip winSound;

        private void Start()
        {
            cardButton.OnClick += OnCardClick;
            Reset();
        }

        public void startFlip(CardData data, Sprite resultImage, Action onAnimatedEnd)
        {
            // This runs before endCardData is replaced, so it divides by the previous card's
            // factor and undoes that card's scale-up. For example, winAmount 50 gives factor 2, so
            // lifetime is doubled on the win and halved here on the next flip.
            resetParticleSizeAndEmition();
            resultSprite = resultImage;
            endCardData = data;
            SoundManager.sharedManager().playEffect(flipSound);
            OnAnimatedEnd = onAnimatedEnd;
            animator.SetTrigger("startAnimation");
        }

        public void endFlip()
        {
            spriteRenderer.sprite = resultSprite;
        }

        public void onFlipEnd()
        {
            // Null data, as displayReset passes, or a zero win skips the particles and the win
            // sound.
            if (endCardData != null)
            {
                if (endCardData.winAmount > 0)
                {
                    playParticleEffect();
                    SoundManager.sharedManager().playEffect(winSound);
                }
            }
            if (OnAnimatedEnd != null)
            {
                OnAnimatedEnd();
            }

            animator.SetTrigger("endAnimation");
        }

        public override void OnCardClick()
        {
            onCardTouch(this, null);
        }

        public override void Disable()
        {
            cardButton.enabled = false;
        }

        public override void Enable()
        {
            // A revealed card stays unclickable until Reset or displayReset clears wasRevealed.
            if (!wasRevealed)
            {
                cardButton.enabled = true;
            }
        }

        public override void Reset()
        {
            spriteRenderer.sprite = startSprite;
            wasRevealed = false;
            cardButton.enabled = true;
        }

        public override void displayReset(Action onAnimationEnd)
        {
            if (wasRevealed)
            {
                // Flips back to the face-down sprite with null data, so no win effects play and
                // the callback runs when the flip ends.
                startFlip(null, startSprite, onAnimationEnd);
                wasRevealed = false;
            }
        }

        private void resetParticleSizeAndEmition()
        {
            ParticleSystem[] particles = this.gameObject.GetComponentsInChildren<ParticleSystem>();
            List<ParticleSystem> partSystems = new List<ParticleSystem>();
            partSystems.AddRange(particles);
            if (endCardData != null)
            {
                if (endCardData.winAmount > 0)
                {
                    foreach (ParticleSystem partSystem in partSystems)
                    {
                        partSystem.startLifetime /= endCardData.winAmount / 25;
                        partSystem.startSize /= endCardData.winAmount / 25;
                    }
                }
            }
        }

        public void playParticleEffect()
        {
            ParticleSystem[] particles = this.gameObject.GetComponentsInChildren<ParticleSystem>();
            List<ParticleSystem> partSystems = new List<ParticleSystem>();
            partSystems.AddRange(particles);
            if (endCardData != null)
            {
                if (endCardData.winAmount > 0)
                {
                    foreach (ParticleSystem partSystem in partSystems)
                    {
                        partSystem.startLifetime *= endCardData.winAmount / 25;
                        partSystem.startSize *= endCardData.winAmount / 25;
                        partSystem.Play();
                    }
                }
            }
        }
    }
}
