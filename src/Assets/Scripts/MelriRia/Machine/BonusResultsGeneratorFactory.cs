/*
 * Maps each BonusResultsGeneratorType value to its own IBonusResultsGenerator implementation.
 * Callers choose a generator kind by enum and get back a new object through the shared interface.
 * The generator's details then stay behind the interface, and no generator is cached or shared
 * between calls.
 */
using MelriRia;

namespace MelriRia
{
    public static class BonusResultsGeneratorFactory
    {
        public enum BonusResultsGeneratorType
        {
            FixedLength,
            LimitedLength,
            LimitedLengthWithLevels,
            LimitedLengthWithCompletionReward,
            LimitedLengthWithBucketFilling,
            UnlimitedLengthWithInventory,
        }


        /// <summary>
        /// Each call constructs a fresh instance, so two calls with the same type never return the
        /// same object. All six declared enum values have a case.
        /// </summary>
        public static IBonusResultsGenerator GetResultsGenerator(BonusResultsGeneratorType generatorType)
        {
            // Stays null only when generatorType is an integer cast outside the declared values,
            // since no default case assigns it.
            IBonusResultsGenerator generator = null;
            switch (generatorType)
            {
                case BonusResultsGeneratorType.LimitedLength:
                    generator = new LimitedLengthBonusResultsGenerator();
                    break;

                case BonusResultsGeneratorType.LimitedLengthWithLevels:
                    generator = new LimitedLengthWithLevelsBonusResultsGenerator();
                    break;

                case BonusResultsGeneratorType.LimitedLengthWithCompletionReward:
                    generator = new LimitedLengthBonusResultsGeneratorWithCompletionReward();
                    break;
                case BonusResultsGeneratorType.UnlimitedLengthWithInventory:
                    generator = new UnlimitedLengthWithInventoryBonusResultsGenerator();
                    break;
                case BonusResultsGeneratorType.LimitedLengthWithBucketFilling:
                    generator = new LimitedLengthBucketFillingBonusResultsGenerator();
                    break;
                case BonusResultsGeneratorType.FixedLength:
                    generator = new FixedLengthBonusResultGenerator();
                    break;
            }
            return generator;
        }
    }
}
