/*
 * One entry of a school resource list, filled from the JSON keys resource_name, s_modify_time,
 * file_path and file_ecry_code. Name and modify time call OnPropertyChanged from BaseModel when
 * set; path and key do not.
 */
using SELMELIO.Models;
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model
{
    public class SchoolResModel : BaseModel
    {
        private string mSchoolResName;

        private string mSchoolResUpdateTime;

        private string mSchoolResPath;

        private string mSchoolResKey;

        [JsonProperty("resource_name")]
        public string SchoolResName
        {
            get { return mSchoolResName; }
            set { mSchoolResName = value; OnPropertyChanged(() => this.SchoolResName); }
        }

        /// <summary>
        /// The modify time is kept as the raw JSON string, and nothing here parses it into a date.
        /// </summary>
        [JsonProperty("s_modify_time")]
        public string SchoolResUpdateTime
        {
            get { return mSchoolResUpdateTime; }
            set { mSchoolResUpdateTime = value; OnPropertyChanged(() => this.SchoolResUpdateTime); }
        }

        [JsonProperty("file_path")]
        public string SchoolResPath
        {
            get { return mSchoolResPath; }
            set { mSchoolResPath = value; }
        }

        [JsonProperty("file_ecry_code")]
        public string SchoolResKey
        {
            get { return mSchoolResKey; }
            set { mSchoolResKey = value; }
        }
    }
}
