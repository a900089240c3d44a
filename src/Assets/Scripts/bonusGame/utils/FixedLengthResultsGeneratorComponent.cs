/*
 * Wraps the fixed-length bonus result generator in a Unity component and passes it the requested
 * score with the Inspector-set strip length and list of possible item values. The generator comes
 * from BonusResultsGeneratorFactory and is created in Start or lazily in generate, so either call
 * order yields a generator.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class FixedLengthResultsGeneratorComponent : MonoBehaviour, IResultGeneretorComponent
    {
        [SerializeField]
        private int stripLength;
        [SerializeField]
        private List<int> possibleItemResults;

        private AbstractPresetScoreBonus presetScoreBonus;
        private FixedLengthBonusResultGenerator generator;

        // Use this for initialization
        void Start()
        {
            if (generator == null)
            {
                generator = (FixedLengthBonusResultGenerator)
                  BonusResultsGeneratorFactory.GetResultsGenerator(
                      BonusResultsGeneratorFactory.BonusResultsGeneratorType.FixedLength);
            }

        }

        public List<BonusResultEntry> generate(int bonusScore)
        {
            if (generator == null)
            {
                generator = (FixedLengthBonusResultGenerator)
                    BonusResultsGeneratorFactory.GetResultsGenerator(
                      BonusResultsGeneratorFactory.BonusResultsGeneratorType.FixedLength);
            }

            // The configured values are handed on unchanged; any clamping of strip length or item
            // choice happens inside the generator.
            return generator.GenerateBonusResults(bonusScore, stripLength, possibleItemResults);
        }

    }
}
