/*
 * Bonus level kinds; the only value is LEVEL_UP.
 */
namespace MelriRia
{
    public enum BonusLevelsEnum
    {
        LEVEL_UP
    }
}
