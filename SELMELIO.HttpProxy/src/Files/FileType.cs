namespace SELMELIO.HttpProxy.Files
{
    /// <summary>
    /// 文件类型
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// 未定义
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 音频
        /// </summary>
        Audio = 1,
        /// <summary>
        /// 视频
        /// </summary>
        Video = 2,
        /// <summary>
        /// 图像
        /// </summary>
        Image = 3,
        /// <summary>
        /// 加密的M3U8文件
        /// </summary>
        M3u8 = 4,
    }
}
