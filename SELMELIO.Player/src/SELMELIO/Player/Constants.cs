namespace SELMELIO.Player
{
    /// <summary>
    /// 播放器常量
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// A saved pointer position this far (in device-independent pixels) from the player is no
        /// position over it.
        /// </summary>
        public const double DEFAULT_SIZE = 10000;
    }
}
