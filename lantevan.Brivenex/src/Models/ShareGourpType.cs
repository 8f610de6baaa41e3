namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 共享群组类型: how a courseware is shared with a group.
    /// </summary>
    public enum ShareGourpType
    {
        /// <summary>
        /// 共享给教师
        /// </summary>
        TeacherShared,

        /// <summary>
        /// 发布
        /// </summary>
        PublisherShared
    }
}
