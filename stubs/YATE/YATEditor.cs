// Stand-in for the YATE rich-text editor library (not served by any registry here): the editor
// is a WPF RichTextBox; the card editor's items and toolbar work on it through that surface.
using System.Windows.Controls;

namespace YATE
{
    /// <summary>
    /// A rich-text editor: a RichTextBox whose document the card items save and load.
    /// </summary>
    public class YATEditor : RichTextBox
    {
    }
}
