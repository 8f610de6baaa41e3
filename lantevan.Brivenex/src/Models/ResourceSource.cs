namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 资源来源: the type the courseware page plays a resource with (playShareyResource).
    /// </summary>
    public enum ResourceSource
    {
        /// <summary>
        /// 教材资源 (the cloud centre's, protected)
        /// </summary>
        教材资源 = 1,

        /// <summary>
        /// 我的资源
        /// </summary>
        我的资源 = 3,

        /// <summary>
        /// 篇章资源 (学科工坊, protected)
        /// </summary>
        篇章资源 = 5
    }
}
