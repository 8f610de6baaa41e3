using System.Windows;

namespace Student
{
    /// <summary>
    /// The update's download progress; versionUpdateModel does the update.
    /// </summary>
    public partial class VersionUpdate : Window
    {
        public VersionUpdateModel versionUpdateModel { get; }

        public VersionUpdate()
        {
            InitializeComponent();
            DataContext = versionUpdateModel = new VersionUpdateModel(this);
        }
    }
}
