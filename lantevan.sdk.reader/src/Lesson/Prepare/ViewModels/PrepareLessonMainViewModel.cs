/*
 * Backs the lesson-preparation panel for one chapter. It keeps two courseware sets: the user's
 * own, which is edited and saved, and an official one, which is only read, copied from and
 * previewed. Both are loaded from paths built from the login user, book and first chapter id, so
 * InnerShow must set ChapterInfo before anything touches files or BookId. Pages come in several
 * ways: from textbook captures through one-shot callbacks on BaseBookReader, from the card editor,
 * from downloaded resources, and from clipboard JSON. The last entry in SelectedItems decides
 * where a new or pasted page is inserted.
 */
using Microsoft.Practices.Prism.Commands;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using SELMELIO.Windows.ScreenColorPicker;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.reader.Enums;
using lantevan.sdk.reader.Lesson.Behaviors;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.Lesson.Prepare.Views;
using lantevan.sdk.reader.Lesson.Teaching.ViewModels;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.View;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.reader.XCard;
using lantevan.sdk.reader.XCard.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SELMELIO.DataAnalytics.Bootstrap;

namespace lantevan.sdk.reader.Lesson.Prepare.ViewModels
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private. The constructor wires
    /// each command to its handler and subscribes to selection changes.
    /// </summary>
    class PrepareLessonMainViewModel : NotificationObject
    {
        private bool _isShow;
        /// <summary>
        /// OnlyShow and OnlyHidden toggle this. Setting the value it already has raises no change
        /// notification.
        /// </summary>
        public bool IsShow
        {
            get { return _isShow; }
            set
            {
                if (value == _isShow)
                {
                    return;
                }
                _isShow = value;
                RaisePropertyChanged(() => IsShow);
            }
        }

        private bool _isShowErr;
        /// <summary>
        /// Unlike IsShow, this raises a notification even when the value is unchanged. InnerShow
        /// sets it when the user's file fails to load, and DoRefresh and the add paths clear it.
        /// </summary>
        public bool IsShowErr
        {
            get { return _isShowErr; }
            set
            {
                _isShowErr = value;
                RaisePropertyChanged(() => IsShowErr);
            }
        }

        private bool _isShowOfficialErr;

        /// <summary>
        /// InnerShow sets this when the official file fails to load. Only a successful
        /// DoRefresh("official") clears it.
        /// </summary>
        public bool IsShowOfficialErr
        {
            get { return _isShowOfficialErr; }
            set
            {
                _isShowOfficialErr = value;
                RaisePropertyChanged(() => IsShowOfficialErr);
            }
        }

        /// <summary>
        /// Null until InnerShow runs and again after DoCleared. The file-path properties and every
        /// handler that reads BookId dereference it, so those need a chapter loaded first.
        /// </summary>
        public ChaptersInfo ChapterInfo { get; set; }

        private CoursewareMainData _courseWareData = new CoursewareMainData();

        /// <summary>
        /// Replacing the data also empties the selection. Selected pages would otherwise point into
        /// the old data, and GetParentGroup and AddItemSort only search the current set.
        /// </summary>
        public CoursewareMainData CourseWareData
        {
            get { return _courseWareData; }
            set
            {
                _courseWareData = value;

                ClearSelected();

                RaisePropertyChanged(() => CourseWareData);
            }
        }

        private bool _showPersonTemplate = true;
        /// <summary>
        /// The sidebar detail is Visible only when IsInternalUse is true and this becomes false.
        /// For example, internal use with the template shown gives Collapsed, internal use with it
        /// hidden gives Visible, and non-internal use gives Collapsed in both cases. Setting the
        /// same value returns early, so the visibility is not recomputed.
        /// </summary>
        public bool ShowPersonTemplate
        {
            get { return _showPersonTemplate; }
            set
            {
                if (_showPersonTemplate == value)
                {
                    return;
                }

                _showPersonTemplate = value;

                if (!CommonParamter.Instance.IsInternalUse)
                { 
                    SideBarAuditDetailVisibility = Visibility.Collapsed;
                }
                else if (_showPersonTemplate)
                {
                    SideBarAuditDetailVisibility = Visibility.Collapsed;
                }
                else
                { 
                    SideBarAuditDetailVisibility = Visibility.Visible;

                }

                RaisePropertyChanged(() => ShowPersonTemplate);
            }
        }
        private CoursewareMainData _courseWareOfficalData = new CoursewareMainData();

        /// <summary>
        /// Source for DoImported and for seeding an empty user set. Both take a NewOne copy, so
        /// edits to imported pages do not reach these objects.
        /// </summary>
        public CoursewareMainData CourseWareOfficalData
        {
            get { return _courseWareOfficalData; }
            set
            {
                _courseWareOfficalData = value;
                RaisePropertyChanged(() => CourseWareOfficalData);
            }
        }

        public EmbedResMainViewModel EmbedResMainViewModel { get; set; } = new EmbedResMainViewModel();

        public GroupedDropHandler GroupedDropHandler { get; set; } = new GroupedDropHandler();

        public GroupedDragHandler GroupedDragHandler { get; set; } = new GroupedDragHandler();

        /// <summary>
        /// Private, so the Lazy in _lazy creates the single instance.
        /// </summary>
        private PrepareLessonMainViewModel()
        {
            ShowCommand = new DelegateCommand<ChaptersInfo>(Show);
            ClearCommand = new DelegateCommand(DoCleared);
            CloseCommand = new DelegateCommand(Closed);
            SaveAndCloseCommand = new DelegateCommand(DoSavedAndClosed);
            DeletePageCommand = new DelegateCommand(DoDeletedPage);
            CopyPageCommand = new DelegateCommand(DoCopied);
            PastePageCommand = new DelegateCommand(DoPasted);
            CutPageCommand = new DelegateCommand(DoCutted);
            CreateHoleCommand = new DelegateCommand(DoCreatedHole);
            PreviewPageCommand = new DelegateCommand<CoursewarePageData>(DoPreviewedPage);
            PreviewOfficialPageCommand = new DelegateCommand<CoursewarePageData>(DoPreviewedOfficialPage);
            ShootScreenCommand = new DelegateCommand(ShootScreen);
            LongShootScreenCommand = new DelegateCommand(LongShootScreen);
            CreateBlankPageCommand = new DelegateCommand(DoCreatedBlankPage);
            SaveCommand = new DelegateCommand(DoSaved);
            EditCommand = new DelegateCommand<CoursewarePageData>(DoEdited);
            ImportOfficialCommand = new DelegateCommand(DoImported);
            CreatePageGroupCommand = new DelegateCommand(DoCreatedGroup);
            ChangeStaticScreenShootCommand = new DelegateCommand<CoursewarePageData>(DoChangedStaticScreenShoot);
            RemoveGroupCommand = new DelegateCommand<CoursewarePageGroup>(DoRemovedGroup);
            AppendGroupCommand = new DelegateCommand<CoursewarePageGroup>(DoAppendGroup);
            RefreshCommand = new DelegateCommand<string>(DoRefresh);
            ImportFromClipBoradCommand = new DelegateCommand<CoursewarePageGroup>(DoImportedFromClipBorad);
            SelectedItems.CollectionChanged += SelectedItems_CollectionChanged;
        }

        /// <summary>
        /// Only Add actions are handled. Nulls are removed walking backward so each RemoveAt does
        /// not shift entries still to be checked. RemoveAt raises a Remove action, so this branch
        /// is not re-entered. The tracker then logs the id of the last remaining item.
        /// </summary>
        private void SelectedItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                for (int i = SelectedItems.Count - 1; i >= 0; i--)
                {
                    if (SelectedItems[i] == null)
                    {
                        SelectedItems.RemoveAt(i);
                    }
                }

                var lastItem = SelectedItems.LastOrDefault();
                if (lastItem != null)
                {
                    TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickonthecard, lastItem.Id);
                }

            }
        }
        /// <summary>
        /// The last item is the anchor: AddItemSort and DoPasted insert directly after it.
        /// </summary>
        public ObservableCollection<CoursewarePageData> SelectedItems { get; set; } = new ObservableCollection<CoursewarePageData>();

        private bool _scrollToFit = false;

        /// <summary>
        /// AddItemSort sets this to false and then to true. A binding that reacts to the value
        /// turning true therefore fires on every added page, even if it was already true.
        /// </summary>
        public bool ScrollToFit
        {
            get { return _scrollToFit; }
            set
            {
                _scrollToFit = value;
                RaisePropertyChanged(() => ScrollToFit);
            }
        }

        public DelegateCommand<ChaptersInfo> ShowCommand { get; set; }

        public ICommand DeletePageCommand { get; set; }

        public ICommand CloseCommand { get; set; }

        public ICommand CreateHoleCommand { get; set; }

        public ICommand PreviewPageCommand { get; set; }

        public ICommand PreviewOfficialPageCommand { get; set; }

        public ICommand ShootScreenCommand { get; set; }

        public ICommand LongShootScreenCommand { get; set; }

        public ICommand CreateBlankPageCommand { get; set; }

        public ICommand SaveCommand { get; set; }

        public ICommand EditCommand { get; set; }

        public ICommand ImportOfficialCommand { get; set; }

        public ICommand SaveAndCloseCommand { get; set; }

        public ICommand CopyPageCommand { get; set; }

        public ICommand CutPageCommand { get; set; }

        public ICommand ClearCommand { get; set; }

        public ICommand PastePageCommand { get; set; }

        public ICommand CreatePageGroupCommand { get; set; }

        public ICommand ChangeStaticScreenShootCommand { get; set; }
        public ICommand RemoveGroupCommand { get; set; }
        public ICommand AppendGroupCommand { get; set; }

        public ICommand RefreshCommand { get; set; }
        public ICommand ImportFromClipBoradCommand { get; set; }
        #region Private


        /// <summary>
        /// Recomputed on each read, so it always follows the current ChapterInfo. It needs
        /// ChapterInfo to be set and ChaptersId to hold at least one id, because First throws on an
        /// empty sequence.
        /// </summary>
        private string _calbeVanwareFile
        {
            get
            {
                return LantevanPathHelper.GetLantevanLessonFilePath(CommonParamter.Instance.LoginUserId, ChapterInfo.BookId, ChapterInfo.ChaptersId.First());
            }
        }

        /// <summary>
        /// Same inputs as the user path, but the trailing true asks LantevanPathHelper for the
        /// official file.
        /// </summary>
        private string _lantevanOfficialCoursewareFile
        {
            get
            {
                return LantevanPathHelper.GetLantevanLessonFilePath(CommonParamter.Instance.LoginUserId, ChapterInfo.BookId, ChapterInfo.ChaptersId.First(), true);
            }
        }
        /// <summary>
        /// Starts Collapsed and is changed only by the ShowPersonTemplate setter.
        /// </summary>
        private Visibility mSideBarAuditDetailVisibility = Visibility.Collapsed;
        public Visibility SideBarAuditDetailVisibility
        {
            get { return mSideBarAuditDetailVisibility; }
            set
            {
                mSideBarAuditDetailVisibility = value;
                RaisePropertyChanged(() => SideBarAuditDetailVisibility);
            }
        }
        /// <summary>
        /// "official" reloads the official set, and any other value, including null, reloads the
        /// user set. A failed load leaves both the error flag and the data as they were. A
        /// successful load that yields null data clears the flag but keeps the current data.
        /// </summary>
        private void DoRefresh(string para)
        {
            if (para == "official")
            {
                CoursewareMainData data = null;
                var result = _lantevanOfficialCoursewareFile.TryLoadOfficial(out data);
                if (result)
                {
                    IsShowOfficialErr = false;
                    if (data != null)
                    {
                        CourseWareOfficalData = data;
                    }
                }
            }
            else
            {
                CoursewareMainData data = null; 
                var result = _calbeVanwareFile.TryLoad(out data);
                if (result)
                {
                    IsShowErr = false;
                    if (data != null)
                    {
                        CourseWareData = data;
                    }
                }
            }
        }
        /// <summary>
        /// Inserts the new group right after the given one. For example, [A, B] with A given
        /// becomes [A, new, B]. If the group is not in the list, IndexOf returns -1 and the new
        /// group goes to the front.
        /// </summary>
        private void DoAppendGroup(CoursewarePageGroup selectedGroup)
        {
            IsShowErr = false;

            var pa = _courseWareData.CourseWareResources;
            var currentIndex = pa.IndexOf(selectedGroup);
            pa.Insert(currentIndex + 1, new CoursewarePageGroup() { GroupName = "未命名" });
        }

        /// <summary>
        /// The confirmation box is owned by the first TextbookOverlay window, if one exists.
        /// </summary>
        private void DoRemovedGroup(CoursewarePageGroup obj)
        {
            if (obj == null)
            {
                return;
            }

            var parent = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
            var result = CustomMessageBox.Question("确认要删除分组吗?", "删除", "取消", parent);
            if (!result)
            {
                return;
            }
            // Cleared first because selected pages may belong to the group being removed.
            // Afterwards GetParentGroup would no longer find them.
            SelectedItems.Clear();
            obj.Pages.Clear();
            _courseWareData.CourseWareResources.Remove(obj);
        }

        /// <summary>
        /// Only the two capture types are handled, since both store a FillRectDataRoot as Content.
        /// The picker starts at the stored BackgroundColor, which ColorConverter must be able to
        /// parse.
        /// </summary>
        private void DoChangedStaticScreenShoot(CoursewarePageData obj)
        {
            if (obj == null)
            {
                return;
            }

            if (obj.PreviewResourceType != PreviewResource.静态资源 && obj.PreviewResourceType != PreviewResource.动态资源)
            {
                return;
            }

            var tempContentModel = (FillRectDataRoot)obj.Content;


            var screenColorPickerDialog = new ScreenColorPickerDialog();
            screenColorPickerDialog.SelectedColor = (Color)ColorConverter.ConvertFromString(tempContentModel.BackgroundColor);

            // ShowDialog returns a nullable bool, so both false and null count as cancel and leave
            // the colour unchanged.
            var result = screenColorPickerDialog.ShowDialog();
            if (result != true)
                return;

            tempContentModel.BackgroundColor = screenColorPickerDialog.SelectedColorHex;
        }

        /// <summary>
        /// Always appends at the end, unlike DoAppendGroup, which inserts after a chosen group.
        /// </summary>
        private void DoCreatedGroup()
        {

            _courseWareData.CourseWareResources.Add(new CoursewarePageGroup() { GroupName = "未命名" });
        }

        /// <summary>
        /// Copies first and then reads the clipboard back. Pages are removed only if the text there
        /// holds as many pages as are selected. If that check fails, or any step throws, the pages
        /// stay where they are.
        /// </summary>
        private void DoCutted()
        {
            try
            {
                if (SelectedItems == null)
                {
                    return;
                }
                if (!SelectedItems.Any())
                {
                    return;
                }

                DoCopied();
                var copyString = Clipboard.GetText();
                if (string.IsNullOrEmpty(copyString))
                {
                    return;
                }
                var copyData = JsonConvert.DeserializeObject<PrepareClipBoardModel>(copyString);
                if (copyData.Data.Count != SelectedItems.Count)
                {
                    return;
                }
                foreach (var item in SelectedItems)
                {
                    // Each page is removed from the group that currently holds it, found by Id.
                    // The loop enumerates SelectedItems and changes only the group's Pages.
                    GetParentGroup(item).Pages.Remove(item);
                }
                SelectedItems.Clear();


            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Needs a selection, because the last selected page is where the paste goes. Any failure,
        /// such as clipboard text that is not valid clipboard JSON, is caught and ends the paste.
        /// </summary>
        private void DoPasted()
        {
            try
            {
                if (SelectedItems == null)
                {
                    return;
                }
                if (!SelectedItems.Any())
                {
                    return;
                }
                var last = SelectedItems.LastOrDefault();
                if (last == null)
                {
                    return;
                }


                var copyString = Clipboard.GetText();
                if (string.IsNullOrEmpty(copyString))
                {
                    return;
                }
                var copyData = JsonConvert.DeserializeObject<PrepareClipBoardModel>(copyString);
                foreach (var item in copyData.Data)
                {
                    // A new 32-digit hex Id keeps pasted pages distinct from their originals.
                    // GetParentGroup and AddCardItem match pages by Id.
                    item.Id = Guid.NewGuid().ToString("N");
                    item.IsSelected = false;
                    // The group and index are looked up again on each pass. Each item is inserted
                    // directly after the previously pasted one, so a multi-page paste keeps its
                    // order. For example, copying A, B, C after X gives X, A, B, C.
                    var parentGroup = GetParentGroup(last);
                    var currentIndex = parentGroup.Pages.IndexOf(last);
                    // The pasted page takes the name and id of the group it lands in, which may
                    // differ from the group it was copied from.
                    item.ResGroupType = parentGroup.GroupName;
                    item.GroupId = parentGroup.Id;
                    parentGroup.Pages.Insert(currentIndex + 1, item);
                    last = item;
                }


            }
            catch (Exception)
            {

            }



        }

        /// <summary>
        /// Appends the clipboard pages to the end of the given group and needs no selection. Each
        /// page gets a new Id and the group's name and id, as in DoPasted.
        /// </summary>
        private void DoImportedFromClipBorad(CoursewarePageGroup group)
        {
            if (group == null)
            {
                return;
            }

            var copyString = Clipboard.GetText();
            if (string.IsNullOrEmpty(copyString))
            {
                return;
            }

            // Text on the clipboard that does not deserialize to the clipboard model is
            // ignored.
            PrepareClipBoardModel copyData;
            try
            {
                copyData = JsonConvert.DeserializeObject<PrepareClipBoardModel>(copyString);
            }
            catch (JsonException)
            {
                return;
            }
            foreach (var item in copyData.Data)
            {
                item.Id = Guid.NewGuid().ToString("N");
                item.IsSelected = false;
                item.ResGroupType = group.GroupName;
                item.GroupId = group.Id;
                group.Pages.Add(item);
            }
        }

        /// <summary>
        /// Clipboard text is the one format shared by cut, paste and import. It holds the selected
        /// pages in selection order, so a paste reproduces that order.
        /// </summary>
        private void DoCopied()
        {
            if (SelectedItems == null)
            {
                return;
            }
            if (!SelectedItems.Any())
            {
                return;
            }
            var copyData = new PrepareClipBoardModel
            {
                Data = SelectedItems.ToList()
            };
            // The whole page objects are serialized, Content included, so a pasted page carries
            // its own copy of the content.
            var toString = JsonConvert.SerializeObject(copyData);
            Clipboard.SetText(toString);
        }


        /// <summary>
        /// Order matters. ShowDynamic hides the panel and registers the save callback, and the
        /// close callback covers the cancel path. DynamicClips is then posted to the reader's
        /// dispatcher about 200 ms later from a background task. Both callbacks set themselves to
        /// null when they run, so each capture fires them at most once.
        /// </summary>
        private void DoCreatedHole()
        {
            IsShowErr = false;
            ShowDynamic((result, chapterInfo) =>
            {
                AddDynamicClip(result, chapterInfo);
            });

            BaseBookReader.Instance.ClosedDynamicClips = (ad) =>
            {
                BaseBookReader.Instance.ClosedDynamicClips = null;
                OnlyShow();
            };

            SELMELIO.Threading.TaskEx.Run(() =>
            {
                SELMELIO.Threading.ThreadEx.Delay(TimeSpan.FromMilliseconds(200));
                BaseBookReader.Instance.Dispatcher.BeginInvoke((Action)(() =>
                {
                    BaseBookReader.Instance.DynamicClips();
                }), DispatcherPriority.Normal);
            });
        }
        /// <summary>
        /// Same sequence as DoCreatedHole, for a static capture started by SpotlightStatic.
        /// AddStaticClip receives the clip's CourseId as coursePageId, so a clip that carries one
        /// replaces that page instead of adding a new one.
        /// </summary>
        private void ShootScreen()
        {
            IsShowErr = false;
            ShowStatic((result, courseId, chapterInfo) =>
            {
                AddStaticClip(result, courseId, chapterInfo);
            });

            BaseBookReader.Instance.ClosedStaticClips = (ad) =>
            {
                BaseBookReader.Instance.ClosedStaticClips = null;
                OnlyShow();
            };

            SELMELIO.Threading.TaskEx.Run(() =>
            {
                SELMELIO.Threading.ThreadEx.Delay(TimeSpan.FromMilliseconds(200));
                BaseBookReader.Instance.Dispatcher.BeginInvoke((Action)(() =>
                {
                    BaseBookReader.Instance.SpotlightStatic();
                }), DispatcherPriority.Normal);
            });
        }
        /// <summary>
        /// Same flow as ShootScreen but starts LongShootScreen. It does not clear IsShowErr here;
        /// AddItemSort clears it once the page is added.
        /// </summary>
        private void LongShootScreen()
        {
            OnlyHidden();
            ShowStatic((result, courseId, chapterInfo) =>
            {
                AddStaticClip(result, courseId, chapterInfo);
            });

            BaseBookReader.Instance.ClosedStaticClips = (ad) =>
            {
                BaseBookReader.Instance.ClosedStaticClips = null;
                OnlyShow();
            };

            SELMELIO.Threading.TaskEx.Run(() =>
            {
                SELMELIO.Threading.ThreadEx.Delay(TimeSpan.FromMilliseconds(200));
                BaseBookReader.Instance.Dispatcher.BeginInvoke((Action)(() =>
                {
                    BaseBookReader.Instance.LongShootScreen();
                }), DispatcherPriority.Normal);
            });
        }

        /// <summary>
        /// After confirmation, every official group is appended to the user's set as a NewOne copy.
        /// Importing twice appends the groups twice.
        /// </summary>
        private void DoImported()
        {
            IsShowErr = false;
            var parent = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
            var result = CustomMessageBox.Question("确认导入", "确认", "取消", parent);
            if (!result)
            {
                return;
            }

            var data = CourseWareOfficalData.NewOne();
            CourseWareData.CourseWareResources.AddRange(data.CourseWareResources);
            CustomMessageBox.Info("导入完成", "确认", "", parent);
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clickbatchimport);
        }

        /// <summary>
        /// The action depends on PreviewResourceType. Capture types reopen their capture editor
        /// with the existing content, media annotations open the download dialog, and cards open
        /// the card editor. Anything else, including non-media 辅助资源 entries, falls through to a
        /// preview of the user's set.
        /// </summary>
        private void DoEdited(CoursewarePageData obj)
        {
            if (obj == null)
            {
                return;
            }
            var resource = obj.PreviewResourceType;
            switch (resource)
            {
                case PreviewResource.动态资源:
                    // The close callback is set before the editor opens so that cancelling still
                    // brings the panel back.
                    BaseBookReader.Instance.ClosedDynamicClips = (ad) =>
                    {
                        BaseBookReader.Instance.ClosedDynamicClips = null;
                        OnlyShow();
                    };
                    ShowDynamic((p, c) =>
                    {
                        // The saved clip replaces the page's content in place. The thumbnail is
                        // taken from CoverImage before CoverImage is emptied, so the order of
                        // these lines matters.
                        obj.Content = p;
                        obj.Thumbnail = p.CoverImage.GetCloudThumb(ChapterInfo.BookId);
                        p.CoverImage = string.Empty;
                        CheckDynamicImg(p);
                    });

                    BaseBookReader.Instance.OpenDynamicClipsDelay((FillRectDataRoot)obj.Content, false, "", false, obj);
                    return;

                case PreviewResource.静态资源:
                    var item = (FillRectDataRoot)obj.Content;
                    if (item.IsEmbedResource)
                    {
                        // A leading backslash is dropped because Path.Combine returns a rooted
                        // second part unchanged. For example, "\x\y.png" would otherwise ignore
                        // the data directory, while "x\y.png" is appended to it.
                        var embedRes = Path.Combine(LantevanPathHelper.GetDataAesEncDir(), item.CoverImage.StartsWith("\\") ? item.CoverImage.Remove(0, 1) : item.CoverImage);
                        if (!File.Exists(embedRes))
                        {
                            var window = new DownloadEmbedResDlg();
                            // The resource is downloaded only when the file is missing.
                            // Cancelling, or getting no result, aborts the edit.
                            var dialogResult = window.Start(obj.ResId);
                            if (dialogResult != true)
                            {
                                return;
                            }
                            if (window.Result == null)
                            {
                                return;
                            }
                        }
                    }

                    BaseBookReader.Instance.ClosedStaticClips = (ad) =>
                    {
                        BaseBookReader.Instance.ClosedStaticClips = null;
                        OnlyShow();
                    };
                    // Only Content is replaced on save, so the page keeps its old thumbnail.
                    ShowStatic((p, a, c) =>
                    {
                        obj.Content = p;
                    });

                    BaseBookReader.Instance.OpenStaticClips(item);
                    return;

                case PreviewResource.辅助资源:
                    // The page is not changed by this branch. It only runs the download dialog for
                    // video, audio, image and full-image annotations, then returns.
                    if (((AnnotContentModel)obj.Content).IsVideo()
                    || ((AnnotContentModel)obj.Content).IsAudio()
                    || ((AnnotContentModel)obj.Content).IsImage()
                    || ((AnnotContentModel)obj.Content).IsFullImage())
                    {
                        var id = ((AnnotContentModel)(CoursewareAnnotContentModel)obj.Content).Id;
                        var editor = new DownloadEmbedResDlg();
                        var dialogResult = editor.Start(id);
                        if (dialogResult != true)
                        {
                            return;
                        }
                        var result = editor.Result;
                        return;
                    }
                    break;
                case PreviewResource.卡片:

                    var parent = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
                    var window1 = new XEditorWindow(ChapterInfo.BookId, parent);
                    // Both export and save write back under the existing page Id, so AddCardItem
                    // updates this page instead of adding a new one.
                    window1.ViewModel.LoadCommand.Execute((Editor)obj.Content);
                    window1.ViewModel.ExportFunc = (data1, img1, id) =>
                    {
                        AddCardItem(data1, img1, obj.Id);
                    };
                    window1.Saved = (vm) =>
                    {
                        AddCardItem(window1.ViewModel.SaveData, window1.ViewModel.ImageThumbnail, obj.Id);
                    };
                    window1.ShowDialog();
                    return;
            }

            DoPreviewed(obj, CoursewareCatelog.Permanent);
        }


        /// <summary>
        /// Loads the chapter's data without making the panel visible.
        /// </summary>
        internal void LoadDataOnly(ChaptersInfo chaptersInfo)
        {
            InnerShow(chaptersInfo, false);
        }


        private void Show(ChaptersInfo chaptersInfo)
        {
            InnerShow(chaptersInfo);
        }

        /// <summary>
        /// A null chapter is ignored. If the chapter equals the current one (by
        /// ChaptersInfo.Equals), nothing is reloaded and the panel is only shown. Otherwise the
        /// data is reset, the panel hidden and both files loaded.
        /// </summary>
        private void InnerShow(ChaptersInfo chaptersInfo, bool showFlag = true)
        {
            if (chaptersInfo == null)
            {
                return;
            }

            if (ChapterInfo != null && ChapterInfo.Equals(chaptersInfo))
            {
                if (showFlag)
                {
                    OnlyShow();
                }
                return;
            }
            // Goes through the property setter so the selection is cleared too. The metadata lines
            // below then fill in this fresh object.
            CourseWareData = new CoursewareMainData();
            IsShow = false;
            IsShowErr = false;
            ChapterInfo = chaptersInfo;
            EmbedResMainViewModel.QueryParam.Chapter = chaptersInfo;
            _courseWareData.ChapterId = chaptersInfo.ChaptersId.First();
            _courseWareData.TextbookId = chaptersInfo.BookId;
            _courseWareData.UserId = CommonParamter.Instance.LoginUserId;
            _courseWareData.Title = chaptersInfo.Names;

            CoursewareMainData data = null;
            var result = _calbeVanwareFile.TryLoad(out data);
            if (result)
            {
                if (data != null)
                {
                    // A loaded file replaces the whole object, including the metadata just set.
                    CourseWareData = data;
                }
            }
            else
            {
                IsShowErr = true;
            }

            CoursewareMainData officialData = null;
            var officialLoaded = _lantevanOfficialCoursewareFile.TryLoadOfficial(out officialData);
            if (officialLoaded)
            {
                if (officialData != null)
                {
                    CourseWareOfficalData = officialData;
                    // When the user's set ends up with no groups, whether or not its load
                    // succeeded, it is seeded with a copy of the official groups.
                    if (!CourseWareData.CourseWareResources.Any())
                    {
                        var tempData = CourseWareOfficalData.NewOne();
                        CourseWareData.CourseWareResources.AddRange(tempData.CourseWareResources);
                    }
                }
            }
            else
            {
                IsShowOfficialErr = true;
            }


            if (showFlag)
            {
                OnlyShow();
            }
        }

        /// <summary>
        /// Only hides the panel; nothing is saved.
        /// </summary>
        private void Closed()
        {
            OnlyHidden();
        }

        /// <summary>
        /// Clearing ChapterInfo makes the next Show reload even the same chapter. The old
        /// collections are emptied in place before being replaced, so anything still holding them
        /// sees them empty.
        /// </summary>
        private void DoCleared()
        {
            ChapterInfo = null;
            CourseWareData?.CourseWareResources?.Clear();
            CourseWareData = new CoursewareMainData();
            CourseWareOfficalData?.CourseWareResources?.Clear();
            CourseWareOfficalData = new CoursewareMainData();
        }

        private void DoSavedAndClosed()
        {
            DoSaved();
            Closed();
        }

        private void DoPreviewedPage(CoursewarePageData page)
        {
            DoPreviewed(page, CoursewareCatelog.Permanent);
        }

        private void DoPreviewedOfficialPage(CoursewarePageData page)
        {
            DoPreviewed(page, CoursewareCatelog.Official);
        }

        /// <summary>
        /// Static so it can be attached as a handler without the instance. It undoes the IsTeaching
        /// flag set by DoPreviewed.
        /// </summary>
        internal static void OnPreviewClosed(object sender, EventArgs e)
        {
            CommonParamter.Instance.IsTeaching = false;
        }

        /// <summary>
        /// Lazy defaults to thread-safe creation, so the constructor runs once, on first access to
        /// Instance.
        /// </summary>
        private static readonly Lazy<PrepareLessonMainViewModel> _lazy = new Lazy<PrepareLessonMainViewModel>(() => new PrepareLessonMainViewModel());
        /// <summary>
        /// 现实对象
        /// </summary>
        public static PrepareLessonMainViewModel Instance => _lazy.Value;

        /// <summary>
        /// Writes only the user's set; the official set is never saved from here. Without a chapter
        /// there is no path, so it returns.
        /// </summary>
        private void DoSaved()
        {
            if (ChapterInfo == null)
            {
                return;
            }

            _courseWareData.SaveAs(_calbeVanwareFile);
        }

        /// <summary>
        /// Cancelling the save dialog ends without packaging. PackageWindow receives the result of
        /// DeepClone and the chosen .xze path.
        /// </summary>
        internal void PackagePrepareLessonData()
        {
            var saveDialog = new Microsoft.Win32.SaveFileDialog();
            saveDialog.Filter = "课件文件|*.xze";
            var dialogResult = saveDialog.ShowDialog();
            if (dialogResult != true)
            {
                return;
            }
            var packageWindow = new PackageWindow(_courseWareData.DeepClone(), saveDialog.FileName);
            packageWindow.ShowDialog();
        }

        /// <summary>
        /// The card is added on export or save through AddCardItem. That method updates the page
        /// whose Id matches and adds a new page otherwise.
        /// </summary>
        private void DoCreatedBlankPage()
        {
            var parent = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();

            var window = new XEditorWindow(ChapterInfo.BookId, parent);
            window.ViewModel.ExportFunc = (data, img, id) =>
            {
                AddCardItem(data, img, id);
            };
            window.Saved = (vm) =>
            {
                AddCardItem(window.ViewModel.SaveData, window.ViewModel.ImageThumbnail, window.ViewModel.Guid);
            };
            window.ShowDialog();

        }

        /// <summary>
        /// Sets IsTeaching, which OnPreviewClosed resets, and opens the lesson overlay. The user or
        /// official set, as chosen by catelog, is handed to TeachingViewModel with the page Id to
        /// start from.
        /// </summary>
        private void DoPreviewed(CoursewarePageData obj, CoursewareCatelog catelog)
        {
            CommonParamter.Instance.IsTeaching = true;

            BaseBookReader.Instance.mLessonControllerOverlay.Show();

            var data = catelog == CoursewareCatelog.Permanent ? _courseWareData : _courseWareOfficalData;
            TeachingViewModel.Instance.PreivewCurrent(data, ChapterInfo, obj.Id);
        }

        /// <summary>
        /// Searches only the user's set, by Id. The first group holding a matching page wins, and
        /// null means no group has it.
        /// </summary>
        private CoursewarePageGroup GetParentGroup(CoursewarePageData obj)
        {
            var result = CourseWareData.CourseWareResources.FirstOrDefault(c => c.Pages.Any(p => p.Id == obj.Id));
            return result;
        }

        /// <summary>
        /// Returns false when no chapter is loaded yet. Otherwise any chapter not equal to the
        /// current one counts as changed.
        /// </summary>
        internal bool CheckChapterChanged(ChaptersInfo chaptersInfo)
        {
            if (ChapterInfo == null)
            {
                return false;
            }
            return !ChapterInfo.Equals(chaptersInfo);
        }

        #endregion

        #region External

        /// <summary>
        /// An empty resId is ignored. Without coursePageId the resource is downloaded, converted
        /// with the time range and inserted by AddItemSort. With one, only the start and end times
        /// of that existing page's annotation content are updated.
        /// </summary>
        public void AddResItem(string resId, string startTime = "", string endTime = "", string coursePageId = "")
        {
            if (string.IsNullOrEmpty(resId))
            {
                return;
            }

            if (string.IsNullOrEmpty(coursePageId))
            {
                var window = new DownloadEmbedResDlg();
                var dialogResult = window.Start(resId);
                if (dialogResult != true)
                {
                    return;
                }
                if (window.Result == null)
                {
                    return;
                }

                var tempRes = window.Result.ToCoursewarePageData(startTime, endTime);
                AddItemSort(tempRes);
            }
            else
            {
                // Looks up the page by Id across all groups of the user's set.
                var tempRes = _courseWareData.CourseWareResources.SelectMany(p => p.Pages).ToList().FirstOrDefault(p => string.Equals(p.Id, coursePageId));
                var item = (CoursewareAnnotContentModel)tempRes.Content;
                item.StartTime = startTime;
                item.EndTime = endTime;
            }
        }

        /// <summary>
        /// If a page with this Id exists, its thumbnail and content are replaced. Otherwise a new
        /// card page is inserted by AddItemSort.
        /// </summary>
        public void AddCardItem(Editor data, string imageThumbnail, string id)
        {

            var tempRes = _courseWareData.CourseWareResources.SelectMany(p => p.Pages).ToList().FirstOrDefault(p => string.Equals(p.Id, id));
            if (tempRes == null)
            {
                var newItem = new CoursewarePageData()
                {
                    Id = id,
                    Thumbnail = imageThumbnail,
                    Title = "卡片",
                    Content = data,
                    PreviewResourceType = PreviewResource.卡片,
                    ResGroupType = "卡片"
                };
                AddItemSort(newItem);
            }
            else
            {
                tempRes.Thumbnail = imageThumbnail;
                tempRes.Content = data;
            }

            // Queued with BeginInvoke, so CorrectMouseCapture runs after the current dispatcher
            // work, and only if an overlay window is open.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var parent = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
                if (parent != null)
                {
                    parent.CorrectMouseCapture();
                }
            }));
        }



        /// <summary>
        /// The thumbnail is derived from CoverImage in the initializer, before CoverImage is
        /// emptied. The title is the current page index as text. CheckDynamicImg only warns, so the
        /// page is added even when a page index is -1.
        /// </summary>
        public void AddDynamicClip(SELMELIO.Models.FillRectDataRoot result, ChaptersInfo chaptersInfo = null)
        {
            var newItem = new CoursewarePageData()
            {
                Id = Guid.NewGuid().ToString("N"),
                Thumbnail = result.CoverImage.GetCloudThumb(ChapterInfo.BookId),
                Title = result.CurrentPageIndex.ToString(),
                Content = result,
                PreviewResourceType = PreviewResource.动态资源,
                ResGroupType = "教材内容"
            };

            result.CoverImage = string.Empty;
            CheckDynamicImg(result);

            AddItemSort(newItem);
        }

        /// <summary>
        /// Turns a static capture into a card. The captured image is inserted into a new card
        /// editor, and the capture itself is not added as a page.
        /// </summary>
        public void AddStaticClipToCard(SELMELIO.Models.FillRectDataRoot result)
        {
            var parent = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();

            var window = new XEditorWindow(ChapterInfo.BookId, parent);
            var image = result.CoverImage;
            window.ViewModel.InsertImageCommand.Execute(image);
            window.ViewModel.ExportFunc = (data, img, id) =>
            {
                AddCardItem(data, img, id);
            };
            window.Saved = (vm) =>
            {
                AddCardItem(window.ViewModel.SaveData, window.ViewModel.ImageThumbnail, window.ViewModel.Guid);
            };
            window.ShowDialog();
        }
        /// <summary>
        /// With no coursePageId, a new 静态资源 page is added. With one, that existing page is turned
        /// into a static page holding this clip; First throws if no page has that Id. In both paths
        /// the thumbnail is taken before CoverImage is rewritten by ToImgFileCloud.
        /// </summary>
        public void AddStaticClip(FillRectDataRoot result, string coursePageId = "", ChaptersInfo chaptersInfo = null)
        {
            if (string.IsNullOrEmpty(coursePageId))
            {
                var newItem = new CoursewarePageData()
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Thumbnail = result.CoverImage.GetCloudThumb(ChapterInfo.BookId),
                    Title = result.CurrentPageIndex.ToString(),
                    Content = result,
                    PreviewResourceType = PreviewResource.静态资源,
                    ResGroupType = "教材内容"
                };
                result.CoverImage = result.CoverImage.ToImgFileCloud(ChapterInfo.BookId);
                AddItemSort(newItem);
            }
            else
            {
                var tempRes = _courseWareData.CourseWareResources.SelectMany(p => p.Pages).ToList().First(p => string.Equals(p.Id, coursePageId));
                tempRes.Thumbnail = result.CoverImage.GetCloudThumb(ChapterInfo.BookId);
                tempRes.PreviewResourceType = PreviewResource.静态资源;
                result.CoverImage = result.CoverImage.ToImgFileCloud(ChapterInfo.BookId);
                tempRes.Content = result;
            }

        }

        /// <summary>
        /// Needs a selection and a confirmation. Each selected non-null page is removed from its
        /// group, and then the selection is emptied.
        /// </summary>
        private void DoDeletedPage()
        {
            if (SelectedItems == null)
            {
                return;
            }
            if (!SelectedItems.Any())
            {
                return;
            }

            var parent = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
            var result = CustomMessageBox.Question("确认要删除吗?", "删除", "取消", parent);
            if (!result)
            {
                return;
            }

            foreach (var item in SelectedItems)
            {
                if (item != null)
                {
                    GetParentGroup(item).Pages.Remove(item);
                }
            }
            SelectedItems.Clear();
        }

        /// <summary>
        /// Placement rule: with a selection, the page goes right after the last selected page and
        /// joins its group. For example, if the last selected page is at index 2 of group G, the
        /// new page goes to index 3 of G. Without a selection, it is appended to the first group
        /// whose name equals ResGroupType, such as "教材内容", and that group is created at the end if
        /// missing.
        /// </summary>
        private void AddItemSort(CoursewarePageData newItem)
        {
            IsShowErr = false;
            if (SelectedItems == null)
            {
                return;
            }
            var last = SelectedItems.OfType<CoursewarePageData>().LastOrDefault();
            if (last != null)
            {
                var pageGroup = GetParentGroup(last);
                newItem.GroupId = pageGroup.Id;
                newItem.ResGroupType = pageGroup.GroupName;
                pageGroup.Pages.Insert(pageGroup.Pages.IndexOf(last) + 1, newItem);
            }
            else
            {
                var tempGroup = _courseWareData.CourseWareResources.FirstOrDefault(p => string.Equals(p.GroupName, newItem.ResGroupType));
                if (tempGroup == null)
                {
                    tempGroup = new CoursewarePageGroup()
                    {
                        GroupName = newItem.ResGroupType
                    };
                    _courseWareData.CourseWareResources.Add(tempGroup);
                }
                newItem.GroupId = tempGroup.Id;
                tempGroup.Pages.Add(newItem);
            }

            // The selection is emptied and the new page is marked IsSelected, but this method does
            // not add the page to SelectedItems.
            ClearSelected();
            newItem.IsSelected = true;
            ScrollToFit = false;
            ScrollToFit = true;
        }

        public void OnlyShow()
        {
            IsShow = true;
        }

        /// <summary>
        /// Also hides the embedded-resource panel, so that panel does not stay open while a capture
        /// runs.
        /// </summary>
        public void OnlyHidden()
        {
            IsShow = false;
            EmbedResMainViewModel.IsShow = false;
        }

        /// <summary>
        /// Hides the panel and registers a one-shot save callback. The callback clears itself
        /// before calling acion, so a callback registered again inside acion is not wiped out. The
        /// panel is then shown again.
        /// </summary>
        private void ShowDynamic(Action<FillRectDataRoot, ChaptersInfo> acion)
        {
            OnlyHidden();

            BaseBookReader.Instance.SavedDynamicClips = (result, chapterInfo) =>
            {
                BaseBookReader.Instance.SavedDynamicClips = null;
                acion?.Invoke(result, chapterInfo);
                OnlyShow();
            };


        }

        /// <summary>
        /// 静态图
        /// </summary>
        /// <param name="acion"></param>
        private void ShowStatic(Action<FillRectDataRoot, string, ChaptersInfo> acion)
        {
            OnlyHidden();

            // result.CourseId is passed as the second argument, which callers forward to
            // AddStaticClip as coursePageId.
            BaseBookReader.Instance.SavedStaticClips = (result, chapter) =>
            {
                BaseBookReader.Instance.SavedStaticClips = null;
                acion?.Invoke(result, result.CourseId, chapter);
                OnlyShow();
            };
        }

        /// <summary>
        /// A page index of -1 on either side makes it show a warning. It changes nothing and does
        /// not stop the page from being kept.
        /// </summary>
        private void CheckDynamicImg(FillRectDataRoot data)
        {
            if (data.CurrentPageIndex == -1 || data.RightPageIndex == -1)
            {
                var parent = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
                CustomMessageBox.Info("保存动态截图出错,请打开后重新保存", "确认", "", parent);
            }
        }

        /// <summary>
        /// Each selected page is unmarked before the collection is emptied, so pages are not left
        /// flagged as selected once they leave SelectedItems.
        /// </summary>
        private void ClearSelected()
        {
            for (var i = SelectedItems.Count - 1; i >= 0; i--)
            {
                SelectedItems[i].IsSelected = false;
            }
            SelectedItems.Clear();
        }



        #endregion

    }
}
