/*
 * Places a DigiBookShelf control in mainGrid and replaces the SDK's owner-visibility callback with
 * one that does nothing.
 */
using DigiBook;
using DigiBook.SDK.Context;
using Student.Util;
using System.Windows;
using System.Windows.Controls;
using Window = System.Windows.Window;

namespace Student
{
    /// <summary>
    /// 公共书架
    /// </summary>
    public partial class ucDigiBookShelf : UserControl
    {

        private int ClickTimes = 0;
        public ucDigiBookShelf()
        {
            InitializeComponent();
            DigiBookShelf bookShelf = new DigiBookShelf();
            mainGrid.Children.Add(bookShelf);

            // The callback lives on the DigiSDKContext type, so it applies process-wide, and every
            // new instance assigns it again.
            DigiSDKContext.dlgSetOwnerVisibility = (state, window) =>
            {
            };

            Loaded += UcDigiBookShelf_Loaded;
        }

        private void UcDigiBookShelf_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
