using System;

namespace WeldeRo
{
    /// <summary>
    /// 播放器配置
    /// </summary>
    public class PlayerConfig
    {
        /// <summary>
        /// 播放的文件名（绝对路径）
        /// RTSP：如rtsp://10.10.150.186:11010/aac/StarsLife.mp4
        /// 本地文件：如D:\tmp\test.mp4
        /// </summary>
        public string PlayFile = String.Empty;
        /// <summary>
        /// 起始播放毫秒数
        /// </summary>
        public int StartPosMs = 0;
        /// <summary>
        /// 起始播放声音
        /// </summary>
        public int StartVol = 80;
        /// <summary>
        /// 起始播放状态
        /// </summary>
        public PlayerStatus StartStatus = PlayerStatus.PLAYING;
        /// <summary>
        /// 切换为音频播放，需要为音频文件播放时打开
        /// </summary>
        public bool IsAudio = false;
        public PlayerConfig()
        {
        }
    }
}
