/*
 * Declares an empty UserControl subclass that adds no members of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace VirtualWhiteboard.Model.Control
{
    public class ToolControl : System.Windows.Controls.UserControl
    {
    }
}
