using System.Threading;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Log;
using SELMELIO.DataAnalytics.Platform;
using SELMELIO.DataAnalytics.Utils;
using SELMELIO.LocalDB;
using Newtonsoft.Json;

namespace SELMELIO.DataAnalytics.Tracker
{
    internal partial class SqliteScanner : IScanner
    {
        private Thread mThread;              // 工作线程
        private readonly string mName;         // 扫描器名称
        private readonly ITrackerConfig mTrackerConfig; // 扫描器配置

        public string Name
        {
            get { return mName; }
        }

        public ITrackerConfig TrackerConfig
        {
            get { return mTrackerConfig; }
        }

        public SqliteScanner(string name, ITrackerConfig config)
        {
            mName = name;
            mTrackerConfig = config;
            LogDealer.Info("Scanner created: {0}, Properties: {1}", mName, JsonConvert.SerializeObject(mTrackerConfig));
        }

        public void Start()
        {
            mThread = new Thread(()=>
                                 {
                                     while (true)
                                     {
                                         var now = DateTimeUtil.GetUtcTimeUnix();                 
                                        
                                         Track(now);
		 
                                         var minInterval = 10;
                                         if (mTrackerConfig.SpinTimeSeconds >= minInterval)
                                         {
                                             Thread.Sleep(mTrackerConfig.SpinTimeSeconds * 1000);
							         
                                         }
                                         else
                                         {
                                             Thread.Sleep(minInterval * 1000);		                       
                                         }
                                     }
                                 })
                       	         {
#if DEBUG
                                         Name = string.Format("Analytics/Scanner/{0}/{1}", mTrackerConfig.Name, mName),
                                         // 线程Name
#endif
                                         Priority = ThreadPriority.Lowest,
                                         // 线程优先级设置为最低，尽量不影响主体程序运行
                                         IsBackground = true     
                       	         };//  设置为后台线程, 不影响进程退出
            mThread.Start();
            if (mTrackerConfig.SpinTimeSeconds <= 0) return;
            LogDealer.Debug($"Scanner: {mName} started");
        }

        public void Stop()
        {
            if (mThread != null)
            {
                mThread.Abort();
            }

            if (mTrackerConfig.SpinTimeSeconds <= 0) return;
            LogDealer.Debug("Scanner: {0} stopped", mName);
        }
    }
}
