namespace SELMELIO.ZalreMex.ViewModel.Series
{
    /// <summary>
    /// Values are fixed numbers stepping by ten, not ordinals. The value 50 has no member.
    /// </summary>
    public enum SeriesServiceType
    {
        /// <summary>
        ///同步课
        /// </summary>
        YWYS = 10, 
        /// <summary>
        ///单词过手
        /// </summary>
        BBGS = 20, 
        /// <summary>
        ///点读世界
        /// </summary>
        JDSD = 30,
        /// <summary>
        ///口值一点
        /// </summary>
        KZYD = 40, 
        /// <summary>
        /// 挖空操
        /// </summary>
        WKC = 60
    }
}
