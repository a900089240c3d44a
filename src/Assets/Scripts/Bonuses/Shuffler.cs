/*
 * Gathers the card components under this object once at Start; when onSuffleEnd is called it fires
 * the end-of-shuffle animator trigger and re-enables every gathered card, while two public methods
 * play the deal and shuffle clips through the shared SoundManager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class Shuffler : MonoBehaviour
    {
        private List<AbstractGameCard> cards;
        public Animator animator;
        public AudioClip dealCard;
        public AudioClip shuffleCards;

        private void Start()
        {
            cards = new List<AbstractGameCard>();
            // Only cards that are children when Start runs are collected, so cards added later are
            // never enabled by this component.
            cards.AddRange(gameObject.GetComponentsInChildren<AbstractGameCard>());
        }

        private void Enable()
        {
            foreach (AbstractGameCard card in cards)
            {
                card.Enable();
            }
        }

        public void onSuffleEnd()
        {
            animator.SetTrigger("endShuffleAnimation");
            Enable();
        }

        public void playDealingSound()
        {
            SoundManager.sharedManager().playEffect(dealCard);
        }

        public void playShuffleSound()
        {
            SoundManager.sharedManager().playEffect(shuffleCards);
        }
    }
}
