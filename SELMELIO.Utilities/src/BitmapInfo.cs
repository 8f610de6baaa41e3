namespace SELMELIO.Utilities
{
    using System.Security;

    /// <summary>
    /// Class BitmapInfo.
    /// </summary>
    public struct BitmapInfo
    {
        /// <summary>
        /// The width of the pixel.
        /// </summary>
        public int PixelWidth;

        /// <summary>
        /// The height of the pixel.
        /// </summary>
        public int PixelHeight;

        /// <summary>
        /// The size of the file.
        /// </summary>
        public long FileSize;

        /// <summary>No image was read (no pixels).</summary>
        public bool IsEmpty()
        {
            return PixelWidth <= 0 || PixelHeight <= 0;
        }
    }
}
