namespace MelriRia.Bonuses
{
    public enum CardType
    {
        SCORE,
        AGAIN,
        END
    }
}
