using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class AbstractGameCard : MonoBehaviour
    {
        public EventHandler onCardTouch { get; set; }

        public List<Sprite> sprites { get; set; }

        public bool wasRevealed { get; set; }

        public virtual void OnCardClick()
        {
        }

        public virtual void displayReset(Action onAnimationEnd)
        {
        }

        public virtual void Disable()
        {
        }

        public virtual void Enable()
        {
        }

        public virtual void Reset()
        {
        }
    }
}
