using SELMELIO.Controls;
using System.Windows;
using System.Windows.Controls;


namespace lantevan.sdk.reader.CustomControl
{
    /// <summary>
    /// 自定义工具栏Grid
    /// </summary>
    public class UniversalToolbarGrid : Grid
    {
    }
}
