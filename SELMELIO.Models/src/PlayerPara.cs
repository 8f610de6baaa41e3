
namespace SELMELIO.Models
{
    /// <summary>
    /// Settings for one player launch. A new instance autoplays, closes when playback completes, is
    /// visible and shows both the maximise and close buttons; callers set a flag to false only to
    /// opt out. StartTime and EndTime are strings, so any parsing is left to the consumer.
    /// </summary>
    public class PlayerPara
    {
        #region 属性

        /// <summary>
        /// 文件位置
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// 背景图
        /// </summary>
        public string Poster { get; set; }

        /// <summary>
        /// 播放器模式
        /// </summary>
        public PlayerMode PlayerMode { get; set; }

        /// <summary>
        /// 准备好了就播放
        /// </summary>
        public bool PlayWhenLoaded { get; set; } = true;

        /// <summary>
        /// 播放完成后关闭播放器
        /// </summary>
        public bool CloseWhenPlayCompleted { get; set; } = true;

        /// <summary>
        /// 播放器可见性
        /// </summary>
        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// 是否显示最大化窗口按钮
        /// </summary>
        public bool IsShwoMaxWindowBtn { get; set; } = true; 

        /// <summary>
        /// 是否显示关闭窗口按钮
        /// </summary>
        public bool IsShowCloseBtn { get; set; } = true; 

        /// <summary>
        /// 播放速度, as the speed list shows it (for example "1.0X")
        /// </summary>
        public string PlaybackSpeed { get; set; }

        /// <summary>
        /// 是否内置媒体: the clip comes with the book, so the edit result is handed back after the click
        /// </summary>
        public bool IsBuildInMedia { get; set; }

        /// <summary>
        /// 是否双击或剪辑进入编辑
        /// </summary>
        public bool IsDoubleClickOrCutForEdit { get; set; }
        #endregion
    }
}
