using System.Windows.Controls;

namespace Rostrum.Controls
{
    /// <summary>
    /// A button shown as a picture (its content).
    /// </summary>
    public class ImageButton : Button
    {
    }
}
