using System.Windows;
using System.Windows.Media;

namespace Rostrum.Controls
{
    /// <summary>
    /// A MessageBoxWindow of a given size, for callers that scale it with their own window.
    /// </summary>
    public class MessageBoxWindowFixScale
    {
        /// <summary>
        /// True when the affirmative button (okText) closed the box.
        /// </summary>
        public static bool DgShow(Size size, string title, string subTitle, Window owner, DialogMode mode, string okText, string cancelText,
            string caption, DialogType type, Brush titleForeground, bool topmost)
        {
            var box = new MessageBoxWindow(title, subTitle, mode)
            {
                Width = size.Width,
                Height = size.Height,
                SizeToContent = SizeToContent.Manual,
                Topmost = topmost
            };
            box.btnOk.Content = okText;
            box.btnCancel.Content = cancelText;
            box.txtCaption.Text = caption;
            if (type == DialogType.Delete)
            {
                box.btnOk.Background = Brushes.Red;
                box.btnOk.Foreground = Brushes.White;
            }
            if (titleForeground != null)
                box.txtTitle.Foreground = titleForeground;
            return box.ShowOver(owner) == DialogResultEx.Yes;
        }
    }
}
