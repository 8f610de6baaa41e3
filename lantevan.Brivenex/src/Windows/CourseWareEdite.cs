namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// Sent with the "editecoursewaretoken" token when a window opens a course (true) and when it
    /// closes (false).
    /// </summary>
    public class CourseWareEdite
    {
        /// <summary>
        /// 课件Id
        /// </summary>
        public string CourseWareId { get; set; }
        /// <summary>
        /// 课件是否在编辑
        /// </summary>
        public bool IsEdite { get; set; }
    }
}
