using System.Windows.Input;
using SELMELIO.Magnifier.SpotLight.UserControls;

namespace SELMELIO.Magnifier.SpotLight.Behaviors
{
    /// <summary>
    /// Drags one of this library's resize handles; the moves are reported through
    /// PointControl.WhenPointControlMovedHandler.
    /// </summary>
    public class ControlDragBehavior : SELMELIO.SpotLightLib.SpotLight.Behaviors.ControlDragBehavior
    {
        protected override void OnMoved(MouseEventArgs e)
        {
            PointControl.WhenPointControlMovedHandler?.Invoke(AssociatedObject, e);
        }
    }
}
