using System.Windows.Controls;

namespace SELMELIO.Controls.CustomControl
{
    /// <summary>
    /// 可触摸滚动: a scroll viewer that pans with a finger (both directions) as well as with the wheel.
    /// </summary>
    public class TouchableScrollViewer : ScrollViewer
    {
        public TouchableScrollViewer()
        {
            PanningMode = PanningMode.Both;
        }
    }
}
