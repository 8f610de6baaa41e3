using System.Linq;
using SELMELIO.DataAnalytics.Models;
using SELMELIO.DataAnalytics.Service;
using SELMELIO.DataAnalytics.Utils;

namespace SELMELIO.DataAnalytics.Tracker
{
    internal partial class SqliteScanner
    {
        /// <summary>
        /// Posts the data stored up to now as JSON arrays of at most MaxRecordCountWhenPost items,
        /// removing each batch the server took and stopping at the first that fails; then deletes
        /// data stored ClearDataDay + 1 days ago or earlier.
        /// </summary>
        private void Track(long now)
        {
            var service = new DataAnalyticsService(DataAnalyticsConfig.RootPath);
            var count = mTrackerConfig.MaxRecordCountWhenPost > 0 ? mTrackerConfig.MaxRecordCountWhenPost : 100;
            var rows = service.GetTrackerData(now, count);
            while (rows.Count > 0)
            {
                var batch = "[" + string.Join(",", rows.Select(r => r.Data)) + "]";
                if (!TrackerFactory.createPostJob(batch).Post())
                {
                    break;
                }
                service.DeleteTrackerData(rows);
                rows = service.GetTrackerData(now, count);
            }
            service.DeleteOldTrackerData(DateTimeUtil.GetCurUtcTime().AddDays(-(mTrackerConfig.ClearDataDay + 1)));
        }
    }
}
