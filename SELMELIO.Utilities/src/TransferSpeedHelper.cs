namespace SELMELIO.Utilities
{
    public static class TransferSpeedHelper
    {
        /// <summary>
        /// Bytes a second as text with its unit, e.g. 1536 gives "1.50KB/s".
        /// </summary>
        public static string ConvertToUnitSpeed(long bytesPerSecond)
        {
            if (bytesPerSecond < 1024)
                return bytesPerSecond + "B/s";
            if (bytesPerSecond < 1024 * 1024)
                return (bytesPerSecond / 1024.0).ToString("0.00") + "KB/s";
            return (bytesPerSecond / 1024.0 / 1024.0).ToString("0.00") + "MB/s";
        }
    }
}
