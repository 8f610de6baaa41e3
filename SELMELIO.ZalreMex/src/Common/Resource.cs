namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 美文诵读的专题类别
    /// </summary>
    public static class Resource
    {
        /// <summary>
        /// The identifier and the value are the same text. It is compared as a subject type string.
        /// </summary>
        public const string 归一育人_电影列表 = "归一育人_电影列表";
    }
}
