using System.ComponentModel;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 我的课件的工具栏菜单: each becomes a menu entry titled by its description, which the host
    /// can hide through NbParameters.Initialize.
    /// </summary>
    public enum MyCoursewareMenu
    {
        [Description("新建课件")]
        Create,
        [Description("导入PPT")]
        CreateByPpt,
        [Description("导入课件")]
        Import,
        [Description("导出课件")]
        Export
    }
}
