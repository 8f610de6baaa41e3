using System.Windows.Controls;

namespace SELMELIO.Controls
{
    /// <summary>
    /// 图标按钮: a flat button that shows its content as an icon (previous/next, delete, close).
    /// </summary>
    public class IconButton : Button
    {
    }
}
