namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 文件扩展名
    /// </summary>
    public static class FileExtNames
    {
        /// <summary>
        /// Includes the leading dot, matching what Path.GetExtension returns.
        /// </summary>
        public const string ZipTextBook = ".zip";
    }
}
