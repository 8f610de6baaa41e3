using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SELMELIO.CalveNix;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Windows;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// 笔记列表: the user's notes in a book (within PageRange when the book is open on a page
    /// range), ordered as the book's pages: front matter (1000-1999), the body (1-999), then the
    /// back (3000-3999). A note opens on its page; a deleted note leaves the page too.
    /// </summary>
    public partial class TextbookNotes : Window
    {
        /// <summary>PvtbizType of a note among the user resources.</summary>
        private const string NoteBizType = "1";

        private readonly string mTbid;
        private readonly string mUserId;
        private readonly UserResourceDataAccess mUserResDA = new UserResourceDataAccess();
        private readonly ObservableCollection<UserResourceModel> mNotes = new ObservableCollection<UserResourceModel>();

        public TextbookNotes(string strTbid, string userID)
        {
            InitializeComponent();
            mTbid = strTbid;
            mUserId = userID;
            dgNote.ItemsSource = mNotes;
        }

        /// <summary>The first and last page number shown; null shows all.</summary>
        public int[] PageRange { get; set; }

        public GotoPage GotoPageCallBack { get; set; }

        public DelNote DelNoteCallback { get; set; }

        public OpenNote OpenNoteCallback { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var notes = (mUserResDA.GetAllNotesByTbIdAndUserID(mTbid, mUserId, NoteBizType) ?? new UserResourceModelList()).AsEnumerable();
                if (PageRange != null && PageRange.Length == 2)
                {
                    notes = notes.Where(n => n.PageNum >= PageRange[0] && n.PageNum <= PageRange[1]);
                }
                var list = notes.ToList();
                foreach (var n in list.Where(n => n.PageNum > 1000 && n.PageNum < 2000).OrderBy(n => n.PageNum)
                    .Concat(list.Where(n => n.PageNum > 0 && n.PageNum < 1000).OrderBy(n => n.PageNum))
                    .Concat(list.Where(n => n.PageNum > 3000 && n.PageNum < 4000).OrderBy(n => n.PageNum)))
                {
                    mNotes.Add(n);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void dgNote_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenSelected();
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenSelected();
        }

        /// <summary>Goes to the note's page and opens the note where it sits (OriTreePos: kind, page, left, top).</summary>
        private void OpenSelected()
        {
            var note = dgNote.SelectedItem as UserResourceModel;
            if (note == null)
            {
                return;
            }
            GotoPageCallBack?.Invoke(note.PageNum);
            var pos = note.OriTreePos?.Split(',');
            if (pos != null && pos.Length >= 4 && float.TryParse(pos[2], out var left) && float.TryParse(pos[3], out var top))
            {
                OpenNoteCallback?.Invoke(note.ID, note.PageNum, left, top);
            }
            Close();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var note = dgNote.SelectedItem as UserResourceModel;
                if (note == null || !CustomMessageBox.Info("确定删除选中笔记吗?", "确定", "取消", this))
                {
                    return;
                }
                // The page's marker goes first, while the note still names its page.
                if (!string.IsNullOrEmpty(note.OriTreePos))
                {
                    DelNoteCallback?.Invoke(note.PageNum, note.ID);
                }
                mUserResDA.TrueDelUserResources(note.ID);
                mNotes.Remove(note);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
