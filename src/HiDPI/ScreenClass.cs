namespace HiDPI {
    /// <summary>
    /// Size class of the screen: Regular for tablets, Compact for phones.
    /// </summary>
    public enum ScreenClass {
        Regular,
        Compact
    }
}
