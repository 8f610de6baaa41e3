/*
 * Holds the main window's navigation state as bindable properties: which top-level title (book,
 * journal, my data) and which sub-page is selected, which sub-navigation buttons and which
 * navigation grid are shown, plus a notice count, reader visibility and a window glyph string.
 * Writing SelectMode is the main entry point. It picks the junior or normal grid from SDKContext,
 * then writes a fixed pattern of selection flags and button visibilities for the chosen mode.
 * Several setters keep their own groups exclusive: making one button, grid or title Visible or
 * true collapses or clears its rivals. Every setter raises a change notification through
 * OnPropertyChanged on each write, even when the value is unchanged.
 */
using SELMELIO.Models;
using lantevan.sdk.sdkContext;
using System.Windows;

namespace miviTo.ViewModel
{
    /// <summary>
    /// Property changes are announced through BaseModel's OnPropertyChanged. The property is passed
    /// as a lambda expression rather than as a name string, so renaming a property keeps its
    /// notification in step.
    /// </summary>
    public class MainWindowViewModel : BaseModel
    {
        /// <summary>
        /// Backing field for SelectMode. It is only read back by the getter; the derived flags are
        /// not recomputed from it later.
        /// </summary>
        private SelectModelEnum mSelectMode;
        private Visibility mShowJournalTitleButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// No initializer, so this starts as the enum default, which in WPF is Visible, unlike the
        /// Collapsed buttons around it.
        /// </summary>
        private Visibility mShowMyDataTitleButtonVisibility;
        private Visibility mMyBookVisibility = Visibility.Collapsed;
        private Visibility mBookCenterButtonVisibility = Visibility.Collapsed;
        private Visibility mJournalCenterButtonVisibility = Visibility.Collapsed;
        private Visibility mMyJournalButtonVisibility = Visibility.Collapsed;
        private Visibility mMyDataButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// Also left at the default Visible, so the normal grid shows until SelectMode or
        /// GridJuniorVisibility changes it.
        /// </summary>
        private Visibility mGridNormalVisibility;
        private Visibility mGridJuniorVisibility = Visibility.Collapsed;
        private bool isMyDataEnabled;
        /// <summary>
        /// The initial state matches a book title with Books Center and the login page selected,
        /// before any mode has been written.
        /// </summary>
        private bool isBookTitleSelected = true;
        private bool isJournalTitleSelected = false;
        private bool isMyDataTitleSelected = false;
        private bool isBooksCenterSelected = true;
        private bool isMyBooksSelected = false;
        private bool isLoginSelected = true;
        private bool isMyInfoSelected = false;
        private bool isMyDataSelected = false;
        private bool isMyJournalSelected = false;
        private bool isJournalCenterSelected = false;
        private bool mBookOperatorEnable = true;
        /// <summary>
        /// Hidden rather than Collapsed, so in WPF the reader keeps its layout space while
        /// invisible.
        /// </summary>
        private Visibility mReaderVisible = Visibility.Hidden;
        /// <summary>
        /// A one-character glyph string shown in the view. The setter stores any string as given,
        /// with no check.
        /// </summary>
        private string mMaximizedNormalImage = "\uE62B";//窗口图标
        /// <summary>
        /// Non-negative values drive the badge through NoticeCount. Writing this field directly
        /// would skip that logic.
        /// </summary>
        private int mNoticeCount = 0;
        private bool mIsShowNoticeCount = false;

        /// <summary>
        /// Setting this replays a whole navigation state. Assigning the same mode again rewrites
        /// every flag for that mode and raises all notifications again.
        /// </summary>
        public SelectModelEnum SelectMode
        {
            get
            {
                return this.mSelectMode;
            }
            set
            {
                // The field is stored first, so handlers fired by the nested setters below already
                // read the new mode.
                this.mSelectMode = value;

                // Only a Visible value is written here. The grid setters then collapse the other
                // grid, so exactly one grid ends up shown on every mode write.
                if (SDKContext.Instance.IsJunior)
                {
                    this.GridJuniorVisibility = Visibility.Visible;
                }
                else
                {
                    this.GridNormalVisibility = Visibility.Visible;
                }

                // No default branch. An unlisted enum value changes only the stored mode and the
                // grid, leaving every flag as it was.
                switch (this.mSelectMode)
                {
                    // Only the two title cases change button visibility. Making the book buttons
                    // Visible collapses the journal and my-data buttons through their setters, so
                    // this case needs no explicit collapse lines.
                    case SelectModelEnum.SelectBookTitle:
                        this.BookTitleSelected = true;
                        this.MyBookButtonVisibility = Visibility.Visible;
                        this.BookCenterButtonVisibility = Visibility.Visible;
                        // Logged in shows My Books, logged out shows Books Center. For example,
                        // IsLogin = true gives BooksCenterSelected = false, and then
                        // MyBooksSelected = true.
                        this.BooksCenterSelected = !SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsLogin;
                        this.MyBooksSelected = !this.BooksCenterSelected;
                        this.IsLoginSelected = false;
                        this.MyJournalSelected = false;
                        this.JournalCenterSelected = false;
                        this.MyDataSelecte = false;
                        this.IsMyInfoSelected = false;
                        this.MyDataTitleSelected = false;
                        break;
                    // This mirrors the book-title case. Setting JournalTitleSelected true clears
                    // the other two titles inside its setter.
                    case SelectModelEnum.SelectJournalTitle:
                        this.JournalTitleSelected = true;
                        this.MyJournalButtonVisibility = Visibility.Visible;
                        this.JournalCenterButtonVisibility = Visibility.Visible;
                        this.BooksCenterSelected = false;
                        this.MyBooksSelected = false;
                        this.IsLoginSelected = false;
                        // The same login rule as the book case: a logged-in user lands on My
                        // Journal, otherwise on Journal Center.
                        this.JournalCenterSelected = !SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsLogin;
                        this.MyJournalSelected = !this.JournalCenterSelected;
                        this.MyDataSelecte = false;
                        this.IsMyInfoSelected = false;
                        this.MyDataTitleSelected = false;
                        break;
                    // Both MyDataTitleSelected and MyDataSelecte are set here.
                    // MyDataButtonVisibility = Visible collapses all four book and journal buttons
                    // through its setter.
                    case SelectModelEnum.SelectMyInfoTitle:
                        this.MyDataTitleSelected = true;
                        this.MyDataButtonVisibility = Visibility.Visible;
                        this.BooksCenterSelected = false;
                        this.MyBooksSelected = false;
                        this.IsLoginSelected = false;
                        this.JournalCenterSelected = false;
                        this.MyJournalSelected = false;
                        this.MyDataSelecte = true;
                        this.IsMyInfoSelected = false;
                        break;
                    // The sub-page cases from here to the end leave button visibility and the book
                    // and journal title flags untouched. Each clears MyDataTitleSelected, except
                    // SelectMyData, which sets it.
                    case SelectModelEnum.SelectBooksCenter:
                        this.BooksCenterSelected = true;
                        this.MyBooksSelected = false;
                        this.IsLoginSelected = false;
                        this.MyJournalSelected = false;
                        this.JournalCenterSelected = false;
                        this.MyDataSelecte = false;
                        this.IsMyInfoSelected = false;
                        this.MyDataTitleSelected = false;
                        break;
                    case SelectModelEnum.SelectMyBooks:
                        this.BooksCenterSelected = false;
                        this.MyBooksSelected = true;
                        this.IsLoginSelected = false;
                        this.MyJournalSelected = false;
                        this.JournalCenterSelected = false;
                        this.MyDataSelecte = false;
                        this.IsMyInfoSelected = false;
                        this.MyDataTitleSelected = false;
                        break;
                    case SelectModelEnum.SelectMyJournal:
                        this.BooksCenterSelected = false;
                        this.MyBooksSelected = false;
                        this.IsLoginSelected = false;
                        this.MyJournalSelected = true;
                        this.JournalCenterSelected = false;
                        this.MyDataSelecte = false;
                        this.IsMyInfoSelected = false;
                        this.MyDataTitleSelected = false;
                        break;
                    case SelectModelEnum.SelectJournalCenter:
                        this.BooksCenterSelected = false;
                        this.MyBooksSelected = false;
                        this.IsLoginSelected = false;
                        this.MyJournalSelected = false;
                        this.JournalCenterSelected = true;
                        this.MyDataSelecte = false;
                        this.IsMyInfoSelected = false;
                        this.MyDataTitleSelected = false;
                        break;
                    // Unlike the other sub-page cases, this also marks the my-data title as
                    // selected. The title setter then clears the book and journal titles.
                    case SelectModelEnum.SelectMyData:
                        this.BooksCenterSelected = false;
                        this.MyBooksSelected = false;
                        this.IsLoginSelected = false;
                        this.MyJournalSelected = false;
                        this.JournalCenterSelected = false;
                        this.MyDataTitleSelected = true;
                        this.MyDataSelecte = true;
                        this.IsMyInfoSelected = false;

                        break;
                    // IsLoginSelected and IsMyInfoSelected have private setters, so cases like
                    // this one are the only way outside code can turn them on.
                    case SelectModelEnum.SelectLoginWindow:
                        this.BooksCenterSelected = false;
                        this.MyBooksSelected = false;
                        this.IsLoginSelected = true;
                        this.MyJournalSelected = false;
                        this.JournalCenterSelected = false;
                        this.MyDataSelecte = false;
                        this.IsMyInfoSelected = false;
                        this.MyDataTitleSelected = false;
                        break;
                    // This clears MyDataTitleSelected but does not set any other title flag.
                    case SelectModelEnum.SelectMyInfo:
                        this.BooksCenterSelected = false;
                        this.MyBooksSelected = false;
                        this.IsLoginSelected = false;
                        this.MyJournalSelected = false;
                        this.JournalCenterSelected = false;
                        this.MyDataSelecte = false;
                        this.IsMyInfoSelected = true;
                        this.MyDataTitleSelected = false;
                        break;
                }
                // Raised after all dependent properties, so a listener of SelectMode sees the
                // derived flags already updated.
                this.OnPropertyChanged(() => SelectMode);
            }
        }

        /// <summary>
        /// A plain stored value with no link to the other visibility properties.
        /// </summary>
        public Visibility ShowJournalTitleButtonVisibility
        {
            get
            {
                return this.mShowJournalTitleButtonVisibility;
            }
            set
            {
                this.mShowJournalTitleButtonVisibility = value;
                this.OnPropertyChanged(() => ShowJournalTitleButtonVisibility);
            }
        }
        public Visibility ShowMyDataTitleButtonVisibility
        {
            get
            {
                return this.mShowMyDataTitleButtonVisibility;
            }
            set
            {
                this.mShowMyDataTitleButtonVisibility = value;
                this.OnPropertyChanged(() => ShowMyDataTitleButtonVisibility);
            }
        }
        /// <summary>
        /// The book buttons and the journal buttons form two groups. Showing any member of one
        /// group collapses the other group and the my-data button.
        /// </summary>
        public Visibility MyBookButtonVisibility
        {
            get
            {
                return this.mMyBookVisibility;
            }
            set
            {
                this.mMyBookVisibility = value;
                // Only Visible triggers the cascade. Writing Collapsed or Hidden stores the value
                // alone, which also keeps the collapse calls from recursing back.
                if (this.MyBookButtonVisibility == Visibility.Visible)
                {
                    this.MyJournalButtonVisibility = Visibility.Collapsed;
                    this.JournalCenterButtonVisibility = Visibility.Collapsed;
                    this.MyDataButtonVisibility = Visibility.Collapsed;
                }
                this.OnPropertyChanged(() => MyBookButtonVisibility);
            }
        }
        /// <summary>
        /// Same rule as MyBookButtonVisibility. It does not touch the other book button, so both
        /// book buttons can be Visible together.
        /// </summary>
        public Visibility BookCenterButtonVisibility
        {
            get
            {
                return this.mBookCenterButtonVisibility;
            }
            set
            {
                this.mBookCenterButtonVisibility = value;
                if (this.mBookCenterButtonVisibility == Visibility.Visible)
                {
                    this.MyJournalButtonVisibility = Visibility.Collapsed;
                    this.JournalCenterButtonVisibility = Visibility.Collapsed;
                    this.MyDataButtonVisibility = Visibility.Collapsed;
                }
                this.OnPropertyChanged(() => BookCenterButtonVisibility);
            }
        }
        /// <summary>
        /// Collapses the book buttons and the my-data button. The sibling journal button keeps its
        /// value.
        /// </summary>
        public Visibility JournalCenterButtonVisibility
        {
            get
            {
                return this.mJournalCenterButtonVisibility;
            }
            set
            {
                this.mJournalCenterButtonVisibility = value;
                if (this.mJournalCenterButtonVisibility == Visibility.Visible)
                {
                    this.MyBookButtonVisibility = Visibility.Collapsed;
                    this.BookCenterButtonVisibility = Visibility.Collapsed;
                    this.MyDataButtonVisibility = Visibility.Collapsed;
                }
                this.OnPropertyChanged(() => JournalCenterButtonVisibility);
            }
        }
        /// <summary>
        /// The journal counterpart of the book rule: the book buttons and the my-data button are
        /// collapsed.
        /// </summary>
        public Visibility MyJournalButtonVisibility
        {
            get
            {
                return this.mMyJournalButtonVisibility;
            }
            set
            {
                this.mMyJournalButtonVisibility = value;
                if (this.mMyJournalButtonVisibility == Visibility.Visible)
                {
                    this.MyBookButtonVisibility = Visibility.Collapsed;
                    this.BookCenterButtonVisibility = Visibility.Collapsed;
                    this.MyDataButtonVisibility = Visibility.Collapsed;
                }
                this.OnPropertyChanged(() => MyJournalButtonVisibility);
            }
        }
        /// <summary>
        /// This is the only button that collapses all four others, because the my-data title has no
        /// sibling button.
        /// </summary>
        public Visibility MyDataButtonVisibility
        {
            get
            {
                return this.mMyDataButtonVisibility;
            }
            set
            {
                this.mMyDataButtonVisibility = value;
                // For example, on the SelectMyInfoTitle path: writing Visible here collapses
                // MyBook, BookCenter, MyJournal and JournalCenter. Each of those writes stops
                // there, since Collapsed does not cascade.
                if (this.mMyDataButtonVisibility == Visibility.Visible)
                {
                    this.MyBookButtonVisibility = Visibility.Collapsed;
                    this.BookCenterButtonVisibility = Visibility.Collapsed;
                    this.MyJournalButtonVisibility = Visibility.Collapsed;
                    this.JournalCenterButtonVisibility = Visibility.Collapsed;
                }
                this.OnPropertyChanged(() => MyDataButtonVisibility);
            }
        }
        /// <summary>
        /// 非初中教材导航
        /// </summary>
        public Visibility GridNormalVisibility
        {
            get
            {
                return this.mGridNormalVisibility;
            }
            // Showing the normal grid collapses the junior grid. Writing Collapsed here does not
            // show the other grid, so both can end up hidden.
            set
            {
                this.mGridNormalVisibility = value;
                if (this.mGridNormalVisibility == Visibility.Visible)
                {
                    this.GridJuniorVisibility = Visibility.Collapsed;
                }
                this.OnPropertyChanged(() => GridNormalVisibility);
            }
        }
        /// <summary>
        /// 初中教材导航
        /// </summary>
        public Visibility GridJuniorVisibility
        {
            get
            {
                return this.mGridJuniorVisibility;
            }
            set
            {
                this.mGridJuniorVisibility = value;
                // The counterpart of the normal-grid rule. The mutual writes only fire on Visible,
                // so they cannot loop.
                if (this.mGridJuniorVisibility == Visibility.Visible)
                {
                    this.GridNormalVisibility = Visibility.Collapsed;
                }
                this.OnPropertyChanged(() => GridJuniorVisibility);
            }
        }
        /// <summary>
        /// An independent flag; nothing in this class reads or writes it.
        /// </summary>
        public bool IsMyDataEnabled
        {
            get
            {
                return this.isMyDataEnabled;
            }
            set
            {
                this.isMyDataEnabled = value;
                this.OnPropertyChanged(() => IsMyDataEnabled);
            }
        }
        /// <summary>
        /// The three title flags act like a radio group. Setting one true clears the other two,
        /// while setting one false leaves the others as they are.
        /// </summary>
        public bool BookTitleSelected
        {
            get
            {
                return this.isBookTitleSelected;
            }
            set
            {
                this.isBookTitleSelected = value;
                // The nested writes are false, so they never cascade back into this setter.
                if (this.isBookTitleSelected)
                {
                    this.JournalTitleSelected = false;
                    this.MyDataTitleSelected = false;
                }
                this.OnPropertyChanged(() => BookTitleSelected);
            }
        }
        public bool JournalTitleSelected
        {
            get
            {
                return this.isJournalTitleSelected;
            }
            set
            {
                this.isJournalTitleSelected = value;
                if (this.isJournalTitleSelected)
                {
                    this.BookTitleSelected = false;
                    this.MyDataTitleSelected = false;
                }
                this.OnPropertyChanged(() => JournalTitleSelected);
            }
        }
        public bool MyDataTitleSelected
        {
            get
            {
                return this.isMyDataTitleSelected;
            }
            set
            {
                this.isMyDataTitleSelected = value;
                if (this.isMyDataTitleSelected)
                {
                    this.BookTitleSelected = false;
                    this.JournalTitleSelected = false;
                }
                this.OnPropertyChanged(() => MyDataTitleSelected);
            }
        }
        /// <summary>
        /// The badge flag is derived from the count. For example, 3 shows it, while 0 or any
        /// negative value hides it.
        /// </summary>
        public int NoticeCount
        {
            get
            {
                return mNoticeCount;
            }
            set
            {
                mNoticeCount = value;
                if (mNoticeCount > 0)
                {
                    IsShowNoticeCount = true;
                }
                else
                {
                    IsShowNoticeCount = false;
                }
                // IsShowNoticeCount is notified before NoticeCount, because the derived flag is
                // written first.
                OnPropertyChanged(() => NoticeCount);
            }
        }
        /// <summary>
        /// It can also be set directly. A later NoticeCount write will overwrite it.
        /// </summary>
        public bool IsShowNoticeCount
        {
            get
            {
                return mIsShowNoticeCount;
            }
            set
            {
                mIsShowNoticeCount = value;
                OnPropertyChanged(() => IsShowNoticeCount);
            }
        }
        /// <summary>
        /// Unlike the title flags, the sub-page flags do no mutual exclusion themselves. SelectMode
        /// writes each of them explicitly.
        /// </summary>
        public bool MyBooksSelected
        {
            get
            {
                return this.isMyBooksSelected;
            }
            set
            {
                this.isMyBooksSelected = value;
                this.OnPropertyChanged(() => MyBooksSelected);
            }
        }
        public bool BooksCenterSelected
        {
            get
            {
                return this.isBooksCenterSelected;
            }
            set
            {
                this.isBooksCenterSelected = value;
                this.OnPropertyChanged(() => BooksCenterSelected);
            }
        }
        /// <summary>
        /// It starts true, so the login page counts as selected until a mode other than
        /// SelectLoginWindow is written.
        /// </summary>
        public bool IsLoginSelected
        {
            get
            {
                return this.isLoginSelected;
            }
            private set
            {
                this.isLoginSelected = value;
                this.OnPropertyChanged(() => IsLoginSelected);
            }
        }
        /// <summary>
        /// Readable by bindings, but only SelectMode inside this class changes it.
        /// </summary>
        public bool IsMyInfoSelected
        {
            get
            {
                return this.isMyInfoSelected;
            }
            private set
            {
                this.isMyInfoSelected = value;
                this.OnPropertyChanged(() => IsMyInfoSelected);
            }
        }
        /// <summary>
        /// Holds the my-data sub-page flag. It is set true by both SelectMyInfoTitle and
        /// SelectMyData.
        /// </summary>
        public bool MyDataSelecte
        {
            get
            {
                return this.isMyDataSelected;
            }
            set
            {
                this.isMyDataSelected = value;
                this.OnPropertyChanged(() => MyDataSelecte);
            }
        }
        public bool MyJournalSelected
        {
            get
            {
                return this.isMyJournalSelected;
            }
            set
            {
                this.isMyJournalSelected = value;
                this.OnPropertyChanged(() => MyJournalSelected);
            }
        }
        public bool JournalCenterSelected
        {
            get
            {
                return this.isJournalCenterSelected;
            }
            set
            {
                this.isJournalCenterSelected = value;
                this.OnPropertyChanged(() => JournalCenterSelected);
            }
        }
        /// <summary>
        /// Starts true. Nothing in this class changes it; outside code sets it directly.
        /// </summary>
        public bool BookOperatorEnable
        {
            get
            {
                return this.mBookOperatorEnable;
            }
            set
            {
                this.mBookOperatorEnable = value;
                this.OnPropertyChanged(() => BookOperatorEnable);
            }
        }
        /// <summary>
        /// Independent of SelectMode. Navigation changes here leave the reader's visibility as it
        /// was.
        /// </summary>
        public Visibility ReaderVisible
        {
            get
            {
                return this.mReaderVisible;
            }
            set
            {
                this.mReaderVisible = value;
                this.OnPropertyChanged(() => ReaderVisible);
            }
        }
        /// <summary>
        /// Lets the window swap the glyph, for example when toggling between maximized and normal.
        /// The new string is announced without any check.
        /// </summary>
        public string MaximizedNormalImage
        {
            get
            {
                return this.mMaximizedNormalImage;
            }
            set
            {
                this.mMaximizedNormalImage = value;
                this.OnPropertyChanged(() => MaximizedNormalImage);
            }
        }
    }
}
