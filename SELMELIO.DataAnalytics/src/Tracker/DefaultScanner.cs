/*
 * Runs two timed jobs over folders under the TrackerFactory paths. Start sets a scan timer whose
 * ScanData removes subfolders of the EliminationData log folder and of the data folder once they
 * are older than ClearDataDay plus one days. When AutoPost is on, a second timer first calls
 * DeleteOldTrackerData on a DataAnalyticsService and then posts every line of each top-level data
 * file, handing failed lines to writeWaitLog. Each job reports through UpdateScanInfo, passing
 * true before its work and false after it. Stop halts both timers from a background thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using SELMELIO.DataAnalytics.Models;
using SELMELIO.DataAnalytics.Service;
using SELMELIO.DataAnalytics.Utility;
namespace SELMELIO.DataAnalytics.Tracker
{
    /// <summary>
    ///  默认扫描器 ，负责实现数据到DataAnalytics上传功能和DataAnalytics数据删除（日志删除，数据库删除）
    /// </summary>
    class DefaultScanner : IScanner
    {
        public string Name { get; }
        public ITrackerConfig TrackerConfig { get; }

        /// <summary>
        /// Held as object and cast back to System.Threading.Timer in Stop; null before Start and
        /// after Stop.
        /// </summary>
        object mScanTimer;
        object mPostTimer;
        /// <summary>
        /// Static, so PostData runs one at a time across every DefaultScanner in the process, while
        /// ScanData locks only per instance on mLockString.
        /// </summary>
        private static readonly object mLockObj = new object();
        object mLockString;

        /// <summary>
        /// Root path handed to every DataAnalyticsService this class creates.
        /// </summary>
        private readonly string mRookie;
        private readonly ITrackerConfig mConfig;
        public DefaultScanner(string name, ITrackerConfig config)
        {
            
            this.Name = name;
            this.TrackerConfig = config;
            this.mRookie =DataAnalyticsConfig.RootPath;
            this.mConfig = config;
            this.mLockString = new object();
            // The folders must exist before the timers fire, because GetDirectories in ScanData
            // and GetFiles in PostData throw on a missing folder.
            this.InternalInit();
        }
        //扫描器的启动
        public void Start()
        {
           
            // create timer of scan date
            DateTime dt = DateTime.Now.AddSeconds(10);
            // Minute and second of the time ten seconds ahead become the delay, so it falls
            // between 0 and 3599 seconds: at 14:25:50 the value is 14:26:00, giving 26*60+0 = 1560
            // seconds, that is 1,560,000 ms.
            object time = (dt.Minute) * 60 + dt.Second;
            TimeSpan ts = TimeSpan.FromSeconds(double.Parse(time.ToString()));
            object firstDelay = ts.TotalMilliseconds;
            //创建定时器
            this.mScanTimer = new System.Threading.Timer(this.ScanData, null,
                Convert.ToInt32(firstDelay),
                this.TrackerConfig.ScanCycle);
            // 创建定时器 .
            if (this.TrackerConfig.AutoPost)
            {
                // Starts after the same first delay as the scan timer; on each tick old records
                // are deleted before posting begins.
                this.mPostTimer = new System.Threading.Timer(((o)=>
                {
                    this.DeleteOldData();
                    this. PostData();
                }), null, 
                Convert.ToInt32(firstDelay), 
                this.TrackerConfig.PostDataCycle);
            }
           

        }
        //扫描器的结束
        public void Stop()
        {
         
            // Timer callbacks already under way are not interrupted and finish their current run.
            // The thread is marked background, so it does not keep the process alive.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                if (this.mScanTimer != null)
                {
                    // 关闭定时器
                    ((System.Threading.Timer)this.mScanTimer).Change(Timeout.Infinite, Timeout.Infinite);
                    this.mScanTimer = null;
                }
                if (this.mPostTimer != null)
                {
                    ((System.Threading.Timer)this.mPostTimer).Change(Timeout.Infinite, Timeout.Infinite);
                    this.mPostTimer = null;
                }
            }));
            thread.IsBackground = true;
            thread.Start();
        }
        
        #region Private method
		//扫描器的内部初始化
        private void InternalInit()
        {
            // 创建日志扫描文件夹
            string logPath = string.Concat(TrackerFactory.SelmelioPath, "\\EliminationData");
            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }
            //创建DataAnalytics扫描文件夹
            string dataPath = TrackerFactory.DataAnalyticsPath;

            if (!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }
        }
        
		//上传数据库数据到服务器
        private void PostData()
        {
            // Timer callbacks run on pool threads; this lock makes a tick that arrives while an
            // earlier post is still running wait here.
            lock (mLockObj)
            {
               
                 //更新扫描状态
                DataAnalyticsService service = new DataAnalyticsService(this.mRookie);
                DateTime now = DateTime.Now;
                ulong scanedSize = 0uL;
                ulong lastSize = 0uL;
                string name = "正在扫描需要上传文件信息";
                // Marks the post scan as running; the call after the loop clears the flag with the
                // same name.
                service.UpdateScanInfo(now, scanedSize, lastSize, true, name);
				//取出所有文件
                DirectoryInfo dataRootInfo=new DirectoryInfo(TrackerFactory.DataAnalyticsPath);
                FileInfo[] filesTemp = dataRootInfo.GetFiles();
                if(filesTemp!=null)
				{
                     foreach (FileInfo info in filesTemp)
                     {
                         // The file is taken whole; lines that fail are written again by writeWaitLog.
                         string[] postTemp = null;
                         // Reading and deleting inside the same WaitLogLock section means no other
                         // holder of that lock can add lines to the file between the read and the
                         // delete.
                         InterProcessLocker.Execute(TrackerFactory.WaitLogLock, () =>
                         {
                             postTemp = File.ReadAllLines(info.FullName);
                             info.Delete();
                         });
                         if(postTemp!=null)
                         foreach (string postData in postTemp)
						 {
                             // Blank lines, such as a trailing empty line, are skipped rather than
                             // posted.
                             if(!string.IsNullOrEmpty(postData))
                             {
                                 //上传
                                    if (!TrackerFactory.createPostJob(postData).Post())
                                    {
                                        TrackerFactory.writeWaitLog(postData);
                                    }
                              
                             }
                         }
                     }
				}		
                
                logger.WriteLog("开始上传扫描到的数据文件");
                service.UpdateScanInfo(DateTime.Now, scanedSize, lastSize, false, name);
                logger.WriteLog("扫描上传完成");
            }
        }
		//扫描数据
        private void ScanData(object state)
        {
            // Per-instance lock; a scan tick that fires while the previous scan still runs waits
            // here instead of scanning the same folders at once.
            lock (this.mLockString)
            {
              
                logger.WriteLog("开始扫描日志文件");
				//获取所有DataAnalytics扫描日志文件
                string logPath = string.Concat(TrackerFactory.SelmelioPath, "\\EliminationData");
                this.BeginLogScan();
                DirectoryInfo logRootInfo = new DirectoryInfo(logPath);
                DirectoryInfo[] logDirectories = logRootInfo.GetDirectories();
				//获取所有真正产质量数据信息文件
                string dataPath = TrackerFactory.DataAnalyticsPath;
                DirectoryInfo dataRootInfo = new DirectoryInfo(dataPath);
                DirectoryInfo[] dataDirectories = dataRootInfo.GetDirectories();
				//设置数据库更新
                DataAnalyticsService dataAnalyticsService = new DataAnalyticsService(mRookie);
                string name = "正在扫描DataAnalytics数据";
                dataAnalyticsService.UpdateScanInfo(DateTime.Now, 0, 0, true, name);
		     // 删除过期的日志记录.
                if (logDirectories != null)
                {
                    DirectoryInfo[] logDirs = logDirectories;
                    for (int i = 0; i < logDirs.Length; i++)
                    {
                        DirectoryInfo logDir = logDirs[i];
                        // With ClearDataDay = 7 the limit is eight days before now, so a folder
                        // created nine days ago is removed and one created seven days ago stays.
                        DateTime expireTime = DateTime.Now.AddDays(-(double)(this.TrackerConfig.ClearDataDay + 1));
                        if (logDir.CreationTime <= expireTime)
                        {
                            DefaultScanner.DeleteDir(logDir);
                        }
                    }
                }
                //删除已过的数据，删不掉才写日志告警
                if (dataDirectories != null)
                {
                    DirectoryInfo[] dataDirs = dataDirectories;
					for (int k = 0; k < dataDirs.Length; k++)
                    {
                        DirectoryInfo dataDir = dataDirs[k];
                        DateTime expireTime = DateTime.Now.AddDays(-(double)(this.TrackerConfig.ClearDataDay + 1));
                        if (dataDir.CreationTime <= expireTime)
						{
							//删除文件，看看是否能删掉
                            DefaultScanner.DeleteDir(dataDir);
                            //如果不能还存在，写日志
                             if(Directory.Exists(dataDir.FullName))
                             logger.WriteLog("没能按时删除掉的文件:" + dataDir.Name);
                        }
                    }

                }
                ulong scanedTrackerSize = 0uL;
                // Read after the deletions, so the reported size is the data left once expired
                // folders are gone.
                ulong lastTrackerSize = dataAnalyticsService.GetAllDataSize();
                dataAnalyticsService.UpdateScanInfo(DateTime.Now, scanedTrackerSize, lastTrackerSize, false, name);
                logger.WriteLog("扫描完成!");
            }
        }
        private void DeleteOldData()
        {
            DataAnalyticsService dataAnalyticsService = new DataAnalyticsService(mRookie);
            // Passes the time ClearDataDay days after now; with ClearDataDay = 7 that is one week
            // ahead. Which records go is decided inside DeleteOldTrackerData.
            dataAnalyticsService.DeleteOldTrackerData(DateTime.Now.AddDays(this.TrackerConfig.ClearDataDay));
        }
	
        private static void DeleteDir(object dir)
        {
            DirectoryInfo directory = dir as DirectoryInfo;
            // Only the folder's direct files are deleted. The non-recursive DirectoryInfo.Delete
            // then fails if any subfolder remains, as a locked file does. The folder then stays
            // (ScanData logs a data folder that stays): thrown from the timer, it would end the process.
            try
            {
                FileInfo[] files = directory.GetFiles();
                FileInfo[] fileArray = files;
                for (int i = 0; i < fileArray.Length; i++)
                {
                    FileInfo @file = fileArray[i];
                    DefaultScanner.DeleteFile(@file);
                }
                directory.Delete();
            }
            catch (IOException)
            {
            }
        }
		
        private static void DeleteFile(object file)
        {
            FileInfo fileInfo = file as FileInfo;
            // An IOException thrown here, for example by a locked file, ends the loop in
            // DeleteDir, so the rest of that folder's files stay until the next scan.
            fileInfo.Delete();
        }
        private void BeginLogScan()
        {
            DataAnalyticsService service = new DataAnalyticsService(this.mRookie);
            ulong scanedSize = 0uL;
            ulong lastTrackerSize = 0uL;
            string name = "正在扫描日志文件";
            // Marks the log scan as running; ScanData later sets the flag back to false under a
            // different status name.
            service.UpdateScanInfo(DateTime.Now, scanedSize, lastTrackerSize, true, name);
        }

        #endregion
    }
}
