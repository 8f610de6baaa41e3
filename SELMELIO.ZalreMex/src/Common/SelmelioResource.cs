namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// ROOTIMAGES ends with a slash so file names can be appended directly.
    /// </summary>
    public static class SelmelioResource
    {
        /// <summary>
        /// 程序图片的包路径
        /// </summary>
        public const string ROOTIMAGES = "pack://application:,,,/SELMELIO.ZalreMex;component/Images/";
    }
}
