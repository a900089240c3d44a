namespace MelriRia.Bonuses
{
    public class CardData
    {
        public CardData(int winAmount, CardType type)
        {
            this.winAmount = winAmount;
            this.type = type;
        }

        public int winAmount { get; private set; }

        public CardType type { get; private set; }
    }
}
