using System.Windows;
using System.Windows.Shell;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 任务栏进度: the progress shown on the main window's taskbar button.
    /// </summary>
    public class BiggerClassComm
    {
        private int mCurrentProgress;

        /// <summary>
        /// 主窗口的任务栏信息，没有主窗口时为null
        /// </summary>
        public static BiggerClassComm CurrentTaskbarInforamtion
        {
            // Null until a main window exists, so callers must check before setting progress.
            get { return Application.Current?.MainWindow == null ? null : Instance; }
        }

        private static readonly BiggerClassComm Instance = new BiggerClassComm();

        /// <summary>
        /// 进度（0到100），100时不再显示进度
        /// </summary>
        public int CurrentProgress
        {
            get { return mCurrentProgress; }
            set
            {
                mCurrentProgress = value;
                // Touches the WPF window, so the setter must run on the UI thread.
                var window = Application.Current.MainWindow;
                if (window.TaskbarItemInfo == null)
                {
                    window.TaskbarItemInfo = new TaskbarItemInfo();
                }
                // A value of 100 or more hides the bar. For example, 45 shows as 0.45 of the bar.
                window.TaskbarItemInfo.ProgressState = value >= 100 ? TaskbarItemProgressState.None : TaskbarItemProgressState.Normal;
                window.TaskbarItemInfo.ProgressValue = value / 100.0;
            }
        }
    }
}
