namespace MelriRia.Bonuses
{
    public enum WeaponTypes
    {
        ROCK,
        PAPER,
        SCISSORS
    }
}
