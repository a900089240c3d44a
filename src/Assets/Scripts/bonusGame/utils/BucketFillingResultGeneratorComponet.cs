/*
 * Exposes a bucket-filling bonus result generator as a Unity component. The strip limit, bucket
 * sizes and bucket range ratios are set in the Inspector, and generate passes them with the
 * requested score to a generator obtained from BonusResultsGeneratorFactory. The generator is
 * created in Start or on the first generate call, whichever runs first, so calling generate before
 * Start still works.
 */
using UnityEngine;
using System.Collections.Generic;
namespace MelriRia
{
    public class BucketFillingResultGeneratorComponet : MonoBehaviour, IResultGeneretorComponent
    {
        [SerializeField]
        private int maxStripLength;
        [SerializeField]
        private List<int> bucketsSizes;
        [SerializeField]
        private List<int> bucketRangeRatios;

        private LimitedLengthBucketFillingBonusResultsGenerator generator;
        // Use this for initialization
        void Start()
        {
            if (generator == null)
            {
                // The factory result is cast directly, so the factory must return this concrete
                // type for LimitedLengthWithBucketFilling or the cast throws InvalidCastException.
                generator = (LimitedLengthBucketFillingBonusResultsGenerator)
                  BonusResultsGeneratorFactory.GetResultsGenerator(
                      BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithBucketFilling);
            }

        }

        public List<BonusResultEntry> generate(int bonusScore)
        {
            if (generator == null)
            {
                generator = (LimitedLengthBucketFillingBonusResultsGenerator)
                    BonusResultsGeneratorFactory.GetResultsGenerator(
                        BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithBucketFilling);
            }

            return generator.GenerateBonusResults(bonusScore, maxStripLength,
                bucketsSizes, bucketRangeRatios);
        }
    }
}
