/*
 * Drives a borderless download window that shows one file's progress and outcome through bindable
 * properties, since DataContext is the window itself. StartDownload creates a FileDownload and,
 * unless isBlobSave is set, runs its Start on a worker thread through a delegate BeginInvoke, with
 * DowanloadComplete as the completion callback. When isBlobSave is set, nothing is started here
 * and the caller must later call SaveComplete. Progress arrives through showProgress, and outcome
 * changes arrive through the download's SReport hook or the completion paths. All of these reach
 * the UI thread through the Dispatcher and then raise PropertyChanged, so the texts, icon and
 * button labels are recomputed from downloader.OpFlag. The two combo buttons act on that same
 * flag.
 */
using MyMessageHub;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace DesktopTool
{
    public partial class Downloader : Window, INotifyPropertyChanged
    {
        NLog.Logger logger = NLog.LogManager.GetLogger(nameof(Downloader));
        /// <summary>
        /// Last percentage passed to showProgress; TitleTips and DownLoadTips both read it.
        /// </summary>
        int Progress;
        DlgDownLoad dlgDownload;
        FileDownload downloader;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Target file path; it feeds the title, the description, and the folder or file opened
        /// after success.
        /// </summary>
        private string m_DLPath = string.Empty;
        private string m_DLUrl = string.Empty;

        public string TitleTips
        {
            get
            {
                return Progress.ToString() + "%：" + Path.GetFileName(m_DLPath);
            }
        }

        public string DownLoadTips
        {
            get
            {
                return "已下载" + Progress.ToString() + "%";
            }
        }

        /// <summary>
        /// True in every state except Succeed and Failed, including before StartDownload, when
        /// downloader is still null.
        /// </summary>
        public bool Downloading
        {
            get
            {
                if (downloader?.OpFlag == OperationFlag.Succeed || downloader?.OpFlag == OperationFlag.Failed)
                    return false;
                return true;
            }
        }

        public BitmapImage TipsIcon
        {
            get
            {
                // Any state other than Succeed gets the warning icon, so it also shows while the
                // download is still running.
                if (downloader?.OpFlag == OperationFlag.Succeed)
                    return new BitmapImage(new Uri(@"pack://application:,,,/Rostrum.Controls;component/Resources/Logos/icon_correct_2@2x.png", UriKind.RelativeOrAbsolute));
                else
                    return new BitmapImage(new Uri(@"pack://application:,,,/Rostrum.Controls;component/Resources/Logos/icon_warning_2@2x.png", UriKind.RelativeOrAbsolute));
            }
        }
        public string TipsTitle
        {
            get
            {
                if (downloader?.OpFlag == OperationFlag.Succeed) return "下载完成";
                else if (downloader?.OpFlag == OperationFlag.Failed) return "下载失败";
                return "正在下载";
            }
        }

        public string TipsDesc
        {
            get
            {
                if (downloader?.OpFlag == OperationFlag.Succeed) return "您的文件已成功下载";
                else if (downloader?.OpFlag == OperationFlag.Failed) return "下载失败，是否继续下载？";
                // While running, the description is just the file name, e.g. "C:\dl\a.pdf" gives
                // "a.pdf".
                return new FileInfo(m_DLPath).Name;
            }
        }

        /// <summary>
        /// Failed and every other non-success state give the same label; comboiBtn1_Click closes
        /// the window in both cases.
        /// </summary>
        public string BtnCnotent1
        {
            get
            {
                if (downloader?.OpFlag == OperationFlag.Succeed) return "打开文件夹";
                if (downloader?.OpFlag == OperationFlag.Failed) return "取消下载";
                return "取消下载";
            }
        }
        public string BtnCnotent2
        {
            get
            {
                if (downloader?.OpFlag == OperationFlag.Succeed) return "打开文件";
                if (downloader?.OpFlag == OperationFlag.Failed) return "继续下载";
                return "隐藏";
            }
        }

        public Downloader(string DLUrl, string DLPath)
        {
            InitializeComponent();
            m_DLUrl = DLUrl;
            m_DLPath = DLPath;
            DataContext = this;
        }

        public void StartDownload(bool isBlobSave = false)
        {
            logger.Log(NLog.LogLevel.Debug, "开始下载：下载地址：" + m_DLUrl + "，本地路径：" + m_DLPath);
            // showProgress is handed over as the progress callback, so the download code decides
            // which thread calls it.
            downloader = new FileDownload(m_DLUrl, m_DLPath, showProgress);
            if (!isBlobSave)
            {
                // SReport refreshes every status property whenever the download reports a flag
                // change.
                downloader.SReport = (OperationFlag f) =>
                {
                    refreshUI();
                };
                // Delegate BeginInvoke runs downloader.Start on a thread-pool thread; dlgDownload
                // is passed as the async state so the callback can call EndInvoke on it.
                dlgDownload = new DlgDownLoad(downloader.Start);
                dlgDownload.BeginInvoke(DowanloadComplete, dlgDownload);
            }

            // Button 1 is painted grey for the whole transfer; DowanloadComplete and SaveComplete
            // set it back to the accent colour.
            comboiBtn1.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#A5A5A5"));
            comboiBtn1.BorderBrush = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#A5A5A5"));
        }

        /// <summary>
        /// Runs on the worker thread once Start returns. The boolean that Start returned decides
        /// between Succeed and Failed.
        /// </summary>
        private void DowanloadComplete(IAsyncResult ar)
        {
            bool bRet = (ar.AsyncState as DlgDownLoad).EndInvoke(ar);
            // Setting OpFlag and touching controls are marshalled to the UI thread because WPF
            // controls may only be changed there.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (bRet)
                {
                    logger.Log(NLog.LogLevel.Debug, "文件下载完成。");
                    downloader.OpFlag = OperationFlag.Succeed;
                }
                else
                {
                    logger.Log(NLog.LogLevel.Debug, "文件下载失败。");
                    downloader.OpFlag = OperationFlag.Failed;
                }
                comboiBtn1.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1592E6"));
                comboiBtn1.BorderBrush = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1592E6"));
                refreshUI();
                this.Activate();
            }));
        }

        /// <summary>
        /// Completion path for isBlobSave downloads. It touches comboiBtn1 directly, so it must be
        /// called on the UI thread, and only after StartDownload has created downloader.
        /// </summary>
        public void SaveComplete()
        {
            logger.Log(NLog.LogLevel.Debug, "文件保存完成。");
            downloader.OpFlag = OperationFlag.Succeed;
            comboiBtn1.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1592E6"));
            comboiBtn1.BorderBrush = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1592E6"));
            refreshUI();
            this.Activate();
        }

        /// <summary>
        /// Repeated values return early and skip the dispatcher round-trip. Progress is written on
        /// the caller's thread before dispatch.
        /// </summary>
        public void showProgress(int iProgress)
        {
            if (Progress == iProgress)
            {
                return;
            }
            Progress = iProgress;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                PBar.Value = iProgress;
                // Only DownLoadTips is raised here; TitleTips picks up the new percentage only on
                // the next refreshUI.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DownLoadTips"));
            }));
        }

        /// <summary>
        /// Marks the transfer stopped before closing; downloader must exist, so StartDownload has
        /// to have run.
        /// </summary>
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            downloader.OpFlag = OperationFlag.Stoped;
            this.Close();
        }

        private void comboiBtn1_Click(object sender, RoutedEventArgs e)
        {
            logger.Debug($"comboiBtn1:{downloader?.OpFlag}");
            if (downloader?.OpFlag == OperationFlag.Downloading)
            {
                downloader.OpFlag = OperationFlag.Stoped;
                this.Close();
            }
            else if (downloader?.OpFlag == OperationFlag.Succeed)
            {
                this.Close();
                // Opens Explorer on the folder that contains the downloaded file.
                Process.Start("explorer.exe", Path.GetDirectoryName(m_DLPath));
            }
            else
            {
                this.Close();
            }
        }

        private void comboiBtn2_Click(object sender, RoutedEventArgs e)
        {
            logger.Debug($"comboiBtn2:{downloader?.OpFlag}");
            // While running, this button only minimises the window; the transfer keeps going.
            if (downloader?.OpFlag == OperationFlag.Downloading)
            {
                this.WindowState = WindowState.Minimized;
            }
            else if (downloader?.OpFlag == OperationFlag.Succeed)
            {
                this.Close();

                // Hands the file path to the shell, which opens it with its associated program.
                Process.Start(m_DLPath);
            }
            else if (downloader?.OpFlag == OperationFlag.Failed)
            {
                // Retrying builds a new FileDownload and starts a non-blob download again from the
                // start. States not matched here, such as Stoped, do nothing.
                StartDownload();
            }
        }

        /// <summary>
        /// Raises every property that depends on OpFlag. DownLoadTips is left out because
        /// showProgress raises it.
        /// </summary>
        private void refreshUI()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TitleTips"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TipsIcon"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TipsTitle"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BtnCnotent1"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BtnCnotent2"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TipsDesc"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Downloading"));
        }

        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Lets the borderless window be dragged while the left button is held.
                this.DragMove();
            }
        }
    }
}
