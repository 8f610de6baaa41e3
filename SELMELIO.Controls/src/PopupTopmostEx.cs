using System.Windows.Controls.Primitives;

namespace SELMELIO.Controls
{
    /// <summary>
    /// A popup shown above its owner window (a plain WPF popup is topmost already).
    /// </summary>
    public class PopupTopmostEx : Popup
    {
    }
}
