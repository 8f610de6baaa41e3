using System.ComponentModel;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 资源页签: the resource tabs the pages show; the host can hide some through
    /// NbParameters.Initialize.
    /// </summary>
    public enum BrivenexResourceType
    {
        [Description("官方资源")]
        Lantevan,
        [Description("共享资源")]
        Shared,
        [Description("校本资源")]
        School
    }
}
