namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 课件状态统计: sent to courseware/updateState.json as s_state.
    /// </summary>
    public enum StatisticsCourseWareState
    {
        Deleted = 1,
        Resume = 2,
        Shared = 3
    }
}
