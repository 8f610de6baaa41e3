namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 课件状态 ("status" of a courseware record): the sharing codes the service writes through
    /// is_folder (0 when sharing is cancelled, 100 when shared with teachers).
    /// </summary>
    public enum CoursewareStatus
    {
        /// <summary>
        /// 未共享
        /// </summary>
        UnPublish = 0,

        /// <summary>
        /// 已共享
        /// </summary>
        Shared = 100
    }
}
