using System.Collections.Generic;
using System.Windows;
using SELMELIO.Models;
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// Picks one chapter of a book (the notes list then shows that chapter's notes).
    /// </summary>
    public partial class NoteChapterWindow : Window
    {
        private readonly TextbookSelectChapterViewModel mChapterVM = new TextbookSelectChapterViewModel();

        public NoteChapterWindow(string textbookId)
        {
            InitializeComponent();
            DataContext = mChapterVM;
            // Opens on the given book's chapter tree.
            mChapterVM.InitData(textbookId, string.Empty, false, new List<string> { textbookId });
        }

        /// <summary>
        /// The chapter confirmed.
        /// </summary>
        public string ChapterId { get; private set; }

        private void treeChapter_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A node that is not a ChaptersModel leaves no chapter selected, so OK then does
            // nothing.
            mChapterVM.SelectChapterInfo = e.NewValue as ChaptersModel;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With no chapter chosen, OK neither closes the window nor sets ChapterId.
            if (mChapterVM.SelectChapterInfo == null)
            {
                return;
            }
            ChapterId = mChapterVM.SelectChapterInfo.ID;
            // Callers read ChapterId only after a true dialog result.
            DialogResult = true;
        }
    }
}
