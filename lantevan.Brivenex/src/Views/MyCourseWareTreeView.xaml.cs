/*
 * Lists one page of physics coursewares for a book and its chapters, and starts remote control of
 * any non-folder item the user picks. LantevanClassInitial must run first: it builds the filter,
 * logs in to BrivenexService, fills the list box and reports whether anything came back. Selecting
 * an item opens CefWindow over the main window, starts remote control, clears the selection and
 * then notifies the owner through SelectionChangedCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.RemoteControl.Commands;
using lantevan.Brivenex.Windows;

namespace lantevan.Brivenex.Views
{
    /// <summary>
    /// MyCourseWareTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class MyCourseWareTreeView : UserControl
    {
        /// <summary>
        /// Filter from the last LantevanClassInitial call; nothing else in this view reads it.
        /// </summary>
        private CourseWareFilterModel _filter;

        public Action SelectionChangedCallback { get; set; }

        public MyCourseWareTreeView()
        {
            InitializeComponent();
            coursewareLb.SelectionChanged += CoursewareLb_SelectionChanged;
        }


        public bool LantevanClassInitial(string bookid, List<string> chapterId)
        {
            // An empty chapter list is swapped for the single id "No", so the filter never carries
            // an empty chapter list; for example an empty list becomes ["No"].
            chapterId = chapterId.Any() ? chapterId : new List<string> { "No" };
            _filter = new CourseWareFilterModel();
            _filter.Chapter.ChaptersId.AddRange(chapterId);
            _filter.Chapter.BookId = bookid;
            BrivenexService.Login();
            // Only page 1 is requested, with up to 40 items sorted by last update time, so
            // anything beyond the first 40 is not shown.
            var coursewares = BrivenexService.PhysicsCoursewares(_filter, CoursewareSort.LastUpdateTime, 40, 1).Coursewares;
            coursewareLb.ItemsSource = coursewares;

            // True when that single page held at least one courseware.
            return coursewares.Any();
        }

        public async void CoursewareLb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Folders and cleared selections fall through, so picking a folder does nothing.
            if (coursewareLb.SelectedItem is PhysicsCoursewareResponse courseware && !courseware.IsFolder)
            {
                CefWindow.Instance.Owner = Application.Current.MainWindow;
                CefWindow.Instance.SetMode(true);
                await ExecuteRemoteCommand.StartRemoteControl(courseware,RemoteFrom.Brivenex, null);
                // Clearing the selection raises SelectionChanged again with a null item, which the
                // check above ignores, and lets the same courseware be chosen again.
                coursewareLb.SelectedItem = null;
                SelectionChangedCallback?.Invoke();
            }
        }
    }
}
