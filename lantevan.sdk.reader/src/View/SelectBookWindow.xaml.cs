/*
 * Runs a dialog for picking textbooks from a fixed set of books. The constructor loads the books
 * whose ids are passed in, together with the stage, subject and publisher lists, and the Loaded
 * handler applies the initial stage, subject or publisher and the subject licence check. After
 * that, FilterBookData rebuilds the left list (LstBook) from the master list on each click of a
 * stage, subject or publisher, leaving out books already chosen. Clicking a book moves a matching
 * version into SelectedLstBook, and the delete button puts it back. On OK each chosen book gets
 * its Flag set and DialogResult becomes true, so SelectedLstBook holds the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SELMELIO.Data;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.Windows;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    ///     SelectBookWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectBookWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Data access object built in the constructor and used only there, to load each book by
        /// id.
        /// </summary>
        private TextBookInfoDataAccess mBookInfoDA;

        /// <summary>
        ///     常量服务
        /// </summary>
        private ConstDatasHelper constDataOper;

        /// <summary>
        /// Master list of every book loaded in the constructor. It is not changed afterwards;
        /// LstBook and SelectedLstBook hold entries taken from it.
        /// </summary>
        private List<TextBookInfoModel> mALlTextBookInfo;

        /// <summary>
        /// Initial stage, subject and publisher values passed to the constructor; null means no
        /// preselection. They are read in the Loaded handler.
        /// </summary>
        private string mInitXd;
        private string mInitXk;
        private string mInitPublisher;
        private List<string> mLstInitBook;
        /// <summary>
        /// When true, only books whose XkId is in the licensed subject list from
        /// AuthorizeHelper.CanStudyXK are shown, both on load and in every later filter.
        /// </summary>
        private bool mOnlyAuthorize;

        /// <summary>
        /// Full subject tree for the initial stage. Its entries carry child subjects in Childs, and
        /// RefreshXKsByXD and the Loaded handler build LstXK from those children.
        /// </summary>
        private MetaList mAllXK;

        private bool mShowSelectedBookLstNoData;
        private bool mShowBookLstNoData;
        /// <summary>
        /// Backing field for GetBookInfoCallBack. It is stored and returned but not called anywhere
        /// in this class.
        /// </summary>
        private GetBookInfo py;

        #region 依赖属性

        /// <summary>
        /// The five lists are dependency properties with a null default, so that XAML bindings
        /// follow whenever a whole new list is assigned. The constructor assigns empty collections
        /// to LstBook and SelectedLstBook before the first bind.
        /// </summary>
        public static readonly DependencyProperty LstXDProperty =
            DependencyProperty.Register("LstXD", typeof(MetaList), typeof(SelectBookWindow),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty LstXKProperty =
            DependencyProperty.Register("LstXK", typeof(MetaList), typeof(SelectBookWindow),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty LstPublisherProperty =
            DependencyProperty.Register("LstPublisher", typeof(MetaList), typeof(SelectBookWindow),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty LstBookProperty =
            DependencyProperty.Register("LstBook", typeof(ObservableCollection<TextBookInfoModel>),
                typeof(SelectBookWindow), new UIPropertyMetadata(null));

        public static readonly DependencyProperty SelectedLstBookProperty =
            DependencyProperty.Register("SelectedLstBook", typeof(ObservableCollection<TextBookInfoModel>),
                typeof(SelectBookWindow), new UIPropertyMetadata(null));

        #endregion

        #region 属性

        public GetBookInfo GetBookInfoCallBack
        {
            get { return py; }
            set { py = value; }
        }

        /// <summary>
        /// The two no-data flags are plain CLR properties, so their setters raise PropertyChanged
        /// by hand for bindings to see a change.
        /// </summary>
        public bool ShowSelectedBookLstNoData
        {
            get { return mShowSelectedBookLstNoData; }
            set
            {
                mShowSelectedBookLstNoData = value;
                OnPropertyRaised("ShowSelectedBookLstNoData");
            }
        }

        public bool ShowBookLstNoData
        {
            get { return mShowBookLstNoData; }
            set
            {
                mShowBookLstNoData = value;
                OnPropertyRaised("ShowBookLstNoData");
            }
        }

        /// <summary>
        ///     学段信息列表
        /// </summary>
        public MetaList LstXD
        {
            get { return (MetaList)GetValue(LstXDProperty); }
            set { SetValue(LstXDProperty, value); }
        }

        /// <summary>
        ///     学科信息列表
        /// </summary>
        public MetaList LstXK
        {
            get { return (MetaList)GetValue(LstXKProperty); }
            set { SetValue(LstXKProperty, value); }
        }

        /// <summary>
        ///     出版社信息列表
        /// </summary>
        public MetaList LstPublisher
        {
            get { return (MetaList)GetValue(LstPublisherProperty); }
            set { SetValue(LstPublisherProperty, value); }
        }

        /// <summary>
        ///     教材列表
        /// </summary>
        public ObservableCollection<TextBookInfoModel> LstBook
        {
            get { return (ObservableCollection<TextBookInfoModel>)GetValue(LstBookProperty); }
            set { SetValue(LstBookProperty, value); }
        }

        /// <summary>
        ///     选中的教材列表
        /// </summary>
        public ObservableCollection<TextBookInfoModel> SelectedLstBook
        {
            get { return (ObservableCollection<TextBookInfoModel>)GetValue(SelectedLstBookProperty); }
            set { SetValue(SelectedLstBookProperty, value); }
        }

        #endregion

        #region 事件

        /// <summary>
        /// PropertyChanged is backed by this private delegate so that OnPropertyRaised can invoke
        /// it directly.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached; with none, nothing
        /// happens.
        /// </summary>
        private void OnPropertyRaised(string propertyname)
        {
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }

        #endregion

        /// <summary>
        /// authorizeFlg defaults to true, so callers that leave it out get the licence filter. Each
        /// of xd, xk and publisher may be null to skip that preselection.
        /// </summary>
        public SelectBookWindow(string xd, string xk, string publisher, List<string> bookids, bool authorizeFlg = true)
        {
            InitializeComponent();
            mInitXd = xd;
            mInitXk = xk;
            mInitPublisher = publisher;
            mLstInitBook = bookids;
            mOnlyAuthorize = authorizeFlg;
            LstBook = new ObservableCollection<TextBookInfoModel>();
            SelectedLstBook = new ObservableCollection<TextBookInfoModel>();
            Loaded += SelectBookWindow_Loaded;

            // Both services are set up before the meta lists below are read from them.
            mBookInfoDA = new TextBookInfoDataAccess("LINE");
            constDataOper = ConstDatasHelper.GetInstance();

            // mLstInitBook is overwritten here with the items of a fixed string split on commas,
            // replacing the list passed in as bookids.
            mLstInitBook = "LINE".SplitFilter(",").ToList();
            // LstXK starts as the full subject tree for the initial stage; the Loaded handler may
            // narrow it to that stage's children.
            mAllXK = constDataOper.GetDataPhaseId(mInitXd);
            LstXK = mAllXK;
            LstXD = constDataOper.GetMetaListByTypeID(12);
            LstPublisher = new MetaList(DownLoad.Oper.DownLoadModel.LstPublish());

            mALlTextBookInfo = new List<TextBookInfoModel>();
            // One query per id, and every result found is added. If a query finds nothing, that
            // id is skipped. A null id is queried as an empty string.
            foreach (string bookId in bookids)
            {
                // Single quotes in the id are doubled so the id stays inside the quoted literal of
                // the query text; for example O'Neil becomes O''Neil.
                TextBookInfoModel mode = mBookInfoDA.Query(" BookID = '{0}'".FormatEx((bookId ?? "").Replace("'", "''")));
                if (mode != null)
                    mALlTextBookInfo.Add(mode);
            }
        }

        /// <summary>
        /// Runs once the window is loaded, so the named list controls exist before their
        /// SelectedItem is set. If authorization is on and no subject is licensed, the whole block
        /// is skipped and LstBook stays empty.
        /// </summary>
        private void SelectBookWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // When authorization is off, cData stays empty. The subject list further down then
            // takes all children of the initial entry instead.
            List<string> cData = mOnlyAuthorize ? Authorize.Oper.AuthorizeHelper.CanStudyXK() : new List<string>();
            if (!mOnlyAuthorize || cData.Count > 0)
            {
                // The first fill of LstBook applies only the licence check, ordered by Term. The
                // preselections below then refilter it.
                LstBook =
                    new ObservableCollection<TextBookInfoModel>(
                        mALlTextBookInfo.Where(c => !mOnlyAuthorize || cData.Contains(c.XkId)).OrderBy(r => r.Term));

                // The publisher is matched on MetaValue, and the list is filtered only when a
                // match is found; an unknown publisher leaves the list as built above.
                if (mInitPublisher != null)
                {
                    lstPublisher.SelectedItem = LstPublisher.MetaModelList.FirstOrDefault(c => c.MetaValue == mInitPublisher);
                    if (lstPublisher.SelectedItem != null)
                        FilterBookData();
                }

                // A subject preselection takes precedence: the stage branch below runs only when
                // mInitXk is null.
                if (mInitXk != null)
                {
                    MetaModel tmpXK = mAllXK.MetaModelList.FirstOrDefault(c => c.MetaValue == mInitXk);

                    if (tmpXK != null)
                    {
                        // Only children of the initial entry that match a licensed subject are
                        // kept, in the order of cData. Ids with no matching child are dropped.
                        // With authorization off, all children are kept.
                        LstXK = new MetaList(mOnlyAuthorize
                            ? cData.Select(c => tmpXK.Childs.FirstOrDefault(r => r.MetaValue == c))
                                .Where(c => c != null).ToList()
                            : tmpXK.Childs.ToList());
                        // An entry with an empty MetaValue goes first. Because FilterBookData
                        // skips the subject filter for an empty value, choosing it shows every
                        // subject.
                        LstXK.InsertItem(0, new MetaModel {MetaName = "LINE", MetaValue = ""});
                        // If mInitXk is not among the kept subjects, for example when it is
                        // unlicensed, the empty entry is selected instead, so no subject filter
                        // applies.
                        string curXk = LstXK.MetaModelList.FirstOrDefault(c => c.MetaValue == mInitXk) == null
                            ? ""
                            : mInitXk;
                        LstXK.CurrentValue = curXk;
                        FilterBookData();
                    }

                    // Focus moves to the subject list whenever mInitXk is given, even when no
                    // matching entry was found.
                    lstboxXK.Focus();
                }
                else if (mInitXd != null)
                {
                    lstboxXD.SelectedItem = LstXD.MetaModelList.FirstOrDefault(c => c.MetaValue == mInitXd);
                    if (lstboxXD.SelectedItem != null)
                        FilterBookData();
                }
            }
        }

        private void TitleBor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Every chosen book has its Flag set to the same fixed value before the dialog closes with
        /// a true result.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            foreach (TextBookInfoModel model in SelectedLstBook)
                model.Flag = "LINE";

            DialogResult = true;
            Close();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.WindowEffectFadeBegin();
        }

        /// <summary>
        ///     根据学段、学科、出版社筛选教材数据
        /// </summary>
        private void FilterBookData()
        {
            // The filters are chained lazily on the master list and run only when the new
            // collection is built at the end.
            IEnumerable<TextBookInfoModel> list = mALlTextBookInfo;

            MetaModel xd = LstXD.CurrentItem;
            MetaModel xk = LstXK.CurrentItem;
            MetaModel publisher = LstPublisher.CurrentItem;
            string selectXD = xd == null ? null : xd.MetaValue;
            string selectXK = xk == null ? null : xk.MetaValue;
            // The publisher is selected by MetaValue, but books are compared by MetaName, because
            // Publisher on a book holds the name. An empty MetaValue means all publishers.
            string selectPublisher = publisher == null || string.IsNullOrEmpty(publisher.MetaValue)
                ? null
                : publisher.MetaName;

            // For each of stage, subject and publisher, a null or empty value skips that filter;
            // for example, the leading empty entry in LstXK disables the subject filter.
            if (!string.IsNullOrEmpty(selectXD))
                list = list.Where(book => book.XdId == selectXD);
            if (!string.IsNullOrEmpty(selectXK))
                list = list.Where(book => book.XkId == selectXK);
            if (!string.IsNullOrEmpty(selectPublisher))
                list = list.Where(book => book.Publisher == selectPublisher);
            if (mOnlyAuthorize)
            {
                // The licensed subject list is fetched again on every filter, not cached from the
                // Loaded handler.
                List<string> cData = Authorize.Oper.AuthorizeHelper.CanStudyXK();
                list = list.Where(book => cData.Contains(book.XkId));
            }
            // Null entries in SelectedLstBook are ignored when matching chosen books by BookID.
            list = list.Where(book => !SelectedLstBook.Any(s => s != null && s.BookID == book.BookID));

            // The list is rebuilt from all books on every filter. Books already moved to the
            // chosen list are left out.
            LstBook = new ObservableCollection<TextBookInfoModel>(list.OrderBy(r => r.Term));
        }

        /// <summary>
        ///     根据学段修改学科数据
        /// </summary>
        public void RefreshXKsByXD(string xdId, MetaList allXK, string curXkId)
        {
            // Picks the stage entry with the given id. If none matches, it falls back to the first
            // entry whose value equals a fixed string; ElementAt(0) throws
            // ArgumentOutOfRangeException when there is no such entry either.
            MetaModel metas = allXK.MetaModelList.FirstOrDefault(c => c.MetaValue == xdId) ??
                               allXK.MetaModelList.Where(c => c.MetaValue == "LINE").ElementAt(0);
            LstXK = new MetaList(metas.Childs.ToList());
            // Unlike the Loaded handler, this leading entry gets a non-empty MetaValue, so
            // FilterBookData applies it as a subject filter.
            LstXK.InsertItem(0, new MetaModel() { MetaName = "LINE", MetaValue = "LINE" });
            // curXkId is kept when it names a child of the stage; otherwise selection falls back
            // to the leading entry.
            LstXK.CurrentValue = LstXK.MetaModelList.FirstOrDefault(c => c.MetaValue == curXkId) == null ? "LINE" : curXkId;
            FilterBookData();
        }

        #region 筛选数据

        /// <summary>
        ///     学段被选择后刷新数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioXd_Click(object sender, RoutedEventArgs e)
        {
            // Assumes a stage is selected; a null CurrentItem would throw on MetaValue.
            // RefreshXKsByXD then replaces LstXK again and filters once, and the list is filtered
            // a second time here.
            MetaModel xd = LstXD.CurrentItem;
            LstXK = mAllXK;
            RefreshXKsByXD(xd.MetaValue, mAllXK, "LINE");
            FilterBookData();
        }

        /// <summary>
        ///     学科被选择后刷新数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioXk_Click(object sender, RoutedEventArgs e)
        {
            FilterBookData();
        }

        /// <summary>
        ///     出版社被选择后刷新数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioPublisher_Click(object sender, RoutedEventArgs e)
        {
            FilterBookData();
        }

        #endregion

        /// <summary>
        ///     添加选中的书
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbBook_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the BookID. Everything before the first occurrence of a fixed
            // marker is the textbook code used for the version config key; with no marker, the
            // whole id is used.
            Button btn = (Button)sender;
            string bookId = btn.Tag.ToString();

            String textBookCode;
            var indexOfUnderscore = bookId.IndexOf("LINE");
            if (indexOfUnderscore == -1)
            {
                textBookCode = bookId;
            }
            else
            {
                textBookCode = bookId.Substring(0, indexOfUnderscore);
            }

            // A book not in LstBook takes the first branch, where its version comes from local
            // config instead of from the listed entry.
            TextBookInfoModel book = LstBook.FirstOrDefault(c => c.BookID == bookId);
            if (book == null)
            {
                string localVersionKey = ConstDatasHelper.VersionInfoKeyPrefix + textBookCode;
                string localVersionPort = ConstDatasHelper.ReadConfig(localVersionKey);
                string localVersion;
                // With no config value, a fixed default version is used.
                if (localVersionPort == null)
                {
                    //默认云端版本4.0和easys
                    localVersion = "LINE";
                }
                else
                {
                    localVersion = localVersionPort;

                }
                // Prefers the copy with the configured version and falls back to any book with
                // that id. Nothing is removed from LstBook in this branch.
                TextBookInfoModel selectedBook = mALlTextBookInfo.FirstOrDefault(c => c.BookID == bookId && c.Version == localVersion);
                if (selectedBook == null)
                {
                    selectedBook = mALlTextBookInfo.FirstOrDefault(c => c.BookID == bookId);
                }
                SelectedLstBook.Add(selectedBook);
            }
            else
            {
                string toAdd;
                //easys 和4.0 版本是分开的,这个判断是为了确保4.0和easys同时存在时，始终添加到easys中

                if (book.Version.Contains("LINE"))
                {
                    toAdd = "LINE";
                }
                else
                {
                    toAdd = "LINE";
                }
                // If no copy with that version exists, a message is shown and both lists stay
                // unchanged.
                TextBookInfoModel selectedBook = mALlTextBookInfo.FirstOrDefault(c => c.BookID == bookId && c.Version == toAdd);
                if (selectedBook == null)
                {
                    MessageBox.Show("LINE"); ;
                    return;
                }
                SelectedLstBook.Add(selectedBook);
                // The listed entry is removed even when the added copy is a different object of
                // another version.
                LstBook.Remove(book);
            }
        }

        /// <summary>
        ///     右边书被选中删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            string bookId = btn.Tag.ToString();
            // The Tag BookID is matched against the chosen list, and nothing happens when it is
            // absent.
            TextBookInfoModel book = SelectedLstBook.FirstOrDefault(c => c.BookID == bookId);
            if (book != null)
            {
                SelectedLstBook.Remove(book);

                // The removed book is looked up again in the master list, and the left list is
                // searched for a book with the same stage, subject, publisher and term.
                TextBookInfoModel selectedBook = mALlTextBookInfo.FirstOrDefault(c => c.BookID == bookId);
                TextBookInfoModel mbook =
                    LstBook.FirstOrDefault(
                        c => c.XdId == selectedBook.XdId && c.XkId == selectedBook.XkId &&
                             c.Publisher == selectedBook.Publisher && c.Term == selectedBook.Term);
                if (mbook != null)
                {
                    // When the listed match has the fixed version, the search below looks for one
                    // with the same version. The result, or mbook itself, is appended, and then
                    // the first occurrence of mbook is removed.
                    if (mbook.Version == "LINE")
                    {
                        TextBookInfoModel easys =
                            LstBook.FirstOrDefault(
                                c =>
                                    c.XdId == selectedBook.XdId && c.XkId == selectedBook.XkId &&
                                    c.Publisher == selectedBook.Publisher && c.Term == selectedBook.Term &&
                                    c.Version == "LINE");
                        if (easys != null)
                        {
                            LstBook.Add(easys);
                        }
                        else
                        {
                            LstBook.Add(mbook);
                        }
                        LstBook.Remove(mbook);
                    }
                    else
                    {
                        // Here mbook is already in the list, so the removed book is added
                        // instead.
                        LstBook.Add(selectedBook);
                    }
                }
                else
                {
                    // With no matching book on the left, the master copy is appended at the end,
                    // outside the Term order that FilterBookData applies.
                    LstBook.Add(selectedBook);
                }
            }
        }
    }
}
