namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 资源批注操作的位置和参数格式
    /// </summary>
    public static class ActivityConstants
    {
        public const string AC_Pos_EditResource = "AC_Pos_EditResource";
        /// <summary>
        /// Format strings take string.Format arguments. For example, AC_Format_TBook with 12 and 3
        /// gives TextbookID=12&amp;PageNum=3.
        /// </summary>
        public const string AC_Format_EditResource = "Contents={0}";
        public const string AC_Pos_DelCom = "AC_Pos_DelCom";
        public const string AC_Format_TBook = "TextbookID={0}&PageNum={1}";
        public const string AC_Pos_ReName = "AC_Pos_ReName";
        public const string AC_Format_TBookBook = "TextbookID={0}";
        public const string AC_Pos_Download = "AC_Pos_Download";
    }
}
