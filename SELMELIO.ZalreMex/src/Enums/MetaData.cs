namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 常量表中的常量ID
    /// </summary>
    public enum MetaData
    {
        /// <summary>
        /// Constant table IDs. 1014 holds TBookSubType codes and 1020 holds ResourceType codes.
        /// </summary>
        BCZYGS = 1014,
        BCZYLX = 1020
    }
}
