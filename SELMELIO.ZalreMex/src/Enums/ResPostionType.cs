namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// Numbering starts at 1, so Yun is 2 and LoactionAndYun is 3. The default value 0 matches no
    /// member.
    /// </summary>
    public enum ResPostionType
    {
        /// <summary>
        /// 定位
        /// </summary>
        Locaton = 1,
        /// <summary>
        /// 云层
        /// </summary>
        Yun,
        /// <summary>
        /// 定位和云层
        /// </summary>
        LoactionAndYun
    }
}
