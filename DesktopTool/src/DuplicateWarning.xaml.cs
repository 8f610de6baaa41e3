/*
 * Shows a one-line notice built from inline runs, giving a book name followed by a label and the
 * list of names it was already sent to. The names are highlighted in the same accent colour as the
 * book name. The runs are built when the control loads, from the values stored by the constructor.
 * The warning button opens a caution message over the owning window.
 */
using Rostrum.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace DesktopTool
{
    /// <summary>
    /// DuplicateWarning.xaml 的交互逻辑
    /// </summary>
    public partial class DuplicateWarning : UserControl
    {
        string bookName;
        List<string> duplicatList;
        bool showWaringIcon;

        public DuplicateWarning(string bookName, List<string> duplicatList,bool showWaringIcon)
        {
            InitializeComponent();
            this.bookName = bookName;
            this.duplicatList = duplicatList;
            this.showWaringIcon = showWaringIcon;
            // Hidden, unlike Collapsed, keeps the button's layout space when no icon is shown.
            btnWarning.Visibility = showWaringIcon ? Visibility.Visible : Visibility.Hidden;

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // With the icon shown, the book name is prefixed by four spaces.
            Run r = showWaringIcon ? new Run("    " + bookName + " ") : new Run(bookName + " ");
            r.FontSize = 20;
            r.Foreground = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#1592E6"));
            tbWarning.Inlines.Add(r);
            Run r2 = new Run("已发送至 ");
            r2.FontSize = 20;
            tbWarning.Inlines.Add(r2);
            // Every entry except the last gets a "、" separator; for example ["A","B","C"] renders
            // "A、B、C". An empty list leaves only the book name and label.
            duplicatList.ForEach(d =>
            {
                // IndexOf finds the first match, so a repeat of the last name also gets a
                // separator. For example, ["A","B","A"] renders "A、B、A、".
                if (duplicatList.IndexOf(d) != duplicatList.Count - 1)
                {
                    tbWarning.Inlines.Add(new Run(d + "、")
                    {
                        FontSize = 20,
                        Foreground = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#1592E6")),
                    });
                }
                else
                {
                    tbWarning.Inlines.Add(new Run(d)
                    {
                        FontSize = 20,
                        Foreground = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#1592E6")),
                    });
                }

            });
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // Passes the window that hosts this control, found through Window.GetWindow, as the
            // owner of the message.
            Rostrum.Util.CommonHelper.CreateMessage("该内容可能不符合国家法律" + System.Environment.NewLine + "法规的要求，请谨慎使用", Window.GetWindow(this), 0);
        }
    }
}
