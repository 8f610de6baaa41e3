/*
 * Binds a JSON result for Newtonsoft.Json. MyHomeResultModel wraps a message, an s_state code and
 * a list of MyHomeModel book entries. Each entry carries its courses as a list of HomeCourseModel
 * id and title pairs. Properties with a JsonProperty attribute bind to the key it names, and the
 * rest bind under their own property names.
 */
namespace SELMELIO.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class MyHomeModel : BaseModel
    {
        private string mTbid;
        private string mBookName;
        private string mBookThumb;
        private string mCourseId1;
        private string mCourseId2;
        private string mCourseTitle1;
        private string mCourseTitle2;
        /// <summary>
        /// Starts as true, so an entry whose JSON has no IsUsePinyinFont key still reads true after
        /// deserialization, not false.
        /// </summary>
        private bool mIsUsePinyinFont = true;

        [JsonProperty("id")]
        public string Tbid { get { return mTbid; } set { mTbid = value; } }

        [JsonProperty("name")]
        public string BookName { get { return mBookName; } set { mBookName = value; } }

        [JsonProperty("s_create_time")]
        public string Time { get; set; }

        /// <summary>
        /// This property has no JsonProperty attribute, so Newtonsoft.Json reads and writes it
        /// under the key PageNum, unlike Time above, which uses s_create_time.
        /// </summary>
        public string PageNum { get; set; }

        [JsonProperty("bookhead")]
        public string BookThumb { get { return mBookThumb; } set { mBookThumb = value; } }

        [JsonProperty("list")]
        public List<HomeCourseModel> LstHomeCourse { get; set; }

        public string CourseId1 { get { return mCourseId1; } set { mCourseId1 = value; } }

        public string CourseId2 { get { return mCourseId2; } set { mCourseId2 = value; } }

        public string CourseTitle1 { get { return mCourseTitle1; } set { mCourseTitle1 = value; } }

        public string CourseTitle2 { get { return mCourseTitle2; } set { mCourseTitle2 = value; } }

        public bool IsUsePinyinFont { get { return mIsUsePinyinFont; } set { mIsUsePinyinFont = value; } }
    }

    public class HomeCourseModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    public class MyHomeResultModel
    {
        [JsonProperty("msg")]
        public string Msg { get; set; }

        [JsonProperty("data")]
        public List<MyHomeModel> lstMyHomeData { get; set; }

        [JsonProperty("s_state")]
        public int State { get; set; }
    }
}
