using System.Windows.Controls;

namespace Rostrum.Controls
{
    /// <summary>
    /// A text box with a hint shown while it is empty (its tooltip).
    /// </summary>
    public class TipTextBox : TextBox
    {
    }
}
