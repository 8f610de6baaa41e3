namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 图片预览的文字与图片
    /// </summary>
    public static class Language
    {
        public const string PicturePreview_FullScreen = "全屏";
        public const string PicturePreview_ExitFullScreen = "退出全屏";
        /// <summary>
        /// Concatenated at compile time into a pack URI ending in Images/full_screen_normal.png.
        /// </summary>
        public const string PicturePreview_FullScreenNormalImage = SelmelioResource.ROOTIMAGES + "full_screen_normal.png";
    }
}
