/*
 * Declares, without any implementation, the contract a textbook reader object offers the SDK,
 * along with two enums that classify windows. The interface mixes several kinds of member. It
 * holds state such as page maps, chapter info, user and book ids, and online and open flags. It
 * has settable callbacks and events through which the reader reports back to its host, and
 * object-typed handles that callers must cast. It also has many operations for showing and closing
 * the book window, opening resources, clips and tools, and handling PDF comments, drawing data and
 * toolbars. Nothing here fixes an order of calls; that is up to each implementation.
 */
namespace lantevan.sdk.utility.View
{
    using SELMELIO.Models;
    using SELMELIO.Models.Interface;
    using SELMELIO.Windows;
    using lantevan.sdk.models;
    using lantevan.sdk.models.LessonData;
    using lantevan.sdk.utility.Interfaces;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using System.Windows;

    public interface IBaseTextBookBase
    {
        /// <summary>
        /// These int-to-int maps are getter-only, so the interface cannot replace them, but callers
        /// can still change their contents because Dictionary is mutable.
        /// </summary>
        Dictionary<int, int> DicIndexByPageNum { get; }
        Dictionary<int, int> DicPageNumByIndex { get; }
        List<int> LstPageNum { get; }
        Tuple<string, string, string> CurrentChapterInfo { get; set; }
        /// <summary>
        /// Saved callbacks receive the rect data and chapter info, Closed callbacks receive an
        /// analytics object, and Opened callbacks receive nothing. They are plain settable Action
        /// properties, so assigning one replaces any earlier handler instead of adding to it, and
        /// an unset one is null.
        /// </summary>
        Action<FillRectDataRoot, ChaptersInfo> SavedDynamicClips { get; set; }
        Action<BookResAnalyticsData> ClosedDynamicClips { get; set; }
        Action OpenedDynamicClips { get; set; }
        Action OpenedStaticClips { get; set; }
        Action<FillRectDataRoot, ChaptersInfo> SavedStaticClips { get; set; }
        Action<BookResAnalyticsData> ClosedStaticClips { get; set; }
        Window OwnerWindow { get; set; }
        List<ChapterInfoModel> CurrentChaptersInfo { get; set; }
        /// <summary>
        /// Typed as object, so callers must cast to the concrete type, and a wrong cast only fails
        /// at run time.
        /// </summary>
        object mTextbookOverlay { get; set; }
        object mLessonControllerOverlay { get; set; }
        object mBookToolBar { get; set; }
        StartClass StartClassCallback { get; set; }
        NavigateToMenue NavigateToMenueCallBack { get; set; }
        ExitReaderSyncData ExitReaderSyncDataCallBack { get; set; }
        ExitReaderSaveAnswerData ExitReaderSaveAnswerDataCallBack { get; set; }
        bool FdfEditFlg { get; set; }
        Dictionary<string, string> mDicTextFieldEdit { get; set; }
        Dictionary<string, AnswerDataTempResult> DicAnswerData { get; set; }
        ConcurrentDictionary<string, object> DicInputTopicLogoAnnoeName { get; set; }
        Action<bool> WhenHistoryUserDataSyncCompletedHandler { get; set; }
        bool IsJournal { get; set; }
        object mTextbookCore { get; set; }
        object mTextBookReaderVM { get; set; }
        object mBookResHelper { get; set; }
        string UserId { get; set; }
        string TextbookID { get; set; }
        string TextbookName { get; set; }
        /// <summary>
        /// Unlike the Action properties, these are events, so several handlers can subscribe, and
        /// outside code cannot raise or clear them.
        /// </summary>
        event EventHandler OnCloseBook;
        event EventHandler OnMinimizeClick;
        bool OpenBookPage { get; set; }
        int InitPageNum { get; set; }
        bool IsOnline { get; set; }
        bool IsDocOpened { get; set; }
        object TextbookHelper { get; }
        IDataStatistic DataStatistic { get; set; }
        object TopTitleUserControl { get; set; }
        SortMyTextBook SortMyTextBookCallBack { get; set; }
        UpdateMyTextBookOpenTime UpdateMyTextBookOpenTimeCallBack { get; set; }
        SetOwnerVisibility SetOwnerVisibilityCallBack { get; set; }
        NotifyOpenBookReuslt NotifyOpenBookReusltCallBack { get; set; }
        bool IsBookOpening { get; set; }
        object ExitBookLocker { get; set; }

        void InitPdfSdkOnStartup();
        bool BookIsOpen();
        /// <summary>
        /// Default values declared here apply whenever a call goes through this interface, whatever
        /// defaults the implementing class declares, and they are compiled into each calling
        /// assembly.
        /// </summary>
        void ShowBookWinLimit(List<UserResourceModel> userResList = null, bool isLimit = false, bool isOpenBookPage = false);
        void ShowBookWin(List<UserResourceModel> userResList = null);
        /// <summary>
        /// This overloads the list form; ShowBookWin() with no arguments resolves to the list form
        /// through its default, since this form has none.
        /// </summary>
        void ShowBookWin(ChaptersModel chaptersModel);
        void LimitPageRange();
        void CloseBook();
        bool IsDoubleSheet();
        void TextbookOverlayOnMinimize();
        void SetReaderOwner(Window owner);
        void MainWindowShowInTaskbar(bool isShow);
        void HideThis();
        void ShowThis(WindowState windowState);
        bool IsReaderVisibe();
        void SavePageAnswerData(string bookid, bool fdfEditFlg);
        WindowCollection GetOwnedWindows();
        void ShowAllNoteList();
        void BackupPdfCommentProperties();
        void ClearPdfCommentProperties();
        void ClosePdfCommentToolbar();
        void RestorePdfCommentProperties();
        void OpenUserRes2(UserResourceModel model, string pageId = "");
        void OpenAnnotRes2(AnnotContentModel annotContent, bool isPopMenuRes = false);
        void OpenCommentCard(UserResourceModel userModel);
        void OpenDynamicClipsDelay(FillRectDataRoot fillRectData, bool isShowModel = true, string id = "", bool isFromPreviewFun = false, object obj = null);
        void Textbook_OnZoomIn();
        void DynamicClips();
        void OpenResMethod2(Window owner, string resid);
        void ShowStaticClips(FillRectDataRoot fillRectData, string id, bool isFromPreviewFun = false, object obj = null, string chapterId = "");
        void SpotlightStatic(Action<FillRectDataRoot> saveAction = null, bool fromCardTool = false);
        void LongShootScreen(double maxPageWidth = 0, double maxWidth = 0, ObservableCollection<ImageEntity> imageList = null);
        void OpenStaticClips(string imageFilePath, string resId);
        /// <summary>
        /// A call with just a FillRectDataRoot picks this overload with isShowModel true and an
        /// empty chapterId, while two strings pick the image-path form.
        /// </summary>
        void OpenStaticClips(FillRectDataRoot fillRectData, bool isShowModel = true, string chapterId = "");
        /// <summary>
        /// Alongside the string overload, a string argument binds to that form and any other value
        /// to this object form. A null literal also goes to the string form, because string is the
        /// more specific type.
        /// </summary>
        void OpenResMethod2(Window owner, object obj);
        void ShowToastInfo(ToastInfo info);
        FillRectDataRoot GetFillRectData(string imageFilePath, string resId);
        FillRectDataRoot GetFillRectData(string imageFilePath);
        void OpenSubjectTool(int toolType, string dataFileUrl, string pageId = "");
        void SetToolbarDefaultFeature(bool needReceiver = true, PlayerFeatures features = PlayerFeatures.Default);
        void Textbook_OnZoomOut();
        void SaveDrawData(string key = "");
        void LoadDrawData(string key = "");
        void ResetDrawModel(bool flag = false);
        string GetRealMediaPath(string filePath);
        CoursewareAnnotContentModel ConvertResToAnnotModel(ResourcesModel res);
        void OpenPdfEditor(Action<PDFEditDataModel> saveData = null, Action<bool> showCardWin = null, PDFEditDataModel data = null);
        CoursewareAnnotContentModel ConvertFileNameToAnnotModel(string fileName, string bookId, string thubImg = "");
        string GetResPreviewFileUrl(string bookId, string resId);
        void OpenNQRes(AnnotContentModel annotContent, bool isClosePicView = true, string textBookId = "", bool isPopMenuRes = false);
        AnnotScreenData GetScreenPointByPdfPoint(float left, float top, float right, float bottom, int pageNum);
        /// <summary>
        /// Takes either four float edges or a single position string, each with a page number. The
        /// format of the string is not fixed by this interface.
        /// </summary>
        AnnotScreenData GetScreenPointByPdfPoint(string position, int pageNum);
        void ClearPageAnswerData();
        void OpenSpeechEvaluator(string id);
        void OpenGGB(string ggbIndexHtml, string toolId, bool isEditMode = true, Window onwer = null);
        /// <summary>
        /// Generic in T with no constraint, so any value can be passed, and the meaning of the two
        /// flags in the returned tuple is left to the implementation.
        /// </summary>
        Tuple<bool, bool, UserResourceModel> SaveMyRes<T>(T data, string title);
        void OpenCommentUserRes(string id, Window owner = null);
        void DeleteCommentUserRes(string id, Window owner = null);
        void CreateCommentCardAnot(UserResourceModel userRes, bool checkIsExist);
        void SetFloadToolBarEnabled(bool isEnabled, bool isRefresh);
        void RemoveCommentCardAnot(UserResourceModel userRes);
        void OpenNQCharacterCard(AnnotContentModel annotContent, string cardId = "", bool isPopMenuRes = false);
        void RemoveUserAnnotByModel(UserResourceModel userResModel);
        void OpenNote(string resId);
        /// <summary>
        /// Returns a Task, so the list is only available once the task completes; multipleImg
        /// defaults to true.
        /// </summary>
        Task<List<string>> GetImageUrl(string resId, bool multipleImg = true);
        void OpenPdfComment(string commentStr);
        void DeleteSelectedComment();
        void CreateByClick(Action<ChaptersInfo, AnnotRectFHasPageNunber> action);
        void SetMoveHandler();
        string GetResThumbUrl(string bookId, string resId);
        string GetResPreviewUrl(string bookId, string resId);
        string GetResThumbFileUrl(string bookId, string resId);
        /// <summary>
        /// Has the EventHandler signature, so it can be subscribed directly to an EventHandler
        /// event.
        /// </summary>
        void SyncUserDataRes(object sender, EventArgs e);
        int GetCurrentPageIndex();
        void SyncFDFBookmarkData(string bookid);
        Window GetOverlayWindow();
        Window GetLessonOverlayWindow();
        void SetVirtualBg();
        void ClearVirtualBg();
        void SetOverlayPageButtonVisible(bool visible);
    }
    public enum SDKWindowType
    {
        /// <summary>
        /// Implicit values run from 0 for Normal to 6 for NonModal, so stored or compared numbers
        /// shift if members are inserted.
        /// </summary>
        Normal,
        ModeWindow,
        HideWindow,
        None,
        AutoUpdate,
        Login,
        NonModal
    }
    public enum WindowObjectType
    {
        Book,
        NQRes,
        UserRes,
        Tool,
        KeJian,
        CloudRes,
        CommonRes,
        Embedded,
        LocalRes,
        QuestTipWindow,
        BrowserMath,
        CurListenRevise,
        DemoTool,
        Global,
        Normal,
        NormalRes,

        // The reader's resource windows by the kind of resource they show (lantevan.sdk.reader).
        例题,
        动画,
        工具,
        视频,
        课件,
        音频
    }
}
