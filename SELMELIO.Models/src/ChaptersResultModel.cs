/*
 * Carries a chapter list and a result code, shaped for Json.NET, which reads the code from the
 * _APP_RESULT_OPT_CODE key.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    public class ChaptersResultModel
    {
        private ChaptersModelList chapterlist;
        private string result;

        /// <summary>
        /// With no JsonProperty attribute, Json.NET matches this list by the property name
        /// Chapterlist.
        /// </summary>
        public ChaptersModelList Chapterlist
        {
            get { return this.chapterlist; }
            set { this.chapterlist = value; }
        }

        /// <summary>
        ///     Gets or sets result.
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result
        {
            get { return this.result; }
            set { this.result = value; }
        }
    }
}
