/*
 * Dialog for picking a resource to embed. Its view model gets three kind names and a query seeded
 * with page size 24 and the main preparation view model's book and chapter. OK stores the list's
 * selection in SelectedItem and closes with true; the close button closes with false.
 */
using lantevan.sdk.reader.Lesson.Prepare.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.sdk.reader.Lesson.Prepare.Dialogs
{
    /// <summary>
    /// EmbedResDialog.xaml 的交互逻辑
    /// </summary>
    public partial class EmbedResDialog : Window
    {
        public Models.EmbedResItemModel SelectedItem { get; set; }

        public EmbedResDialog()
        {
            InitializeComponent();
            var vm=new EmbedResMainViewModel(new List<string> { "视频", "音频", "动画" });
            vm.QueryParam.PageSize = "24";
            // The list is copied, so clearing the query chapter leaves the main view model's
            // chapter id list alone.
            vm.QueryParam.Chapter.ChaptersId = new List<string>(PrepareLessonMainViewModel.Instance.ChapterInfo.ChaptersId);
            vm.QueryParam.Chapter.BookId = PrepareLessonMainViewModel.Instance.ChapterInfo.BookId;
            vm.QueryParam.Chapter.BookName = PrepareLessonMainViewModel.Instance.ChapterInfo.BookName;
            vm.QueryParam.Chapter.ChapterName = PrepareLessonMainViewModel.Instance.ChapterInfo.ChapterName;


            DataContext = vm;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when nothing is selected, yet the dialog result is still true.
            SelectedItem = ResLb.SelectedItem as Models.EmbedResItemModel;
            DialogResult = true;
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
