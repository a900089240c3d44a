/*
 * Holds editor-assigned references to a star sprite and a particle system.
 */
using UnityEngine;

namespace MelriRia {
    public class ExperienceGainStar : MonoBehaviour {

        public SpriteRenderer starSprite;
        public ParticleSystem particleSystem;

    }
}
