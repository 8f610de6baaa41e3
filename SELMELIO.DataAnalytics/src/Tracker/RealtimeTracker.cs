using System;
using System.Collections.Concurrent;
using System.Threading;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Log;
using SELMELIO.DataAnalytics.Platform;
using SELMELIO.DataAnalytics.Utils;
using Newtonsoft.Json;


namespace SELMELIO.DataAnalytics.Tracker
{
	/// <summary>
	/// 直接发送
	/// </summary>
    class RealtimeTracker : ITracker
    {
        private BlockingCollection<BaseActivity> mActivityCollection;

        private readonly string mName;
        private readonly IProductInfoProvider mProductInfoProvider;
        private readonly ITrackerConfig mTrackerConfig;
        private readonly IEnvironmentProvider mEnvironmentProvider;

        public string Name
        {
            get { return mName; }
        }

        public IProductInfoProvider ProductInfoProvider
        {
            get { return mProductInfoProvider; }
        }

        public ITrackerConfig TrackerConfig
        {
            get { return mTrackerConfig; }
        }

        public IEnvironmentProvider EnvironmentProvider
        {
            get { return mEnvironmentProvider; }
        }

        /// <summary>
        /// 实时活动跟踪器
        /// </summary>
        /// <param name="name"></param>
        /// <param name="config"></param>
        /// <param name="env"></param>
        /// <param name="product"></param>
		public RealtimeTracker(string name, ITrackerConfig config, IEnvironmentProvider env,
			IProductInfoProvider product)
		{
			mName = name;
			mProductInfoProvider = product;
			mTrackerConfig = config;
			mEnvironmentProvider = env;

			InternalInit();
		}

        /// <summary>
        /// 关闭跟踪器
        /// </summary>
        public void Close()
        {
        }
        
        /// <summary>
        /// 收到一个需要跟踪的活动事件
        /// </summary>
        /// <param name="activity">需要跟踪的活动</param>
		public void OnEvent(EventActivity activity)
		{
			InternalOnEvent(activity);
		}

		public void OnEvent(FullActivity activity)
		{
			InternalOnEvent(activity);

		}

		public void NotifySync() { }

        /// <summary>
        /// 初始化跟踪器
        /// </summary>
        private void InternalInit()
        {
            mActivityCollection = new BlockingCollection<BaseActivity>();
			var Exiting = false;
			// 创建线程，对需要跟踪的活动信息进行异步复制
			var consumerThread = new Thread(() =>
			{
				while (!Exiting)
				{
					try
					{
						ConsumeActivities();
					}
					catch (Exception e)
					{
						LogDealer.Error("can not catch exception", e);
					}
				}
			})
			{
#if DEBUG
				Name = "SELMELIO.DataAnalytics/Realtime/Tracker2009Ago",//线程Name
#endif
				Priority = ThreadPriority.Lowest,//线程优先级设置为最低，尽量不影响主体程序运行
				IsBackground = true
			};
			consumerThread.Start();

		}

        /// <summary>
        /// 收集的活动信息进行分析处理
        /// </summary>
        /// <param name="activity">要处理的活动信息</param>
        private void InternalOnEvent(BaseActivity activity)
        {
            var fullActivity = activity as FullActivity;
            if (fullActivity == null)
            {
                return;
            }

            if (mTrackerConfig == null)
            {
                return;
            }

            // 将活动添加到待处理队列
            mActivityCollection.Add(activity);
        }

        /// <summary>
        /// 消费线程
        /// </summary>
        private void ConsumeActivities()
        {
            // 该方法当集合中没有数据时会阻塞线程
            var activity = mActivityCollection.Take();


			var fullActivity = activity as FullActivity;
			if (fullActivity == null)
			{
				return;
			}	
			

			PostData(activity as FullActivity);
			
        }

		private void PostData(FullActivity activity)
		{
			var fullActivity = FillActivity(activity);
			if (fullActivity == null)
			{
				return;
			}
			var data = GetFullActivityString(fullActivity);
			if (data != null && !TrackerFactory.createPostJob(data).Post())
			{
				TrackerFactory.writeWaitLog(data);
			}

		}
        
        /// <summary>
        /// 对活动的采集
        /// </summary>
        /// <param name="activity">活动</param>
        /// <returns>处理结束的数据</returns>
        private FullActivity FillActivity(FullActivity activity)
        {
            if (activity == null)
            {
                return null;
            }

    		var dt = DateTimeUtil.GetCurUtcTime();
            activity.Scanner = mName;
            activity.UpdateTimestamp = dt;
            activity.Timestamp = dt;

            var info = mProductInfoProvider;
            if (info != null)
            {
                activity.Uid = info.ActiveUser;
                activity.ProductName = info.GetProductName();
                activity.ProductVersion = info.GetProductVersion();
                activity.ProductPlatform = info.GetProductPlatform();
                activity.ProductArch = info.GetProductArch();
                activity.ProductBuild = info.GetProductBuild();
                activity.ProductChannel = info.GetProductChannel();
                activity.ProductParams = info.GetProductParams();
                activity.PartnerUid = info.GetPartnerUid();
            }
            
            activity.Hashcode = 0;
            activity.Hashcode = activity.GetHashCode();

            return activity;
        }
        
        /// <summary>
        /// 将数据转为文本
        /// </summary>
        /// <param name="activity">要处理的活动</param>
        private string GetFullActivityString(FullActivity activity)
        {
            if (activity == null)
            {
                return null;
            }
            
            var dt = DateTimeUtil.GetCurUtcTime();
            var timestamp = DateTimeUtil.ToUnixTime(dt);
            var eventName = ReplaceInvalidString(activity.EventName);
            var title = ReplaceInvalidString(activity.Title);
            var customData = ReplaceInvalidString(activity.CustomData);
            
            if(string.IsNullOrEmpty(eventName))
            {
                return null;
            }

            var info = mProductInfoProvider;
            if (info == null)
            {   
                return null;
            }

            var productName = ReplaceInvalidString(info.GetProductName());
            var productVersion = ReplaceInvalidString(info.GetProductVersion());
            var productPlatform = ReplaceInvalidString(info.GetProductPlatform());


            return Param.ToJson(new FullActivityParam
            {
                uid = activity.Uid
                , sub_uid = activity.SubUid
                , type = activity.Type
                , event_name = eventName
                , page = activity.Page
                , title = title
                , @from = activity.From
                , link = activity.Link
                , action_time = activity.Timestamp
                , hashcode = activity.Hashcode
                , product_name = productName
                , product_platform = productPlatform
                , product_version = productVersion
                , product_channel = activity.ProductChannel
                , product_params = activity.ProductParams
                , product_build = activity.ProductBuild
                , product_arch = activity.ProductArch
                , scanner = activity.Scanner
                , custom_data = customData
				,subkind= activity.SubKind
				,content=activity.Content
            });
        }

        /// <summary>
        /// 替换特殊字符串
        /// </summary>
        /// <param name="data">原字符串</param>
        /// <returns>替换后字符串</returns>
        private static string ReplaceInvalidString(object data)
        {
            return data == null
                ? string.Empty
                : data.ToString().Replace("\r", "")
                    .Replace("\n", "")
                    .Replace("\t", "");
        }

		private void OnExitProcess()
		{
		}
    }
}
