/*
 * Drives an updater window and then launches the main executable in the parent folder. When
 * OpenType is empty it launches at once. Otherwise a worker thread asks a server for update data,
 * downloads each listed package into Cache\Packages, installs each one silently in order and then
 * launches. Progress and failures appear through bound properties that raise PropertyChanged.
 * dLMs, vInfo, upLoadFlg and m_DLPath are shared: CheckForUpdates or RetryD fill them before
 * ForcibleUpload, Setup and SetpMethod read them. An IPC channel accepts a Close message, and an
 * XML record feeds IsPrompt.
 */
using RostrumLauncher.Models;
using RostrumLauncher.Models.Http;
using RostrumLauncher.ViewModels.Comands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using RostrumLauncher.Models;

namespace RostrumLauncher.ViewModels
{
    public class MainWinViewModel : NotifiedPopertyCHanged
    {
        /// <summary>
        /// When non-empty, OpenData replaces the argument that StartDigiBook passes to the main
        /// executable. When non-empty, OpenType switches CheckForUpdates into update mode and is
        /// parsed as the local version number.
        /// </summary>
        public static string OpenData = string.Empty;
        public static string OpenType = string.Empty;
        /// <summary>
        /// Shared by static and instance methods; constructing it replaces the global NLog
        /// configuration.
        /// </summary>
        private static Nlogs nlogs = new Nlogs();
        public readonly string Url = "https://download.launcher-updates.example/";
        /// <summary>
        /// Two digits, IsMandatory then IfIncremental; for example 1 and 0 give "10". It is read by
        /// the switch in CheckForUpdates and RetryD, by SetpMethod and by the IPC Close handler.
        /// </summary>
        public string upLoadFlg = string.Empty;

        public VersionInfo vInfo = new VersionInfo();
        public string ForcibleVersionNo = string.Empty;
        /// <summary>
        /// URL and target path of the package being downloaded. ForcibleUpload sets them for each
        /// entry, StartDownload reads them, and DeletealFile spares the file at m_DLPath.
        /// </summary>
        private string m_DLPath = string.Empty;
        private string m_DLUrl = string.Empty;
        /// <summary>
        /// timerCount is the simulated install percentage advanced by timer_Elapsed. crrCount and
        /// mumCount hold the step index and the step count of the current SetpMethod call.
        /// </summary>
        public int timerCount = 0;
        public int crrCount = 0;
        public int mumCount = 0;
        public int mumDowanloadCount = 0;
        /// <summary>
        /// Set once every package has downloaded; until then a Close message is ignored during a
        /// "10" update.
        /// </summary>
        private bool hasDownLoad = false;


        private delegate bool DlgDownLoad();

        /// <summary>
        /// Entries copied from vInfo.Data.DownloadMes in server order; downloads and installs
        /// follow this order.
        /// </summary>
        private List<VersionInfo.DLM> dLMs = new List<VersionInfo.DLM>();
        /// <summary>
        /// Local version number parsed from OpenType. It is sent with the version request and
        /// compared with each TargetNumber in Setup.
        /// </summary>
        private int sourceNumber = 0;

        private Visibility vbForTips = Visibility.Hidden;
        private Visibility vbForNomalPanel = Visibility.Hidden;
        private Visibility vbForAbnormalPanel = Visibility.Hidden;
        private string txtStateRunning = string.Empty;
        private Visibility vbForbtSkip = Visibility.Hidden;
        private Visibility vbForbtRetry = Visibility.Hidden;
        private Visibility vbForVersionUpdate = Visibility.Hidden;
        private Visibility vbForSkip = Visibility.Hidden;
        private string btnText = string.Empty;
        private string updateInfo = string.Empty;

        #region   添加托盘
        //[native方法引入]
        //检测网络连接
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]

        private static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        private DlgDownLoad dlgDownload;
        private NotifyIcon _notifyIcon;

        /// <summary>
        /// 实例初始化
        /// </summary>
        private void InitialTray()
        {
            _notifyIcon = new NotifyIcon();

            _notifyIcon.Text = "自动升级工具";

            _notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);

        }

        #endregion

        #region 命令绑定 
        /// <summary>
        /// Each getter builds a new RelayCommand on every read. None has a CanExecute predicate, so
        /// all of these commands are always enabled.
        /// </summary>
        public ICommand CmdOpenUrl { get { return new RelayCommand(this.CmdOpenUrlM); } }

        public ICommand CmdRetry { get { return new RelayCommand(this.Retry); } }

        public ICommand CmdSkip { get { return new RelayCommand(this.Skip); } }

        public ICommand CmdDownloaderAndSetup { get { return new
                RelayCommand(this.DownloaderAndSetup); } }

        public ICommand CmdSkipDownloaderOrSetup { get { return new RelayCommand(this.SkipDownloaderOrSetup); } }

        #endregion

        /// <summary>
        /// Reads the product version of the main executable in the parent of the startup folder.
        /// GetVersionInfo throws FileNotFoundException when that file is absent.
        /// </summary>
        public static string VersionNo
        {
            get
            {
                DirectoryInfo directory = new DirectoryInfo(System.Windows.Forms.Application.StartupPath);
                string dName = directory.Parent.FullName;

                return FileVersionInfo.GetVersionInfo(Path.Combine(dName, "Rostrum.exe")).ProductVersion;
            }
        }

        public Visibility VBForTips
        {
            get { return vbForTips; }
            set
            {
                vbForTips = value;
                OnPropertyChanged("VBForTips");
            }
        }

        private string tipsText;

        public string TipsText
        {
            get { return tipsText; }
            set
            {
                tipsText = value;
                OnPropertyChanged("TipsText");
            }
        }

        public Visibility VBForNomalPanel
        {
            get { return vbForNomalPanel; }
            set
            {
                vbForNomalPanel = value;
                OnPropertyChanged("VBForNomalPanel");
            }
        }

        public Visibility VBForAbnormalPanel
        {
            get { return vbForAbnormalPanel; }
            set
            {
                vbForAbnormalPanel = value;
                OnPropertyChanged("VBForAbnormalPanel");
            }
        }

        public string TxtStateRunning
        {
            get { return txtStateRunning; }
            set
            {
                txtStateRunning = value;
                OnPropertyChanged("TxtStateRunning");
            }
        }

        public Visibility VBForbtSkip
        {
            get { return vbForbtSkip; }
            set
            {
                vbForbtSkip = value;
                OnPropertyChanged("VBForbtSkip");
            }
        }

        public Visibility VBForbtRetry
        {
            get { return vbForbtRetry; }
            set
            {
                vbForbtRetry = value;
                OnPropertyChanged("VBForbtRetry");
            }
        }

        public Visibility VBForVersionUpdate
        {
            get { return vbForVersionUpdate; }
            set
            {
                vbForVersionUpdate = value;
                OnPropertyChanged("VBForVersionUpdate");
            }
        }

        public Visibility VBForSkip
        {
            get { return vbForSkip; }
            set
            {
                vbForSkip = value;
                OnPropertyChanged("VBForSkip");
            }
        }

        public string BtnText
        {
            get { return btnText; }
            set
            {
                btnText = value;
                OnPropertyChanged("BtnText");
            }
        }

        public string UpdateInfo
        {
            get { return updateInfo; }
            set
            {
                updateInfo = value;
                OnPropertyChanged("UpdateInfo");
            }
        }

        #region 进程间通讯服务
        private Remoting.RemotingObject IPCServer;
        /// <summary>
        /// StartServer registers the IPC channel under this port name and publishes IPCServer at
        /// the URI "Lancher".
        /// </summary>
        public const string ServiceIpcPortName = "31AF8785-5752-40B7-9499-28FA44AF9336";
        /// <summary>
        /// 启动服务
        /// </summary>
        public void StartServer()
        {
            IPCServer = new Remoting.RemotingObject();
            // The object is published before the channel is registered; the channel registered
            // next then serves it.
            RemotingServices.Marshal(IPCServer, "Lancher");
            ChannelServices.RegisterChannel(new IpcChannel(ServiceIpcPortName), false);
            ObjRef objRef = RemotingServices.Marshal(IPCServer);
            // Messages from the other process arrive through this event.
            IPCServer.serviceEvent += new Remoting.RemotingObject.ServiceDelegate(RemotingObject_serviceEvent);
        }

        /// <summary>
        /// 接收进程间的数据
        /// </summary>
        /// <param name="msg"></param>
        private void RemotingObject_serviceEvent(string msg)
        {
            // Only "Close" is acted on. During a "10" update whose downloads have not all
            // finished, Close is ignored so the update continues. In every other case all
            // RostrumLauncher processes are killed.
            if (msg.Equals("Close"))
            {
                if(upLoadFlg.Equals("10") && !hasDownLoad)
                {
                }
                else
                {
                    KillProcByName("RostrumLauncher");
                }

            }
        }
        #endregion

        #region 版本更新
        /// <summary>
        /// 检测更新
        /// </summary>
        public void CheckForUpdates()
        {
            nlogs.logger.Info("开始检查更新");
            // With no OpenType there is no local number to send, so the main executable starts
            // directly.
            if (string.IsNullOrEmpty(OpenType))
            {
                //直接打开本地Rostrum
                StartDigiBook("Open");
            }
            else
            {
                // kill之前的exe
                KillProcByName("Rostrum");

                // int.Parse throws FormatException on the calling thread when OpenType is not
                // numeric.
                if (!string.IsNullOrEmpty(OpenType))
                    sourceNumber = int.Parse(OpenType);
                // The version request, the downloads and the installs all block, so they run on
                // this worker thread, and the bound properties are set from it.
                new Thread(() =>
                {
                    // GetUploadData returns the number of download entries. It returns 0 when no
                    // update is flagged, when the request fails or when the reply cannot be read.
                    if (GetUploadData(sourceNumber) == 0)
                    {
                        // 不需要更新
                        StartDigiBook("Open");
                    }
                    else
                    {
                        // 需要更新
                        // 构造数据
                        dLMs = new List<VersionInfo.DLM>();
                        for (int i = 0; i < vInfo.Data.DownloadMes.Length; i++)
                        {
                            VersionInfo.DLM dLM = new VersionInfo.DLM
                            {
                                DownloadLink = vInfo.Data.DownloadMes[i].DownloadLink,
                                TargetVersion = vInfo.Data.DownloadMes[i].TargetVersion,
                                TargetNumber = vInfo.Data.DownloadMes[i].TargetNumber,
                                UpdateDescribe = vInfo.Data.DownloadMes[i].UpdateDescribe
                            };

                            dLMs.Add(dLM);
                            // UpdateInfo is overwritten on each pass, so it ends up holding the
                            // last entry's description.
                            UpdateInfo = vInfo.Data.DownloadMes[i].UpdateDescribe;
                        }

                        upLoadFlg = vInfo.Data.IsMandatory.ToString() + vInfo.Data.IfIncremental.ToString();
                        // Only "00" (optional, Skip shown) and "10" (mandatory, not incremental,
                        // Skip hidden) download and install. "01", "11" and any other value start
                        // the main executable without updating.
                        switch (upLoadFlg)
                        {
                            case "00":
                                // 非强制，可跳过
                                VBForTips = Visibility.Visible;
                                VBForbtSkip = Visibility.Visible;
                                ForcibleUpload();
                                break;
                            case "10":
                                // 强制不增量
                                VBForTips = Visibility.Visible;
                                VBForbtSkip = Visibility.Collapsed;
                                ForcibleUpload();
                                break;
                            default:
                                // 不强制主动更新
                                StartDigiBook("Open");
                                break;
                        }
                    }
                }).Start();
            }
        }
        /// <summary>
        /// 打开主程序
        /// </summary>
        public void StartDigiBook(string parameter)
        {
            VBForTips = Visibility.Hidden;
            VBForNomalPanel = Visibility.Visible;
            VBForAbnormalPanel = Visibility.Hidden;
            string szArg = string.Empty;
            // OpenData takes precedence over the caller's parameter; for example,
            // StartDigiBook("Open") with OpenData "x" passes "x".
            if (!string.IsNullOrEmpty(OpenData))
            {
                szArg = OpenData;
            }
            else
            {
                szArg = parameter;
            }
            try
            {
                DirectoryInfo directory = new DirectoryInfo(System.Windows.Forms.Application.StartupPath);
                string dName = directory.Parent.FullName;
                string mainName = Path.Combine(dName, "Rostrum.exe");
                nlogs.logger.Info("打开主程序： " + mainName);
                // Any running copy of the main executable is killed before the new one is started.
                KillProcByName("Rostrum");
                ProcessStartInfo startInfo = new ProcessStartInfo();
                // Both the path and the argument are wrapped in quotes so that spaces survive, and
                // the argument gets a trailing space.
                startInfo.FileName = "\"" + mainName + "\"";
                startInfo.Arguments = "\"" + szArg + "\" ";
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = true;
                startInfo.WorkingDirectory = dName;
                startInfo.FileName.TrimEnd(new char[] { '\"' });
                Process process = Process.Start(startInfo);

                //超时计时开始
                timer1.Elapsed += new ElapsedEventHandler(timer1_Elapsed);
                // Starts the 15-minute timeout handled in timer1_Elapsed.
                timer1.Start();
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing executable, shows the exception message, logs it
                // and kills all RostrumLauncher processes.
                System.Windows.MessageBox.Show(ex.Message);
                nlogs.logger.Error("更新程序： " + ex.ToString());
                System.Windows.MessageBox.Show("打开应用程序失败！");
                KillProcByName("RostrumLauncher");
            }
        }

        /// <summary>
        /// Ticks once per second on thread-pool threads; timer1_Elapsed counts the ticks.
        /// </summary>
        System.Timers.Timer timer1 = new System.Timers.Timer(1000);  //计时器15min
        int StartTimerCount = 0;
        /// <summary>
        /// When StartTimerCount reaches 900 (900 × 1 s = 15 minutes), it stops the timer, reports a
        /// failure and kills all RostrumLauncher processes.
        /// </summary>
        private void timer1_Elapsed(object sender, ElapsedEventArgs e)
        {
            //打开程序阻塞未响应
            if (StartTimerCount == 900)
            {
                timer1.Stop();
                System.Windows.MessageBox.Show("打开应用程序失败！");
                KillProcByName("RostrumLauncher");
            }
            else
            {
                StartTimerCount++;
            }
        }
        /// <summary>
        /// kill进程
        /// </summary>
        /// <param name="procName"></param>
        public static void  KillProcByName(string procName)
        {
            try
            {
                // GetProcessesByName matches the name without ".exe"; an empty result kills
                // nothing.
                Process[] pro = Process.GetProcessesByName(procName);
                foreach (Process p in pro)
                {
                    // Kill throws, for example, on access denied. The catch then logs the error,
                    // and the remaining processes in the array are left running.
                    p.Kill();
                }
            }
            catch (Exception e)
            {
                nlogs.logger.Error("更新程序： " + e.ToString());
            }
        }
        /// <summary>
        /// 强制更新
        /// </summary>
        private void ForcibleUpload()
        {
            //down
            try
            {
                KillProcByName("Rostrum");
                // Clears the package cache first. A file at m_DLPath left by an earlier download
                // in this process is kept.
                DeletealFile();
                for (int i = 0; i < dLMs.Count; i++)
                {
                    m_DLUrl = dLMs[i].DownloadLink;      // 请求地址
                    // new DirectoryInfo("../") resolves against the current working directory, not
                    // the startup folder. For example, working directory C:\app\bin and
                    // TargetVersion 2.1 give C:\app\Cache\Packages\2.1-pacth.exe.
                    m_DLPath = Path.Combine(new DirectoryInfo("../").FullName, "Cache\\Packages\\" + dLMs[i].TargetVersion + "-pacth.exe");       // 存储地址
                    // IsInsideFolder rejects a TargetVersion containing ".." that would place the
                    // file outside the cache. Either that or a failed download ends the loop and
                    // shows the abnormal panel with Retry.
                    if (!IsInsideFolder(Path.Combine(new DirectoryInfo("../").FullName, "Cache\\Packages\\"), m_DLPath) || !StartDownload(m_DLUrl, m_DLPath))
                    {
                        VBForTips = Visibility.Hidden;
                        VBForAbnormalPanel = Visibility.Visible;
                        VBForbtRetry = Visibility.Visible;
                        return;
                    }
                    Thread.Sleep(1000);
                }
                // Marks that all downloads finished, which lets a later Close message kill the
                // launcher during a "10" update.
                hasDownLoad = true;
            }
            catch (Exception ex)
            {
                // Exceptions from building the path or from the downloader also offer Retry, and
                // Setup is not run.
                nlogs.logger.Log(NLog.LogLevel.Debug, "下载异常：" + ex.Message);
                VBForTips = Visibility.Hidden;
                VBForAbnormalPanel = Visibility.Visible;
                VBForbtRetry = Visibility.Visible;
                return;
            }
            // Setup runs only after every entry has downloaded.
            Setup();
        }
        /// <summary>
        /// Normalizes both paths and compares prefixes without regard to case. The separator
        /// appended to baseDir stops a sibling such as C:\c\Packages2\x.exe from matching the base
        /// C:\c\Packages.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            string basePath = Path.GetFullPath(baseDir);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 静默安装
        /// </summary>
        private void Setup()
        {
            //setup
            try
            {
                // Scans the cache once, and each entry's package is then looked up by the name
                // "<TargetVersion>-pacth.exe".
                DirectoryInfo directoryPackage = new DirectoryInfo(Path.Combine(new DirectoryInfo("../").FullName, "Cache\\Packages\\"));
                FileInfo[] allFiles = directoryPackage.GetFiles("*.exe");  //packages文件目录
                // ashEdition tracks the number of the last installed entry and is used only in the
                // log line.
                int ashEdition = this.sourceNumber;
                for (int i = 0; i < dLMs.Count; i++)
                {
                    nlogs.logger.Log(NLog.LogLevel.Debug, "本地版本的：" + ashEdition.ToString());

                    // Each entry needs its package file and a TargetNumber above sourceNumber, the
                    // starting local number. For example, sourceNumber 5 with entries 6 and 7
                    // installs both in order, while an entry with 5 stops the loop.
                    if (allFiles.ToList().Find(m => m.Name == dLMs[i].TargetVersion + "-pacth.exe") != null && this.sourceNumber < dLMs[i].TargetNumber)
                    {

                        // i and dLMs.Count are passed as the step index and the step count. A
                        // false result shows the abnormal panel without Retry.
                        if (!SetpMethod(allFiles.ToList().Find(m => m.Name == dLMs[i].TargetVersion + "-pacth.exe").FullName, i, dLMs.Count))
                        {
                            // 弹出失败
                            VBForTips = Visibility.Hidden;
                            VBForAbnormalPanel = Visibility.Visible;
                            VBForbtRetry = Visibility.Collapsed;
                            return;
                        }
                        ashEdition = dLMs[i].TargetNumber;
                    }
                    else
                    {
                        // 未查找到安装包
                        nlogs.logger.Log(NLog.LogLevel.Debug, "未找到安装包或者安装包版本低于本地版本，安装包版本：" + dLMs[i].TargetVersion);
                        VBForTips = Visibility.Hidden;
                        VBForAbnormalPanel = Visibility.Visible;
                        VBForbtRetry = Visibility.Collapsed;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception, such as the cache folder missing for GetFiles, shows the abnormal
                // panel and leaves the Retry button as it was.
                nlogs.logger.Log(NLog.LogLevel.Debug, "安装异常：" + ex.Message);
                VBForTips = Visibility.Hidden;
                VBForAbnormalPanel = Visibility.Visible;
                return;
            }

            // Reached only when every entry has installed.
            StartDigiBook("Open");
        }
        /// <summary>
        /// 开始下载
        /// </summary>
        /// <param name="dDLUrl"></param>
        /// <param name="dLPath"></param>
        /// <returns></returns>
        public bool StartDownload(string dDLUrl, string dLPath)
        {
            // Logs and downloads using the fields m_DLUrl and m_DLPath, which ForcibleUpload sets
            // to the same values it passes as arguments.
            nlogs.logger.Log(NLog.LogLevel.Debug, "开始下载：下载地址：" + m_DLUrl + "，本地路径：" + m_DLPath);
            //下载部分
            PackageDownloader packageDownloader = new PackageDownloader(m_DLUrl, m_DLPath, new Action<int>(showProgress));

            dlgDownload = new DlgDownLoad(packageDownloader.Start);
            // BeginInvoke runs PackageDownloader.Start on a thread-pool thread, with the delegate
            // itself as the async state.
            IAsyncResult iar = dlgDownload.BeginInvoke(new AsyncCallback(DowanloadComplete), dlgDownload);

            //阻塞线程,等下载线程完成后往下执行
            Boolean isClose = (iar.AsyncState as DlgDownLoad).EndInvoke(iar);

            // The EndInvoke above blocks until Start returns and yields its bool, where true means
            // success. An exception thrown by Start is rethrown by EndInvoke into ForcibleUpload's
            // catch.
            if (isClose)
            {
                TipsText = "下载成功！";
            }
            else
            {
            }
            return isClose;
        }

        /// <summary>
        /// 更新下载完成回调
        /// </summary>
        /// <param name="ar"></param>
        private void DowanloadComplete(IAsyncResult ar)
        {
        }
        /// <summary>
        /// Passed to PackageDownloader as its Action&lt;int&gt;. It formats the value as a
        /// percentage, so 42 gives "…42%", and 100 shows the finished text instead.
        /// </summary>
        private void showProgress(int iProgress)
        {
            TipsText = string.Format("正在下载更新,进度：{0}%", iProgress);

            if (iProgress == 100)
            {
                TipsText = "更新下载完成!";
            }
        }
        /// <summary>
        /// Install progress is based on time, not read from the installer. Each 300 ms tick adds 1
        /// up to 100, so reaching 100% takes about 30 s.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (timerCount < 100)
            {
                timerCount++;
            }
            TipsText = string.Format("正在安装更新，进度{0}%", timerCount);
        }
        //开始安装
        private bool SetpMethod(string path, int crrcount, int mumcount)
        {
            bool isSuccess = false;
            // The incremental flags "01" and "11" skip installing and return false, which Setup
            // treats as a failed install.
            if (upLoadFlg.Equals("01") || upLoadFlg.Equals("11"))
            {
            }
            else
            {
                //开始安装
                System.Timers.Timer timer = new System.Timers.Timer(300);
                timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                timerCount = 0;
                crrCount = crrcount;
                mumCount = mumcount;
                timer.Start();
                try
                {
                    ProcessStartInfo pro = new ProcessStartInfo();
                    pro.FileName = path;
                    // Runs the package with /verysilent and waits for it to exit. Exit code 0
                    // counts as success; any other code returns false.
                    pro.Arguments = "/verysilent";
                    pro.UseShellExecute = false;
                    Process p = Process.Start(pro);
                    p.WaitForExit();
                    int exitCode = p.ExitCode;
                    if (exitCode == 0)
                    {
                        //安装完成
                        timer.Interval = 30;

                        // Jumps progress to 100, then sleeps 1 s so a timer tick can display 100%
                        // before the timer stops.
                        if (timerCount < 100)
                        {
                            timerCount = 100;
                        }
                        Thread.Sleep(1000);
                        timer.Stop();
                        VBForAbnormalPanel = Visibility.Hidden;
                        if (crrCount == mumCount)
                        {
                            TipsText = "安装完毕!";
                            //打开视图程序
                            StartDigiBook("Open");
                        }
                        isSuccess = true;
                        timerCount = 0;
                    }
                    else
                    {

                        // A non-zero exit stops the progress timer and returns false; Setup then
                        // shows the failure panel.
                        timer.Stop();
                        VBForAbnormalPanel = Visibility.Hidden;
                    }
                }
                catch (Exception ex)
                {
                    // Process.Start throws, for example, when the package file is missing. The
                    // error is logged, the abnormal panel is shown and false is returned.
                    timer.Stop();
                    nlogs.logger.Log(NLog.LogLevel.Debug, "安装异常：" + ex.Message);
                    VBForTips = Visibility.Hidden;
                    VBForAbnormalPanel = Visibility.Visible;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 获取最新版本号
        /// </summary>
        /// <returns></returns>
        public int GetUploadData(int targetNumber)
        {
            string outMsg = string.Empty;
            //get
            HttpReqM http = new HttpReqM();

            // vInfo is reset first, so a failed request leaves no data from an earlier request.
            vInfo = new VersionInfo();
            // HttpReqM.GetVersionInfo fills outMsg with the reply for the given local number; a
            // false result makes this method return 0.
            if (http.GetVersionInfo(out outMsg, targetNumber))
            {
                try
                {
                    vInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<VersionInfo>(outMsg);
                    //判断升级
                    if (vInfo.Data.IfUpdate == 1)
                    {
                        // Returns the entry count only when IfUpdate is 1; for example, IfUpdate 1
                        // with 2 entries returns 2.
                        return vInfo.Data.DownloadMes.Length;

                    }
                }
                catch (Exception ex)
                {
                    // Invalid JSON or a missing Data or DownloadMes ends in this message and a
                    // kill of all RostrumLauncher processes, after which 0 is returned.
                    System.Windows.MessageBox.Show("获取版本信息失败！");
                    KillProcByName("RostrumLauncher");
                }
            }
            else
            {
            }
            return 0;
        }
        //json
        public int GetUploadDataStr(string targetstr)
        {
            // Works like GetUploadData but parses the given JSON. An empty string returns 0 and
            // keeps the current vInfo.
            if (!string.IsNullOrEmpty(targetstr))
            {
                try
                {
                    vInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<VersionInfo>(targetstr);
                    //判断升级
                    if (vInfo.Data.IfUpdate == 1)
                    {
                        return vInfo.Data.DownloadMes.Length;

                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show("获取版本信息失败！");
                    KillProcByName("RostrumLauncher");
                }
            }
            else
            {
            }
            return 0;
        }

        /// <summary>
        /// Returns 1 when every entry in dLMs has its package file in the cache, and 0 otherwise.
        /// An empty dLMs gives 1, and a missing cache folder makes GetFiles throw.
        /// </summary>
        public int GetDownloaderOrSetup()
        {
            DirectoryInfo directoryPackage = new DirectoryInfo(Path.Combine(new DirectoryInfo("../").FullName, "Cache\\Packages\\"));
            FileInfo[] allFiles = directoryPackage.GetFiles("*.exe");  //packages文件目录

            foreach (VersionInfo.DLM item in dLMs)
            {
                if (allFiles.ToList().Find(m => m.Name == item.TargetVersion + "-pacth.exe") == null)
                    return 0;
            }
            return 1;
        }
        #endregion

        /// <summary>
        /// 比较版本号
        /// </summary>
        /// <param name="strVerLocal"></param>
        /// <param name="strVerRemote"></param>
        /// <returns></returns>
        private bool versionCompare(string strVerLocal, string strVerRemote)
        {
            try
            {
                nlogs.logger.Log(NLog.LogLevel.Info, "本地版本号:" + strVerLocal + ",远程版本号:" + strVerRemote);
                string[] arr1 = strVerLocal.Split('.');
                string[] arr2 = strVerRemote.Split('.');

                if (arr1.Count() >= 3 && arr2.Count() >= 3)
                {

                    if (int.Parse(arr2[0]) > int.Parse(arr1[0]))
                        return true;

                    if (int.Parse(arr2[0]) == int.Parse(arr1[0]))
                    {
                        if (int.Parse(arr2[1]) > int.Parse(arr1[1]))
                            return true;
                        if (int.Parse(arr2[1]) == int.Parse(arr1[1]))
                        {
                            if (int.Parse(arr2[2]) > int.Parse(arr1[2]))
                                return true;
                        }
                    }

                    return false;
                }
                else
                {
                    // Fewer than three parts, like a parse failure, falls into the catch.
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                nlogs.logger.Log(NLog.LogLevel.Info, "远程版本号格式不匹配！");

                // In the fallback, any remote string that differs from the local one, ignoring
                // case, counts as newer; for example, "beta" against "1.0" gives true.
                return strVerRemote.Equals(strVerLocal, StringComparison.CurrentCultureIgnoreCase) ? false : true;
            }
        }

        private void CmdOpenUrlM()
        {
            // Opens Url with the shell's default handler, then kills all RostrumLauncher
            // processes.
            Process.Start(Url);
            KillProcByName("RostrumLauncher");
        }
        //重试
        private void Retry()
        {
            // Clears the package cache before checking the network, so cached packages are dropped
            // even when offline.
            DeletealFile();
            // InternetGetConnectedState reports whether the machine has a connection. When it has
            // none, only a message is shown; otherwise RetryD runs on a new thread.
            if (!IsConnected())
                System.Windows.MessageBox.Show("           网络异常，请检查网络！");
            else
                new Thread(() => { RetryD(); }).Start();
        }
        /// <summary>
        /// 判断网络是否可用
        /// </summary>
        /// <returns></returns>
        private bool IsConnected()
        {
            int Desc = 0;
            bool Online = InternetGetConnectedState(out Desc, 0);
            return Online;
        }

        /// <summary>
        /// Reuses the vInfo from the last version request without fetching again. It rebuilds dLMs
        /// and upLoadFlg and branches the same way CheckForUpdates does, on yet another thread.
        /// </summary>
        private void RetryD()
        {
            new Thread(() =>
            {
                VBForAbnormalPanel = Visibility.Hidden;

                // 构造数据
                dLMs = new List<VersionInfo.DLM>();
                for (int i = 0; i < vInfo.Data.DownloadMes.Length; i++)
                {
                    VersionInfo.DLM dLM = new VersionInfo.DLM
                    {
                        DownloadLink = vInfo.Data.DownloadMes[i].DownloadLink,
                        TargetVersion = vInfo.Data.DownloadMes[i].TargetVersion,
                        TargetNumber = vInfo.Data.DownloadMes[i].TargetNumber,
                        UpdateDescribe = vInfo.Data.DownloadMes[i].UpdateDescribe
                    };

                    dLMs.Add(dLM);
                    UpdateInfo = vInfo.Data.DownloadMes[i].UpdateDescribe;
                }


                upLoadFlg = vInfo.Data.IsMandatory.ToString() + vInfo.Data.IfIncremental.ToString();
                switch (upLoadFlg)
                {
                    case "00":
                        // 非强制，可跳过
                        VBForTips = Visibility.Visible;
                        VBForbtSkip = Visibility.Visible;
                        ForcibleUpload();
                        break;
                    case "10":
                        // 强制不增量
                        VBForTips = Visibility.Visible;
                        VBForbtSkip = Visibility.Collapsed;
                        ForcibleUpload();

                        break;
                    default:
                        // 不强制主动更新
                        StartDigiBook("Open");
                        break;
                }
            }).Start();
        }


        private void DeletealFile()
        {
            // GetDirectoryName of a path ending in a separator returns that folder itself; for
            // example, C:\app\Cache\Packages\ gives C:\app\Cache\Packages. Create then makes the
            // folder if it is absent.
            string fdir = System.IO.Path.GetDirectoryName(Path.Combine(new DirectoryInfo("../").FullName, "Cache\\Packages\\"));  //文件路径
            DirectoryInfo fdirinfo = new DirectoryInfo(fdir);  //获取文件目录信息
            fdirinfo.Create();
            FileInfo[] files = fdirinfo.GetFiles("*");         //获取文件目录下的所有文件信息

            foreach (FileInfo file in files)
            {
                // Every file is deleted except the one whose full name equals m_DLPath in an
                // exact, case-sensitive comparison.
                if (!file.FullName.Equals(m_DLPath))
                {
                    file.Delete();         //直接删除文件
                }
            }

        }

        private void Skip()
        {
            StartDigiBook("Open");
        }

        private void DownloaderAndSetup()
        {
            // ForcibleUpload blocks through downloads and installs, so it runs on a new thread
            // after the version panel is hidden.
            new Thread(() => { VBForVersionUpdate = Visibility.Hidden; ForcibleUpload(); }).Start();
        }

        private void SkipDownloaderOrSetup()
        {
            VBForVersionUpdate = Visibility.Hidden;
            StartDigiBook("Open");
        }

        #region 是否记录时间
        /// <summary>
        /// 判断是否需要提醒
        /// </summary>
        /// <returns></returns>
        public static bool IsPrompt()
        {
            DateTime dtn = DateTime.Now;
            DateTime dtp = new DateTime();
            string verRemote = string.Empty;
            string strPromptTime = string.Empty;
            // RecordDate creates the XML record if it is missing and always sets both outputs,
            // which are empty when absent or unreadable.
            RecordDate(out strPromptTime, out verRemote);

            if (!string.IsNullOrEmpty(strPromptTime) && DateTime.TryParse(strPromptTime, out dtp))
            {
                // No prompt is needed only when the recorded time is under 7 days old and the
                // recorded version equals VersionNo. For example, a record from 3 days ago with
                // the same version returns false, while one from 8 days ago returns true.
                if (dtn < dtp.AddDays(7) && verRemote.Equals(VersionNo))
                {
                    return false;
                }
            }

            // An empty or unparseable recorded time also returns true.
            return true;
        }
        /// <summary>
        /// 记录时间与版本号
        /// </summary>
        /// <param name="time"></param>
        /// <param name="ver"></param>
        public static void InstallPrompt(string time, string ver)
        {
            try
            {
                // The path is config\Recordconfig.XML under the parent of the working directory,
                // as in RecordDate. The file and its root/Record/DateTime and VerArrRemote nodes
                // must exist; otherwise the error is only logged.
                string dName = new DirectoryInfo("../").FullName;
                string configPath = Path.Combine(dName, @"config\Recordconfig.XML");
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(configPath);
                XmlNode root = xDoc.SelectSingleNode("root");
                XmlNode rNode = root.SelectSingleNode("Record");
                rNode.SelectSingleNode("DateTime").InnerText = time;
                rNode.SelectSingleNode("VerArrRemote").InnerText = ver;
                xDoc.Save(configPath);
            }
            catch (Exception ex)
            {
                nlogs.logger.Log(NLog.LogLevel.Error, "记录时间与版本号失败: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes an XML declaration and
        /// &lt;root&gt;&lt;Record&gt;&lt;DateTime/&gt;&lt;VerArrRemote/&gt;&lt;/Record&gt;&lt;/root&gt;
        /// to xmlFile. Any error, such as a missing config folder, is swallowed and no file is
        /// written.
        /// </summary>
        public static void CreateRecordDate(string xmlFile)
        {
            try
            {
                XmlDocument xd = new XmlDocument();
                //创建类型声明节点  
                XmlNode node = xd.CreateXmlDeclaration("1.0", "UTF-8", null);
                xd.AppendChild(node);

                //创建根节点  
                XmlElement root = xd.CreateElement("root");
                xd.AppendChild(root);

                //创建Record节点  
                XmlElement re = xd.CreateElement("Record");

                XmlElement time = xd.CreateElement("DateTime");
                time.InnerText = "";
                re.AppendChild(time);

                XmlElement ver = xd.CreateElement("VerArrRemote");
                ver.InnerText = "";
                re.AppendChild(ver);
                root.AppendChild(re);

                //将XML文档保存到文件  
                xd.Save(xmlFile);
                Console.Write(xd.OuterXml);
            }
            catch
            { }
        }

        /// <summary>
        /// 获取时间与版本
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="verArrRemote"></param>
        public static void RecordDate(out string dateTime, out string verArrRemote)
        {
            string dName = new DirectoryInfo("../").FullName;
            string configPath = Path.Combine(dName, @"config\Recordconfig.XML");
            string nDateTime = "";
            string nVerArrRemote = "";
            try
            {
                // A missing file is created as a skeleton, and both outputs stay empty.
                if (!System.IO.File.Exists(configPath))
                {
                    CreateRecordDate(configPath);
                    nDateTime = "";
                    nVerArrRemote = "";
                }
                else
                {
                    XmlDocument xDoc = new XmlDocument();
                    XmlReaderSettings xs = new XmlReaderSettings();
                    xs.IgnoreComments = true;
                    XmlReader xr = XmlReader.Create(configPath, xs);
                    xDoc.Load(xr);
                    XmlNode root = xDoc.SelectSingleNode("root");
                    XmlNode rNode = root.SelectSingleNode("Record");
                    // If a node is missing, the NullReferenceException is logged, and the outputs
                    // keep whatever was read before it.
                    nDateTime = rNode.SelectSingleNode("DateTime").InnerText;
                    nVerArrRemote = rNode.SelectSingleNode("VerArrRemote").InnerText;
                    xr.Close();
                }
            }
            catch (Exception ex)
            {
                nlogs.logger.Log(NLog.LogLevel.Error, "记录时间与版本号失败: " + ex.Message);
            }
            finally
            {
                // The finally assigns both out values on every path, including after a logged
                // exception.
                dateTime = nDateTime;
                verArrRemote = nVerArrRemote;
            }
        }
        #endregion
    }
}
