using System.Collections.Generic;
using Newtonsoft.Json;
using SELMELIO.Attributes;
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 保存任务执行的结果
    /// </summary>
    [Table("taskresult")]
    public class TaskResultModel : BaseModel
    {
        /// <summary>
        /// 128
        /// </summary>
        [PrimaryKey]
        [MaxLength(128)]
        [JsonProperty("resultid")]
        [Column("resultid")]
        public string ResultID { get; set; }

        /// <summary>
        /// 32
        /// </summary>
        [MaxLength(32)]
        [JsonProperty("userid")]
        [Column("userid")]
        public string UserID { get; set; }

        /// <summary>
        /// 64
        /// </summary>
        [MaxLength(64)]
        [JsonProperty("title")]
        [Column("title")]
        public string Title { get; set; }

        /// <summary>
        /// 10
        /// file
        /// </summary>
        [MaxLength(10)]
        [JsonProperty("fileformat")]
        [Column("fileformat")]
        public string FileFormat { get; set; }

        /// <summary>
        /// 10
        /// doing='1',finished='2'
        /// </summary>
        [MaxLength(10)]
        [JsonProperty("result")]
        [Column("result")]
        public string Result { get; set; }

        /// <summary>
        /// ResultFinish
        /// </summary>
        [MaxLength(32)]
        [Column("finish_time")]
        public string FinishTime { get; set; }

        /// <summary>
        /// 教材图片
        /// </summary>
        public string TbImage { get; set; }

        // 是否被选中
        public bool IsChecked { get; set; }

        /// <summary>
        /// The record's id and its tick as the transfer manager window names them (ResultID,
        /// IsChecked); the tick is shown, so it tells when it changes.
        /// </summary>
        public string TaskId { get { return ResultID; } set { ResultID = value; } }

        public bool IsCheck
        {
            get { return IsChecked; }
            set { IsChecked = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The task's files, shown by their icons (not stored).
        /// </summary>
        public List<LocalResource> ResourceList { get; set; }

        public List<LocalResource> ResAttachList { get { return ResourceList; } }
    }
}
