namespace WeldeRo
{
    /// <summary>
    /// 播放状态
    /// </summary>
    public enum PlayerStatus
    {
        PLAYING,
        PAUSE,
        STOP,
        /// <summary>
        /// 停止中: a stop asked for that the player has not finished yet.
        /// </summary>
        Stopping,
    }
}
