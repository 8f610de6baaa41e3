namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 通用提示
    /// </summary>
    public static class CommonConst
    {
        /// <summary>
        /// PDF控件的手型工具名与方框批注子类型
        /// </summary>
        public const string HandTool = "Hand Tool";
        /// <summary>
        /// Same subtype string as FoxitConstants.PDFANNOT_SQUARE, so keep both equal.
        /// </summary>
        public const string SquareType = "Square";
        public const string ErrTipInfo = "操作失败，请稍后重试。";
        public const string InfoTitle = "提示";
        public const string NetErrTipInfo = "请检查网络连接。";
    }
}
