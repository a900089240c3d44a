namespace MelriRia
{
    public enum UnlimitedLengthEnum
    {
        AGAIN = 0,
        X2 = 1
    }
}
