using System;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.sdk.context
{
    /// <summary>
    /// The user's online time: it starts at UserOnlineTime (set at login) and AddOnlineTime records
    /// it up to now through the usage tracker.
    /// </summary>
    public class DataStatisticHelper
    {
        /// <summary>When the user came online; default when no time is running.</summary>
        public DateTime UserOnlineTime { get; set; }

        /// <summary>
        /// Records the time online since UserOnlineTime (start and end in Unix milliseconds) and
        /// stops it, so logging out and then closing records it once.
        /// </summary>
        public void AddOnlineTime()
        {
            if (UserOnlineTime == default(DateTime))
            {
                return;
            }
            var activity = new EventActivity
            {
                Uid = CommonParamter.Instance.LoginUserId,
                Passive = "在线时长",
                FromPos = "lantevan.sdk.context.DataStatisticHelper.AddOnlineTime",
                StartTime = new DateTimeOffset(UserOnlineTime).ToUnixTimeMilliseconds(),
                EndTime = DateTimeOffset.Now.ToUnixTimeMilliseconds()
            };
            UserOnlineTime = default(DateTime);
            TrackerManager.Tracker.OnEvent(activity);
        }
    }
}
