using SELMELIO.Attributes;
using SELMELIO.DataAnalytics.Activity;

namespace SELMELIO.DataAnalytics.Models
{
    /// <summary>
    /// Tracker data waiting to be posted: the JSON text of one activity, stored at StartTime (Unix
    /// seconds).
    /// </summary>
    [Table("tracker_data")]
    public class TrackerData : BaseActivity
    {
        public string Data { get; set; }
    }
}
