using System.Windows;
using System.Windows.Input;
using lantevan.sdk.models;
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// The experiment tools' catalogue (a JSON list in the tool's folder), searched by keyword and
    /// paged; a double click opens the experiment.
    /// </summary>
    public partial class ExperimentDialog : Window
    {
        private ExperimentDialogViewModel mViewModel;
        private string mSourceFileName;

        public ExperimentDialog()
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
                mViewModel = new ExperimentDialogViewModel(value);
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
