namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 课件创建方式: sent to courseware/save.json as a number.
    /// </summary>
    public enum StatisticsCourseWareCreateType
    {
        New = 1,
        Import = 2,
        Reference = 3,
        Quoted = 4
    }
}
