namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 常量表中的常量ID
    /// </summary>
    public static class ZalreMexEnums
    {
        public static class ConstDataType
        {
            /// <summary>
            /// 学段
            /// </summary>
            public const int xd = 1007;

            /// <summary>
            /// 学科
            /// </summary>
            public const int xk = 1009;

            /// <summary>
            /// 区域
            /// </summary>
            public const int ly = 1012;
        }
    }
}
