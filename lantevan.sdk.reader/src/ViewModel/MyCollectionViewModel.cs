/*
 * Keeps one chapter's collection of saved pages (screenshots, embedded resources, user files,
 * shortcuts) in an observable list for the reader UI. Each chapter is stored as a JSON .cc file
 * and reconciled with a cloud copy. The Add methods place new entries into groups through the
 * GetLastSameGroupNameData overloads, mark them IsChanaged and call SaveDataLocal, which writes
 * the file and queues the chapter in the static SyncCollections queue. SyncMyCollectionData drains
 * that queue on a background task one chapter at a time, merging with the cloud by Id and Version.
 * GetCollectionData loads a chapter the same way, and the preview methods open entries in the book
 * reader and route player commands back here.
 */
using Microsoft.Practices.Prism.Commands;
using lantevan.sdk.models;
using lantevan.sdk.reader.Lesson.Behaviors;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.View;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Newtonsoft.Json;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using ChaptersInfo = lantevan.sdk.reader.Lesson.Prepare.Models.ChaptersInfo;
using lantevan.sdk.reader.Lesson.Prepare.Views;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.View;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.utility.Converters;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// Order keys are strings made of a four-digit GroupOrder followed by a four-digit position,
    /// both starting at 1000, so the third entry of group 1001 is "10011002". Sorting by the string
    /// therefore sorts by group and then by position, and Substring(4, 4) reads the position back.
    /// Entries with State 1 stay in the lists as removed entries. Most queries skip them, and
    /// saving and loading clear their group fields.
    /// </summary>
    public class MyCollectionViewModel : BaseModel
    {
        /// <summary>
        /// Lazy creates the single instance on first access to Instance. Because the constructor is
        /// private, every caller shares one SourceList, one ChapterInfo and one set of callbacks.
        /// </summary>
        private static readonly Lazy<MyCollectionViewModel> _lazy = new Lazy<MyCollectionViewModel>(() => new MyCollectionViewModel());

        public static MyCollectionViewModel Instance
        {
            get { return _lazy.Value; }
        }

        /// <summary>
        /// CheckMaxNum compares SourceList.Count against this value, and that count includes
        /// removed entries. Adds are therefore refused once the list holds more than 100 entries.
        /// </summary>
        internal static readonly int MAX_COUNT = 100;
        internal static readonly int MAX_GROUP_COUNT = 99;
        internal static readonly int MAX_GROUP_ITEM_COUNT = 99;
        /// <summary>
        /// Receives notices from StartLesson: the network error and the message shown when a
        /// visible panel loads an empty chapter.
        /// </summary>
        public Action<string> NotifyDataMsgAction;
        /// <summary>
        /// Receives progress and error notices from the sync, download and add methods. It is also
        /// invoked from the background sync task and the transfer thread, so handlers must switch
        /// to the UI thread themselves.
        /// </summary>
        public System.Action<string> SyncMessageAction;
        /// <summary>
        /// Guards SourceList while it is cleared, reloaded, saved or appended to by ClearData,
        /// GetCollectionData, SaveDataLocal and the Add methods.
        /// </summary>
        private static object dataListLocker = new object();
        /// <summary>
        /// Chapters waiting to be synced, at most one per Key, which is the first chapter id,
        /// because AddSyncTask checks for duplicates. The default BlockingCollection store is a
        /// queue, so the head returned by FirstOrDefault is the item that TryTake removes. The sync
        /// methods rely on this when they take the chapter they just processed.
        /// </summary>
        internal static BlockingCollection<SyncEntity> SyncCollections = new BlockingCollection<SyncEntity>();
        /// <summary>
        /// Serialises only the start of SyncMyCollectionData. The background work it launches runs
        /// after the lock has been released.
        /// </summary>
        private static object syncLocker = new object();
        /// <summary>
        /// Set when a sync run starts and cleared when the background chain empties the queue,
        /// stops after a failure, or finds nothing to do. While it is set, a second
        /// SyncMyCollectionData call only reports that a sync is in progress.
        /// </summary>
        private bool isSyncing;

        public GroupedDropHandler GroupedDropHandler { get; set; } = new GroupedDropHandler();

        public GroupedDragHandler GroupedDragHandler { get; set; } = new GroupedDragHandler();

        /// <summary>
        /// Raised after group membership or order changes so the view can regroup.
        /// ExChangeGroupOrderByNameAction, AddUserResource and RefreshView call it.
        /// </summary>
        public System.Action RefreshViewWhenExChangeGroupOrderAction;
        /// <summary>
        /// Invoked at the end of every DoPreviewed call, even when opening the entry throws.
        /// </summary>
        public System.Action CloseWhiteBoradWhenResOpen;

        /// <summary>
        /// The chapter whose collection is held in SourceList. It is null until StartLesson or
        /// AddCheck sets it. Its first ChaptersId value is used both as the sync key and to build
        /// the .cc file path.
        /// </summary>
        public ChaptersInfo ChapterInfo { get; set; }

        /// <summary>
        /// Book id used for the local image folders and for chapters queued by id alone through
        /// AddSyncTask(string).
        /// </summary>
        public string TextbookId { get; set; }

        public DelegateCommand<ChaptersInfo> ShowCommand { get; set; }

        public ICommand PreviewPageCommand { get; set; }

        public ICommand ClearCommand { get; set; }

        private int mGroupSameNameCount;
        /// <summary>
        /// Counts entries, not groups, whose GroupName starts with the prefix checked in
        /// GetCollectionData. It is updated there only when that count is above zero; otherwise the
        /// previous value stays.
        /// </summary>
        public int GroupSameNameCount
        {
            get { return mGroupSameNameCount; }
            set
            {
                mGroupSameNameCount = value;
                OnPropertyChanged(() => GroupSameNameCount);
            }
        }

        /// <summary>
        /// Swaps the positions of two groups by name. The target group's entries take the source
        /// group's GroupOrder, the source group's entries take the target's, and each side is
        /// renumbered from 1000. For example, source group 1001 and target group 1003, each with
        /// two entries, end up as target "10011000","10011001" and source "10031000","10031001".
        /// Every moved entry is marked IsChanaged so the next save writes it.
        /// </summary>
        internal void ExChangeGroupOrderByNameAction(string oriGroupName, string targetGroupName)
        {
            try
            {
                // The first live entry with the source name supplies the group id and GroupOrder.
                // If there is none, the dereference throws before anything changes, and the empty
                // catch leaves the list as it was.
                var oriGroupData = SourceList.Where(d => d.GroupName == oriGroupName && d.State != 1).FirstOrDefault();
                var oriGroupId = oriGroupData.GroupId;
                var oriGroupOrder = oriGroupData.GroupOrder;

                //获取原组数据
                var oriGroupDatas = SourceList.Where(d => d.GroupId == oriGroupId && d.State != 1).OrderBy(d => d.Order).ToList();
                var targetGoupDatas = SourceList.Where(d => d.GroupName == targetGroupName && d.State != 1).OrderBy(d => d.Order).ToList();

                //refresh target group order
                var currentGroupOrder = 0;
                int order = 1000;
                foreach (var item in targetGoupDatas)
                {
                    // The target's GroupOrder is captured from its first entry before that entry
                    // is rewritten, so the source entries below receive the target's old value.
                    if (currentGroupOrder == 0)
                        currentGroupOrder = item.GroupOrder;
                    if (item.State == 1)
                        continue;
                    item.GroupOrder = oriGroupOrder;
                    item.Order = $"{oriGroupOrder}{order}";
                    order = order + 1;
                    item.IsChanaged = true;
                }

                //refresh current group order
                order = 1000;
                foreach (var item in oriGroupDatas)
                {
                    if (item.State == 1)
                        continue;
                    item.GroupOrder = currentGroupOrder;
                    item.Order = $"{currentGroupOrder}{order}";
                    order = order + 1;
                    item.IsChanaged = true;
                }

                // Raised only after both groups have been rewritten, so the view regroups once per
                // swap.
                RefreshViewWhenExChangeGroupOrderAction?.Invoke();

            }
            catch
            {

            }
        }

        /// <summary>
        /// Local user-resource records: queried by chapter, read by id, updated after uploads and
        /// hard-deleted for removed entries on save.
        /// </summary>
        private SELMELIO.CalveNix.UserResourceDataAccess userResDA = new SELMELIO.CalveNix.UserResourceDataAccess();

        /// <summary>
        /// Local resource information used by DownloadNQRes to check for and record embedded
        /// resources.
        /// </summary>
        private SELMELIO.CalveNix.ResourcesDataAccess resourcesDataAccess = new SELMELIO.CalveNix.ResourcesDataAccess();

        private ObservableCollection<lantevan.sdk.models.LessonData.CoursewarePageData> _sourceList = new ObservableCollection<lantevan.sdk.models.LessonData.CoursewarePageData>();
        /// <summary>
        /// Called at the start of a preview when the panel is not docked (IsDocked is false).
        /// </summary>
        public System.Action OnlyHide;

        private Visibility mEditButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// Bound visibility of the edit button. Only the IsShowModel setter changes it.
        /// </summary>
        public Visibility EditButtonVisibility
        {
            get { return mEditButtonVisibility; }
            set
            {
                mEditButtonVisibility = value;
                OnPropertyChanged(() => EditButtonVisibility);
            }
        }

        private bool isShow;
        /// <summary>
        /// Whether the collection panel is visible. StartLesson reports an empty chapter only while
        /// this is true.
        /// </summary>
        public bool IsShow
        {
            get { return isShow; }
            set
            {
                isShow = value;
                OnPropertyChanged(() => IsShow);
            }
        }
        public bool IsDocked { get; set; }

        private bool mIsShowModel;
        /// <summary>
        /// Switching show mode on collapses the edit button and switching it off makes it visible.
        /// AddStaticClip switches it off before previewing a long-shot image, and the preview calls
        /// pass the value on to the reader.
        /// </summary>
        public bool IsShowModel
        {
            get => mIsShowModel;
            set
            {
                mIsShowModel = value;
                if (mIsShowModel)
                    EditButtonVisibility = Visibility.Collapsed;
                else
                    EditButtonVisibility = Visibility.Visible;
                OnPropertyChanged(() => IsShowModel);
            }
        }

        /// <summary>
        /// The list the view binds to. Sync code reads whatever instance is current and posts its
        /// changes to it through the UI dispatcher.
        /// </summary>
        public ObservableCollection<lantevan.sdk.models.LessonData.CoursewarePageData> SourceList
        {
            get => _sourceList;
            set
            {
                _sourceList = value;
                OnPropertyChanged(() => SourceList);
            }
        }

        private lantevan.sdk.models.LessonData.CoursewarePageData _selectedPage;

        /// <summary>
        /// Current preview target. PlayNext, PlayPrevious and SetPageNavigation compare it by
        /// reference with SourceList entries, and GetCollectionData resets it to null after every
        /// reload.
        /// </summary>
        public lantevan.sdk.models.LessonData.CoursewarePageData SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                _selectedPage = value;
                OnPropertyChanged(() => SelectedPage);
            }
        }

        private bool isSyncEnable = true;

        #region dynamic image & static image

        /// <summary>
        /// Performs the single-file cloud downloads for SaveUserImageToLocal and DownloadCcFile.
        /// </summary>
        private SELMELIO.SelvaRa.Common.TransFileCommonHelper transHelper =
            new SELMELIO.SelvaRa.Common.TransFileCommonHelper();

        /// <summary>
        /// Gives DownloadNQRes the resource file name for an embedded resource, from which it
        /// builds the local path to check.
        /// </summary>
        private SELMELIO.SelvaRa.Common.TextBookFileHelper tbFileOper =
            new SELMELIO.SelvaRa.Common.TextBookFileHelper();

        #endregion

        /// <summary>
        /// Wires the bound commands. Show switches chapters, Clear empties the list, and
        /// PreviewPage opens an entry.
        /// </summary>
        private MyCollectionViewModel()
        {
            ShowCommand = new DelegateCommand<ChaptersInfo>(StartLesson);
            ClearCommand = new DelegateCommand(Clear);
            PreviewPageCommand = new DelegateCommand<lantevan.sdk.models.LessonData.CoursewarePageData>(DoPreviewed);
        }

        /// <summary>
        /// Drops the current chapter and its entries without saving; pending changes survive only
        /// if they were already written by SaveDataLocal.
        /// </summary>
        private void Clear()
        {
            ClearData();
        }

        /// <summary>
        /// Adds to the collection any of the user's resources recorded for the open chapter that
        /// are not listed yet. It queries with ChapterInfo's first chapter id, so ChapterInfo must
        /// be set.
        /// </summary>
        internal void AddExistUserResToList()
        {
            var newList = userResDA.GetChapterUserResources(CommonParamter.Instance.LoginUserId, ChapterInfo.BookId, ChapterInfo.ChaptersId.First(), false);
            foreach (var userResource in newList)
            {
                // Resources with State 70 or PvtbizType "1" are left out. A resource already
                // present, matched on ResId, is not added again.
                if (userResource.State == 70 || userResource.PvtbizType == "1")
                    continue;
                var count = SourceList.Where(u => u.ResId == userResource.ID).Count();
                if (count <= 0)
                {
                    // Each resource is filed under its own Tbid and OriTreeCode. When that chapter
                    // is not the open one, AddUserResource writes the entry into that chapter's
                    // file instead of SourceList.
                    AddUserResource(userResource, new ChaptersInfo()
                    {
                        BookId = userResource.Tbid,
                        BookName = userResource.TbName,
                        ChaptersId = new List<string>() { userResource.OriTreeCode }
                    });
                }
            }
        }

        /// <summary>
        /// Starts a sync of every chapter file of bookId that holds changed entries. The checks,
        /// the local save and the queue scan run under syncLocker. The transfers run on the
        /// background chain started by SyncAllNeedSyncCollectionData, so this method returns before
        /// the sync finishes.
        /// </summary>
        public void SyncMyCollectionData(string bookId)
        {
            lock (syncLocker)
            {
                try
                {
                    // Offline and already-syncing calls return with a message and leave isSyncing
                    // as it was.
                    if (!CommonParamter.Instance.GetInternetState)
                    {
                        SyncMessageAction?.Invoke("网络异常，请检查网络");
                        return;
                    }
                    if (isSyncing)
                    {
                        SyncMessageAction?.Invoke("正在同步");
                        return;
                    }
                    isSyncing = true;
                    // Saving first writes pending in-memory edits to disk where the scan below can
                    // see them. Reloading the open chapter then merges its cloud copy into
                    // SourceList.
                    SaveDataLocal();
                    if (ChapterInfo != null)
                        GetCollectionData();
                    var directory = LantevanPathHelper.GetUserLessonFolder(CommonParamter.Instance.LoginUserId, bookId, false);
                    var syncChapterIds = string.Empty;
                    // Each top-level .cc file holds one chapter. Its name without extension is
                    // taken as the chapter id and queued through AddSyncTask(string), which fills
                    // BookId from TextbookId.
                    foreach (var file in Directory.GetFiles(directory, "*.cc", SearchOption.TopDirectoryOnly))
                    {
                        using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                            {
                                var jsonModel = sr.ReadToEnd();
                                if (string.IsNullOrEmpty(jsonModel))
                                    continue;
                                var list = JsonHelper.Instance.JsonsDeserialize<List<lantevan.sdk.models.LessonData.CoursewarePageData>>(jsonModel);
                                // A file with no entry marked IsChanaged is not queued. Chapters
                                // queued earlier by SaveDataLocal or StartLesson stay in the queue
                                // either way.
                                var count = list.Where(d => d.IsChanaged).Count();
                                if (count == 0)
                                    continue;
                                syncChapterIds = Path.GetFileNameWithoutExtension(file);
                                AddSyncTask(syncChapterIds);
                            }
                        }
                    }

                    // The "nothing to sync" message appears only if the queue is still empty after
                    // the scan.
                    if (SyncCollections.Count == 0)
                    {
                        SyncMessageAction?.Invoke("没有数据要同步。");
                        isSyncing = false;
                        return;
                    }
                    // Starts the chain and returns. The remaining work and the reset of isSyncing
                    // happen on the background task.
                    SyncAllNeedSyncCollectionData();
                }
                catch (Exception err)
                {
                    // A failure before the chain starts resets isSyncing so that a later call can
                    // try again.
                    LogHelper.Instance.Error($"同步时发生错误：{err}");
                    isSyncing = false;
                }
            }
        }

        /// <summary>
        /// Processes the chapter at the head of the queue by passing it to
        /// SyncChapterCollectionData, with this method as the continuation, so chapters are synced
        /// one after another. A chapter whose file is empty or has no changed entry is taken off
        /// the queue, and the method recurses to the new head.
        /// </summary>
        private void SyncAllNeedSyncCollectionData()
        {
            LogHelper.Instance.Debug("同步方法SyncAllNeedSyncCollectionData 开始");
            if (SyncCollections.Count == 0)
            {
                isSyncing = false;
                return;
            }
            var syncEntity = SyncCollections.FirstOrDefault();
            if (syncEntity == null)
            {
                isSyncing = false;
                return;
            }
            LogHelper.Instance.Debug($"同步{syncEntity.Key}开始");
            // The file path comes from the queued chapter's BookId and first chapter id, not from
            // ChapterInfo.
            var calbeVanwareFile = LantevanPathHelper.GetLantevanCollectionFilePath(CommonParamter.Instance.LoginUserId, syncEntity.ChapterInfo.BookId, syncEntity.ChapterInfo.ChaptersId.First());
            var jsonModel = string.Empty;
            List<CoursewarePageData> pageDatas;
            var hasChanges = true;
            using (FileStream fs = new FileStream(calbeVanwareFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                {
                    jsonModel = sr.ReadToEnd();
                    if (string.IsNullOrEmpty(jsonModel))
                    {
                        hasChanges = false;
                    }
                    pageDatas = JsonHelper.Instance.JsonsDeserialize<List<lantevan.sdk.models.LessonData.CoursewarePageData>>(jsonModel);
                    var count = pageDatas.Where(d => d.IsChanaged).Count();
                    if (count == 0)
                    {
                        hasChanges = false;
                    }
                }
            }
            // Skipped chapters are removed before the recursive call, so each pass looks at a new
            // head of the queue.
            if (!hasChanges)
            {
                syncEntity.SyncState = SyncStateEnum.None;
                if (!SyncCollections.TryTake(out syncEntity))
                {
                    Console.WriteLine("移除同步任务" + syncEntity.Key + "出错");
                    LogHelper.Instance.Error("移除同步任务出错");
                }
                SyncAllNeedSyncCollectionData();
                return;
            }
            if (SyncCollections.Count == 0)
            {
                isSyncing = false;
                return;
            }
            // Only a chapter with changed entries gets here, so syncEntity and pageDatas come
            // from the same chapter.
            SyncChapterCollectionData(syncEntity.ChapterInfo, syncEntity, pageDatas, SyncAllNeedSyncCollectionData);
        }

        /// <summary>
        /// Syncs one chapter on a background task. It prepares and saves the list read from the
        /// chapter file, downloads the cloud file, merges the two, uploads changed user files and
        /// then the merged file. On success it removes the chapter from the queue and calls
        /// continueSync. coursewarePageDatas is the file's list, not SourceList; the live entries
        /// only have their IsChanaged flags copied back on the UI thread at the end.
        /// </summary>
        private void SyncChapterCollectionData(ChaptersInfo chaptersInfo, SyncEntity syncEntity, List<CoursewarePageData> coursewarePageDatas = null, Action continueSync = null)
        {
            TaskEx.Run(() =>
            {
                var tempResult = false;
                try
                {
                    syncEntity.SyncState = SyncStateEnum.Syncing;
                    var calbeVanwareFile = LantevanPathHelper.GetLantevanCollectionFilePath(CommonParamter.Instance.LoginUserId, chaptersInfo.BookId, chaptersInfo.ChaptersId.First());
                    var needUploadUserRess = new List<CoursewarePageData>();
                    UserResourceModel tempUser = null;
                    foreach (var d in coursewarePageDatas)
                    {
                        if (d.PreviewResourceType == PreviewResource.DynamicImage || d.PreviewResourceType == PreviewResource.StaticImage)
                        {
                            var pageContent = d.Content as FillRectDataRoot;
                            if (pageContent != null)
                            {
                                if (!pageContent.CoverImage.Contains("&client_id=") && pageContent.CoverImage.StartsWith("http"))
                                {
                                    var coverImage = pageContent.CoverImage;
                                    if (coverImage.Contains("?"))
                                    {
                                        coverImage = coverImage + "&client_id=" + CommonParamter.Instance.ClientId;
                                    }
                                    else
                                    {
                                        coverImage = coverImage + "?client_id=" + CommonParamter.Instance.ClientId;
                                    }
                                    pageContent.CoverImage = coverImage;
                                }
                                SaveUserImageToLocal(pageContent.CoverImage, chaptersInfo.ChaptersId.First(), d.Id);
                                if (!d.Thumbnail.Contains("&client_id=") && d.Thumbnail.StartsWith("http"))
                                {
                                    var thumn = d.Thumbnail;
                                    if (thumn.Contains("?"))
                                    {
                                        thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                                    }
                                    else
                                    {
                                        thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                                    }
                                    d.Thumbnail = thumn;
                                }
                                SaveUserImageToLocal(d.Thumbnail, chaptersInfo.ChaptersId.First(), d.Id, true);
                            }
                        }
                        else if (!string.IsNullOrEmpty(d.Thumbnail))
                        {
                            if (!d.Thumbnail.Contains("&client_id=") && d.Thumbnail.StartsWith("http"))
                            {
                                var thumn = d.Thumbnail;
                                if (thumn.Contains("?"))
                                {
                                    thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                                }
                                else
                                {
                                    thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                                }
                                d.Thumbnail = thumn;
                            }
                            SaveUserImageToLocal(d.Thumbnail, chaptersInfo.ChaptersId.First(), d.Id, true);
                        }
                        // Changed entries get a Version bump and a timestamp, which the cloud
                        // merge compares. A changed, live user-resource entry is also queued for
                        // upload. If its content is not a UserResourceModel, or IsUserResChanged
                        // reports no change, the continue skips the bump for that entry.
                        if (d.IsChanaged)
                        {
                            if (d.From == CoursewareCatelog.UserResource && d.State != 1)
                            {
                                tempUser = d.Content as UserResourceModel;
                                if (tempUser == null || !UtilityHelper.IsUserResChanged(tempUser))
                                    continue;
                                needUploadUserRess.Add(d);
                            }
                            d.Version++;
                            d.ModifyTime = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                        }
                    }
                    // The prepared list is written before the download so the bumped versions are
                    // on disk. UTF8Encoding(false) writes no byte order mark.
                    Directory.CreateDirectory(Path.GetDirectoryName(calbeVanwareFile));
                    var jsonModel = JsonConvert.SerializeObject(coursewarePageDatas);
                    File.WriteAllText(calbeVanwareFile, jsonModel, new UTF8Encoding(false));
                    // Cloud folder of the chapter: "/my_cloud/" followed by the org path, the user
                    // id, "sys/lesson", the book id and the chapter id, with slashes trimmed from
                    // the org path and user id.
                    var uploadpath = "/my_cloud/" + CommonParamter.Instance.OrgsPath.Trim('/') + "/" + CommonParamter.Instance.LoginUserId.Trim('/') + "/sys/lesson/" + chaptersInfo.BookId + "/" + chaptersInfo.ChaptersId.First();
                    // A backup of the local file, named with a month-to-millisecond suffix.
                    // Whether it exists later decides if the merge runs.
                    var calbeVanwareFile_Copy = calbeVanwareFile + "." + DateTime.Now.ToString("MMddHHmmssfff");
                    if (File.Exists(calbeVanwareFile))
                        File.Copy(calbeVanwareFile, calbeVanwareFile_Copy);
                    // The cloud file is downloaded to the local path through RetryHelper.On with
                    // 2. When that reports failure, the merge is skipped and the prepared local
                    // list is uploaded as it is.
                    if (RetryHelper.On(() => DownloadCcFile(uploadpath + "/" + Path.GetFileName(calbeVanwareFile), calbeVanwareFile), 2))
                    {
                        var cloudCoursewarePageDatas = JsonHelper.Instance.JsonsDeserialize<List<lantevan.sdk.models.LessonData.CoursewarePageData>>(ReadAllText(calbeVanwareFile, Encoding.UTF8));
                        // A changed cloud user resource is added to the upload list unless one of
                        // three things holds: an entry with that ResId is already queued, the
                        // local entry is removed, or the local entry has a lower Version. In that
                        // last case the local entry's file is deleted instead, and delete errors
                        // are ignored.
                        foreach (var ds in cloudCoursewarePageDatas)
                        {
                            if (ds.From == CoursewareCatelog.UserResource && ds.State != 1)
                            {
                                tempUser = ds.Content as UserResourceModel;
                                if (tempUser == null || !UtilityHelper.IsUserResChanged(tempUser))
                                    continue;
                                if (needUploadUserRess.FirstOrDefault(u => u.ResId == tempUser.ID) != null)
                                    continue;
                                var curDatas = coursewarePageDatas.Where(d => d.Id == ds.Id).FirstOrDefault();
                                if (curDatas != null)
                                {
                                    if (curDatas.State == 1)
                                        continue;
                                    if (curDatas.Version < ds.Version)
                                    {
                                        var userResModel = curDatas.Content as UserResourceModel;
                                        if (userResModel != null && !string.IsNullOrEmpty(userResModel.FullPath) && File.Exists(userResModel.FullPath))
                                        {
                                            //remove user res
                                            try
                                            {
                                                File.Delete(userResModel.FullPath);
                                            }
                                            catch
                                            {

                                            }
                                        }
                                        continue;
                                    }
                                }
                                needUploadUserRess.Add(ds);
                            }
                        }
                        // Merge by Id. Cloud entries missing locally are appended unless removed.
                        // A cloud removal replaces the local entry with a stub that has no Content
                        // or ResId. A higher cloud Version replaces the local entry unless the
                        // local one is still IsChanaged. Example: local Version 3 marked changed
                        // against cloud 5 keeps the local entry; local 3 unchanged against cloud 5
                        // takes the cloud entry.
                        if (File.Exists(calbeVanwareFile_Copy))
                        {
                            //check isAdd - merge data
                            foreach (var ds in cloudCoursewarePageDatas)
                            {
                                var temp = coursewarePageDatas.Where(d => d.Id == ds.Id).FirstOrDefault();
                                if (temp == null)
                                {
                                    if (ds.State == 1)
                                        continue;
                                    coursewarePageDatas.Add(ds);
                                    continue;
                                }
                                for (var i = 0; i < coursewarePageDatas.Count; i++)
                                {
                                    var d = coursewarePageDatas[i];
                                    if (d.Id == ds.Id)
                                    {
                                        if (ds.State == 1)
                                        {
                                            ds.Content = null;
                                            ds.ResId = "";
                                            coursewarePageDatas[i] = ds;
                                            break;
                                        }
                                        if (ds.Version <= d.Version || d.IsChanaged)
                                            break;
                                        coursewarePageDatas[i] = ds;
                                        break;
                                    }
                                }
                            }
                            File.Delete(calbeVanwareFile_Copy);
                        }
                    }
                    // Flags are cleared only after the merge, because the merge used them to
                    // protect local edits.
                    coursewarePageDatas.ForEach(d => d.IsChanaged = false);

                    // Each queued user file that exists locally is uploaded. On success the
                    // database row is updated and the matching SourceList entry gets the new
                    // content on the UI thread. A failed upload is logged, and the loop moves on
                    // to the next file.
                    foreach (var d in needUploadUserRess)
                    {
                        tempUser = d.Content as UserResourceModel;
                        if (tempUser != null)
                        {
                            try
                            {
                                Console.WriteLine("上传用户文件" + tempUser.FullPath);
                                if (!File.Exists(tempUser.FullPath))
                                    continue;
                                if (UserResourcesManager.Instance.UploadUserFile(tempUser))
                                {
                                    userResDA.UpdateUserRes(tempUser);
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        var data = SourceList.Where(d1 => d.Id == d1.Id).FirstOrDefault();
                                        if (data != null)
                                            data.Content = tempUser;
                                    }));
                                }
                            }
                            catch (Exception err)
                            {
                                Console.WriteLine($"上传用户文件{tempUser.FullPath}失败：{err}");
                            }
                        }
                    }
                    // The list is written again because the merge and the uploads changed it. The
                    // backup is then removed and the file is uploaded to the chapter's cloud
                    // folder.
                    jsonModel = JsonConvert.SerializeObject(coursewarePageDatas);
                    File.WriteAllText(calbeVanwareFile, jsonModel, new UTF8Encoding(false));
                    needUploadUserRess = null;
                    File.Delete(calbeVanwareFile_Copy);
                    //Upload CC File
                    new UpLoadHelper().UploadFile3(calbeVanwareFile, uploadpath, Path.GetFileName(calbeVanwareFile), null);

                    //刷新当前课程数据
                    if (chaptersInfo.Equals(ChapterInfo))
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            foreach (var d in coursewarePageDatas)
                            {
                                var temp = SourceList.Where(d1 => d.Id == d1.Id).FirstOrDefault();
                                if (temp != null)
                                {
                                    temp.IsChanaged = d.IsChanaged;
                                }
                            }
                        }));
                    }
                    // The chapter leaves the queue only here, after a successful pass. An
                    // exception skips this step, so the chapter stays queued for the next run.
                    syncEntity.SyncState = SyncStateEnum.None;
                    if (!SyncCollections.TryTake(out syncEntity))
                    {
                        Console.WriteLine("移除同步任务" + syncEntity.Key + "出错");
                        LogHelper.Instance.Error("移除同步任务出错");
                    }
                    tempResult = true;
                    Console.WriteLine("同步" + syncEntity.Key + "完成");
                }
                catch (Exception err)
                {
                    LogHelper.Instance.Error($"同步收藏数据失败：{err}");
                    syncEntity.SyncState = SyncStateEnum.None;
                }
                finally
                {
                    // The chain continues only after a success. An empty queue ends the run with
                    // the completion message. A failure with chapters left ends the run quietly
                    // and leaves those chapters queued.
                    if (tempResult && SyncCollections.Count > 0)
                    {
                        continueSync?.Invoke();
                    }
                    else if (SyncCollections.Count == 0)
                    {
                        isSyncing = false;
                        LogHelper.Instance.Debug("同步全部完成");
                        SyncMessageAction?.Invoke("同步已全部完成");
                    }
                    else
                    {
                        isSyncing = false;
                    }
                }
            });
        }

        /// <summary>
        /// Synchronous single-chapter sync for callers outside the queue. It follows the background
        /// version's prepare, download, merge and upload rules, but never touches SyncCollections,
        /// isSyncing or SourceList. It returns early when chapterId is empty, the file is missing,
        /// or the file holds no entries; bookId defaults to TextbookId.
        /// </summary>
        public void SyncChapterCollectionData(CancellationToken ct, string chapterId, string bookId = "")
        {
            if (string.IsNullOrEmpty(chapterId))
                return;
            if (string.IsNullOrEmpty(bookId))
                bookId = TextbookId;
            var filePath = LantevanPathHelper.GetLantevanCollectionFilePath(CommonParamter.Instance.LoginUserId, bookId, chapterId);
            if (!File.Exists(filePath))
                return;

            // Uses the shared-read helper so the file can be read while another handle has it
            // open.
            var json = ReadAllText(filePath, Encoding.UTF8);
            if (string.IsNullOrEmpty(json))
                return;

            var pageDatas = JsonHelper.Instance.JsonsDeserialize<List<CoursewarePageData>>(json);
            if (pageDatas == null || pageDatas.Count == 0)
                return;

            var calbeVanwareFile = LantevanPathHelper.GetLantevanCollectionFilePath(CommonParamter.Instance.LoginUserId, bookId, chapterId);
            var needUploadUserRess = new List<CoursewarePageData>();
            UserResourceModel tempUser = null;
            foreach (var d in pageDatas)
            {
                if (d.PreviewResourceType == PreviewResource.DynamicImage || d.PreviewResourceType == PreviewResource.StaticImage)
                {
                    var pageContent = d.Content as FillRectDataRoot;
                    if (pageContent != null)
                    {
                        if (!pageContent.CoverImage.Contains("&client_id=") && pageContent.CoverImage.StartsWith("http"))
                        {
                            var coverImage = pageContent.CoverImage;
                            if (coverImage.Contains("?"))
                            {
                                coverImage = coverImage + "&client_id=" + CommonParamter.Instance.ClientId;
                            }
                            else
                            {
                                coverImage = coverImage + "?client_id=" + CommonParamter.Instance.ClientId;
                            }
                            pageContent.CoverImage = coverImage;
                        }
                        SaveUserImageToLocal(pageContent.CoverImage, chapterId, d.Id);
                        if (!d.Thumbnail.Contains("&client_id=") && d.Thumbnail.StartsWith("http"))
                        {
                            var thumn = d.Thumbnail;
                            if (thumn.Contains("?"))
                            {
                                thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                            }
                            else
                            {
                                thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                            }
                            d.Thumbnail = thumn;
                        }
                        SaveUserImageToLocal(d.Thumbnail, chapterId, d.Id, true);
                    }
                }
                else if (!string.IsNullOrEmpty(d.Thumbnail))
                {
                    if (!d.Thumbnail.Contains("&client_id=") && d.Thumbnail.StartsWith("http"))
                    {
                        var thumn = d.Thumbnail;
                        if (thumn.Contains("?"))
                        {
                            thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                        }
                        else
                        {
                            thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                        }
                        d.Thumbnail = thumn;
                    }
                    SaveUserImageToLocal(d.Thumbnail, chapterId, d.Id, true);
                }
                if (d.IsChanaged)
                {
                    if (d.From == CoursewareCatelog.UserResource && d.State != 1)
                    {
                        tempUser = d.Content as UserResourceModel;
                        if (tempUser == null || !UtilityHelper.IsUserResChanged(tempUser))
                            continue;
                        needUploadUserRess.Add(d);
                    }
                    d.Version++;
                    d.ModifyTime = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(calbeVanwareFile));
            var jsonModel = JsonConvert.SerializeObject(pageDatas);
            File.WriteAllText(calbeVanwareFile, jsonModel, new UTF8Encoding(false));
            var uploadpath = "/my_cloud/" + CommonParamter.Instance.OrgsPath.Trim('/') + "/" + CommonParamter.Instance.LoginUserId.Trim('/') + "/sys/lesson/" + bookId + "/" + chapterId;
            var calbeVanwareFile_Copy = calbeVanwareFile + "." + DateTime.Now.ToString("MMddHHmmssfff");
            if (File.Exists(calbeVanwareFile))
                File.Copy(calbeVanwareFile, calbeVanwareFile_Copy);
            if (RetryHelper.On(() => DownloadCcFile(uploadpath + "/" + Path.GetFileName(calbeVanwareFile), calbeVanwareFile), 2))
            {
                var cloudCoursewarePageDatas = JsonHelper.Instance.JsonsDeserialize<List<lantevan.sdk.models.LessonData.CoursewarePageData>>(ReadAllText(calbeVanwareFile, Encoding.UTF8));
                foreach (var ds in cloudCoursewarePageDatas)
                {
                    if (ds.From == CoursewareCatelog.UserResource && ds.State != 1)
                    {
                        tempUser = ds.Content as UserResourceModel;
                        if (tempUser == null || !UtilityHelper.IsUserResChanged(tempUser))
                            continue;
                        if (needUploadUserRess.FirstOrDefault(u => u.ResId == tempUser.ID) != null)
                            continue;
                        var curDatas = pageDatas.Where(d => d.Id == ds.Id).FirstOrDefault();
                        if (curDatas != null)
                        {
                            if (curDatas.State == 1)
                                continue;
                            if (curDatas.Version < ds.Version)
                            {
                                var userResModel = curDatas.Content as UserResourceModel;
                                if (userResModel != null && !string.IsNullOrEmpty(userResModel.FullPath) && File.Exists(userResModel.FullPath))
                                {
                                    //remove user res
                                    try
                                    {
                                        File.Delete(userResModel.FullPath);
                                    }
                                    catch
                                    {

                                    }
                                }
                                continue;
                            }
                        }
                        needUploadUserRess.Add(ds);
                    }
                }
                // Unlike the background version, the backup is not deleted here but after the
                // uploads, at the end of the method.
                if (File.Exists(calbeVanwareFile_Copy))
                {
                    //check isAdd - merge data
                    foreach (var ds in cloudCoursewarePageDatas)
                    {
                        var temp = pageDatas.Where(d => d.Id == ds.Id).FirstOrDefault();
                        if (temp == null)
                        {
                            if (ds.State == 1)
                                continue;
                            pageDatas.Add(ds);
                            continue;
                        }
                        for (var i = 0; i < pageDatas.Count; i++)
                        {
                            var d = pageDatas[i];
                            if (d.Id == ds.Id)
                            {
                                if (ds.State == 1)
                                {
                                    ds.Content = null;
                                    ds.ResId = "";
                                    pageDatas[i] = ds;
                                    break;
                                }
                                if (ds.Version <= d.Version || d.IsChanaged)
                                    break;
                                pageDatas[i] = ds;
                                break;
                            }
                        }
                    }
                }
            }
            pageDatas.ForEach(d => d.IsChanaged = false);

            foreach (var d in needUploadUserRess)
            {
                tempUser = d.Content as UserResourceModel;
                if (tempUser != null)
                {
                    try
                    {
                        // Cancellation is checked before each upload. The exception it throws is
                        // caught by the catch below, so a cancelled token skips each remaining
                        // upload, while the file is still rewritten and uploaded.
                        if (ct.IsCancellationRequested)
                        {
                            ct.ThrowIfCancellationRequested();
                        }
                        Console.WriteLine("上传用户文件" + tempUser.FullPath);
                        if (!File.Exists(tempUser.FullPath))
                            continue;
                        if (UserResourcesManager.Instance.UploadUserFile(tempUser))
                        {
                            userResDA.UpdateUserRes(tempUser);
                        }
                    }
                    catch (Exception err)
                    {
                        Console.WriteLine($"上传用户文件{tempUser.FullPath}失败：{err}");
                    }
                }
            }
            jsonModel = JsonConvert.SerializeObject(pageDatas);
            File.WriteAllText(calbeVanwareFile, jsonModel, new UTF8Encoding(false));
            needUploadUserRess = null;
            File.Delete(calbeVanwareFile_Copy);
            //Upload CC File
            new UpLoadHelper().UploadFile3(calbeVanwareFile, uploadpath, Path.GetFileName(calbeVanwareFile), null);
        }

        /// <summary>
        /// Opens the file with FileShare.ReadWrite | FileShare.Delete so the read succeeds while
        /// other handles have it open for writing or deleting. A missing file gives an empty
        /// string.
        /// </summary>
        private static string ReadAllText(string filePath, Encoding encoding)
        {
            if (!File.Exists(filePath))
                return string.Empty;
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                using (StreamReader sr = new StreamReader(fs, encoding))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Returns the group and Order slot for a new entry at the end of the named group, without
        /// adding anything to SourceList. If the group has no live entries, or its last entry has
        /// no GroupId, a new group id is made and the group is placed after the highest GroupOrder
        /// at position 1000. For example, with groups up to 1002 the result is "10031000".
        /// </summary>
        internal lantevan.sdk.models.LessonData.GroupData GetLastSameGroupNameData(string groupName)
        {
            var data = new lantevan.sdk.models.LessonData.GroupData();
            data.GroupName = groupName;
            var currentData = SourceList.Where(d => d.GroupName == groupName && d.State != 1).OrderByDescending(d => d.Order).FirstOrDefault();
            var order = 1000;
            if (currentData == null || string.IsNullOrEmpty(currentData.GroupId))
            {
                data.GroupId = Guid.NewGuid().ToString("N");
                var maxGroupOrder = GetMaxGroupOrder() + 1;
                data.GroupOrder = maxGroupOrder;
                data.Order = $"{data.GroupOrder}{order}";
            }
            else
            {
                data.GroupOrder = currentData.GroupOrder;
                data.GroupId = currentData.GroupId;
                // The new position follows the group's last entry. For example, a last Order of
                // "10021004" gives "10021005".
                order = int.Parse(currentData.Order.Substring(4, 4)) + 1;
                data.Order = $"{data.GroupOrder}{order}";
                // Entries at or past the new position move up by one so the slot stays free.
                // ToList fixes the set before any Order is rewritten.
                foreach (var item in SourceList.Where(d => d.GroupId == currentData.GroupId && d.State != 1 && int.Parse(d.Order.Substring(4, 4)) >= order).OrderBy(d => d.Order).ToList())
                {
                    item.Order = $"{item.GroupOrder}{++order}";
                    item.IsChanaged = true;
                }
            }
            return data;
        }

        /// <summary>
        /// Places a new entry at the end of the last group, which is found as the live entry with
        /// the highest Order. With no live entries, or a last entry without GroupId, a new group
        /// with the default name opens after the highest GroupOrder.
        /// </summary>
        internal lantevan.sdk.models.LessonData.GroupData GetLastSameGroupNameData()
        {
            var data = new lantevan.sdk.models.LessonData.GroupData();
            var currentData = SourceList.Where(d => d.State != 1).OrderByDescending(d => d.Order).FirstOrDefault();
            var order = 1000;
            if (currentData == null || string.IsNullOrEmpty(currentData.GroupId))
            {
                data.GroupName = "默认";
                data.GroupId = Guid.NewGuid().ToString("N");
                var maxGroupOrder = GetMaxGroupOrder() + 1;
                data.GroupOrder = maxGroupOrder;
                data.Order = $"{data.GroupOrder}{order}";
            }
            else
            {
                data.GroupName = currentData.GroupName;
                data.GroupOrder = currentData.GroupOrder;
                data.GroupId = currentData.GroupId;
                order = int.Parse(currentData.Order.Substring(4, 4)) + 1;
                data.Order = $"{data.GroupOrder}{order}";
                foreach (var item in SourceList.Where(d => d.GroupId == currentData.GroupId && d.State != 1 && int.Parse(d.Order.Substring(4, 4)) >= order).OrderBy(d => d.Order).ToList())
                {
                    item.Order = $"{item.GroupOrder}{++order}";
                    item.IsChanaged = true;
                }
            }
            return data;
        }

        /// <summary>
        /// Places a new entry directly after currentData in its group and shifts the rest of the
        /// group down. For example, with group 1001 holding positions 1000, 1001 and 1002 and
        /// currentData at 1000, the new entry gets "10011001", the old 1001 becomes 1002 and 1002
        /// becomes 1003. All shifted entries are marked IsChanaged.
        /// </summary>
        internal lantevan.sdk.models.LessonData.GroupData GetLastSameGroupNameData(lantevan.sdk.models.LessonData.CoursewarePageData currentData)
        {
            var data = new lantevan.sdk.models.LessonData.GroupData();
            data.GroupName = currentData.GroupName;
            data.GroupOrder = currentData.GroupOrder;
            data.GroupId = currentData.GroupId;
            var order = int.Parse(currentData.Order.Substring(4, 4)) + 1;
            data.Order = $"{data.GroupOrder}{order}";
            foreach (var item in SourceList.Where(d => d.GroupId == currentData.GroupId && d.State != 1 && int.Parse(d.Order.Substring(4, 4)) >= order).OrderBy(d => d.Order).ToList())
            {
                item.Order = $"{item.GroupOrder}{++order}";
                item.IsChanaged = true;
            }
            return data;
        }

        /// <summary>
        /// Enables Previous unless SelectedPage is the first live entry and no card window can go
        /// back. Next is handled the same way with the last entry. The result is sent to the player
        /// window together with the current feature flags.
        /// </summary>
        private void SetPageNavigation()
        {
            var cards = Application.Current.Windows.OfType<ICardPlayer>();
            var oldPageBtnState = SelectedPage != SourceList.Where(item => item.State != 1).FirstOrDefault() || cards != null && cards.Any(card => card.HasPrevious());
            var nextPageBtnState = SelectedPage != SourceList.Where(item => item.State != 1).LastOrDefault() || cards != null && cards.Any(card => card.HasNext());

            PlayerWinManager.Instance.SendMsg(new PlayerFeatureMsg
            {
                Features = PlayerWinManager.Instance.CurFeatures | PlayerFeatures.SetBtnBothDisabled,
                Description = new PlayerFeatureDescription
                {
                    IsNextEnabled = nextPageBtnState,
                    IsPrevEnabled = oldPageBtnState
                },
                Uid = this.GetType().Name
            });
        }

        /// <summary>
        /// Selects and opens an entry. The command subscribers are cleared first, and
        /// InternalPreviewed subscribes HandlePlayerCommand again in its finally block. Navigation
        /// and the whiteboard callback run even when opening throws.
        /// </summary>
        private void DoPreviewed(lantevan.sdk.models.LessonData.CoursewarePageData obj)
        {
            SelectedPage = obj;
            try
            {
                PlayerWinManager.Instance.ClearCommandSubscriber();
                InternalPreviewed(obj);
            }
            finally
            {
                SetPageNavigation();
                CloseWhiteBoradWhenResOpen?.Invoke();
            }
        }

        /// <summary>
        /// Handles commands from the player window. Close, next and previous act on the collection;
        /// zoom and rotation go to an open card window.
        /// </summary>
        private void HandlePlayerCommand(PlayerCommandMsg cmd)
        {
            switch (cmd.Command)
            {
                case PlayerCommand.ResCloseAll:
                    CloseAll();
                    break;
                case PlayerCommand.ResPlayNext:
                    PlayNext();
                    break;
                case PlayerCommand.ResPlayPrevious:
                    PlayPrevious();
                    break;
                case PlayerCommand.ZoomIn:
                    // Zoom goes to the first open card window. Without one, it zooms the textbook
                    // instead, but only when no resource window is open.
                    var cardIn = Application.Current.Windows.OfType<Window>().OfType<ICardPlayer>().FirstOrDefault();
                    if (cardIn != null)
                    {
                        cardIn.ZoomIn();
                    }
                    else
                    {
                        if (BaseBookReader.Instance.mBookResHelper.HasOpenedRes()) return;
                        BaseBookReader.Instance.Dispatcher.BeginInvoke(new Action(() => BaseBookReader.Instance.Textbook_OnZoomIn()));
                    }
                    break;
                case PlayerCommand.ZoomOut:
                    var cardOut = Application.Current.Windows.OfType<Window>().OfType<ICardPlayer>().FirstOrDefault();
                    if (cardOut != null)
                    {
                        cardOut?.ZoomOut();
                    }
                    else
                    {
                        if (BaseBookReader.Instance.mBookResHelper.HasOpenedRes()) return;
                        BaseBookReader.Instance.Dispatcher.BeginInvoke(new Action(() => BaseBookReader.Instance.Textbook_OnZoomOut()));
                    }
                    break;
                case PlayerCommand.ClockwiseRotate90:
                    var rotate_left90 = Application.Current.Windows.OfType<Window>().OfType<ICardPlayer>().FirstOrDefault();
                    rotate_left90?.RotationLeft();
                    break;
                case PlayerCommand.AnticlockwiseRotate90:
                    var rotate_right90 = Application.Current.Windows.OfType<Window>().OfType<ICardPlayer>().FirstOrDefault();
                    rotate_right90?.RotationRight();
                    break;
            }
        }

        /// <summary>
        /// Switches the panel to another chapter. Offline use reports an error; a null chapter
        /// clears the list; choosing the open chapter again only deselects all entries. Exceptions
        /// are swallowed, and the finally block reports an empty result only when the panel is
        /// shown and the network check passed.
        /// </summary>
        private void StartLesson(ChaptersInfo chapter)
        {
            var networkErr = false;
            try
            {
                if (!CommonParamter.Instance.GetInternetState)
                {
                    networkErr = true;
                    NotifyDataMsgAction?.Invoke("网络异常，请检查网络");
                    return;
                }
                if (chapter == null)
                {
                    Clear();
                    return;
                }
                if (ChapterInfo != null && ChapterInfo.Equals(chapter))
                {
                    SourceList.ToList().ForEach(d => d.IsSelected = false);
                    return;
                }
                //检查是否有没保存的数据
                SaveDataLocal();
                // The chapter being left is saved and queued before ChapterInfo is replaced.
                // AddSyncTask ignores a chapter that is already queued.
                if (SourceList.Where(d => d.IsChanaged).Count() > 0)
                {
                    AddSyncTask(ChapterInfo);
                }
                ChapterInfo = chapter;
                GetCollectionData();
            }
            catch
            {

            }
            finally
            {
                if (SourceList.Count() == 0 && IsShow && !networkErr)
                {
                    NotifyDataMsgAction?.Invoke("暂无数据");
                }
            }
        }

        /// <summary>
        /// Clears under the list lock so a concurrent load or save does not run against a
        /// half-cleared list.
        /// </summary>
        internal void ClearData()
        {
            lock (dataListLocker)
            {
                ChapterInfo = null;
                SourceList?.Clear();
            }
        }

        /// <summary>
        /// Opens one entry in the book reader according to its PreviewResourceType. The reader's
        /// clip callbacks are set up here so that saving or closing a clip comes back to this
        /// class. Errors inside the switch are swallowed.
        /// </summary>
        private void InternalPreviewed(lantevan.sdk.models.LessonData.CoursewarePageData obj)
        {
            if (!IsDocked)
                OnlyHide?.Invoke();
            if (obj != null)
                obj.IsFromPreviewFun = false;
            var window = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
            // Any clip callbacks left by an earlier preview are dropped, and open mask and
            // resource windows are closed, before the new entry opens.
            BaseBookReader.Instance.OpenedDynamicClips = null;
            BaseBookReader.Instance.OpenedStaticClips = null;
            BaseBookReader.Instance.mBookResHelper.CloseMaskWin("");
            BaseBookReader.Instance.mBookResHelper.CloseResWindow(true, true);
            // A null obj returns here, after any open clip or resource window has been closed.
            if (obj == null) return;
            try
            {
                switch (obj.PreviewResourceType)
                {
                    case PreviewResource.NqResource:
                        var content2 = obj.Content as CoursewareAnnotContentModel;
                        content2.PageId = obj.Id;
                        BaseBookReader.Instance.OpenAnnotRes2(content2, false);
                        break;
                    case PreviewResource.UserResource:
                        UserResourceModel coursewarePageContent;
                        // When Content is not a UserResourceModel, the record is read from the
                        // database by ResId. If it is not found, nothing opens.
                        if (obj.Content == null || !(obj.Content is UserResourceModel))
                        {
                            coursewarePageContent = userResDA.GetUserResByID(obj.ResId);
                            if (coursewarePageContent == null)
                            {
                                return;
                            }
                        }
                        else
                        {
                            coursewarePageContent = obj.Content as UserResourceModel;
                        }
                        // A user file that is not on disk is downloaded instead of opened. The
                        // download-finished callback is replaced, so UserResDownloadIsFinished is
                        // the only handler that runs, and it opens the file when the download
                        // ends.
                        if (string.IsNullOrEmpty(coursewarePageContent.FullPath) || !File.Exists(coursewarePageContent.FullPath))
                        {
                            SyncMessageAction?.Invoke("正在下载 ，请稍候……");
                            SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.SingleIsFinishedCallBack = null;
                            SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.SingleIsFinishedCallBack =
                                new TransferListHelper.SingleIsFinished(UserResDownloadIsFinished);

                            var info = SELMELIO.SelvaRa.Common.UserResourcesManager.Instance.GetUserResInfo(coursewarePageContent, SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId);
                            if (!info.Item1)
                                return;
                            var destPath = info.Item2;
                            var fileDir = info.Item3;
                            var deviceType = info.Item4;
                            // A file that is already downloading is restarted through the download
                            // window instead of being queued a second time.
                            if (CommonHandle.CheckIsDownloading(Path.Combine(fileDir, Path.GetFileName(SELMELIO.LantevanUtility.PathHelper.GetConvertPath(coursewarePageContent.FilePath)))))
                            {
                                DownloadResourcesWindow.GetInstance().ReStartDownload(coursewarePageContent.ID);
                                return;
                            }
                            SyncResourcesManager.Instance.LstDownloadUserRes.DownLoadFile2Path(destPath, fileDir,
                                coursewarePageContent, true, deviceType);
                            return;
                        }


                        // Formats outside the video, sound and image lists mark the entry changed
                        // before opening.
                        if (!FileFormat.lstFormateMV.Contains(coursewarePageContent.FileFormat) && !FileFormat.lstFormateSound.Contains(coursewarePageContent.FileFormat) && !FileFormat.lstFormateImage.Contains(coursewarePageContent.FileFormat))
                        {
                            obj.IsChanaged = true;
                        }
                        BaseBookReader.Instance.OpenUserRes2(coursewarePageContent, obj.Id);
                        break;
                    case PreviewResource.DynamicImage:
                        // The opened and closed callbacks clear themselves on their first call, so
                        // each fires once per preview. ShowDynamic routes a save in the clip
                        // editor to AddDynamicClip. Because CourseId is set to this entry's Id,
                        // that save replaces this entry.
                        BaseBookReader.Instance.OpenedDynamicClips = new Action(() =>
                        {
                            BaseBookReader.Instance.OpenedDynamicClips = null;
                            SetPageNavigation();
                            PlayerWinManager.Instance.BackupCurrentState();
                            SaveDrawData();
                        });
                        BaseBookReader.Instance.ClosedDynamicClips = new Action<BookResAnalyticsData>(ad =>
                        {
                            BaseBookReader.Instance.ClosedDynamicClips = null;
                            PlayerWinManager.Instance.ClearBackupData();
                            SaveDrawData(ad);
                        });
                        var content = obj.Content as FillRectDataRoot;
                        content.CourseId = obj.Id;
                        ShowDynamic(AddDynamicClip);
                        BaseBookReader.Instance.OpenDynamicClipsDelay(content, IsShowModel, obj.Id, obj.IsFromPreviewFun, obj);
                        break;
                    case PreviewResource.StaticImage:
                        var fillRectDataRoot = obj.Content as FillRectDataRoot;
                        fillRectDataRoot.CourseId = obj.Id;
                        // An embedded cover is reduced to its file name in the AES data folder and
                        // opened from there if present. If it is missing, DownloadEmbedResDlg
                        // fetches it, and a dialog that does not return true or gives no result
                        // opens nothing.
                        if (fillRectDataRoot.IsEmbedResource)
                        {
                            if (fillRectDataRoot.CoverImage.Contains(@"\AESENC\"))
                            {
                                // For example, a cover like "x\AESENC\img.png?v=1" becomes
                                // "img.png". A leading backslash is removed next.
                                var imageName = fillRectDataRoot.CoverImage.Split(new string[] { @"\AESENC\" }, StringSplitOptions.RemoveEmptyEntries)[1];
                                if (imageName.Contains("?"))
                                {
                                    imageName = imageName.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)[0];
                                }
                                fillRectDataRoot.CoverImage = imageName;
                            }
                            fillRectDataRoot.CoverImage = fillRectDataRoot.CoverImage.StartsWith("\\") ? fillRectDataRoot.CoverImage.Remove(0, 1) : fillRectDataRoot.CoverImage;
                            var path = Path.Combine(LantevanPathHelper.GetDataAesEncDir(), fillRectDataRoot.CoverImage);
                            if (!File.Exists(path))
                            {
                                var dlg = new DownloadEmbedResDlg();
                                if (dlg.Start(obj.ResId) != true) return;
                                if (dlg.Result == null) return;
                            }
                            else
                            {
                                fillRectDataRoot.CoverImage = path;
                            }
                        }
                        else
                        {
                            // A non-embedded cover is opened from its cached copy "{lesson
                            // folder}\{chapter}\{Id}{ext}", the name SaveUserImageToLocal uses for
                            // full images. If that copy is missing, caching is started and the
                            // converted remote path is used for now.
                            var imgDirPath = Path.Combine(LantevanPathHelper.GetUserLessonFolder(CommonParamter.Instance.LoginUserId, TextbookId, false), ChapterInfo.ChaptersId.FirstOrDefault());
                            var localPath = Path.Combine(imgDirPath, obj.Id + Path.GetExtension(fillRectDataRoot.CoverImage));
                            if (!File.Exists(localPath))
                            {
                                SaveUserImageToLocal(fillRectDataRoot.CoverImage, ChapterInfo.ChaptersId.FirstOrDefault(), obj.Id);
                                fillRectDataRoot.CoverImage = StringImageConverter.ConvertFrom(fillRectDataRoot.CoverImage);
                            }
                            else
                            {
                                fillRectDataRoot.CoverImage = localPath;
                            }
                        }
                        BaseBookReader.Instance.OpenedStaticClips = new Action(() =>
                        {
                            BaseBookReader.Instance.OpenedStaticClips = null;
                            SetPageNavigation();
                            SaveDrawData();
                        });
                        // Passing obj.Id makes a save from the static clip editor replace this
                        // entry through AddStaticClip.
                        ShowStatic(AddStaticClip, obj.Id);
                        BaseBookReader.Instance.ClosedStaticClips = new Action<BookResAnalyticsData>(ad =>
                        {
                            BaseBookReader.Instance.ClosedStaticClips = null;
                            SaveDrawData(ad);
                        });
                        BaseBookReader.Instance.OpenStaticClips(fillRectDataRoot, IsShowModel, ChapterInfo.ChaptersId.First());
                        break;
                    case PreviewResource.Shortcut:
                        // A shortcut is turned into a static image entry for good. Its preview
                        // image is cached, it gets FillRectDataRoot content and a StaticImage
                        // type, and it is marked changed and saved before opening.
                        var previewPath = StringImageConverter.ConvertFrom(obj.PreviewImage);
                        if (previewPath.StartsWith("http"))
                        {
                            if (previewPath.Contains("?"))
                            {
                                previewPath = previewPath + "&client_id=" + CommonParamter.Instance.ClientId;
                            }
                            else
                            {
                                previewPath = previewPath + "?client_id=" + CommonParamter.Instance.ClientId;
                            }
                        }
                        var chaptersid = ChapterInfo.ChaptersId.First();
                        SaveUserImageToLocal(previewPath, chaptersid, obj.Id);
                        SaveUserImageToLocal(previewPath, chaptersid, obj.Id, true);
                        var imgDir = LantevanPathHelper.GetUserLessonFolder(CommonParamter.Instance.LoginUserId, TextbookId, false);
                        imgDir = Path.Combine(imgDir, chaptersid);
                        if (!Directory.Exists(imgDir))
                        {
                            Directory.CreateDirectory(imgDir);
                        }
                        var locaShortPath = Path.Combine(imgDir, obj.Id + Path.GetExtension(previewPath));
                        var imgRes = BaseBookReader.Instance.GetFillRectData(locaShortPath);
                        imgRes.IsEmbedResource = false;
                        imgRes.CourseId = obj.Id;
                        obj.PreviewResourceType = PreviewResource.StaticImage;
                        obj.From = CoursewareCatelog.StaticImage;
                        obj.Content = imgRes;
                        imgRes.CoverImage = previewPath;
                        obj.IsChanaged = true;
                        BaseBookReader.Instance.OpenedStaticClips = new Action(() =>
                        {
                            BaseBookReader.Instance.OpenedStaticClips = null;
                            SetPageNavigation();
                            SaveDrawData();
                        });
                        ShowStatic(AddStaticClip, obj.Id);
                        BaseBookReader.Instance.ClosedStaticClips = new Action<BookResAnalyticsData>(ad =>
                        {
                            BaseBookReader.Instance.ClosedStaticClips = null;
                            SaveDrawData(ad);
                        });
                        BaseBookReader.Instance.OpenStaticClips(imgRes, IsShowModel, ChapterInfo.ChaptersId.First());
                        SaveDataLocal();

                        break;
                }
            }
            catch
            {
            }
            finally
            {
                // This runs even when a case returns early inside the try, so every non-null
                // preview leaves HandlePlayerCommand subscribed. The callers clear the subscribers
                // before calling, so handlers are not stacked.
                PlayerWinManager.Instance.OnCommandMsgReceived += new Action<SELMELIO.Models.Interface.PlayerCommandMsg>(HandlePlayerCommand);
            }
        }

        /// <summary>
        /// Asks the cloud service to remove the given ids on a separate thread and returns at once.
        /// Failures are only logged.
        /// </summary>
        internal void DeleteUserResource(string ids)
        {
            if (string.IsNullOrEmpty(ids))
                return;
            ThreadEx.Run(() =>
            {
                try
                {
                    WebRequestHelper.WebSubmitDataRequest(string.Format("resuser/remove.json?id={0}", ids));
                }
                catch (Exception err)
                {
                    LogHelper.Instance.Error("删除云端资源失败！" + err);
                }
            });
        }

        internal void RefreshGroupOrder()
        {
            SourceList.GroupBy(d => d.GroupName);
        }

        /// <summary>
        /// Runs on the transfer thread once a user file download finishes. The entry with the same
        /// ResId is updated only if it is still in SourceList; the file is opened either way.
        /// </summary>
        private void UserResDownloadIsFinished(TransferFileModel transFile)
        {
            // The transfer thread saves the record first; the SourceList update and the opening of
            // the file run synchronously on the UI thread.
            SyncMessageAction?.Invoke("下载完成");
            userResDA.SaveUserRes(transFile.UserRm);
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                var data = SourceList.Where(d => d.ResId == transFile.UserRm.ID).FirstOrDefault();
                transFile.UserRm.PosType = 3;
                if (data != null)
                {
                    data.Content = transFile.UserRm;
                    data.IsChanaged = true;
                    // Persists the new content right away so the finished download is recorded in
                    // the chapter file.
                    SaveDataLocal();
                }
                BaseBookReader.Instance.OpenUserRes2(transFile.UserRm, "");
            }));
        }

        /// <summary>
        /// Sets a one-shot saved-clip callback on the reader that clears itself and then calls
        /// action with the clip and its chapter.
        /// </summary>
        private void ShowDynamic(Action<FillRectDataRoot, ChaptersInfo> action)
        {
            BaseBookReader.Instance.SavedDynamicClips = new Action<FillRectDataRoot, ChaptersInfo>((result, chapterInfo) =>
            {
                BaseBookReader.Instance.SavedDynamicClips = null;
                action?.Invoke(result, chapterInfo);
            });
        }

        /// <summary>
        /// CurrentPageIndex or RightPageIndex of -1 triggers a message asking the user to reopen
        /// the clip and save it again. The clip is stored regardless.
        /// </summary>
        private void CheckDynamicImg(FillRectDataRoot data)
        {
            if (data.CurrentPageIndex == -1 || data.RightPageIndex == -1)
            {
                var overlay = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
                CustomMessageBox.Info("保存动态截图出错,请打开后重新保存", "确认", "", overlay, WindowStartupLocation.CenterOwner);
            }
        }

        /// <summary>
        /// One-shot saved-clip callback like ShowDynamic's. It also passes on the entry id captured
        /// here, so the save replaces that entry.
        /// </summary>
        private void ShowStatic(Action<FillRectDataRoot, string, ChaptersInfo> action, string id)
        {
            BaseBookReader.Instance.SavedStaticClips = new Action<FillRectDataRoot, ChaptersInfo>((result, chapterInfo) =>
            {
                BaseBookReader.Instance.SavedStaticClips = null;
                action?.Invoke(result, id, chapterInfo);
            });
        }

        /// <summary>
        /// Stores a dynamic clip from the reader. An empty CourseId adds a new entry; otherwise the
        /// entry with that Id is replaced. When the list is full, nothing is stored and a message
        /// is sent. The thumbnail is cached and the list saved.
        /// </summary>
        public void AddDynamicClip(SELMELIO.Models.FillRectDataRoot result, ChaptersInfo chaptersInfo = null)
        {
            if (CheckMaxNum())
            {
                SyncMessageAction?.Invoke("已超出收藏夹允许的最大数量");
                return;
            }
            // AddCheck loads the given chapter when none is open. Its return value is not used
            // here, so a clip from another chapter is still added to the open list.
            AddCheck(chaptersInfo);
            #region get groupsame
            var data = GetLastSameGroupNameData();
            #endregion

            string id;
            var thumn = string.Empty;
            if (string.IsNullOrEmpty(result.CourseId))
            {
                var coursewarePageData = new lantevan.sdk.models.LessonData.CoursewarePageData
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Thumbnail = UtilityHelper.GetCloudThumb(result.CoverImage, ChapterInfo.BookId, true),
                    Title = result.CurrentPageIndex.ToString(),
                    Content = result,
                    PreviewResourceType = PreviewResource.DynamicImage,
                    ResGroupType = "教材内容",
                    From = CoursewareCatelog.StaticImage
                };
                #region
                // When the clip belongs to the open chapter and an entry is selected, the new clip
                // goes right after the last selected entry instead of at the end of the last
                // group.
                if (ChapterInfo.Equals(chaptersInfo))
                {
                    var coursewareGroupLastData = Instance.SourceList.Where(d => d.IsSelected && d.State != 1).OrderByDescending(d => d.Order).FirstOrDefault();
                    if (coursewareGroupLastData != null)
                    {
                        data = GetLastSameGroupNameData(coursewareGroupLastData);
                    }
                }
                #endregion

                coursewarePageData.GroupId = data.GroupId;
                coursewarePageData.GroupName = data.GroupName;
                coursewarePageData.GroupOrder = data.GroupOrder;
                coursewarePageData.Order = data.Order;
                id = coursewarePageData.Id;
                if (coursewarePageData.Thumbnail.StartsWith("http"))
                {
                    thumn = coursewarePageData.Thumbnail;
                    if (thumn.Contains("?"))
                    {
                        thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                    }
                    else
                    {
                        thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                    }
                    coursewarePageData.Thumbnail = thumn;
                }
                thumn = coursewarePageData.Thumbnail;
                coursewarePageData.IsChanaged = true;
                // The stored content keeps no cover; the image survives only as the thumbnail,
                // which SaveDataLocal copies back into CoverImage for dynamic entries.
                result.CoverImage = string.Empty;
                CheckDynamicImg(result);
                lock (dataListLocker)
                {
                    SourceList.Add(coursewarePageData);
                }
            }
            else
            {
                // CourseId must name an entry in SourceList, because First throws otherwise.
                var coursewarePageData = SourceList.First(p => string.Equals(p.Id, result.CourseId));
                coursewarePageData.IsChanaged = true;
                coursewarePageData.Thumbnail = UtilityHelper.GetCloudThumb(result.CoverImage, ChapterInfo.BookId, true);
                coursewarePageData.Content = result;
                id = coursewarePageData.Id;
                if (coursewarePageData.Thumbnail.StartsWith("http"))
                {
                    thumn = coursewarePageData.Thumbnail;
                    if (thumn.Contains("?"))
                    {
                        thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                    }
                    else
                    {
                        thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                    }
                    coursewarePageData.Thumbnail = thumn;
                }
                thumn = coursewarePageData.Thumbnail;
            }
            // The thumbnail is cached under the entry id with the _thumb suffix.
            SaveUserImageToLocal(thumn, ChapterInfo.ChaptersId.First(), id, true);
            SaveDataLocal();
        }

        void SaveUserImageToLocal(string url, string chapterId, string id, bool isThumb = false)
        {
            try
            {
                // Paths with a drive letter are already local and are not downloaded.
                if (url.Contains(":\\"))
                {
                    return;
                }
                // The extension is taken before the URL is rewritten, and any query part is cut
                // off, so ".png?client_id=9" becomes ".png".
                var extension = Path.GetExtension(url);
                if (extension.Contains("?"))
                {
                    extension = extension.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)[0];
                }
                if (extension.Contains("&"))
                {
                    extension = extension.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries)[0];
                }
                // A local user-resource path is mapped to the user's cloud resuser path, named
                // after the entry's ResId plus the extension.
                if (url.Contains("Data\\Users"))
                {
                    var rmId = SourceList.Where(r => r.Id == id).FirstOrDefault()?.ResId;
                    url = string.Format(@"/my_cloud/{0}/{1}/sys/resuser/{2}{3}", CommonParamter.Instance.OrgsPath.Trim('/'), CommonParamter.Instance.LoginUserId.Trim('/'), rmId, extension);

                }
                // An http URL is reduced to the value after "fileName=", or else to its
                // "/my_cloud/" path, because the transfer helper is given cloud paths.
                if (url.StartsWith("http"))
                {
                    if (url.Contains("fileName="))
                    {
                        url = url.Split(new string[] { "fileName=" }, StringSplitOptions.RemoveEmptyEntries)[1];
                    }
                    else if (url.Contains("/my_cloud/"))
                    {
                        url = "/my_cloud/" + url.Split(new string[] { "/my_cloud/" }, StringSplitOptions.RemoveEmptyEntries)[1];
                    }
                }
                if (url.Contains("?"))
                {
                    url = url.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)[0];
                }
                if (url.Contains("&"))
                {
                    url = url.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries)[0];
                }
                var dirPath = LantevanPathHelper.GetUserLessonFolder(CommonParamter.Instance.LoginUserId, TextbookId, false);
                dirPath = Path.Combine(dirPath, chapterId);
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                var thumb = isThumb ? "_thumb" : "";
                var saveLocal = Path.Combine(dirPath, id + thumb + extension);
                // An existing local copy is never replaced, so a changed image under the same id
                // is not fetched again.
                if (File.Exists(saveLocal)) return;
                var transFile = new SELMELIO.Models.TransferFileModel();
                transFile.NewName = Path.GetFileName(saveLocal);
                transFile.DestPath = dirPath;
                transFile.IsOverride = true;
                transFile.TransType = SELMELIO.Models.TransferType.DOWNLOAD;
                transFile.DeviceFlag = SELMELIO.Models.DeviceFlags.CLOUDFILE;
                transFile.FileName = Path.GetFileName(saveLocal);
                transFile.UrlPathName = url;
                if (!transHelper.DownloadFile(transFile, null))
                {
                    SELMELIO.Logs.LogHelper.Instance.Error("下载文件失败：" + url);
                }
            }
            catch (Exception err)
            {
                SELMELIO.Logs.LogHelper.Instance.Error($"转存图片失败：{err}");
            }
        }

        /// <summary>
        /// Stores a static clip. An empty coursePageId adds a new entry; otherwise the entry with
        /// that Id is updated. New clips are grouped like dynamic ones, both images are cached, and
        /// the cover is stored in the form ToImgFileCloud returns.
        /// </summary>
        public void AddStaticClip(SELMELIO.Models.FillRectDataRoot result, string coursePageId = "", ChaptersInfo chaptersInfo = null)
        {
            if (CheckMaxNum())
            {
                SyncMessageAction?.Invoke("已超出收藏夹允许的最大数量");
                return;
            }
            AddCheck(chaptersInfo);
            #region get groupsame
            var data = GetLastSameGroupNameData();
            #endregion

            var thumn = string.Empty;
            //如果是新截的图
            if (string.IsNullOrEmpty(coursePageId))
            {
                var coursewarePageData = new lantevan.sdk.models.LessonData.CoursewarePageData
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Thumbnail = UtilityHelper.GetCloudThumb(result.CoverImage, ChapterInfo.BookId, true),
                    Title = result.CurrentPageIndex.ToString(),
                    Content = result,
                    PreviewResourceType = PreviewResource.StaticImage,
                    ResGroupType = "教材内容",
                    From = CoursewareCatelog.StaticImage
                };
                #region
                if (ChapterInfo.Equals(chaptersInfo))
                {
                    var coursewareGroupLastData = Instance.SourceList.Where(d => d.IsSelected && d.State != 1).OrderByDescending(d => d.Order).FirstOrDefault();
                    if (coursewareGroupLastData != null)
                    {
                        data = GetLastSameGroupNameData(coursewareGroupLastData);
                    }
                }
                #endregion

                coursewarePageData.GroupId = data.GroupId;
                coursewarePageData.GroupName = data.GroupName;
                coursewarePageData.GroupOrder = data.GroupOrder;
                coursewarePageData.Order = data.Order;
                // client_id is appended only for caching. The cover is converted afterwards, and
                // SaveDataLocal strips query parts before writing.
                if (result.CoverImage.StartsWith("http"))
                {
                    thumn = result.CoverImage;
                    if (thumn.Contains("?"))
                    {
                        thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                    }
                    else
                    {
                        thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                    }
                    result.CoverImage = thumn;
                }
                if (coursewarePageData.Thumbnail.StartsWith("http"))
                {
                    thumn = coursewarePageData.Thumbnail;
                    if (thumn.Contains("?"))
                    {
                        thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                    }
                    else
                    {
                        thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                    }
                    coursewarePageData.Thumbnail = thumn;
                }
                SaveUserImageToLocal(result.CoverImage, ChapterInfo.ChaptersId.First(), coursewarePageData.Id);
                SaveUserImageToLocal(coursewarePageData.Thumbnail, ChapterInfo.ChaptersId.First(), coursewarePageData.Id, true);
                result.CoverImage = UtilityHelper.ToImgFileCloud(result.CoverImage, ChapterInfo.BookId, "");
                coursewarePageData.IsChanaged = true;
                lock (dataListLocker)
                {
                    SourceList.Add(coursewarePageData);
                }
                // A long-shot image is opened right away with show mode off, so the edit button is
                // visible.
                if (result.IsLongShootImage)
                {
                    IsShowModel = false;
                    PlayerWinManager.Instance.ClearCommandSubscriber();
                    InternalPreviewed(coursewarePageData);
                }
            }
            else
            {
                //否则属于已经打开的可以进行替换
                var coursewarePageData = SourceList.First(p => string.Equals(p.Id, coursePageId));
                coursewarePageData.IsChanaged = true;
                // Embedded covers and covers already on http are stored as given, with no new
                // thumbnail or caching.
                if (result.IsEmbedResource || result.CoverImage.StartsWith("http"))
                {
                    coursewarePageData.Content = result;
                    SaveDataLocal();
                    return;
                }
                coursewarePageData.Thumbnail = UtilityHelper.GetCloudThumb(result.CoverImage, ChapterInfo.BookId, true);
                coursewarePageData.PreviewResourceType = PreviewResource.StaticImage;
                result.CoverImage = UtilityHelper.ToImgFileCloud(result.CoverImage, ChapterInfo.BookId, "");
                coursewarePageData.Content = result;
                if (result.CoverImage.StartsWith("http"))
                {
                    thumn = result.CoverImage;
                    if (thumn.Contains("?"))
                    {
                        thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                    }
                    else
                    {
                        thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                    }
                    result.CoverImage = thumn;
                }
                if (coursewarePageData.Thumbnail.StartsWith("http"))
                {
                    thumn = coursewarePageData.Thumbnail;
                    if (thumn.Contains("?"))
                    {
                        thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                    }
                    else
                    {
                        thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                    }
                    coursewarePageData.Thumbnail = thumn;
                }
                SaveUserImageToLocal(result.CoverImage, ChapterInfo.ChaptersId.First(), coursewarePageData.Id);
                SaveUserImageToLocal(coursewarePageData.Thumbnail, ChapterInfo.ChaptersId.First(), coursewarePageData.Id, true);
            }

            SaveDataLocal();
        }

        /// <summary>
        /// Adds or updates a user resource with an explicit thumbnail. An empty coursePageId goes
        /// through AddUserResource, which applies the size limit and duplicate check. Otherwise the
        /// entry with that Id gets the new thumbnail and content and is saved.
        /// </summary>
        public void AddGGBRes(UserResourceModel userRes, string thumbUrl, string coursePageId = "", ChaptersInfo chaptersInfo = null)
        {
            AddCheck(chaptersInfo, userRes);

            #region AddUserResource
            if (string.IsNullOrEmpty(coursePageId))
            {
                AddUserResource(userRes, chaptersInfo, thumbUrl);
            }
            else
            {
                var coursewarePageData = SourceList.First(p => string.Equals(p.Id, coursePageId));
                coursewarePageData.IsChanaged = true;
                coursewarePageData.Thumbnail = thumbUrl;
                coursewarePageData.PreviewResourceType = PreviewResource.UserResource;
                coursewarePageData.Content = userRes;
                SaveDataLocal();
            }
            #endregion
        }

        /// <summary>
        /// Adds an embedded resource, or a user resource when userRes is given, to the named group.
        /// With coursePageId set, it only updates the stored start and end times of that entry. An
        /// empty resId or a full list adds nothing.
        /// </summary>
        public void AddResItem(string resId, string startTime = "", string endTime = "", string coursePageId = "", UserResourceModel userRes = null, ChaptersInfo chaptersInfo = null, string groupName = "默认")
        {
            if (CheckMaxNum())
            {
                SyncMessageAction?.Invoke("已超出收藏夹允许的最大数量");
                return;
            }

            if (string.IsNullOrEmpty(resId))
            {
                return;
            }

            AddCheck(chaptersInfo);

            if (userRes != null)
            {
                AddUserResource(userRes, chaptersInfo, groupName: groupName);
                return;
            }
            if (string.IsNullOrEmpty(coursePageId))
            {
                // A new embedded resource is fetched through DownloadEmbedResDlg. A dialog that
                // does not return true, or that gives no result, adds nothing.
                var dlg = new DownloadEmbedResDlg();
                if (dlg.Start(resId) != true) return;
                if (dlg.Result == null) return;
                var coursewarePageData = dlg.Result.ToCoursewarePageData(startTime, endTime);

                #region get groupsame
                var data = GetLastSameGroupNameData(groupName);
                #endregion

                coursewarePageData.GroupId = data.GroupId;
                coursewarePageData.GroupName = data.GroupName;
                coursewarePageData.GroupOrder = data.GroupOrder;
                coursewarePageData.Order = data.Order;
                coursewarePageData.From = CoursewareCatelog.AliveResource;
                coursewarePageData.IsChanaged = true;
                lock (dataListLocker)
                {
                    SourceList.Add(coursewarePageData);
                }
            }
            else
            {
                var coursewarePageData = SourceList.First(p => string.Equals(p.Id, coursePageId));
                coursewarePageData.IsChanaged = true;
                // The existing entry's Content must be a CoursewareAnnotContentModel for the time
                // update; for other content the assignment throws.
                var content = coursewarePageData.Content as CoursewareAnnotContentModel;
                content.StartTime = startTime;
                content.EndTime = endTime;
            }

            SaveDataLocal();
        }

        /// <summary>
        /// Adds a user resource as a collection entry. A null model, a full list or a ResId already
        /// in SourceList adds nothing. When chaptersInfo is not the open chapter, the entry is
        /// written into that chapter's file instead. Image formats become static image entries.
        /// Other formats keep the model as content and get a thumbnail from its format.
        /// </summary>
        internal void AddUserResource(
            UserResourceModel userResourceModel,
            ChaptersInfo chaptersInfo,
            string thumb = "",
            string groupName = "默认")
        {
            if (CheckMaxNum())
            {
                SyncMessageAction?.Invoke("已超出收藏夹允许的最大数量");
                return;
            }

            if (userResourceModel == null)
            {
                return;
            }
            AddCheck(chaptersInfo);
            // Duplicates are detected by ResId within the open list only, not in another chapter's
            // file.
            var exitCollection = SourceList.Where(r => r.ResId == userResourceModel.ID).FirstOrDefault();

            if (exitCollection != null)
            {
                return;
            }

            var item = new lantevan.sdk.models.LessonData.CoursewarePageData
            {
                Id = Guid.NewGuid().ToString("N"),
                Title = userResourceModel.Title,
                PreviewResourceType = PreviewResource.UserResource,
                ResGroupType = "教材内容",
                PosType = userResourceModel.PosType
            };

            item.GroupName = groupName;
            #region get groupsame
            var data = GetLastSameGroupNameData(groupName);
            #endregion
            // For the open chapter, the entry goes after the last selected entry of the same group
            // when there is one.
            if (ChapterInfo.Equals(chaptersInfo))
            {
                var coursewareGroupLastData = Instance.SourceList.Where(d => d.IsSelected && d.State != 1 && d.GroupName == groupName).OrderByDescending(d => d.Order).FirstOrDefault();
                if (coursewareGroupLastData != null)
                {
                    data = GetLastSameGroupNameData(coursewareGroupLastData);
                }
            }

            item.GroupId = data.GroupId;
            item.GroupName = data.GroupName;
            item.GroupOrder = data.GroupOrder;
            item.Order = data.Order;
            item.IsChanaged = true;
            // PosType 2 resources are downloaded on a background task while online. A successful
            // download replaces the entry's content on the UI thread and saves. It works on a copy
            // so that the model stored here is not changed by the download.
            if (userResourceModel.PosType == 2 && SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.GetInternetState)
            {
                var downloadUserRes = userResourceModel.Copy();
                Task.Factory.StartNew(() =>
                {
                    if (UserResourcesManager.Instance.DownloadUserRes(downloadUserRes))
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var temp = SourceList.Where(d => d.ResId == downloadUserRes.ID).FirstOrDefault();
                            if (temp != null)
                                temp.Content = downloadUserRes;
                            SaveDataLocal();
                        }));
                    }
                });
            }
            item.Content = userResourceModel;
            var path = LantevanPathHelper.GetImagePath(userResourceModel.FileFormat, false, true);
            var thumn = string.Empty;
            // Image files become static image entries whose cover is the resource's FilePath. The
            // thumbnail is then built from FullPath rather than from the format icon path.
            switch (userResourceModel.FileFormat)
            {
                case ".tiff":
                case ".jpeg":
                case ".png":
                case ".gif":
                case ".bmp":
                case ".jpg":
                    item.PreviewResourceType = PreviewResource.StaticImage;
                    path = userResourceModel.FullPath;
                    var content = new FillRectDataRoot();
                    content.CourseId = item.Id;
                    content.IsEmbedResource = false;
                    item.Content = content;
                    content.CoverImage = userResourceModel.FilePath;
                    if (content.CoverImage.StartsWith("http"))
                    {
                        thumn = content.CoverImage;
                        if (thumn.Contains("?"))
                        {
                            thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                        }
                        else
                        {
                            thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                        }
                        content.CoverImage = thumn;
                    }
                    break;
            }
            if (string.IsNullOrEmpty(thumb))
            {
                item.Thumbnail = UtilityHelper.GetCloudThumb(path, ChapterInfo.BookId, false);
            }
            else
            {
                item.Thumbnail = thumb;
            }
            if (item.Thumbnail.StartsWith("http"))
            {
                thumn = item.Thumbnail;
                if (thumn.Contains("?"))
                {
                    thumn = thumn + "&client_id=" + CommonParamter.Instance.ClientId;
                }
                else
                {
                    thumn = thumn + "?client_id=" + CommonParamter.Instance.ClientId;
                }
                item.Thumbnail = thumn;
            }
            item.ResId = userResourceModel.ID;
            // The entry is complete here. If the target chapter is not the open one,
            // AddOrUpdateUserResCollect files it there and nothing is added to SourceList.
            item.From = CoursewareCatelog.UserResource;
            //如果此收藏已更新成功则返回
            if (AddOrUpdateUserResCollect(item, chaptersInfo))
            {
                return;
            }
            lock (dataListLocker)
            {
                // The lock covers only the queuing of the work item. The Add itself is posted to
                // the UI dispatcher and runs later, on that thread.
                ThreadPool.QueueUserWorkItem(p =>
                {
                    SynchronizationContext.SetSynchronizationContext(new
                           DispatcherSynchronizationContext(Application.Current.Dispatcher));
                    SynchronizationContext.Current.Post(p1 =>
                    {
                        SourceList.Add(item);
                    }, null);
                });
            }
            SaveDataLocal();
            RefreshViewWhenExChangeGroupOrderAction?.Invoke();
        }

        /// <summary>
        /// Counts every entry, removed ones included, against MAX_COUNT.
        /// </summary>
        public bool CheckMaxNum ()
        {
            return SourceList.Count() > MAX_COUNT;
        }

        /// <summary>
        /// Makes sure a chapter is open. If none is, it opens chaptersInfo, loads it and queues it
        /// for sync. It returns false only when a different chapter is already open, in which case
        /// nothing changes.
        /// </summary>
        private bool AddCheck(ChaptersInfo chaptersInfo, UserResourceModel userRes = null)
        {
            if (ChapterInfo == null)
            {
                ChapterInfo = chaptersInfo;
                GetCollectionData();
                AddSyncTask(chaptersInfo);
                return true;
            }
            else if (!ChapterInfo.Equals(chaptersInfo))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes item into another chapter's file. It returns false without doing anything when
        /// chaptersInfo is the open chapter; the caller then adds the item to SourceList. Otherwise
        /// it saves and queues the open chapter, then appends the item to the other chapter's
        /// stored list after the last entry of its group.
        /// </summary>
        private bool AddOrUpdateUserResCollect(lantevan.sdk.models.LessonData.CoursewarePageData item, ChaptersInfo chaptersInfo)
        {
            if (ChapterInfo.Equals(chaptersInfo))
            {
                return false;
            }
            //直接保存这个单元的收藏数据
            SaveDataLocal();
            if (SourceList.Where(d => d.IsChanaged).Count() > 0)
            {
                AddSyncTask(ChapterInfo);
            }
            var fileName = LantevanPathHelper.GetLantevanCollectionFilePath(CommonParamter.Instance.LoginUserId, chaptersInfo.BookId, chaptersInfo.ChaptersId.First());//获取单元文件路径
            var dataList = new List<lantevan.sdk.models.LessonData.CoursewarePageData>();
            var respString = string.Empty;
            if (File.Exists(fileName))
            {
                respString = ReadAllText(fileName, Encoding.UTF8);
                dataList = JsonHelper.Instance.JsonsDeserialize<List<lantevan.sdk.models.LessonData.CoursewarePageData>>(respString);
            }
            #region get groupsame

            var tempData = new lantevan.sdk.models.LessonData.GroupData();
            tempData.GroupName = item.GroupName;
            var currentData = dataList.Where(d => d.State != 1 && d.GroupName == item.GroupName).OrderByDescending(d => d.Order).FirstOrDefault();
            // Group placement follows GetLastSameGroupNameData but works on the other chapter's
            // list. For example, a file whose highest GroupOrder is 1002 and has no group of that
            // name gives GroupOrder 1003 and Order "10031000"; an empty file gives "10001000".
            int order = 1000;
            if (currentData == null || string.IsNullOrEmpty(currentData.GroupId))
            {
                tempData.GroupId = Guid.NewGuid().ToString("N");
                //获取最大的groupOrder
                var maxGroupOrder = 999;
                if (dataList == null || dataList.Count == 0)
                {
                    maxGroupOrder = 999;
                }
                var data = dataList.Where(d => d.State != 1).OrderByDescending(d => d.GroupOrder).FirstOrDefault();
                if (data == null)
                {
                    maxGroupOrder = 999;
                }
                else
                {
                    maxGroupOrder = data.GroupOrder;
                }

                tempData.GroupOrder = maxGroupOrder + 1;
                tempData.Order = $"{tempData.GroupOrder}{order}";
            }
            else
            {
                tempData.GroupOrder = currentData.GroupOrder;
                tempData.GroupId = currentData.GroupId;
                order = int.Parse(currentData.Order.Substring(4, 4)) + 1;
                tempData.Order = $"{tempData.GroupOrder}{order}";
            }
            #endregion

            item.GroupId = tempData.GroupId;
            item.GroupOrder = tempData.GroupOrder;
            item.Order = tempData.Order;
            dataList.Add(item);
            respString = JsonConvert.SerializeObject(dataList);
            File.WriteAllText(fileName, respString, Encoding.UTF8);
            return true;
        }

        /// <summary>
        /// Queues a chapter under its first chapter id. A chapter whose key is already queued is
        /// not added again.
        /// </summary>
        private void AddSyncTask(ChaptersInfo chaptersInfo)
        {
            var temp = new SyncEntity();
            temp.Key = chaptersInfo.ChaptersId.First();
            temp.ChapterInfo = chaptersInfo;
            if (SyncCollections.Where(sync => sync.Key == temp.Key).FirstOrDefault() == null)
            {
                if (!SyncCollections.TryAdd(temp))
                {
                    LogHelper.Instance.Error("添加同步任务失败");
                }
            }
        }

        /// <summary>
        /// Builds a ChaptersInfo for the id with BookId set to TextbookId.
        /// </summary>
        private void AddSyncTask(string chapterId)
        {
            var content = new ChaptersInfo();
            content.ChaptersId.Add(chapterId);
            content.BookId = TextbookId;
            AddSyncTask(content);
        }

        /// <summary>
        /// Set back to true by SaveDataLocal at the end of every save.
        /// </summary>
        public bool IsSyncEnable
        {
            get { return isSyncEnable; }
            set
            {
                isSyncEnable = value;
                OnPropertyChanged(() => IsSyncEnable);
            }
        }

        /// <summary>
        /// Writes the open chapter to its .cc file when any entry is IsChanaged, and queues it for
        /// sync. An empty list writes nothing. The written file holds detached copies with
        /// cloud-form paths, so SourceList keeps its URLs and versions while the file gets the
        /// portable form.
        /// </summary>
        public void SaveDataLocal()
        {
            lock (dataListLocker)
            {
                try
                {
                    if (SourceList.Count == 0)
                        return;
                    // Group fields of removed entries are cleared in the live list before the
                    // change check, so removed entries never keep a slot in a group.
                    SourceList.Where(d => d.State == 1).ToList().ForEach(d => { d.GroupId = ""; d.GroupName = ""; d.Order = ""; d.GroupOrder = 0; });
                    if (SourceList.Where(d => d.IsChanaged).Count() == 0)
                    {
                        return;
                    }
                    // The JSON round trip makes detached copies. Version bumps and path rewrites
                    // below change only what is written, not SourceList.
                    var jsonModel = JsonConvert.SerializeObject(SourceList.ToList());
                    AddSyncTask(ChapterInfo);
                    var calbeVanwareFile = LantevanPathHelper.GetLantevanCollectionFilePath(CommonParamter.Instance.LoginUserId, ChapterInfo.BookId, ChapterInfo.ChaptersId.First());
                    var datas = JsonHelper.Instance.JsonsDeserialize<List<lantevan.sdk.models.LessonData.CoursewarePageData>>(jsonModel);
                    foreach (var d in datas)
                    {
                        if (d.IsChanaged)
                        {
                            // The live entries keep their old Version. Repeated saves before a
                            // sync therefore write the same number, live Version plus one, rather
                            // than counting up.
                            d.Version++;
                            d.ModifyTime = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                        }
                        // A removed entry whose user resource still exists locally has that record
                        // deleted. The saved copy then has its Content and ResId cleared.
                        if (!string.IsNullOrEmpty(d.ResId) && d.State == 1)
                        {
                            var tempUser = userResDA.GetUserResByID(d.ResId);
                            if (tempUser != null)
                            {
                                userResDA.TrueDelUserResources(d.ResId);
                                d.Content = "";
                                d.ResId = "";
                            }
                        }
                        if (d.Thumbnail.StartsWith("http") && d.Thumbnail.Contains(@"/my_cloud/"))
                        {
                            d.Thumbnail = @"/my_cloud/" + d.Thumbnail.Split(new string[] { @"/my_cloud/" }, StringSplitOptions.RemoveEmptyEntries)[1];
                            if (d.Thumbnail.Contains("?"))
                            {
                                d.Thumbnail = d.Thumbnail.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)[0];
                            }
                            if (d.Thumbnail.Contains("&"))
                            {
                                d.Thumbnail = d.Thumbnail.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries)[0];
                            }
                        }
                        d.Thumbnail = d.Thumbnail.Replace("thumb0.jpg", "prev0.jpg");
                        // Covers are brought to cloud form. Embedded covers keep the part after
                        // Data\AESENC, http covers keep the fileName value or the /my_cloud/ path,
                        // and local user files map to the resuser path by ResId. Dynamic covers
                        // take the thumbnail. Query parts are then dropped.
                        if (d.PreviewResourceType == PreviewResource.StaticImage || d.PreviewResourceType == PreviewResource.DynamicImage)
                        {
                            if (d.Content != null)
                            {
                                var p = d.Content as FillRectDataRoot;
                                if (p != null )
                                {
                                    if (d.PreviewResourceType == PreviewResource.StaticImage)
                                    {
                                        if (p.IsEmbedResource)
                                        {
                                            if (p.CoverImage.Contains(@"Data\AESENC"))
                                            {
                                                p.CoverImage = p.CoverImage.Split(new string[] { @"Data\AESENC" }, StringSplitOptions.RemoveEmptyEntries)[1];
                                            }
                                        }
                                        else if (p.CoverImage.StartsWith("http"))
                                        {
                                            if (p.CoverImage.Contains(@"fileName="))
                                            {
                                                p.CoverImage = p.CoverImage.Split(new string[] { "fileName=" }, StringSplitOptions.RemoveEmptyEntries)[1];
                                            }
                                            else if (p.CoverImage.Contains("/my_cloud/"))
                                            {
                                                p.CoverImage = "/my_cloud/" + p.CoverImage.Split(new string[] { "/my_cloud/" }, StringSplitOptions.RemoveEmptyEntries)[1];
                                            }
                                        }
                                        else if (p.CoverImage.Contains(@"Data\Users"))
                                        {
                                            p.CoverImage = string.Format(@"/my_cloud/{0}/{1}/sys/resuser/{2}{3}", CommonParamter.Instance.OrgsPath.Trim('/'), CommonParamter.Instance.LoginUserId.Trim('/'), d.ResId, Path.GetExtension(p.CoverImage));

                                        }
                                    }
                                    else if (d.PreviewResourceType == PreviewResource.DynamicImage)
                                    {
                                        if (!string.IsNullOrEmpty(d.Thumbnail))
                                        {
                                            p.CoverImage = d.Thumbnail;
                                        }
                                    }
                                    if (p.CoverImage.Contains("?"))
                                    {
                                        p.CoverImage = p.CoverImage.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)[0];
                                    }
                                    if (p.CoverImage.Contains("&"))
                                    {
                                        p.CoverImage = p.CoverImage.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries)[0];
                                    }
                                }
                            }
                        }
                    }
                    //写入文件
                    Directory.CreateDirectory(Path.GetDirectoryName(calbeVanwareFile));
                    var data2 = JsonConvert.SerializeObject(datas);
                    File.WriteAllText(calbeVanwareFile, data2, new UTF8Encoding(false));
                }
                catch (Exception err)
                {
                    LogHelper.Instance.Error($"保存收藏数据失败：{err}");
                }
                finally
                {
                    IsSyncEnable = true;
                }
            }
        }

        /// <summary>
        /// Reloads SourceList for ChapterInfo. It reads the local file, downloads the cloud file
        /// over it when online, and merges the two by Id and Version. It then normalises grouping
        /// and starts image and resource downloads before filling the list. After releasing the
        /// lock it calls SaveDataLocal, which writes the result if anything was marked changed.
        /// </summary>
        private void GetCollectionData()
        {
            lock (dataListLocker)
            {
                SourceList?.Clear();
                var calbeVanwareFile = LantevanPathHelper.GetLantevanCollectionFilePath(CommonParamter.Instance.LoginUserId, ChapterInfo.BookId, ChapterInfo.ChaptersId.First());

                var uploadpath = "/my_cloud/" + CommonParamter.Instance.OrgsPath.Trim('/') + "/" + CommonParamter.Instance.LoginUserId.Trim('/') + "/sys/lesson/" + ChapterInfo.BookId + "/" + ChapterInfo.ChaptersId.First() + "/" + Path.GetFileName(calbeVanwareFile);
                var calbeVanwareFile_Copy = calbeVanwareFile + "." + DateTime.Now.ToString("MMddHHmmssfff");
                var pageDatasLocal = new List<lantevan.sdk.models.LessonData.CoursewarePageData>();
                var json = string.Empty;
                if (File.Exists(calbeVanwareFile))
                {
                    // The backup keeps the local version in case the download replaces the file;
                    // it is restored below when the download does not succeed.
                    File.Copy(calbeVanwareFile, calbeVanwareFile_Copy);
                    json = ReadAllText(calbeVanwareFile, Encoding.UTF8);
                    if (!string.IsNullOrEmpty(json))
                    {
                        try
                        {
                            pageDatasLocal = JsonHelper.Instance.JsonsDeserialize<List<lantevan.sdk.models.LessonData.CoursewarePageData>>(json);
                        }
                        catch
                        {
                        }
                    }
                }
                // The cloud file is fetched only while online, through RetryHelper.On with 2.
                if (CommonParamter.Instance.GetInternetState && RetryHelper.On(() => DownloadCcFile(uploadpath, calbeVanwareFile), 2))
                {
                    json = ReadAllText(calbeVanwareFile, Encoding.UTF8);
                    if (!string.IsNullOrEmpty(json))
                    {
                        var pageDatasCloud = JsonHelper.Instance.JsonsDeserialize<List<lantevan.sdk.models.LessonData.CoursewarePageData>>(json);
                        //merge
                        if (File.Exists(calbeVanwareFile_Copy) && pageDatasCloud != null)
                        {
                            UserResourceModel tempUser = null;
                            //check isAdd - merge data
                            foreach (var ds in pageDatasCloud)
                            {
                                // Merge by Id. Cloud entries missing locally are appended and
                                // marked changed unless removed. A local removal wins and keeps
                                // its IsChanaged flag. A higher cloud Version replaces a local
                                // entry that is not IsChanaged. For example, local Version 2
                                // unchanged against cloud 4 takes the cloud entry.
                                var temp = pageDatasLocal.Where(d => d.Id == ds.Id).FirstOrDefault();
                                if (temp == null)
                                {
                                    if (ds.State == 1)
                                        continue;
                                    ds.IsChanaged = true;
                                    pageDatasLocal.Add(ds);
                                    continue;
                                }
                                for (var i = 0; i < pageDatasLocal.Count; i++)
                                {
                                    var d = pageDatasLocal[i];
                                    if (d.Id == ds.Id)
                                    {
                                        if (d.State == 1)
                                        {
                                            d.Order = "";
                                            ds.Content = null;
                                            ds.ResId = "";
                                            ds.State = 1;
                                            ds.IsChanaged = d.IsChanaged;
                                            pageDatasLocal[i] = ds;
                                            break;
                                        }
                                        if (ds.Version <= d.Version || d.IsChanaged)
                                            break;
                                        //重置order
                                        d.Order = ds.Order;
                                        // A user resource taken from the cloud has its file
                                        // downloaded in the background. Errors are only logged.
                                        if (ds.PreviewResourceType == PreviewResource.UserResource)
                                        {
                                            tempUser = ds.Content as UserResourceModel;
                                            if (tempUser != null)
                                            {
                                                var downloadItem = tempUser.Copy();
                                                Task.Factory.StartNew(() =>
                                                {
                                                    try
                                                    {
                                                        if (!UserResourcesManager.Instance.DownloadUserRes(downloadItem))
                                                        {
                                                            SELMELIO.Logs.LogHelper.Instance.Error("用户资源文件" + downloadItem.FullPath + "下载失败");
                                                        }
                                                    }
                                                    catch (Exception err)
                                                    {
                                                        SELMELIO.Logs.LogHelper.Instance.Error($"用户资源文件{downloadItem.FullPath}下载失败：{err}");
                                                    }
                                                });
                                            }
                                        }
                                        pageDatasLocal[i] = ds;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a backup there was no local file, so the cloud list is used
                            // as is.
                            if (pageDatasLocal == null)
                                pageDatasLocal = new List<lantevan.sdk.models.LessonData.CoursewarePageData>();
                            if (pageDatasCloud == null)
                                pageDatasCloud = new List<lantevan.sdk.models.LessonData.CoursewarePageData>();
                            pageDatasCloud.ForEach(d => pageDatasLocal.Add(d));
                        }
                    }
                }
                else if (File.Exists(calbeVanwareFile_Copy))
                {
                    // Offline or after a failed download, the backup is copied back so the file
                    // holds the local version again.
                    File.Copy(calbeVanwareFile_Copy, calbeVanwareFile, true);
                }
                //移除备份文件
                UtilityHelper.DelFile(calbeVanwareFile_Copy);
                // Entries are sorted by Order string. Live entries without a group go into one new
                // default group with GroupOrder 1000, numbered in sort order from 1000 and marked
                // changed. Removed entries are passed through unchanged.
                int k = 1000;
                int groupOrder = 1000;
                var groupId = Guid.NewGuid().ToString("N");
                var orderedList = pageDatasLocal.OrderBy(item => item.Order).ToList();
                var orderedDatas = new List<lantevan.sdk.models.LessonData.CoursewarePageData>();
                foreach (var item in orderedList)
                {
                    if (item.State == 1)
                    {
                        orderedDatas.Add(item);
                        continue;
                    }

                    if (string.IsNullOrEmpty(item.GroupName))
                    {
                        item.IsChanaged = true;
                        item.GroupOrder = groupOrder;
                        item.Order = $"{groupOrder}{k}";
                        k++;
                        item.GroupName = "默认";
                        item.GroupId = groupId;
                    }

                    item.Thumbnail = item.Thumbnail.Replace("thumb0.jpg", "prev0.jpg");
                    // Embedded resources are fetched in the background when their local file is
                    // missing.
                    if (item.PreviewResourceType == PreviewResource.NqResource)
                    {
                        DownloadNQRes(item.ResId);
                    }
                    else if (item.PreviewResourceType == PreviewResource.Shortcut)
                    {
                        // Shortcuts are converted to static image entries, as InternalPreviewed
                        // does, but without being marked changed.
                        var previewPath = StringImageConverter.ConvertFrom(item.PreviewImage);
                        if (previewPath.StartsWith("http"))
                        {
                            if (previewPath.Contains("?"))
                            {
                                previewPath = previewPath + "&client_id=" + CommonParamter.Instance.ClientId;
                            }
                            else
                            {
                                previewPath = previewPath + "?client_id=" + CommonParamter.Instance.ClientId;
                            }
                        }
                        var chaptersid = ChapterInfo.ChaptersId.First();
                        SaveUserImageToLocal(previewPath, chaptersid, item.Id);
                        SaveUserImageToLocal(previewPath, chaptersid, item.Id, true);
                        var imgDir = LantevanPathHelper.GetUserLessonFolder(CommonParamter.Instance.LoginUserId, TextbookId, false);
                        imgDir = Path.Combine(imgDir, chaptersid);
                        if (!Directory.Exists(imgDir))
                        {
                            Directory.CreateDirectory(imgDir);
                        }
                        var extension = Path.GetExtension(previewPath);
                        if (extension.Contains("?"))
                        {
                            extension = extension.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)[0];
                        }
                        if (extension.Contains("&"))
                        {
                            extension = extension.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries)[0];
                        }
                        var locaShortPath = Path.Combine(imgDir, item.Id + extension);
                        var imgRes = BaseBookReader.Instance.GetFillRectData(locaShortPath);
                        imgRes.IsEmbedResource = false;
                        imgRes.CourseId = item.Id;
                        item.PreviewResourceType = PreviewResource.StaticImage;
                        item.From = CoursewareCatelog.StaticImage;
                        item.Content = imgRes;
                        imgRes.CoverImage = previewPath;
                    }
                    else if (item.PreviewResourceType == PreviewResource.StaticImage || item.PreviewResourceType == PreviewResource.DynamicImage)
                    {
                        var imgRes1 = item.Content as FillRectDataRoot;
                        if (imgRes1 != null)
                        {
                            SaveUserImageToLocal(imgRes1.CoverImage, ChapterInfo.ChaptersId.First(), item.Id);
                        }
                    }
                    // The preview image is cached as the entry's thumbnail file.
                    SaveUserImageToLocal(item.PreviewImage, ChapterInfo.ChaptersId.First(), item.Id, true);
                    orderedDatas.Add(item);
                }

                foreach (var item in orderedDatas)
                {
                    SourceList.Add(item);
                }
                //初始化删除分组数据为null
                SourceList.ToList().Where(d => d.State == 1).ToList().ForEach(d => { d.GroupId = ""; d.GroupName = ""; d.Order = ""; d.GroupOrder = 0; });

                #region GroupSameName
                // Counts entries whose group name begins with this prefix and stores that count in
                // GroupSameNameCount.
                String groupName = "未命名";
                var groupSameNameListData = Instance.SourceList.Where(d => d.GroupName.StartsWith(groupName));
                if (groupSameNameListData != null && groupSameNameListData.Count() > 0)
                {
                    GroupSameNameCount = groupSameNameListData.Count();
                }
                #endregion

                // Clears the selection because the old SelectedPage object is no longer in the
                // reloaded list.
                SelectedPage = null;
            }
            // Called after the lock is released; SaveDataLocal takes the same lock again.
            SaveDataLocal();
        }

        /// <summary>
        /// Downloads one cloud file to savePath with IsOverride false. It returns the transfer
        /// helper's result, and false when an exception is thrown.
        /// </summary>
        internal bool DownloadCcFile(string downloadUrl, string savePath)
        {
            try
            {
                var transFile = new SELMELIO.Models.TransferFileModel();
                transFile.NewName = Path.GetFileName(savePath);
                transFile.DestPath = Path.GetDirectoryName(savePath);
                transFile.IsOverride = false;
                transFile.TransType = SELMELIO.Models.TransferType.DOWNLOAD;
                transFile.DeviceFlag = SELMELIO.Models.DeviceFlags.CLOUDFILE;
                transFile.FileName = Path.GetFileName(savePath);
                transFile.UrlPathName = downloadUrl;
                return transHelper.DownloadFile(transFile, null);
            }
            catch (Exception err)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("下载收藏夹数据失败：" + err.Message);
                return false;
            }
        }

        /// <summary>
        /// Number of embedded-resource downloads currently running, shared by all DownloadNQRes
        /// tasks.
        /// </summary>
        private static int downloadMaxCount = 0;
        /// <summary>
        /// Starts a background download of an embedded resource unless its file is already in the
        /// book's AES data folder. Each task waits, polling once a second, while five downloads are
        /// running. After a download whose file exists, the resource info is saved locally.
        /// </summary>
        private void DownloadNQRes(string resId)
        {
            var resInfo = resourcesDataAccess.GetResInfoByResId(resId);
            if (resInfo != null)
            {
                string resourceNme = tbFileOper.GetResourceName(resInfo);
                string fileExtension = Path.GetExtension(resourceNme);
                string filename = Path.GetFileName(resourceNme);
                if (FileFormat.ExtensionMap.ContainsKey(fileExtension))
                {
                    filename = Path.ChangeExtension(filename, FileFormat.ExtensionMap[fileExtension]);
                }
                var targetPath = SELMELIO.LantevanUtility.LantevanPathHelper.GetAesEncPath("21", resInfo.TbId);
                Directory.CreateDirectory(targetPath);
                var p = Path.Combine(targetPath, filename);
                if (File.Exists(p))
                {
                    return;
                }
            }
            Task.Factory.StartNew(() =>
            {
                try
                {
                    while (true)
                    {
                        if (downloadMaxCount < 5)
                        {
                            break;
                        }
                        Thread.Sleep(1000);
                    }
                    Interlocked.Increment(ref downloadMaxCount);
                    var tuple = PackageExportExtensions.DownloadEmbedRes(resId);
                    if (!string.IsNullOrEmpty(tuple.Item1) && File.Exists(tuple.Item1))
                    {
                        resourcesDataAccess.SaveResInfoByResId(tuple.Item2);
                    }
                }
                catch (Exception err)
                {
                    LogHelper.Instance.Error($"下载内嵌资源{resId}失败：{err}");
                }
                finally
                {
                    // Decremented in finally so a failed download frees its place for the waiting
                    // tasks.
                    Interlocked.Decrement(ref downloadMaxCount);
                }
            });
        }

        /// <summary>
        /// Goes back one step. An open card window with earlier pages goes back inside itself.
        /// Otherwise the previous live entry is previewed, and nothing happens at the first entry.
        /// For example, with entries A, B and C and C selected, TakeWhile yields A and B, and B is
        /// previewed.
        /// </summary>
        private void PlayPrevious()
        {
            if (SelectedPage == null)
                return;
            try
            {
                var pages = SourceList.Where(item => item.State != 1);
                var card = Application.Current.Windows.OfType<Window>().OfType<ICardPlayer>().LastOrDefault();
                if (card != null && card.HasPrevious())
                {
                    card.PlayPrevious();
                    return;
                }
                if (SelectedPage == pages.FirstOrDefault())
                    return;
                var front = pages.TakeWhile(x => x != SelectedPage).LastOrDefault();
                SelectedPage = front;
                BaseBookReader.Instance.mTextbookOverlay.SetVirtualBg();
                PlayerWinManager.Instance.ClearCommandSubscriber();
                // The preview and the navigation update are queued on the overlay dispatcher at
                // the same priority, so navigation is computed after the new entry has been
                // opened.
                ExecuteAsync(() => InternalPreviewed(front));
            }
            finally
            {
                ExecuteAsync(() => SetPageNavigation());
            }
        }

        /// <summary>
        /// Goes forward one step. A card window with later pages advances inside itself. Otherwise
        /// the next live entry is previewed, and nothing happens at the last entry. For example,
        /// with entries A, B and C and A selected, SkipWhile leaves A, B and C, and Skip(1) gives
        /// B.
        /// </summary>
        private void PlayNext()
        {
            try
            {
                var pages = SourceList.Where(item => item.State != 1);
                var card = Application.Current.Windows.OfType<Window>().OfType<ICardPlayer>().LastOrDefault();
                if (card != null && card.HasNext())
                {
                    card.PlayNext();
                    return;
                }
                if (SelectedPage == pages.LastOrDefault())
                    return;
                var next = pages.SkipWhile(x => x != SelectedPage).Skip(1).FirstOrDefault();
                SelectedPage = next;
                BaseBookReader.Instance.mTextbookOverlay.SetVirtualBg();
                PlayerWinManager.Instance.ClearCommandSubscriber();
                ExecuteAsync(() => InternalPreviewed(next));
            }
            finally
            {
                ExecuteAsync(() => SetPageNavigation());
            }
        }

        /// <summary>
        /// Clears the overlay background and closes mask and resource windows. The toolbar is reset
        /// to its default features even if closing throws.
        /// </summary>
        private void CloseAll()
        {
            try
            {
                BaseBookReader.Instance.mTextbookOverlay.ClearVirtualBg();
                BaseBookReader.Instance.mBookResHelper.CloseMaskWin("");
                BaseBookReader.Instance.mBookResHelper.CloseResWindow(true, true);
            }
            finally
            {
                BaseBookReader.Instance.SetToolbarDefaultFeature(true, PlayerFeatures.Default);
            }
        }

        /// <summary>
        /// Queues the action on the textbook overlay's dispatcher at Background priority and
        /// returns without waiting.
        /// </summary>
        private void ExecuteAsync(Action action)
        {
            BaseBookReader.Instance.mTextbookOverlay.Dispatcher.BeginInvoke(action, DispatcherPriority.Background);
        }

        /// <summary>
        /// Saves the drawing under a key made from the page and resource ids, for example "pId" +
        /// PageId + "rId" + ResId. Nothing is saved when no analytics data is given.
        /// </summary>
        private void SaveDrawData(BookResAnalyticsData data)
        {
            if (data != null)
            {
                var key = "pId" + data.PageId + "rId" + data.ResId;
                BaseBookReader.Instance.SaveDrawData(key);
                BaseBookReader.Instance.ResetDrawModel(true);
            }
        }

        /// <summary>
        /// Saves the drawing with an empty key and resets the draw mode.
        /// </summary>
        private void SaveDrawData()
        {
            BaseBookReader.Instance.SaveDrawData("");
            BaseBookReader.Instance.ResetDrawModel(true);
        }

        /// <summary>
        /// Raises RefreshViewWhenExChangeGroupOrderAction.
        /// </summary>
        public void RefreshView(bool isNeedRefreshOrder = false)
        {
            RefreshViewWhenExChangeGroupOrderAction?.Invoke();
        }

        /// <summary>
        /// Makes room after currentOrder in group groupOrder. Other live entries of that group
        /// whose position is at or past currentOrder are renumbered from currentOrder + 1. For
        /// example, currentOrder 1002 and entries at 1002 and 1003 move to 1003 and 1004. With
        /// isRefreshOtherGroup set, all groups are compacted afterwards.
        /// </summary>
        internal void RefreshOrder(int groupOrder, string currentId, long currentOrder = 1000L, bool isRefreshOtherGroup = false)
        {
            var groupDatas = Instance.SourceList.Where(d => d.Id != currentId && d.GroupOrder == groupOrder && d.State != 1 && long.Parse(d.Order.Substring(4, 4)) >= currentOrder).OrderBy(d => d.Order).ToList();
            var order = currentOrder + 1;
            foreach (var item in groupDatas)
            {
                if (item.Id == currentId)
                    continue;
                item.Order = $"{groupOrder}{order}";
                item.IsChanaged = true;
                order++;
            }
            if (isRefreshOtherGroup)
            {
                RefreshAllOrder();
            }
        }

        /// <summary>
        /// Closes gaps in GroupOrder. Groups from 1000 up to the highest are visited in order, each
        /// empty group shifts the following groups down by one, and each non-empty group is
        /// renumbered from 1000. For example, with groups 1000 and 1002 and 1001 empty, the entries
        /// of 1002 become group 1001.
        /// </summary>
        internal void RefreshAllOrder()
        {
            var groupCount = Instance.GetMaxGroupOrder() - 1000 + 1;
            int tempGroupOrder = 1000;
            int emptyGroupCount = 0;
            int order = 1000;
            for (int i = 0; i < groupCount; i++)
            {
                var groupDatas = Instance.SourceList.Where(d => d.State != 1 && d.GroupOrder == tempGroupOrder).OrderBy(d => d.Order).ToList();
                if (groupDatas.Count == 0)
                {
                    emptyGroupCount++;
                }
                else
                {
                    order = 1000;
                    foreach (var item in groupDatas)
                    {
                        if (item.State == 1)
                            continue;
                        item.GroupOrder = tempGroupOrder - emptyGroupCount;
                        item.Order = $"{item.GroupOrder}{order}";
                        item.IsChanaged = true;
                        order++;
                    }
                }
                tempGroupOrder++;
            }
        }

        /// <summary>
        /// Returns 999 when there are no live entries, so callers that add one start the first
        /// group at 1000.
        /// </summary>
        internal int GetMaxGroupOrder()
        {
            if (SourceList == null || SourceList.Count == 0)
                return 999;
            var data = SourceList.Where(d => d.State != 1).OrderByDescending(d => d.GroupOrder).FirstOrDefault();
            if (data == null)
                return 999;
            return data.GroupOrder;
        }
    }
}
