/*
 * Shows one user's notes for one textbook in a draggable window, and hands page jumps and
 * deletions back to the host through settable callbacks. The textbook and user ids are kept by the
 * constructor, and they are only used once the window has loaded, when TextBookNoteViewModel is
 * created, bound as the data context and filled. Clicking a note title finds that row's note,
 * passes its page number to GotoPageCallBack and closes the window. Deleting asks for
 * confirmation, notifies DelNoteCallback for notes that have an OriTreePos, and then lets the view
 * model remove the note.
 */
namespace SELMELIO.ZalreMex.View
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using SELMELIO.ZalreMex.ViewModel;
    using SELMELIO.Models;
    using SELMELIO.LocalDB;
    using SELMELIO.Utilities;
    using System.Windows.Controls.Primitives;
    using SELMELIO.Windows;
    using SELMELIO.ZalreMex.Paramter;

    /// <summary>
    /// TextBookNotes.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookNotes : Window
    {
        /// <summary>
        /// Stays null until Window_Loaded runs, so the click handlers depend on the window having
        /// loaded first.
        /// </summary>
        private TextBookNoteViewModel mNoteVM = null; //批注流程所用viewmodel 
        private string mTbid = null;
        private string mUserID = string.Empty;

        /// <summary>
        /// 定位到指定页码
        /// </summary>
        public GotoPage GotoPageCallBack { get; set; }

        /// <summary>
        /// 删除批注
        /// </summary>
        public DelNote DelNoteCallback { get; set; }

        /// <summary>
        /// 打开批注
        /// </summary>
        public OpenNote OpenNoteCallback { get; set; }

        /// <summary>
        /// TextBookNotes
        /// </summary>
        /// <param name="strTbid">strTbid</param>
        /// <param name="userID">userID</param>
        public TextBookNotes(string strTbid, string userID)
        {
            InitializeComponent();
            this.mTbid = strTbid;
            this.mUserID = userID;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 滑动
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is down, so the check keeps it from being
            // called in any other state.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// 窗口加载完毕
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model is set as DataContext before InitNote fills it, so the bindings
                // are already attached when the notes arrive; if InitNote throws, the error is
                // only logged and the window stays open.
                this.mNoteVM = new TextBookNoteViewModel();
                this.DataContext = this.mNoteVM;
                this.mNoteVM.InitNote(this.mTbid, this.mUserID);
            }
            catch (Exception ext)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ext.ToString());
            }
        }

        /// <summary>
        /// 批注跳转
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void lblNoteTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var clickedElement = e.OriginalSource as DependencyObject;

                // Walks up from the element that was actually hit to its DataGridCell, because the
                // cell's DataContext is the row's note.
                var cell = clickedElement.VisualUpwardSearch<DataGridCell>() as DataGridCell;

                SELMELIO.Models.UserResourceModel noteInfo = cell.DataContext as SELMELIO.Models.UserResourceModel;
                // The window closes only when a note was found.
                if(this.GotoPageAndOpenNote(noteInfo))
                    this.Close();
            }
            catch (Exception ext)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ext.ToString());
            }            
        }

        /// <summary>
        /// 跳转页面
        /// </summary>
        /// <param name="noteInfo"></param>
        private bool GotoPageAndOpenNote(SELMELIO.Models.UserResourceModel noteInfo)
        {
            if (noteInfo == null)
                return false;

            // A note counts as handled even when no callback is set, so the window still closes;
            // for example, clicking a note on page 5 with a callback set calls GotoPageCallBack(5)
            // and then closes.
            if (GotoPageCallBack != null)
            {
                this.GotoPageCallBack(noteInfo.PageNum);
            }

            return true;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The delete button sits in a row, so the clicked row's note becomes SelectNote
                // first; with nothing selected, or a selection no longer in the list,
                // nothing is deleted.
                var rowNote = (sender as FrameworkElement)?.DataContext as SELMELIO.Models.UserResourceModel;
                if (rowNote != null)
                    this.mNoteVM.SelectNote = rowNote;
                if (this.mNoteVM.SelectNote == null)
                    return;
                if (!this.mNoteVM.LstNotes.Contains(this.mNoteVM.SelectNote))
                    return;

                // Question returns a nullable result, so both "no" and dismissing the dialog stop
                // the delete.
                if (CustomMessageBox.Question("确定删除选中批注吗?", "提示", owner: (Window)this) != true)
                {
                    return;
                }

                // The host is told only about notes with a non-empty OriTreePos, and it receives
                // the page and ID from SelectNote before the view model's DelNote runs.
                if(!string.IsNullOrEmpty(this.mNoteVM.SelectNote.OriTreePos))
                    this.DelNoteCallback?.Invoke(this.mNoteVM.SelectNote.PageNum, this.mNoteVM.SelectNote.ID);

                this.mNoteVM.DelNote();
            }
            catch (Exception ext)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ext.ToString());
            }            
        }
    }
}
