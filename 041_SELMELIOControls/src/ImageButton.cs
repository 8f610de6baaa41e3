using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.Controls
{
    /// <summary>
    /// 图片按钮: a button drawn by its style's images or content (the close buttons of the H5
    /// players, the list buttons of the point-read client); the code only hooks its Click.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
