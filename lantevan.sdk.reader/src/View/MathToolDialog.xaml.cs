using System.Windows;
using System.Windows.Input;
using lantevan.sdk.models;
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// The mathematics tools' catalogue (a JSON list in the tool's folder), filtered by kind and
    /// paged; a double click opens the tool.
    /// </summary>
    public partial class MathToolDialog : Window
    {
        private MathToolDialogViewModel mViewModel;
        private string mSourceFileName;

        public MathToolDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The catalogue file; setting it loads the list.
        /// </summary>
        public string SourceFileName
        {
            get { return mSourceFileName; }
            set
            {
                mSourceFileName = value;
                mViewModel = new MathToolDialogViewModel(value);
                DataContext = mViewModel;
            }
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (mViewModel != null && mViewModel.CurrentPage > 1)
            {
                mViewModel.CurrentPage--;
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (mViewModel != null && mViewModel.CurrentPage < mViewModel.PageCount)
            {
                mViewModel.CurrentPage++;
            }
        }

        private void resList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            mViewModel?.PreviewResItemCommand.Execute(resList.SelectedItem as MathToolModel);
        }
    }
}
