namespace MelriRia.Bonuses {

    public class CookieData {
        private CookieType cookieType;
        private int winAmountInternal;

        public CookieData(int winAmount, CookieType type) {
            this.type = type;
            this.winAmount = winAmount;
        }

        public CookieType type {
            get {
                return this.cookieType;
            }
            private set {
                this.cookieType = value;
            }
        }

        public int winAmount {
            get {
                return this.winAmountInternal;
            }
            private set {
                this.winAmountInternal = value;
            }
        }
    }
}
