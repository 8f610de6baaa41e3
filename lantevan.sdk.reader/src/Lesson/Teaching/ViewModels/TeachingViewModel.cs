/*
 * Runs a lesson preview panel. It loads a chapter's courseware file, flattens its resource groups
 * into one ordered page list, and opens each page in the window or reader feature that fits its
 * resource type. One lazily created instance holds the shared state: the current chapter, the
 * loaded courseware, the page list and the selected page, which view-bound commands and public
 * methods read and change. Pages open through DoPreviewed or PlayNext/PlayFront, which close other
 * page windows and save drawing data before InternalPreviewed dispatches by type. Windows are
 * matched to pages by the id set on them, and the outgoing page's window is closed 800 ms later on
 * the reader's dispatcher.
 */
using lantevan.sdk.models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Policy;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.ViewModel;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using ChaptersInfo = lantevan.sdk.reader.Lesson.Prepare.Models.ChaptersInfo;
using lantevan.sdk.reader.Lesson.Prepare.Views;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.View;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.reader.XCard;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Converters;
using lantevan.sdk.utility.View;

namespace lantevan.sdk.reader.Lesson.Teaching.ViewModels
{
    public class TeachingViewModel : NotificationObject
    {
        /// <summary>
        /// The static constructor only builds the Lazy wrapper, so the view model itself is not
        /// constructed until Instance is first read; Lazy&lt;T&gt;'s default mode runs the factory
        /// once even under concurrent first access.
        /// </summary>
        static TeachingViewModel()
        {

            _lazy = new Lazy<TeachingViewModel>(() => new TeachingViewModel());
         }


        /// <summary>
        /// Starts as an empty courseware object. Loading replaces it, a reload sets it to null, and
        /// Clear resets it to empty.
        /// </summary>
        private CoursewareMainData _courseWareData = new CoursewareMainData();
        /// <summary>
        /// The flattened page list bound to the view; its order is what PlayNext and PlayFront step
        /// through.
        /// </summary>
        private ObservableCollection<CoursewarePageData> _sourceList = new ObservableCollection<CoursewarePageData>();

        private bool _isShow;
        private CoursewarePageData _selectedPage;


        private bool _isShowErr;

        private static readonly Lazy<TeachingViewModel> _lazy;

        public static TeachingViewModel Instance => _lazy.Value;

        public ChaptersInfo ChapterInfo { get; set; }

        public ObservableCollection<CoursewarePageData> SourceList
        {
            get { return _sourceList; }
            // Unlike IsShow, this setter raises PropertyChanged even when the same collection is
            // assigned again.
            set
            {
                _sourceList = value;
                this.RaisePropertyChanged(() => this.SourceList);
            }
        }

        public bool IsShow
        {
            get { return _isShow; }
            set
            {
                // Skipping equal values keeps OnlyShow and OnlyHidden from raising redundant
                // notifications when the panel is already in that state.
                if (value == _isShow)
                    return;
                _isShow = value;
                this.RaisePropertyChanged(() => this.IsShow);
            }
        }

        public bool IsShowErr
        {
            get { return _isShowErr; }
            set
            {
                _isShowErr = value;
                this.RaisePropertyChanged(() => this.IsShowErr);
            }
        }

        public CoursewarePageData SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                _selectedPage = value;
                this.RaisePropertyChanged(() => this.SelectedPage);
            }
        }

        public DelegateCommand<ChaptersInfo> ShowCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand PreviewPageCommand { get; set; }
        public ICommand ClearCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        /// <summary>
        /// Public callback run by DoPreviewed just before a clicked page opens; when it is null
        /// nothing is invoked.
        /// </summary>
        public Action WhenClickOpenRes;

        /// <summary>
        /// The constructor is private, so the only instance is the one reached through Instance.
        /// CloseCommand only hides the panel and keeps the loaded chapter, and the string argument
        /// of RefreshCommand is not read by DoRefresh.
        /// </summary>
        private TeachingViewModel()
        {
            ShowCommand = new DelegateCommand<ChaptersInfo>(StartLesson);
            CloseCommand = new DelegateCommand(() => { this.OnlyHidden(); });
            ClearCommand = new DelegateCommand(this.Clear);
            PreviewPageCommand = new DelegateCommand<CoursewarePageData>(this.DoPreviewed);
            RefreshCommand = new DelegateCommand<string>(this.DoRefresh);
        }

        /// <summary>
        /// Shows courseware that is already in memory without reading the lesson file, then opens
        /// the page whose id equals pageId. If no page matches, DoPreviewed receives null: the
        /// selection is cleared, CloseWin returns early, and InternalPreviewed only hides the
        /// panel.
        /// </summary>
        public void PreivewCurrent(CoursewareMainData data, ChaptersInfo chapter, string pageId)
        {
            ChapterInfo = chapter;
            this._courseWareData = data;
            // Clearing and refilling the existing collection keeps the same instance bound to the
            // view instead of going through the SourceList setter.
            this.SourceList.Clear();
            this.SourceList.AddRange(this.ConvertTo(this._courseWareData));
            SelectedPage = null;
            var pageData = this.SourceList.FirstOrDefault(p => p.Id == pageId);
            this.DoPreviewed(pageData);
        }

        /// <summary>
        /// Reloads the lesson file for the current ChapterInfo, which must be non-null and hold at
        /// least one chapter id, because First() throws on an empty sequence. If the load fails,
        /// the method returns with the list left empty and IsShowErr left unchanged.
        /// </summary>
        private void DoRefresh(string para)
        {
            this._courseWareData = null;
            this.SourceList?.Clear();
            // The lesson path is built from the logged-in user id, the book id and only the first
            // chapter id of the chapter.
            if (!CoursewareMainDataExtensions.TryLoad(
                LantevanPathHelper.GetLantevanLessonFilePath(CommonParamter.Instance.LoginUserId,
                    ChapterInfo.BookId, ChapterInfo.ChaptersId.First()),
                out this._courseWareData)) return;
            this.IsShowErr = false;
            // A successful load can still return null data, so an empty courseware object is used
            // to keep ConvertTo from receiving null.
            this._courseWareData = this._courseWareData ?? new CoursewareMainData();
            this.SourceList?.AddRange(this.ConvertTo(this._courseWareData));
        }

        /// <summary>
        /// Opens the panel for a chapter. A null chapter clears the loaded data without showing
        /// anything. A chapter equal to the current one is shown again with its existing pages and
        /// is not reloaded. Any other chapter is loaded from disk, and if that load fails the error
        /// flag is set and the panel still opens with an empty list.
        /// </summary>
        private void StartLesson(ChaptersInfo chapter)
        {
            if (chapter == null)
            {
                this.IsShowErr = false;
                this.Clear();
                return;
            }
            if (this.ChapterInfo != null && this.ChapterInfo.Equals(chapter))
            {
                this.OnlyShow();
                return;
            }


            this.IsShowErr = false;
            this.ChapterInfo = chapter;
            string lessonPath = LantevanPathHelper.GetLantevanLessonFilePath(CommonParamter.Instance.LoginUserId,
                ChapterInfo.BookId, ChapterInfo.ChaptersId.First());
            this._courseWareData = null;
            this.SourceList?.Clear();
            if (CoursewareMainDataExtensions.TryLoad(lessonPath, out this._courseWareData))
            {
                this._courseWareData = this._courseWareData ?? new CoursewareMainData();
                this.SourceList?.AddRange(this.ConvertTo(this._courseWareData));
            }
            else
            {
                this.IsShowErr = true;
            }
            // A newly loaded chapter starts with no selected page, so the next PlayNext starts
            // from an empty selection.
            SelectedPage = null;
            OnlyShow();
        }




        /// <summary>
        /// Setting ChapterInfo to null makes the next StartLesson reload even when it receives the
        /// chapter that was shown before. IsShow and SelectedPage are not changed here.
        /// </summary>
        private void Clear()
        {
            this.ChapterInfo = null;
            this.SourceList?.Clear();
            this._courseWareData = new CoursewareMainData();
        }

        /// <summary>
        /// Waits one second on a background task, then runs CloseWin synchronously on the reader's
        /// dispatcher at Send priority, because windows must be closed on their UI thread.
        /// </summary>
        private void CloseWinAsync(CoursewarePageData obj, int mode = 0)
        {
            TaskEx.Run(() =>
              {
                  ThreadEx.Delay(TimeSpan.FromMilliseconds(1000));
                  BaseBookReader.Instance.Dispatcher.Invoke(() =>
                  {
                      CloseWin( obj ,mode);
                  }, DispatcherPriority.Send);
              }).ContinueWith(preTask =>
              {

              });
        }

        /// <summary>
        /// Mode 0 closes the open windows whose id equals obj's id. Mode 1 closes every open window
        /// that has a non-empty id other than obj's. Mode 2, and any other value, closes every open
        /// window that has a non-empty id. Modes 0 and 1 do nothing when obj is null.
        /// </summary>
        private void CloseWin(CoursewarePageData obj, int mode = 0)
        {
            IEnumerable<Window> wins = null;
            switch (mode)
            {
                case 0:
                    {
                        if (obj == null)
                            return;
                        wins = Application.Current.Windows.OfType<Window>()
                            .Where(win => !win.IsClosed() && win.GetId() == obj.Id);
                    }
                    break;
                case 1:
                    {
                        if (obj == null)
                            return;
                        wins = Application.Current.Windows.OfType<Window>()
                            .Where(win => !win.IsClosed() && !string.IsNullOrEmpty(win.GetId()) && win.GetId() != obj.Id);
                    }
                    break;
                case 2:
                default:
                {
                    wins = Application.Current.Windows.OfType<Window>()
                        .Where(win => !win.IsClosed() && !string.IsNullOrEmpty(win.GetId()));
                }
                    break;
            }
            foreach (var win in wins)
            {
                try
                {
                    // Closing one window can close another during the same loop, because
                    // Win_Closing closes the window held in Tag, so each window is checked again
                    // before Close.
                    if(win.IsClosed())
                        continue;
                    win.Close();
                }
                catch (Exception e)
                {
                    // A failure to close one window is logged and the loop goes on to the
                    // remaining windows.
                    LogHelper.Instance.Error(e);
                }
            }
         }

        /// <summary>
        /// Shows the window from LoadWin, which may already exist for this page. For internal use
        /// with a page opened through preview, the reader first sets up the window through
        /// OpenResMethod2, and a Closing handler is attached so the companion window in Tag closes
        /// with it.
        /// </summary>
        private void ShowWin(CoursewarePageData obj)
        {
            var win = LoadWin(obj);
            if (win == null)
            {
                return;
            }
            if (CommonParamter.Instance.IsInternalUse && obj.IsFromPreviewFun)
            {
                BaseBookReader.Instance.OpenResMethod2(win,obj);
                win.Closing += Win_Closing;
            }
            win.Show();
        }

        /// <summary>
        /// Closes the window held in the closing window's Tag, provided Tag holds a Window.
        /// </summary>
        private void Win_Closing(object sender, CancelEventArgs e)
        {
            if(!(sender is Window win) ||win.Tag == null )
                return;
            (win.Tag as Window)?.Close();
        }

        /// <summary>
        /// Returns the open window that already carries the page's id; otherwise it creates one
        /// according to the resource type. A Card page becomes an XEditorPlayer tagged with the
        /// page id, and its content must be an Editor or the cast throws. For AnnotContent, only
        /// ResType 9 opens a character card, and the resulting window is found by SelectedPage's
        /// id, so callers must select the page before opening it. Other types return null, and
        /// ShowWin then shows nothing.
        /// </summary>
        private Window LoadWin(CoursewarePageData obj)
        {
            Window win = null;
            if (obj == null)
                return win;
            var wins = Application.Current.Windows.OfType<Window>()
                .Where(w => !w.IsClosed() && w.GetId() == obj.Id).ToList();
            if (wins.Count > 0)
                return wins[0];
            var playerWin = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
            switch (obj.PreviewResourceType)
            {
                case PreviewResource.Card:
                    {
                        XEditorPlayer player = new XEditorPlayer();
                        player.SetId(obj.Id);
                        player.Preload((Editor)obj.Content, playerWin, this.ChapterInfo.BookId);
                        win = player;
                    }
                    break;
                case PreviewResource.AnnotContent:
                    CoursewareAnnotContentModel annot = obj.Content as CoursewareAnnotContentModel;
                    if (annot.ResType == 9)
                    {
                        BaseBookReader.Instance.OpenNQCharacterCard(annot, obj.Id, false);
                        win = Application.Current.Windows.OfType<Window>().FirstOrDefault(t =>
                            t.GetId() == SelectedPage?.Id);
                    }
                    break;
            }

            return win;
        }

        /// <summary>
        /// Clears the reader's clip callbacks so a handler left by an earlier page cannot fire, and
        /// hides the panel before any check, even when obj is null. Setting IsFromPreviewFun marks
        /// the page as opened through preview, which ShowWin and the reader calls below receive.
        /// </summary>
        private void InternalPreviewed(CoursewarePageData obj)
        {
            BaseBookReader.Instance.OpenedDynamicClips = null;
            BaseBookReader.Instance.OpenedStaticClips = null;
            this.OnlyHidden();
            if (obj == null)
                return;
            obj.IsFromPreviewFun = true;
            var playerWin = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
            switch (obj.PreviewResourceType)
            {
                case PreviewResource.Card:
                case PreviewResource.AnnotContent:
                    {
                        this.ShowWin(obj);
                    }
                    break;
                case PreviewResource.WordCard:
                    {
                        BaseBookReader.Instance.OpenUserRes2((UserResourceModel)obj.Content);
                    }
                    break;
                case PreviewResource.DynamicClips:
                    {
                        // The callback removes itself on its first call, so the status update runs
                        // once for each clip that is opened.
                        BaseBookReader.Instance.OpenedDynamicClips = () =>
                        {
                            BaseBookReader.Instance.OpenedDynamicClips =null;
                            SetPageControllerStatus();
                        };
                                      BaseBookReader.Instance.OpenDynamicClipsDelay(
                                      (FillRectDataRoot)obj.Content, true, obj.Id, obj.IsFromPreviewFun,
                                          obj);
                    }

                    break;
                case PreviewResource.StaticClips:
                    {
                        FillRectDataRoot fill = (FillRectDataRoot)obj.Content;
                        // An embedded clip needs its cover file under the encrypted data
                        // directory. If the file is missing, a download dialog runs, and a
                        // cancelled dialog or a null result ends the method without showing the
                        // clip. The leading backslash is removed because Path.Combine returns a
                        // rooted second path unchanged, which would drop the directory.
                        if (fill.IsEmbedResource)
                        {
                            if (
                                !File.Exists(
                                    Path.Combine(LantevanPathHelper.GetDataAesEncDir(),
                                        fill.CoverImage.StartsWith("\\")
                                            ? fill.CoverImage.Remove(0, 1)
                                            : fill.CoverImage)))
                            {
                                DownloadEmbedResDlg dialog = new DownloadEmbedResDlg();
                                if (!dialog.Start(obj.ResId).GetValueOrDefault(false))
                                {
                                    return;
                                }
                                if (dialog.Result == null)
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Only a clip that is not embedded has its cover string passed through
                            // StringImageConverter before it is shown.
                            fill.CoverImage = StringImageConverter.ConvertFrom(fill.CoverImage);
                        }

                        BaseBookReader.Instance.OpenedStaticClips = () =>
                        {
                            BaseBookReader.Instance.OpenedStaticClips = null;
                            SetPageControllerStatus();
                        };
                        BaseBookReader.Instance.ShowStaticClips(fill, obj.Id, obj.IsFromPreviewFun,
                            obj, ChapterInfo.ChaptersId.First());
                    }
                    break;
                case PreviewResource.HtmlRes:
                    {
                        // An HTML resource is opened from the path produced by converting the
                        // page's preview image string, and it is reported with the current book id
                        // and the page id as resource id.
                        string path = StringImageConverter.ConvertFrom(obj.PreviewImage);
                        BookResAnalyticsData curData = new BookResAnalyticsData()
                        {
                            IsEmbeddedRes = false,
                            BookId = ChapterInfo.BookId,
                            ResId = obj.Id
                        };
                        Dictionary<string, string> imgMaps=new Dictionary<string, string>() { [path] = obj.Title };
                        BaseBookReader.Instance.mBookResHelper.OpenH5Resource(path,obj.Id,WindowObjectType.CurListenRevise,"",null,playerWin,curData);

                        return;
                    }
            }
        }

        /// <summary>
        /// Mode 2 closes every open window that has a non-empty id, whichever page it belongs to.
        /// </summary>
        public void CloseAllCards()
        {
            CloseWin(null, 2);
        }

        /// <summary>
        /// Steps forward. If the current page's window is a card player with more content, that
        /// player advances and the page stays selected. Otherwise the next page in SourceList is
        /// opened. For example, with pages [A,B,C] and B selected, SkipWhile yields [B,C] and
        /// Skip(1) gives C. When the selection is already the last page, nothing changes.
        /// </summary>
        public void PlayNext()
        {
            BaseBookReader.Instance.ClosedDynamicClips = null;
            BaseBookReader.Instance.ClosedStaticClips = null;
            CoursewarePageData preCard = null;
            try
            {
                var  Player= Application.Current.Windows.OfType<Window>()
                    .Where(win => win.GetId() == SelectedPage?.Id).OfType<ICardPlayer>().FirstOrDefault();
                if (Player != null && Player.HasNext())
                {
                    Player.PlayNext();
                    this.SetPageControllerStatus();
                    return;
                }
                preCard = SelectedPage;
                if (SelectedPage == this.SourceList.LastOrDefault())
                {
                    this.SetPageControllerStatus();
                    return;
                }
                var pageData = this.SourceList.SkipWhile(x => x != SelectedPage).Skip(1).FirstOrDefault();

                // When moving from a dynamic clip to another dynamic clip, or onto an annotation
                // with ShowType 1001, every other page window is closed at once instead of waiting
                // for the delayed close below.
                if (((pageData != null && pageData.PreviewResourceType==PreviewResource.DynamicClips&&preCard!=null && preCard.PreviewResourceType==PreviewResource.DynamicClips) 
                     ||(pageData != null && pageData.PreviewResourceType == PreviewResource.AnnotContent&&(pageData?.Content as AnnotContentModel)?.ShowType==1001    ) ))
                {
                    CloseWin(pageData, 1);
                }
                // Drawing data is saved under the outgoing page's id before the draw model is
                // reset and the selection changes.
                if (SelectedPage != null) BaseBookReader.Instance.SaveDrawData(SelectedPage.Id);
                BaseBookReader.Instance.ResetDrawModel(true);
                SelectedPage = pageData;
                this.InternalPreviewed(pageData);
            }
            finally
            {
                // The finally block runs on every path. After an advance inside a card, preCard is
                // still null and the delayed CloseWin does nothing. After a page change, the
                // previous page's window stays open until 800 ms after the new page has been
                // opened.
                TaskEx.Run(() =>
                    {
                        ThreadEx.Delay(TimeSpan.FromMilliseconds(800));
                        BaseBookReader.Instance.Dispatcher.Invoke(() =>
                        {
                            CloseWin(preCard, 0);
                            this.SetPageControllerStatus();
                        }, DispatcherPriority.Send);
                    })
                    .ContinueWith(preTask =>
                    {

                    });
            }
        }

        /// <summary>
        /// Mirrors PlayNext in the backward direction, but returns at once when nothing is
        /// selected. With pages [A,B,C] and B selected, TakeWhile yields [A] and LastOrDefault
        /// gives A. From the first page, nothing changes.
        /// </summary>
        public void PlayFront()
        {
            if (SelectedPage == null)
            {
                return;
            }
            CoursewarePageData preCard = null;
            try
            {
                var player= Application.Current.Windows.OfType<Window>()
                    .Where(win => win.GetId() == SelectedPage?.Id).OfType<ICardPlayer>().FirstOrDefault();
                if (player != null && player.HasPrevious())
                {
                    player.PlayPrevious();
                    this.SetPageControllerStatus();
                    return;
                }
                preCard = SelectedPage;
                if (SelectedPage == this.SourceList.FirstOrDefault())
                {
                    this.SetPageControllerStatus();
                    return;
                }
                var pageData =this.SourceList.TakeWhile(x => x != SelectedPage).LastOrDefault();
                if (((pageData != null && pageData.PreviewResourceType == PreviewResource.DynamicClips && preCard != null && preCard.PreviewResourceType == PreviewResource.DynamicClips)
                 || (pageData != null && pageData.PreviewResourceType == PreviewResource.AnnotContent && (pageData?.Content as AnnotContentModel)?.ShowType == 1001)))
                {
                    CloseWin(pageData, 1);
                }
                BaseBookReader.Instance.ResetDrawModel(true);
                BaseBookReader.Instance.SaveDrawData(SelectedPage?.Id);
                SelectedPage = pageData;
                this.InternalPreviewed(pageData);
            }
            finally
            {
                TaskEx.Run(() =>
                    {
                        ThreadEx.Delay(TimeSpan.FromMilliseconds(800));
                        BaseBookReader.Instance.Dispatcher.Invoke(() =>
                            {
                                CloseWin(preCard, 0);
                                this.SetPageControllerStatus();
                            },
                            DispatcherPriority.Send);
                    })
                    .ContinueWith(preTask =>
                    {

                    });
            }
        }

        public void CheckWinState(string winId)
        {
        }


        /// <summary>
        /// Opens a page chosen from the list. The selection is set first so that LoadWin's lookup
        /// by SelectedPage's id finds the new page's window. Drawing data is then saved under an
        /// empty id, every window except this page's is closed, and the callback runs before the
        /// page opens. The status update in finally runs even if opening throws.
        /// </summary>
        private void DoPreviewed(CoursewarePageData obj)
        {
            SelectedPage = obj;
            try
            {
                BaseBookReader.Instance.SaveDrawData(string.Empty);
                this.CloseWin(obj, 1);
                WhenClickOpenRes?.Invoke();
                this.InternalPreviewed(obj);
            }
            finally
            {
                this.SetPageControllerStatus();
            }
        }

        /// <summary>
        /// Writes each group's id onto its pages, changing the page objects themselves, then
        /// flattens the groups in order. For example, groups G1[p1,p2] and G2[p3] give [p1,p2,p3]
        /// with GroupId G1, G1 and G2.
        /// </summary>
        private List<CoursewarePageData> ConvertTo(CoursewareMainData data)
        {
            data.CourseWareResources.ToList().ForEach(g =>
            {
                g.Pages.ToList().ForEach(p =>
                {
                    p.GroupId = g.Id;
                });
            });
            var pageDatas = data.CourseWareResources.SelectMany(p => p.Pages).ToList();
            return pageDatas;
        }

        private void OnlyShow()
        {
            this.IsShow = true;
        }

        private void OnlyHidden(bool isHidenControl = true)
        {
            this.IsShow = false;
        }

        private void SetPageControllerStatus()
        {
        }



        private static void WinStateHelper_NotifyWinClosed(object sender, string e)
        {
        }
    }
}
