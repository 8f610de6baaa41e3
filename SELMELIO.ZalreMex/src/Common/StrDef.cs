namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 传输窗口的文字
    /// </summary>
    public static class StrDef
    {
        /// <summary>
        /// Display strings only. Tip uses the same text as webinfo.warning.
        /// </summary>
        public const string DownloadState4 = "下载失败";
        public const string UploadState = "上传";
        public const string Tip = "提示";
        public const string Sure = "确定";
        public const string Cancel = "取消";
    }
}
