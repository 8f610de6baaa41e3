using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using lantevan.sdk.reader.Common.Package;
using lantevan.sdk.utility.Package;

namespace miviTo.View
{
    /// <summary>
    /// 课程包导入: imports the package given at Init (ImportContext) showing its progress; a
    /// finished import is handed to OnImportCompleted, and closing the window (or leaving a failed
    /// import) raises OnExit.
    /// </summary>
    public class ImportWin : Window
    {
        /// <summary>
        /// Raised whenever the window closes without a completed import, including a close while
        /// importing.
        /// </summary>
        public event Action OnExit;

        public event Action<ImportStatus> OnImportCompleted;

        private readonly ProgressBar mProgress = new ProgressBar { Height = 16, Maximum = 100, Margin = new Thickness(24, 0, 24, 8) };
        private readonly TextBlock mInfo = new TextBlock { Text = "正在导入课程包…", Margin = new Thickness(24, 24, 24, 12) };
        private string mPackagePath;
        private bool mCompleted;

        public ImportWin()
        {
            Title = "导入课程包";
            Width = 420;
            Height = 160;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var panel = new StackPanel();
            panel.Children.Add(mInfo);
            panel.Children.Add(mProgress);
            Content = panel;
            Loaded += ImportWin_Loaded;
            Closed += (s, e) =>
            {
                if (!mCompleted)
                {
                    OnExit?.Invoke();
                }
            };
        }

        /// <summary>
        /// Must be called before the window loads, because Loaded reads the path.
        /// </summary>
        public void Init(string packagePath)
        {
            mPackagePath = packagePath;
        }

        private async void ImportWin_Loaded(object sender, RoutedEventArgs e)
        {
            var context = new ImportContext
            {
                OnProgressChange = percent => Dispatcher.BeginInvoke(new Action(() => mProgress.Value = percent))
            };
            var status = await Task.Run(() => context.Import(mPackagePath));
            mInfo.Text = status.Info;
            // On failure the window stays open with status.Info; closing it then raises OnExit.
            if (status.State == ActionState.Completed)
            {
                // Set before Close so the Closed handler does not also raise OnExit.
                mCompleted = true;
                OnImportCompleted?.Invoke(status);
                Close();
            }
        }
    }
}
