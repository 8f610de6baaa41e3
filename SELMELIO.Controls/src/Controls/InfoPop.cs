using System.Windows.Controls.Primitives;

namespace SELMELIO.Controls.Controls
{
    /// <summary>
    /// 提示弹出框: a tooltip-like popup that opens at the mouse and closes when the mouse leaves.
    /// </summary>
    public class InfoPop : Popup
    {
        public InfoPop()
        {
            Placement = PlacementMode.Mouse;
            AllowsTransparency = true;
            StaysOpen = true;
            IsHitTestVisible = false;
        }
    }
}
