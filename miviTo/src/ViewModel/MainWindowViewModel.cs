/*
 * Holds the main window's view state as bindable properties: which top-level title (books,
 * journals, my data) is highlighted, which page is selected, which sub-buttons show, which of two
 * layout grids is visible, a notice badge count, reader visibility and the maximize glyph. The
 * SelectMode setter is the central entry point. It picks the grid from SDKContext's IsJunior flag,
 * then applies a fixed flag pattern for each SelectModelEnum value, reading CommonParamter's
 * IsLogin to choose the default page under a title. Several setters keep sibling properties
 * exclusive by collapsing or clearing them when one becomes Visible or true, so one assignment can
 * raise notifications for other properties too. No setter checks for an unchanged value, so
 * assigning the same value notifies again.
 */
using SELMELIO.Controls;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using lantevan.sdk.sdkContext;
using System.Windows;

namespace miviTo.ViewModel
{
    /// <summary>
    /// 模块类型
    /// </summary>
    public enum SelectModelEnum
    {
        /// <summary>
        /// 选择书籍根目录状态
        /// </summary>
        SelectBookTitle,
        /// <summary>
        /// 选择期刊根目录状态
        /// </summary>
        SelectJournalTitle,
        /// <summary>
        /// 选择我的资料根目录状态
        /// </summary>
        SelectMyInfoTitle,
        /// <summary>
        /// 选择书籍中心界面状态
        /// </summary>
        SelectBooksCenter,
        /// <summary>
        /// 选择我的书籍界面状态
        /// </summary>
        SelectMyBooks,
        /// <summary>
        /// 选择我的期刊界面状态
        /// </summary>
        SelectMyJournal,
        /// <summary>
        /// 选择期刊中心界面状态
        /// </summary>
        SelectJournalCenter,
        /// <summary>
        /// 选择我的资料界面状态
        /// </summary>
        SelectMyData,
        /// <summary>
        /// 选择登录界面状态
        /// </summary>
        SelectLoginWindow,
        /// <summary>
        /// 选择幻灯片集合界面
        /// </summary>
        SelectBooksSlider,
        /// <summary>
        /// 期刊的幻灯片集合界面 (where the journals tab returns after sign-in): the same slides
        /// </summary>
        SelectJournalSlider,
        /// <summary>
        /// 选择我的信息界面
        /// </summary>
        SelectMyInfo
    }
    /// <summary>
    /// 主窗口Viewmodle
    /// </summary>
    public class MainWindowViewModel : BaseModel
    {
       /// <summary>
       /// The constructor does nothing, so the starting state comes only from field initializers.
       /// Until SelectMode is first assigned, BookTitleSelected and BooksCenterSelected are true,
       /// IsBooksSliderSelected is false and the normal grid is Visible, because the switch below
       /// has not yet run for mSelectMode's initial value.
       /// </summary>
       public MainWindowViewModel()
        {
        }/// <summary>
         /// 选中的模块 有4个模块（书籍根目录，期刊根目录，我的资料根目录，书籍中心与期刊中心同级）
         /// </summary>
        SelectModelEnum mSelectMode = SelectModelEnum.SelectBooksSlider;
        /// <summary>
        /// 选中的模块 有4个模块（书籍根目录，期刊根目录，我的资料根目录，书籍中心与期刊中心同级）
        /// </summary>
        public SelectModelEnum SelectMode
        {
            // Returns the stored mode only; the flags are not recomputed on read and may have been
            // changed directly through their own public setters since.
            get { return mSelectMode; }
            set
            {
                // The field must be stored before the switch, because the switch reads mSelectMode
                // rather than value.
                mSelectMode = value;
                // IsJunior is read on every assignment. Setting one grid Visible makes its setter
                // collapse the other, so after this step exactly one of the two grids is Visible.
                if (SDKContext.Instance.IsJunior)
                    GridJuniorVisibility = Visibility.Visible;
                else
                    GridNormalVisibility = Visibility.Visible;
                // Only the three title cases change sub-button visibility. The other cases leave
                // the buttons, and every title flag except MyDataTitleSelected, as an earlier call
                // left them; for example, SelectMyBooks after SelectJournalTitle keeps the journal
                // title highlighted and the journal buttons shown.
                switch (mSelectMode)
                {
                    // BookTitleSelected true clears the journal and my-data title flags through
                    // its setter. Each book button set Visible collapses both journal buttons and
                    // the my-data button.
                    case SelectModelEnum.SelectBookTitle:
                        BookTitleSelected = true;
                        MyBookButtonVisibility = Visibility.Visible;
                        BookCenterButtonVisibility = Visibility.Visible;
                        // The default page depends on login. When logged in, IsLogin is true, so
                        // BooksCenterSelected becomes false and MyBooksSelected true; when logged
                        // out it is the reverse. This line must run before the next one, which
                        // reads the value it sets.
                        BooksCenterSelected = !CommonParamter.Instance.IsLogin;
                        MyBooksSelected = !BooksCenterSelected;

                        IsLoginSelected = false;
                        MyJournalSelected = false;
                        JournalCenterSelected = false;
                        MyDataSelecte = false;
                        IsMyInfoSelected = false;
                        MyDataTitleSelected = false;
                        IsBooksSliderSelected = false;
                        break;
                    // Mirrors the book title case: JournalTitleSelected true clears the other
                    // title flags, and each journal button set Visible collapses both book buttons
                    // and the my-data button.
                    case SelectModelEnum.SelectJournalTitle:
                        JournalTitleSelected = true;
                        MyJournalButtonVisibility = Visibility.Visible;
                        JournalCenterButtonVisibility = Visibility.Visible;

                        BooksCenterSelected = false;
                        MyBooksSelected = false;
                        IsLoginSelected = false;
                        // Same login rule as for books. When logged in, JournalCenterSelected
                        // becomes false and MyJournalSelected true; when logged out, the journal
                        // center page is selected.
                        JournalCenterSelected = ! CommonParamter.Instance.IsLogin;
                        MyJournalSelected = !JournalCenterSelected;                        
                        MyDataSelecte = false;
                        IsMyInfoSelected = false;
                        MyDataTitleSelected = false; 
                        IsBooksSliderSelected = false;
                        break;
                    // MyDataButtonVisibility set Visible collapses all four book and journal
                    // buttons. The my-data page flag is set true directly, with no login check.
                    case SelectModelEnum.SelectMyInfoTitle:
                        MyDataTitleSelected = true;
                        MyDataButtonVisibility = Visibility.Visible;

                        BooksCenterSelected = false;
                        MyBooksSelected = false;
                        IsLoginSelected = false;
                        JournalCenterSelected = false;
                        MyJournalSelected = false;

                        MyDataSelecte = true;
                        IsMyInfoSelected = false;

                        IsBooksSliderSelected = false;
                        break;
                    // From here on, each case selects a single page. None of them sets a title
                    // flag or button visibility, except that SelectMyData sets its own title.
                    case SelectModelEnum.SelectBooksCenter:
                        BooksCenterSelected = true;
                        MyBooksSelected = false;
                        IsLoginSelected = false;
                        MyJournalSelected = false;
                        JournalCenterSelected = false;                        
                        MyDataSelecte = false;
                        IsMyInfoSelected = false;
                        MyDataTitleSelected = false;
                        IsBooksSliderSelected = false;
                        break;
                    case SelectModelEnum.SelectMyBooks:
                        BooksCenterSelected = false;
                        MyBooksSelected = true;
                        IsLoginSelected = false;
                        MyJournalSelected = false;
                        JournalCenterSelected = false;                        
                        MyDataSelecte = false;
                        IsMyInfoSelected = false;
                        MyDataTitleSelected = false;
                        IsBooksSliderSelected = false;
                        break;
                    case SelectModelEnum.SelectMyJournal:
                        BooksCenterSelected = false;
                        MyBooksSelected = false;
                        IsLoginSelected = false;
                        MyJournalSelected = true;
                        JournalCenterSelected = false;                        
                        MyDataSelecte = false;
                        IsMyInfoSelected = false;
                        MyDataTitleSelected = false;

                        IsBooksSliderSelected = false;
                        break;
                    case SelectModelEnum.SelectJournalCenter:
                        BooksCenterSelected = false;
                        MyBooksSelected = false;
                        IsLoginSelected = false;
                        MyJournalSelected = false;
                        JournalCenterSelected = true;                        
                        MyDataSelecte = false;
                        IsMyInfoSelected = false;
                        MyDataTitleSelected = false;
                        IsBooksSliderSelected = false;
                        break;
                    // This is the only page case that also highlights a title. Setting
                    // MyDataTitleSelected true clears the book and journal title flags through its
                    // setter.
                    case SelectModelEnum.SelectMyData:
                        BooksCenterSelected = false;
                        MyBooksSelected = false;
                        IsLoginSelected = false;
                        MyJournalSelected = false;
                        JournalCenterSelected = false;
                        MyDataTitleSelected = true;
                        MyDataSelecte = true;
                        IsMyInfoSelected = false;

                        IsBooksSliderSelected = false;
                        break;
                    // Unlike the other cases, two page flags end up true here: IsLoginSelected and
                    // IsBooksSliderSelected.
                    case SelectModelEnum.SelectLoginWindow:
                        BooksCenterSelected = false;
                        MyBooksSelected = false;
                        IsLoginSelected = true;
                        MyJournalSelected = false;
                        JournalCenterSelected = false;                        
                        MyDataSelecte = false;
                        IsMyInfoSelected = false;
                        MyDataTitleSelected = false;

                        IsBooksSliderSelected = true;//因为相同，所以复用

                        break;
                    // Both slider values fall through to the same body. Afterwards only the
                    // SelectMode value itself tells them apart, so a view that needs the
                    // difference must read SelectMode.
                    case SelectModelEnum.SelectBooksSlider:
                    case SelectModelEnum.SelectJournalSlider:
                        IsBooksSliderSelected = true;
                        BooksCenterSelected = false;
                        MyBooksSelected = false;
                        IsLoginSelected = false;
                        MyJournalSelected = false;
                        JournalCenterSelected = false;
                        MyDataSelecte = false;

                        IsMyInfoSelected = false;
                        MyDataTitleSelected = false;
                        break;
                    // IsMyInfoSelected has a private setter, so within this class this case is the
                    // only place it becomes true; every other case clears it.
                    case SelectModelEnum.SelectMyInfo:
                        BooksCenterSelected = false;
                        MyBooksSelected = false;
                        IsLoginSelected = false;
                        MyJournalSelected = false;
                        JournalCenterSelected = false;
                        MyDataSelecte = false;
                        IsMyInfoSelected = true;
                        MyDataTitleSelected = false;
                        IsBooksSliderSelected = false;
                        break;
                }
                // Notification is raised after every flag is final, so a listener on SelectMode
                // reads a consistent state. A value outside the listed cases still gets the grid
                // step and this notification, but no flag changes.
                OnPropertyChanged(()=>SelectMode);
            }
        }

        /// <summary>
        /// A plain property with no effect on its siblings; it starts Collapsed.
        /// </summary>
        Visibility mMyNoteVisibility = Visibility.Collapsed;
        /// <summary>
        /// 标题我的笔记按钮显示控制
        /// </summary>
        public Visibility MyNoteVisibility
        {
            get { return mMyNoteVisibility; }
            set { mMyNoteVisibility = value; OnPropertyChanged(()=>MyNoteVisibility); }
        }

        Visibility mShowJournalTitleButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// 标题我的期刊按钮显示控制
        /// </summary>
        public Visibility ShowJournalTitleButtonVisibility
        {
            get { return mShowJournalTitleButtonVisibility; }
            set { mShowJournalTitleButtonVisibility = value; OnPropertyChanged(() => ShowJournalTitleButtonVisibility); }
        }

        /// <summary>
        /// This field has no initializer, so it starts as default(Visibility), which is Visible.
        /// The other two title buttons start Collapsed.
        /// </summary>
        Visibility mShowMyDataTitleButtonVisibility;
        /// <summary>
        /// 标题我的资料按钮显示控制
        /// </summary>
        public Visibility ShowMyDataTitleButtonVisibility
        {
            get { return mShowMyDataTitleButtonVisibility; }
            set { mShowMyDataTitleButtonVisibility = value; OnPropertyChanged(()=>ShowMyDataTitleButtonVisibility); }
        }

        /// <summary>
        /// The sub-buttons form three groups: book (my books, book center), journal (my journal,
        /// journal center) and my data. Making a button Visible collapses the other groups, but not
        /// its partner in the same group.
        /// </summary>
        Visibility mMyBookVisibility = Visibility.Collapsed;
        /// <summary>
        /// 字段 我的书籍按钮显示控制
        /// </summary>
        public Visibility MyBookButtonVisibility
        {
            get { return mMyBookVisibility; }
            set
            {
                mMyBookVisibility = value;
                // The cascade runs only on Visible and only assigns Collapsed, which does not
                // cascade further, so the setters never recurse endlessly. Example: MyBook Visible
                // collapses MyJournal; MyJournal's setter sees Collapsed and stops.
                if (MyBookButtonVisibility == Visibility.Visible)
                {
                    MyJournalButtonVisibility = Visibility.Collapsed;
                    JournalCenterButtonVisibility = Visibility.Collapsed;
                    MyDataButtonVisibility = Visibility.Collapsed;
                }
                OnPropertyChanged(()=>MyBookButtonVisibility);
            }
        }

        Visibility mBookCenterButtonVisibility = Visibility.Collapsed;
        /// <summary>
        ///  字段 书籍中心按钮显示控制
        /// </summary>
        public Visibility BookCenterButtonVisibility
        {
            get { return mBookCenterButtonVisibility; }
            set
            {
                mBookCenterButtonVisibility = value;
                // Collapses the same set as the my-books button, so the two book buttons can both
                // be Visible, as SelectBookTitle leaves them.
                if (mBookCenterButtonVisibility == Visibility.Visible)
                {
                    MyJournalButtonVisibility = Visibility.Collapsed;
                    JournalCenterButtonVisibility = Visibility.Collapsed;
                    MyDataButtonVisibility = Visibility.Collapsed;
                }
                OnPropertyChanged(()=>BookCenterButtonVisibility);
            }
        }

        Visibility mJournalCenterButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// 字段期刊中心按钮显示控制
        /// </summary>
        public Visibility JournalCenterButtonVisibility
        {
            get { return mJournalCenterButtonVisibility; }
            set
            {
                mJournalCenterButtonVisibility = value;
                // Collapses the book group and the my-data button but leaves
                // MyJournalButtonVisibility alone, so both journal buttons can show together.
                if (mJournalCenterButtonVisibility == Visibility.Visible)
                {
                    MyBookButtonVisibility = Visibility.Collapsed;
                    BookCenterButtonVisibility = Visibility.Collapsed;
                    MyDataButtonVisibility = Visibility.Collapsed;
                }
                OnPropertyChanged(()=>JournalCenterButtonVisibility);
            }
        }

        Visibility mMyJournalButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// 字段我的刊物按钮显示控制
        /// </summary>
        public Visibility MyJournalButtonVisibility
        {
            get { return mMyJournalButtonVisibility; }
            set
            {
                mMyJournalButtonVisibility = value;
                // Same rule as the journal center button: the book buttons and the my-data button
                // collapse, and the journal center button is left as it is.
                if (mMyJournalButtonVisibility == Visibility.Visible)
                {
                    MyBookButtonVisibility = Visibility.Collapsed;
                    BookCenterButtonVisibility = Visibility.Collapsed;
                    MyDataButtonVisibility = Visibility.Collapsed;
                }
                OnPropertyChanged(()=>MyJournalButtonVisibility);
            }
        }

        Visibility mMyDataButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// 字段我的资料按钮显示控制
        /// </summary>
        public Visibility MyDataButtonVisibility
        {
            get { return mMyDataButtonVisibility; }
            set
            {
                mMyDataButtonVisibility = value;
                // My data is a group of one, so making it Visible collapses all four other
                // sub-buttons.
                if (mMyDataButtonVisibility == Visibility.Visible)
                {
                    MyBookButtonVisibility = Visibility.Collapsed;
                    BookCenterButtonVisibility = Visibility.Collapsed;
                    MyJournalButtonVisibility = Visibility.Collapsed;
                    JournalCenterButtonVisibility = Visibility.Collapsed;
                }
                OnPropertyChanged(()=>MyDataButtonVisibility);
            }
        }

        /// <summary>
        /// Without an initializer this starts as Visible, the default Visibility value, while the
        /// junior grid starts Collapsed.
        /// </summary>
        Visibility mGridNormalVisibility;
        /// <summary>
        /// 我的书籍期刊资料网格显示控制
        /// </summary>
        public Visibility GridNormalVisibility
        {
            get { return mGridNormalVisibility; }
            set
            {
                mGridNormalVisibility = value;
                // Only a change to Visible collapses the other grid. Assigning Collapsed leaves
                // the other grid untouched, so both grids can end up Collapsed.
                if (mGridNormalVisibility == Visibility.Visible)
                {
                    GridJuniorVisibility = Visibility.Collapsed;
                }
                OnPropertyChanged(()=>GridNormalVisibility);
            }
        }

        Visibility mGridJuniorVisibility = Visibility.Collapsed;
        /// <summary>
        /// 我的书籍期刊资料网格显示控制
        /// </summary>
        public Visibility GridJuniorVisibility
        {
            get { return mGridJuniorVisibility; }
            set
            {
                mGridJuniorVisibility = value;
                if (mGridJuniorVisibility == Visibility.Visible)
                {
                    GridNormalVisibility = Visibility.Collapsed;
                }
                OnPropertyChanged(()=>GridJuniorVisibility);
            }
        }
        /// <summary>
        /// Not touched by SelectMode; only outside assignments change it.
        /// </summary>
        bool isMyDataEnabled;
        /// <summary>
        /// 字段 我的资料显示控制
        /// </summary>
        public bool IsMyDataEnabled
        {
            get { return isMyDataEnabled; }
            set { isMyDataEnabled = value; OnPropertyChanged(()=>IsMyDataEnabled); }
        }


        /// <summary>
        /// Starts true, so the book title is highlighted before any mode is set.
        /// </summary>
        bool isBookTitleSelected = true;
        /// <summary>
        /// 选中书籍标题按钮
        /// </summary>
        public bool BookTitleSelected
        {
            get { return isBookTitleSelected; }
            set {
                isBookTitleSelected = value;
                // Clearing happens only when the flag becomes true. Setting it false selects no
                // other title, so all three title flags can be false at once.
                if (isBookTitleSelected)
                {
                    JournalTitleSelected = false;
                    MyDataTitleSelected = false;
                }
                OnPropertyChanged(()=>BookTitleSelected);
            }
        }

        bool isJournalTitleSelected;
        /// <summary>
        /// 被选中的期刊标题
        /// </summary>
        public bool JournalTitleSelected
        {
            get { return isJournalTitleSelected; }
            set
            {
                isJournalTitleSelected = value;
                // The siblings are assigned false, which does not cascade, so the chain stops
                // after one level.
                if(isJournalTitleSelected)
                {
                    BookTitleSelected = false;
                    MyDataTitleSelected = false;
                }
                OnPropertyChanged(()=>JournalTitleSelected);
            }
        }


        bool isMyDataTitleSelected;
        /// <summary>
        /// 被选中的我的资料标题
        /// </summary>
        public bool MyDataTitleSelected
        {
            get { return isMyDataTitleSelected; }
            set
            {
                isMyDataTitleSelected = value;
                // Same exclusion rule as the other two title flags; it is also set true by the
                // SelectMyData page case.
                if (isMyDataTitleSelected)
                {
                    BookTitleSelected = false;
                    JournalTitleSelected = false;
                }
                OnPropertyChanged(()=>MyDataTitleSelected);
            }
        }


        /// <summary>
        /// Drives the badge flag as well as holding the count.
        /// </summary>
        int mNoticeCount;
        /// <summary>
        /// 字段 资讯显示数量
        /// </summary>
        public int NoticeCount
        {
            get { return mNoticeCount; }
            set
            {
                mNoticeCount = value;
                // Any count above zero shows the badge. Example: 3 shows it, while 0 or -1 hides
                // it.
                if (mNoticeCount > 0)
                {
                    IsShowNoticeCount = true;
                }
                else
                {
                    IsShowNoticeCount = false;
                }
                OnPropertyChanged(()=>NoticeCount);
            }
        }

        /// <summary>
        /// Can also be set directly, but the next NoticeCount assignment overwrites it with a value
        /// derived from the count.
        /// </summary>
        bool mIsShowNoticeCount;
        /// <summary>
        /// 是否需要显示资讯显示数量
        /// </summary>
        public bool IsShowNoticeCount
        {
            get { return mIsShowNoticeCount; }
            set
            {
                mIsShowNoticeCount = value;
                OnPropertyChanged(()=>IsShowNoticeCount);
            }
        }

        /// <summary>
        /// The page flags below have plain setters. They exclude each other only because SelectMode
        /// assigns each of them in every case.
        /// </summary>
        bool isMyBooksSelected;
        /// <summary>
        /// 我的书籍界面是否选中
        /// </summary>
        public bool MyBooksSelected
        {
            get { return isMyBooksSelected; }
            set { isMyBooksSelected = value; OnPropertyChanged(()=>MyBooksSelected); }
        }

        /// <summary>
        /// Starts true, which matches the books center page being selected before the first mode
        /// change.
        /// </summary>
        bool isBooksCenterSelected = true;
        /// <summary>
        /// 书籍中心界面是否选中
        /// </summary>
        public bool BooksCenterSelected
        {
            get { return isBooksCenterSelected; }
            set { isBooksCenterSelected = value; OnPropertyChanged(()=>BooksCenterSelected); }
        }

        bool isLoginSelected;
        /// <summary>
        /// 登录界面是否选中
        /// </summary>
        public bool IsLoginSelected
        {
            get { return isLoginSelected; }
            set { isLoginSelected = value; OnPropertyChanged(()=>IsLoginSelected); }
        }

        bool isMyInfoSelected;
        /// <summary>
        /// 我的信息界面是否选中
        /// </summary>
        public bool IsMyInfoSelected
        {
            get { return isMyInfoSelected; }
            // The setter is private, so outside code can only read this flag and must go through
            // SelectMode to change it.
            private set { isMyInfoSelected = value; OnPropertyChanged(()=>IsMyInfoSelected); }
        }
        /// <summary>
        /// Backs MyDataSelecte, which both the my-data title case and the my-data page case set
        /// true.
        /// </summary>
        bool isMyDataSelected;
        /// <summary>
        /// 我的资料界面是否选中
        /// </summary>
        public bool MyDataSelecte
        {
            get { return isMyDataSelected ; }
            set { isMyDataSelected = value; OnPropertyChanged(() => MyDataSelecte); }
        }
        bool isMyJournalSelected;
        /// <summary>
        /// 我的期刊界面是否选中
        /// </summary>
        public bool MyJournalSelected
        {
            get { return isMyJournalSelected; }
            set { isMyJournalSelected = value; OnPropertyChanged(()=> MyJournalSelected); }
        }

        bool isJournalCenterSelected;
        /// <summary>
        /// 期刊中心界面是否选中
        /// </summary>
        public bool JournalCenterSelected
        {
            get { return isJournalCenterSelected; }
            set { isJournalCenterSelected = value; OnPropertyChanged(()=> JournalCenterSelected); }
        }

        /// <summary>
        /// Set true by the login case as well as by both slider cases.
        /// </summary>
        bool isBooksSliderSelected = false;
        /// <summary>
        /// 幻灯片 是否选中
        /// </summary>
        public bool IsBooksSliderSelected
        {
            get { return isBooksSliderSelected; }
            set { isBooksSliderSelected = value; OnPropertyChanged(()=>IsBooksSliderSelected); }
        }

        /// <summary>
        /// Not touched by SelectMode or any other setter here; only outside assignments change it.
        /// </summary>
        bool mBookOperatorEnable = true;
        /// <summary>
        /// 书籍操作按钮是否可用
        /// </summary>
        public bool BookOperatorEnable
        {
            get { return mBookOperatorEnable; }
            set { mBookOperatorEnable = value; OnPropertyChanged(()=>BookOperatorEnable); }
        }

        /// <summary>
        /// Starts Hidden rather than Collapsed, which in WPF keeps the reader's layout space
        /// reserved while it is invisible.
        /// </summary>
        Visibility mReaderVisible = Visibility.Hidden;
        /// <summary>
        /// 阅读器显示显示控制
        /// </summary>
        public Visibility ReaderVisible
        {
            get { return mReaderVisible; }
            set { mReaderVisible = value; OnPropertyChanged(()=>ReaderVisible); }
        }

        string mMaximizedNormalImage = "\xe62b";//跟主窗体最大化保持一致
        /// <summary>
        /// 窗口最大化与还原图片
        /// </summary>
        public string MaximizedNormalImage
        {
            get { return mMaximizedNormalImage; }
            set
            {
                // Any string is accepted as is; the setter does no validation and only stores the
                // value and notifies.
                mMaximizedNormalImage = value;
                OnPropertyChanged(()=>MaximizedNormalImage);
            }
        }
    }
}
