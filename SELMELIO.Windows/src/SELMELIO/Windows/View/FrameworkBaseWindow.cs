using System.Windows;

namespace SELMELIO.Windows.View
{
    /// <summary>
    /// Base of the full-screen tool windows.
    /// </summary>
    public class FrameworkBaseWindow : Window
    {
    }
}
