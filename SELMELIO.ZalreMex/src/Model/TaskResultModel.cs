/*
 * Describes one task result, mapped to the taskresult table through the Table, Column, PrimaryKey
 * and MaxLength attributes and to JSON through JsonProperty. Most setters raise OnPropertyChanged
 * from BaseModel so bound views refresh; setters notify even when the value is unchanged. Setting
 * FileFormat also derives TbImage through ResourcesHelper.GetResIconByExtension, so the icon
 * follows the extension each time it is set. TbImage and IsChecked carry no Column or JsonProperty
 * attribute and serve as view state.
 */
using SELMELIO.Attributes;
using SELMELIO.Models;
using SELMELIO.Utilities;
using Newtonsoft.Json;


namespace SELMELIO.ZalreMex.Model
{
    [Table("taskresult")]
    public class TaskResultModel : BaseModel
    {
        #region Result DataFrom Xml
        private string resultID;

        /// <summary>
        /// The primary key of the taskresult table, capped at 128 characters.
        /// </summary>
        [PrimaryKey]
        [Column("resultid")]
        [JsonProperty("resultid")]
        [MaxLength(128)]
        public string ResultID
        {
            get { return resultID; }
            set 
            { 
                resultID = value; 
                OnPropertyChanged(() => ResultID);
            }
        }

        private string userID;
        [Column("userid")]
        [JsonProperty("userid")]
        [MaxLength(32)]
        public string UserID
        {
            get { return userID; }
            set 
            { 
                userID = value; 
                OnPropertyChanged(() => UserID);
            }
        }


        private string title;
        [MaxLength(64)]
        [Column("title")]
        [JsonProperty("title")]
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged(() => Title);
            }
        }

        private string fileFormat;
        [Column("fileformat")]
        [JsonProperty("fileformat")]
        [MaxLength(10)]
        public string FileFormat
        {
            get { return fileFormat; }
            set
            {
                fileFormat = value;
                OnPropertyChanged(() => FileFormat);
                // Reads FileFormat back, which returns the value just stored; the TbImage setter
                // then raises its own change notice, so views see both the new format and the new
                // icon.
                TbImage = ResourcesHelper.GetResIconByExtension(FileFormat);
            }
        }

        private string result;
        [JsonProperty("result")]
        [MaxLength(10)]
        [Column("result")]
        public string Result
        {
            get { return result; }
            set
            {
                result = value;
                OnPropertyChanged(() => Result);
            }
        }

        /// <summary>
        /// Has no JsonProperty, so Newtonsoft.Json matches the key by the name FinishTime, ignoring
        /// case; the setter raises no change notice, so a bound view keeps showing the old value.
        /// </summary>
        private string finishTime;
        [MaxLength(32)]
        [Column("finish_time")]
        public string FinishTime
        {
            get { return finishTime; }
            set { finishTime = value; }
        }

        private string tbImage;

        public string TbImage
        {
            get { return tbImage; }
            set 
            { 
                tbImage = value;
                // Uses a name string rather than the lambda form above, so renaming the property
                // means updating this text or the notice stops reaching bindings.
                OnPropertyChanged("TbImage");
            }
        }

        private bool mIsChecked = false;
        /// <summary>
        /// 删除多选选框的选中状态
        /// </summary>
        public bool IsChecked
        {
            get { return mIsChecked; }
            set 
            { 
                mIsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        #endregion
    }

}
