/*
 * Holds one home-screen entry read from JSON by Newtonsoft, where the id, name and bookhead keys
 * fill Tbid, BookName and BookThumb. Each of those setters stores the value and then raises a
 * change notification through the inherited OnPropertyChanged, so bound views refresh after every
 * assignment. Course entries arrive as a list of id and title pairs.
 */
using SELMELIO.Models;
using SELMELIO.SelvaRa.ViewModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.SelvaRa.ViewModel
{
    public class MyHomeModel : BaseModel
    {
        private string mTbid;
        [JsonProperty(PropertyName = "id")]
        public string Tbid
        {
            get { return mTbid; }
            set
            {
                mTbid = value;
                // The notification fires after the field is written, so listeners reading Tbid see
                // the new value, and it fires even when the value is unchanged.
                OnPropertyChanged(() => Tbid);
            }
        }

        private string mBookName;
        [JsonProperty(PropertyName = "name")]
        public string BookName
        {
            get { return mBookName; }
            set
            {
                mBookName = value;
                OnPropertyChanged(() => BookName);
            }
        }

        private string mBookThumb;
        [JsonProperty(PropertyName = "bookhead")]
        public string BookThumb
        {
            get { return mBookThumb; }
            set
            {
                mBookThumb = value;
                OnPropertyChanged(() => BookThumb);
            }
        }
        /// <summary>
        /// Plain auto-property, so assigning or editing this list raises no notification, unlike
        /// the other properties.
        /// </summary>
        [JsonProperty(PropertyName = "list")]
        public List<HomeCourseModel> LstHomeCourse { get; set; }

        private string mCourseId1;

        /// <summary>
        /// Carries no JsonProperty attribute, so no renamed key maps to it.
        /// </summary>
        public string CourseId1
        {
            get { return mCourseId1; }
            set
            {
                mCourseId1 = value;
                OnPropertyChanged(() => CourseId1);
            }
        }
        private string mCourseId2;

        public string CourseId2
        {
            get { return mCourseId2; }
            set
            {
                mCourseId2 = value;
                OnPropertyChanged(() => CourseId2);
            }
        }

        private string mCourseTitle1;

        public string CourseTitle1
        {
            get { return mCourseTitle1; }
            set
            {
                mCourseTitle1 = value;
                OnPropertyChanged(() => CourseTitle1);
            }
        }
        private string mCourseTitle2;

        public string CourseTitle2
        {
            get { return mCourseTitle2; }
            set
            {
                mCourseTitle2 = value;
                OnPropertyChanged(() => CourseTitle2);
            }
        }
    }

    /// <summary>
    /// One entry of the list array, with plain properties that raise no change notification.
    /// </summary>
    public class HomeCourseModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }
    }
}
