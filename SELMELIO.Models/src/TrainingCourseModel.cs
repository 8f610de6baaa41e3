/*
 * Holds a course's title, identifier and two further string codes in private fields, each exposed
 * through a plain get/set property, on top of BaseModel.
 */
namespace SELMELIO.Models
{
    public class TrainingCourseModel : BaseModel
    {
        /// <summary>
        /// Backing fields stay null until assigned; the setters store values as given, with no
        /// validation or trimming.
        /// </summary>
        private string mTitle;
        private string mCourseId;
        private string mXdId;
        private string mXkId;

        /// <summary>
        /// 课程名称
        /// </summary>
        public string Title
        {
            set { mTitle = value; }
            get { return mTitle; }
        }

        /// <summary>
        /// 课程标识
        /// </summary>
        public string CourseId
        {
            set { mCourseId = value; }
            get { return mCourseId; }
        }

        /// <summary>
        /// 修读类型
        /// </summary>
        public string XdId
        {
            set { mXdId = value; }
            get { return mXdId; }
        }

        public string XkId
        {
            set { mXkId = value; }
            get { return mXkId; }
        }
    }
}
