namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 缩略图: the page the reader's thumbnails show as current.
    /// </summary>
    public class ThumbnailImage
    {
        private static readonly ThumbnailImage mInstance = new ThumbnailImage();

        public static ThumbnailImage Instance()
        {
            return mInstance;
        }

        public int CurrPageNum { get; set; }
    }
}
