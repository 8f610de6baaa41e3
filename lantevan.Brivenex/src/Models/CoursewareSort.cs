namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 课件排序: sent to the courseware service as the number of the sort parameter.
    /// </summary>
    public enum CoursewareSort
    {
        /// <summary>
        /// 最后更新时间
        /// </summary>
        LastUpdateTime = 0
    }
}
