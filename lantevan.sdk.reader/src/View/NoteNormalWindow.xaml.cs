using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using SELMELIO.Logs;
using SELMELIO.Utilities;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// The note pop-up of the reader: one window, made once and shown for each note anchored on a
    /// page. It shows the note's text file, saves it through SaveNoteDataCallBack and deletes the
    /// note's anchor through DelNoteCallback and its row; closing only hides it.
    /// </summary>
    public partial class NoteNormalWindow : Window
    {
        /// <summary>
        /// The length of the text's first line kept as the note's title.
        /// </summary>
        private const int TitleLength = 10;

        private string mNoteId;
        private string mFilePath;
        private int mPageNum;

        public NoteNormalWindow()
        {
            InitializeComponent();
        }

        public SaveNoteData SaveNoteDataCallBack { get; set; }

        public DelNote DelNoteCallback { get; set; }

        /// <summary>
        /// Starts hidden and empty.
        /// </summary>
        public void InitNote()
        {
            mNoteId = string.Empty;
            mFilePath = string.Empty;
            txtContent.Text = string.Empty;
            Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows the note read from strFilePath, at the reader's client point (x, y) in device
        /// pixels, or centred on the owner when x or y is -1. A new note (isEdit) opens for
        /// editing; a read-only note can be neither edited nor deleted.
        /// </summary>
        public void ShowNote(string id, string strFilePath, int pageNum, bool isReadOnly = false, double x = -1, double y = -1, bool isEdit = false)
        {
            mNoteId = id;
            mFilePath = strFilePath;
            mPageNum = pageNum;
            try
            {
                txtContent.Text = File.Exists(strFilePath) ? File.ReadAllText(strFilePath, Encoding.UTF8) : string.Empty;
            }
            catch (Exception ex)
            {
                txtContent.Text = string.Empty;
                LogHelper.Instance.Error("读取笔记失败！" + ex);
            }
            SetEditState(!isReadOnly && isEdit);
            btnEdit.Visibility = !isReadOnly && !isEdit ? Visibility.Visible : Visibility.Collapsed;
            btnDelete.Visibility = isReadOnly ? Visibility.Collapsed : Visibility.Visible;

            if (x >= 0 && y >= 0 && Owner != null)
            {
                var ownerPos = Owner.PointToScreen(new Point(0, 0));
                var pos = Owner.GetTransformFromDevice().Transform(new Point(ownerPos.X + x, ownerPos.Y + y));
                WindowStartupLocation = WindowStartupLocation.Manual;
                Left = Math.Min(pos.X, SystemParameters.WorkArea.Right - Width);
                Top = Math.Min(pos.Y, SystemParameters.WorkArea.Bottom - Height);
            }
            else if (Owner != null)
            {
                Left = Owner.Left + (Owner.ActualWidth - Width) / 2;
                Top = Owner.Top + (Owner.ActualHeight - Height) / 2;
            }
            Show();
            Activate();
            if (!txtContent.IsReadOnly)
            {
                txtContent.Focus();
                txtContent.CaretIndex = txtContent.Text.Length;
            }
        }

        public void HideNote()
        {
            Visibility = Visibility.Hidden;
        }

        private void SetEditState(bool editable)
        {
            txtContent.IsReadOnly = !editable;
            btnSave.Visibility = editable ? Visibility.Visible : Visibility.Collapsed;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            btnEdit.Visibility = Visibility.Collapsed;
            SetEditState(true);
            txtContent.Focus();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string content = txtContent.Text;
            string firstLine = content.Trim().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries) is string[] lines && lines.Length > 0 ? lines[0] : string.Empty;
            string title = firstLine.Length > TitleLength ? firstLine.Substring(0, TitleLength) : firstLine;
            if (SaveNoteDataCallBack == null || SaveNoteDataCallBack(mNoteId, mFilePath, content, title))
            {
                HideNote();
            }
            else
            {
                MessageBox.Show(this, "笔记保存失败！");
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DelNoteCallback?.Invoke(mPageNum, mNoteId);
            new SELMELIO.CalveNix.UserResourceDataAccess().TrueDelUserResources(mNoteId);
            HideNote();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            HideNote();
        }
    }
}
