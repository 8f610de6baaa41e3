/*
 * Holds the courseware query criteria and their JSON names. Keyword and Chapter notify only on a
 * real change, and Chapter compares references, so listeners such as MyResourceMindViewModel react
 * only when a different chapter object is assigned. The end date is written through NbEndTime,
 * which derives a value from the start date when no end date is chosen. Clear empties the chapter
 * in place, so it raises no Chapter change.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using lantevan.Brivenex.UserControls;

namespace lantevan.Brivenex.Models
{
    public class CourseWareFilterModel : NotificationObject
    {
        //课程名查询结果
        private string _keyword = string.Empty;  

        public string Keyword
        {
            get { return _keyword; }
            set
            {
                // string.Equals treats two nulls as equal, so setting null twice raises nothing.
                if (string.Equals(value, _keyword))
                {
                    return;
                }
                _keyword = value;
                RaisePropertyChanged(() => Keyword);
            }
        }

        [JsonProperty("lantevanSharedGroups")]
        public List<SharedGroupInfoModel> LantevanSharedGroups { get; set; } = new List<SharedGroupInfoModel>();

        private  ChaptersInfo _chapter = new ChaptersInfo();

        public ChaptersInfo Chapter
        {
            get { return _chapter; }
            set
            {
                // Reference comparison: reassigning the same instance after editing it raises
                // nothing.
                if (value == _chapter)
                {
                    return;
                }
                _chapter = value;
                RaisePropertyChanged(() => Chapter);
            }
        }
        [JsonIgnore]
        public List<string> ActivedBooksId => NbParameters.Instance.ActivatedBooksIdList;

        [JsonProperty("ifOfficial")]
        public bool IfOfficial { get; set; }

        [JsonProperty("isShared")]
        public bool IsShared { get; set; }

        [JsonProperty("status")]
        public CoursewareStatus? Status { get; set; }

        private DateTime? _startTime;
        

        public DateTime? StartTime
        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                RaisePropertyChanged(() => StartTime);
            }
        }
        
        private DateTime? _endTime;

        /// <summary>
        /// Left out of JSON; NbEndTime below writes the end date under the EndTime key instead.
        /// </summary>
        [JsonIgnore]
        public DateTime? EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                RaisePropertyChanged(() => EndTime);
            }
        }


        [JsonProperty("EndTime")]
        public DateTime? NbEndTime
        {
            get
            {
                // With no start the result is null even if an end is set. A start without an end
                // gives StartTime.Value.ToLastSecond(). Otherwise the chosen end is used
                // unchanged.
                if (StartTime == null)
                {
                    return null;
                }

                if (EndTime == null)
                {
                    return StartTime.Value.ToLastSecond();
                }

                return EndTime;
            }
        }
        public void Clear()
        {
            Keyword = string.Empty;
            // The existing chapter object is cleared, not replaced, so no Chapter change is
            // raised; IfOfficial, IsShared and Status keep their values.
            Chapter.Clear();
            StartTime = null;
            EndTime = null;
            LantevanSharedGroups.Clear();
        }

        /// <summary>
        /// Resets the same criteria as Clear except the chapter.
        /// </summary>
        public void ClearWithoutChapter()
        {
            Keyword = string.Empty;

            StartTime = null;
            EndTime = null;
            LantevanSharedGroups.Clear();
        }
    }
}
