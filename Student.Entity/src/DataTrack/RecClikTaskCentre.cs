/*
 * Tracking record for task-centre switching. The attribute supplies the action and local type,
 * ActionTime is written under "date1", and trackType stays out of the JSON.
 */
using Newtonsoft.Json;

namespace Student.Entity.DataTrack
{
    /// <summary>
    /// 练习端任务中心 切换按班切换按学科  trackType：ClikTaskCentre
    /// </summary>
    [DigiBook.Entity.Attributes.DataTrack(ActionType = "task_center_analyse", LocalType = "ClikTaskCentre")]
    public class RecClikTaskCentre : DigiBook.Entity.DataTrack.RecOnceBase
    {
        [JsonProperty("date1")]
        public override long ActionTime { get; set; }

        [JsonIgnore]
        public override string trackType
        {
            get
            {
                return "ClikTaskCentre";
            }
        }
    }
}
