using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.Controls
{
    /// <summary>
    /// 图片按钮: a button drawn by its style's images; the code only hooks its Click.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
