using System.Windows;
using SELMELIO.Models;
using lantevan.sdk.reader.ViewModel;
using ChaptersInfo = lantevan.sdk.reader.Lesson.Prepare.Models.ChaptersInfo;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// The button shown beside a resource window opened from the book: adds that resource to the
    /// favourites (MyCollectionViewModel) of the chapter shown in the side bar, then closes.
    /// </summary>
    public partial class AddCardDataWindow : Window
    {
        private readonly string mResId;
        private readonly ChaptersInfo mChaptersInfo;

        public AddCardDataWindow(string resid, ChaptersInfo chaptersInfo)
        {
            InitializeComponent();
            mResId = resid;
            mChaptersInfo = chaptersInfo;
        }

        /// <summary>
        /// The resource as a user resource, when it is one (added as such).
        /// </summary>
        public UserResourceModel UserRes { get; set; }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            MyCollectionViewModel.Instance.AddResItem(mResId, userRes: UserRes, chaptersInfo: mChaptersInfo);
            Close();
        }
    }
}
