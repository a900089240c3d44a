namespace MelriRia.Bonuses {
    public enum CookieType {
        SCORE,
        VIP,
        END
    }
}
