/*
 * Bridges calls from the JavaScript page in the CefWindow browser to the desktop side and back.
 * Most entry points parse a JSON or Base64 argument and call a service, dialog or window. They
 * answer by running a named callback in the page's main frame, passing either Base64 text or a
 * string escaped by EscapeJsString. Others raise static events for subscribers, send tracking
 * events, or forward page, step and pen data to connected phones through ExecuteRemoteCommand.
 * Chapter choices, the current page, the page state and a pending pen stroke are kept in static
 * fields between calls, and Clear resets them all before the window closes.
 */
using SELMELIO.Data;
using SELMELIO.CalveNix;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Networks;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Windows;
using Newtonsoft.Json;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.BriveNexMind.Views;
using lantevan.Brivenex.RemoteControl.Commands;
using lantevan.Brivenex.RemoteControl.Data;
using lantevan.Brivenex.Services;
using lantevan.Brivenex.Windows;
using lantevan.sdk.books;
using lantevan.sdk.reader.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace lantevan.Brivenex.Commands
{
    /// <summary>
    /// Cef浏览器js通讯
    /// </summary>
    public class BriveNexJsCommand
    {
        #region 统计

        /// <summary>
        /// Class path used as the prefix of FromPos in the tracking event sent when a resource is
        /// played.
        /// </summary>
        private static readonly string mClassPath = TrackerUtils.GetClassOrMethodFullPath(new string[]
        {
            "lantevan", "BriveNexJsCommand"
        });
        #endregion

        public delegate void EndGameHandler();
        /// <summary>
        /// Raised by EndCoursewareSameScreen. Because these events are static, every handler stays
        /// referenced until it is removed.
        /// </summary>
        public static event EndGameHandler EndGameEvent;
        protected static void OnEndGameEvent()
        {
            EndGameEvent?.Invoke();
        }


        public delegate void AnswerQuestionHandler(BriveNexExercise exercise);
        /// <summary>
        /// Raised by StartSendExercise with the exercise decoded from the page.
        /// </summary>
        public static event AnswerQuestionHandler AnswerQuestionEvent;
        protected static void OnAnswerQuestionEvent(BriveNexExercise exercise)
        {
            AnswerQuestionEvent?.Invoke(exercise);
        }


        public delegate void ReviewQuestionInfoHandler(string id);
        /// <summary>
        /// Raised by ReviewExercise with the id passed from the page.
        /// </summary>
        public static event ReviewQuestionInfoHandler ReviewQuestionInfoEvent;
        protected static void OnReviewQuestionInfoEvent(string id)
        {
            ReviewQuestionInfoEvent?.Invoke(id);
        }


        public delegate void PublishGameHandler(string url);
        /// <summary>
        /// Raised by ReadyGame with the url the page reports.
        /// </summary>
        public static event PublishGameHandler PublishedGameEvent;
        protected static void OnPublishedGameEvent(string url)
        {
            PublishedGameEvent?.Invoke(url);
        }


        /// <summary>
        /// Last result of this dialog. Each result overwrites it, so a cancelled dialog stores null
        /// and the next one opens at the course's own book and chapter again.
        /// </summary>
        private static ChaptersInfo _selectedChapterInfo = null;
        /// <summary>
        /// 选择章节弹窗
        /// </summary>
        public static void SelectedChapter()
        {
            var course = CefWindow.Instance.CourseBookInfo;
            // With a remembered choice, the dialog reopens at that book and its first chapter id;
            // otherwise it opens at the current course's.
            var bookId = _selectedChapterInfo == null ? course.BookId : _selectedChapterInfo.BookId;
            var chapterId = _selectedChapterInfo == null ? course.ChapterId : _selectedChapterInfo.ChaptersId.FirstOrDefault();
            var chapterInfos = _selectedChapterInfo = SelectedChapterDlg(bookId, chapterId);
            if (chapterInfos == null) return;
            // An empty book is reported to the page as the text null instead of a serialized
            // object.
            var json = !chapterInfos.IsEmptyBook ? JsonConvert.SerializeObject(chapterInfos) : "null";
            CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript($"selectedChapterDialogCallback('{EscapeJsString(json)}')", null, 0);
        }


        /// <summary>
        /// 分享资源库：pep资源库
        /// </summary>
        public static void LantevanShareResource(string shareResParamJson)
        {
            //分享参数
            var param = JsonConvert.DeserializeObject<ShareResParam>(shareResParamJson);
            param.SchResFlag = "11";//11为pep资源

            var data = string.Empty;
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.Weijia)//微加则单独写逻辑,完全不使用二加逻辑
            {
                // In the Weijia branch the type code is mapped, a separate service returns the
                // list, and each play url is rewritten from the resource's own FilePath.
                param.Dzwjlx = WeiJiaConstValue.GetWeiJiaDzwjlx(param.Dzwjlx);
                var model = WeiJiaService.WeiJiaSharedResourcesService(param);
                model.ResList.ForEach(p => p.WeiJiaEncryptPlayUrl(p.FilePath));
                data = JsonConvert.SerializeObject(model);
            }
            else
            {
                // Other branches go through SharedResource, which fills a default type list when
                // none is given and rewrites each play url with the encrypting variant.
                data = SharedResource(param, (z, id, schResFlag, unPath, replaceEnDzwjlx) =>
                {
                    z.EncryptPlayUrl(id, schResFlag, unPath, replaceEnDzwjlx);
                });
            }

            // Base64 text has only letters, digits, '+', '/' and '=', so it can sit inside the
            // single-quoted argument without escaping.
            var realJs = $"shareResourceCallback('{data.ToBase64()}')";
            CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(realJs, null, 0);
        }


        /// <summary>
        /// 分享资源库：平台资源库
        /// </summary>
        public static void PlatformShareResource(string shareResParamJson)
        {
            //分享参数
            var param = JsonConvert.DeserializeObject<ShareResParam>(shareResParamJson);
            param.SchResFlag = "00";//00为平台资源

            // In Weijia builds the flag makes SharedResource map the type code, and it is also
            // passed on to each url rewrite.
            var replaceDzwjlx = false;
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.Weijia)//微加
            {
                replaceDzwjlx = true;
            }

            // Platform and school resources use the unencrypted url rewrite, while the library and
            // embedded resources use the encrypting one.
            var base64Json = SharedResource(param, (z, id, schResFlag, unPath, replace) =>
            {
                z.UnEncryptPlayUrl(id, schResFlag, unPath, replace);
            }, replaceDzwjlx).ToBase64();
            CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript($"shareResourceCallback('{base64Json}')", null, 0);
        }


        /// <summary>
        /// 分享资源库：校内资源
        /// </summary>
        public static void SchoolShareResource(string shareResParamJson)
        {
            var param = JsonConvert.DeserializeObject<ShareResParam>(shareResParamJson);
            param.SchResFlag = "01";//01为校内资源

            var replaceDzwjlx = false;
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.Weijia)//微加
            {
                replaceDzwjlx = true;
            }

            // Same flow as PlatformShareResource; only the source flag differs.
            var base64Json = SharedResource(param, (z, id, schResFlag, unPath, replace) =>
            {
                z.UnEncryptPlayUrl(id, schResFlag, unPath, replace);
            }, replaceDzwjlx).ToBase64();
            CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript($"shareResourceCallback('{base64Json}')", null, 0);
        }


        /// <summary>
        /// 分享资源库：内嵌式资源
        /// </summary>
        public static void EmbeddedShareResource(string shareResParamJson)
        {
            var param = JsonConvert.DeserializeObject<ShareResParam>(shareResParamJson);
            param.SchResFlag = "12"; //12为内嵌式资源

            // The Weijia flag keeps its default of false here, so an empty type list gets the
            // default list in every build; the answer goes to a separate callback.
            var base64Json = SharedResource(param, (z, id, schResFlag, unPath, replaceDzwjlx) =>
            {
                z.EncryptPlayUrl(id, schResFlag, unPath, replaceDzwjlx);
            }).ToBase64();
            CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript($"embeddedResourceCallback('{base64Json}')", null, 0);
        }


        /// <summary>
        /// 分享资源库：我的资源
        /// </summary>
        public static void MyResource(string shareResParamJson)
        {
            //分享参数
            var param = JsonConvert.DeserializeObject<ShareResParam>(shareResParamJson);
            // Own resources use their own service. The Weijia branch maps the type code and passes
            // true to each url rewrite, and other branches fill in a default list when it is
            // empty.
            bool replaceEnDzwjlx = false;
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.Weijia)
            {
                param.Dzwjlx = WeiJiaConstValue.GetWeiJiaDzwjlx(param.Dzwjlx);
                replaceEnDzwjlx = true;
            }
            else if (string.IsNullOrEmpty(param.Dzwjlx))
            {
                param.Dzwjlx = "02,05,04,09,99";
            }

            var data = LantevanService.MyResourcesService(param);
            var model = JsonConvert.DeserializeObject<PlayerResourceModel>(data);
            // Each url is rewritten with the resource's own source type rather than a fixed flag,
            // together with the shared UPath prefix.
            model.ResList.ForEach(p => p.UnEncryptPlayUrl(p.Tbid, p.ResSourceType, model.UPath, replaceEnDzwjlx));
            model.ResList.ForEach(p => p.ReplaceUserImageUrl(model.UPath)); //重置用户头像
            data = JsonConvert.SerializeObject(model).ToBase64();
            CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript($"myResourceCallback('{data}')", null, 0);
        }


        public static void CreateNewMyResource()
        {
            // Opens the upload flow for a new resource under the current course, owned by the main
            // window.
            var cmd = new UploadMyResourceCommand
            {
                Onwer = CefWindow.Instance
            };
            cmd.CreateNewResource(CefWindow.Instance.CourseBookInfo);
        }


        /// <summary>
        /// 播放资源
        /// </summary>
        public static void PlayShareResource(string json, string courseId, int type)
        {
            var courseRes = JsonConvert.DeserializeObject<UserResourceModel>(json);
            // PosType is set before the empty-path check, so the object is changed even when
            // nothing plays.
            courseRes.PosType = 2;
            if (string.IsNullOrEmpty(courseRes.FilePath))
                return;

            // Tracking event naming the played resource and the courseware it was opened from.
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx400036",
                Passive = courseRes.ID,
                FromPos = mClassPath + ".PlayShareResource",
                Params = $"课件Id:{courseId} 资源Id:{courseRes.ID}"
            });

            var command = new PlayResourceCommand { Owner = CefWindow.Instance };
            // type chooses the player: 1 and 5 use PlayEncrypt, 3 plays a stored own resource, and
            // any other value uses PlayUnEncrypt.
            if (type == 1)//交互-云中心资源
            {
                // Dispatcher.Invoke runs the player on the UI thread and blocks until it returns.
                Application.Current.Dispatcher.Invoke(() => command.PlayEncrypt(courseRes));
            }
            else if (type == 3)//我的资源
            {
                //加密资源类型
                bool isEncry = !string.IsNullOrEmpty(courseRes.EcryType);

                //新的
                var newRes = new UserResourceDataAccess().GetUserResByID(courseRes.ID);
                // The encryption flag was taken from the page's copy before this line. The page's
                // copy is then replaced by the stored record with the same ID when one exists.
                courseRes = newRes ?? courseRes;
                Application.Current.Dispatcher.Invoke(() => command.PlayMyResource(courseRes, isEncry));
            }
            else if (type == 5)//交互资源-学科工坊非加密资源
            {
                Application.Current.Dispatcher.Invoke(() => command.PlayEncrypt(courseRes));
            }
            else //内嵌式资源、校内、平台资源播放
            {
                Application.Current.Dispatcher.Invoke(() => command.PlayUnEncrypt(courseRes));
            }
        }


        /// <summary>
        /// Remembered choice for the textbook dialog. It is kept apart from the other two dialogs,
        /// so each one reopens at its own last choice.
        /// </summary>
        private static ChaptersInfo _selectedInsertTextbookChapterInfo = null;
        /// <summary>
        /// 调用教材
        /// </summary>
        public static void InsertTextbook()
        {
            var course = CefWindow.Instance.CourseBookInfo;
            var bookId = _selectedInsertTextbookChapterInfo == null ? course.BookId : _selectedInsertTextbookChapterInfo.BookId;
            var chapterId = _selectedInsertTextbookChapterInfo == null ? course.ChapterId : _selectedInsertTextbookChapterInfo.ChaptersId.FirstOrDefault();
            var chapterInfos = _selectedInsertTextbookChapterInfo = SelectedChapterDlg(bookId, chapterId);
            if (chapterInfos == null) return;
            // An empty book has nothing to show, so no window opens.
            if (chapterInfos.IsEmptyBook) return;

            // Modal, so the call returns only when the textbook window closes.
            new InsertTextbookWindow
            {
                BookId = chapterInfos.BookId,
                ChapterId = chapterInfos.ChaptersId.FirstOrDefault(),
                Owner = CefWindow.Instance,
                Title = "调用教材 - " + chapterInfos.BookName
            }.ShowDialog();
        }


        internal static void EndCoursewareSameScreen()
        {
            // Only raises EndGameEvent; subscribers do the work.
            OnEndGameEvent();
        }


        public static void GameDataSubmit(string json)
        {
        }
        /// <summary>
        /// 记录当前页码
        /// </summary>
        public static int CurrentPage { get; set; } = 0;
        public static void PlayerCurrentPage(string page)
        {
            // ToInt is given 0 as its default, so a missing or unreadable page resets the record
            // to the first page; SildeByBtn sends this value.
            CurrentPage = page.ToInt(0);
        }


        /// <summary>
        /// 资源视图
        /// </summary>
        /// <param name="resType"></param>
        public static void MyResourceMindWindow(string resType)
        {
            var course = CefWindow.Instance.CourseBookInfo;
            // Not modal, so the call returns at once and several such windows can be open at the
            // same time.
            new MyResourceMindWindow()
            {
                Owner = CefWindow.Instance,
                CourseInfo = course,
                ResType = resType
            }.Show();
        }


        /// <summary>
        /// 导图点击功能点
        /// </summary>
        internal static void KeyPoint(string point)
        {
            var actionId = string.Empty;
            // Maps the mind map point code to a tracking action id. An unknown code leaves the id
            // empty, and the event is still sent.
            switch (point)
            {
                case "01":
                    actionId = "jx400046";
                    break;
                case "02":
                    actionId = "jx400047";
                    break;
                case "03":
                    actionId = "jx400045";
                    break;
                case "04":
                    actionId = "jx400043";
                    break;
                case "05":
                    actionId = "jx400044";
                    break;
            }
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = actionId,
                Passive = string.Empty,
                FromPos = string.Empty,
                Params = string.Empty
            });
        }


        internal static void ReadyGame(string url)
        {
            OnPublishedGameEvent(url);
        }


        /// <summary>
        /// 开始发送习题
        /// </summary>
        public static void StartSendExercise(string base64)
        {
            // The argument is Base64 text; ToPlain turns it back into the JSON of the exercise.
            var json = base64.ToPlain();
            var exercise = JsonConvert.DeserializeObject<BriveNexExercise>(json);
            var exerciseStr = JsonConvert.SerializeObject(exercise);
            OnAnswerQuestionEvent(exercise);
        }


        /// <summary>
        /// 习题详情
        /// </summary>
        public static void ReviewExercise(string id)
        {
            OnReviewQuestionInfoEvent(id);
        }


        private static ChaptersInfo _selectedExerciseChapterInfo = null;
        /// <summary>
        /// 习题选择章节弹窗
        /// </summary>
        public static void SelectedExerciseChapterDialog()
        {
            var course = CefWindow.Instance.CourseBookInfo;
            var bookId = _selectedExerciseChapterInfo == null ? course.BookId : _selectedExerciseChapterInfo.BookId;
            var chapterId = _selectedExerciseChapterInfo == null ? course.ChapterId : _selectedExerciseChapterInfo.ChaptersId.FirstOrDefault();
            // Unlike the other two dialogs, this one must end with a book selected and picks from
            // the full table of contents.
            var chapterInfos = _selectedExerciseChapterInfo = SelectedChapterDlg(bookId, chapterId, true, true);
            if (chapterInfos == null) return;
            // An empty book sends nothing back, so the page's callback does not run.
            if (chapterInfos.IsEmptyBook)
                return;
            var json = JsonConvert.SerializeObject(chapterInfos);
            CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript($"selectedExerciseChapterDialogCallback('{EscapeJsString(json)}')", null, 0);
        }


        public static void PlayEditHtml(string json, string courseId, int type)
        {
            var res = JsonConvert.DeserializeObject<OnlineResource>(json);
            var playUrl = res.PlayerUrl;
            // Without a player url no preview opens.
            if (string.IsNullOrEmpty(playUrl)) return;
            var preview = new PreviewHtml
            {
                Owner = CefWindow.Instance,
            };
            // The url is loaded first, then ShowDialog blocks until the preview closes.
            preview.cefBrowser.NavigateTo(playUrl);
            preview.ShowDialog();
        }


        public static void LantevanQrcode()
        {
            // Checks run in order. Local class builds show a notice, and builds without the QR
            // feature do nothing. Outside teaching mode, where the group info is empty, a notice
            // is shown; only after all three is the code shown.
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.LocalClass)//本地授课不打开二微码
            {
                CustomMessageBox.Info("暂未上线!", "确认", "", CefWindow.Instance);
                return;
            }

            if (!CommonParamter.Instance.IsNeedQrCode)
                return;

            if (IntranetRemoteControlCore.Instance.InitialData.GroupInfo.IsEmpty)
            {
                CustomMessageBox.Info("请在授课模式下使用此功能!", "确认", "", CefWindow.Instance);
                return;
            }

            ExecuteRemoteCommand.ShowQrcode(CefWindow.Instance);
        }


        public static void SearchExerciseList(string dataJson)
        {
            //此处ChapterIds 只传选择的末级课本目录id
            var param = JsonConvert.DeserializeObject<ExerciseParam>(dataJson);
            // Chapter ids are combined by AggregateChapterId, and the service result goes back
            // Base64-encoded.
            var data = LantevanService.ExerciseList(param.ChaptersInfo.AggregateChapterId(), param.ExerciseType, param.PageNo);
            var base64 = data.ToBase64();
            var realJs = $"searchExerciseListCallback('{base64}')";
            CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(realJs, null, 0);
        }


        public static void SearchExerciseType(string dataJson)
        {
            var param = JsonConvert.DeserializeObject<ExerciseParam>(dataJson);
            var data = LantevanService.ExerciseType(param.XD, param.XK);
            var typeList = JsonConvert.DeserializeObject<List<ExerciseType>>(data);
            // The added entry for all types carries SState 110, so it passes the filter below and
            // stays first in the list.
            typeList.Insert(0, new ExerciseType { Id = 998, Name = "全部", SState = 110, TypeId = -1 });
            data = JsonConvert.SerializeObject(typeList.Where(p => p.SState == 110));
            var base64 = data.ToBase64();
            // The type list is returned through the same callback name as the exercise list.
            var realJs = $"searchExerciseListCallback('{base64}')";
            CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(realJs, null, 0);
        }


        public static void InsertChineseCard(string characterName)
        {
            // The character name is escaped so that quotes, backslashes and line breaks do not end
            // the JS literal.
            CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript($"teachToolChineseCallback('{EscapeJsString(characterName)}')", null, 0);
        }


        /// <summary>
        /// 打开授课工具
        /// </summary>
        /// <param name="toolsType"></param>
        public static void ShowLantevanTools(LantevanTool toolsType)
        {
            var course = CefWindow.Instance.CourseBookInfo;
            var cmd = new LantevanToolsCommand(CefWindow.Instance, course);
            // Tools other than spotlight, timer and blackboard are ignored; blackboard opens
            // WhiteBoard.
            switch (toolsType)
            {
                case LantevanTool.Spotlight:
                    cmd.Spotlight();
                    break;
                case LantevanTool.Timer:
                    cmd.OpenTimer();
                    break;
                case LantevanTool.BlackBoard:
                    cmd.WhiteBoard();
                    break;
                default:
                    break;
            }
        }


        public static void ExitBrivenex(int delay = 0)
        {
            // Static state is reset at once, before the delayed close.
            Clear();
            // The window work is queued on the UI thread with BeginInvoke, so ExitBrivenex returns
            // before the window closes.
            TaskEx.Delay(delay).ContinueWith(p => Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CefWindow.Instance.IsButtonClose = true;
                CefWindow.Instance.IsLoadedFinished = false;
                CefWindow.Instance.Close();
            }));
        }


        public static void NbPlayerWindowMin()
        {
            // Reuses the minimize button handler, with null sender and arguments.
            CefWindow.Instance.BtnMinimized_OnClick(null, null);
        }
        public static void NbEditorWindowClose()
        {
            // Closing the editor goes through ExitBrivenex with a delay of 100.
            ExitBrivenex(100);
        }


        public static void Clear()
        {
            // Returns every static field to its start value, so a reopened window does not get old
            // pages, pen data or chapter choices.
            CurrentPage = 0;
            _brivenexPenCmd = string.Empty;
            CurrentPageState = new NbCurrentPageModel();
            _selectedChapterInfo = null;
            _selectedExerciseChapterInfo = null;
            _selectedInsertTextbookChapterInfo = null;
        }


        #region 私有


        /// <summary>
        /// Shared path of the library searches. It fixes the type list and asks the service. The
        /// caller's action then rewrites each resource's play url using its Tbid, the source flag,
        /// the shared UPath and the Weijia flag. It returns plain JSON for the caller to encode.
        /// </summary>
        private static string SharedResource(ShareResParam param, Action<OnlineResource, string, string, string, bool> action, bool replaceDzwjlx = false)
        {
            // True only from callers in the Weijia branch; the type code then goes through the
            // Weijia mapping even when it is empty.
            if (replaceDzwjlx)//微加
            {
                param.Dzwjlx = WeiJiaConstValue.GetWeiJiaDzwjlx(param.Dzwjlx);
            }
            else if (string.IsNullOrEmpty(param.Dzwjlx))
            {
                param.Dzwjlx = "02,05,04,09,99";
            }

            var data = LantevanService.SharedResourcesService(param);
            var model = JsonConvert.DeserializeObject<PlayerResourceModel>(data);
            model.ResList.ForEach(p => action(p, p.Tbid, param.SchResFlag, model.UPath, replaceDzwjlx));
            data = JsonConvert.SerializeObject(model);
            return data;
        }


        /// <summary>
        /// 章节选择对话框
        /// </summary>
        /// <param name="isMustSelectBook">是否必须选择书本</param>
        /// <param name="selectChapterFlg">true为在完整目录中选择，false为在众备章节中选择</param>
        private static ChaptersInfo SelectedChapterDlg(string bookId, string chapterId, bool isMustSelectBook = false, bool selectChapterFlg = false)
        {
            try
            {
                // A null chapter id becomes empty before it reaches the dialog.
                chapterId = chapterId ?? string.Empty;
                // Filled by the dialog's callbacks while ShowDialog runs.
                ChaptersInfo chaptersInfo = new ChaptersInfo();
                var winTextbook = new TextbookSelectChapter(bookId, chapterId, false, selectChapterFlg)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = CefWindow.Instance,
                    IsMustSelectBook = isMustSelectBook,
                    IsShowActivedBooks = true,
                    ActivedBooksId = NbParameters.Instance.ActivatedBooksIdList,
                    Topmost = true
                };
                winTextbook.ChaptersSelectedEvent += (strBookId, chapterIDs) =>
                {
                    try
                    {
                        chaptersInfo.BookId = strBookId;
                        // A null id list is stored as an empty list, so callers can call
                        // FirstOrDefault on it.
                        chaptersInfo.ChaptersId = chapterIDs ?? new List<string>();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error("依据章节刷新资源(RefreshUserResesByChapters)出错：" + ex);
                    }

                };
                winTextbook.SetBookChapterInfoCallBack = (tupleInfo) =>
                {
                    // Only the second and fourth tuple items are kept, as the book and chapter
                    // names.
                    chaptersInfo.BookName = tupleInfo.Item2;
                    chaptersInfo.ChapterName = tupleInfo.Item4;
                };
                var bool_r = winTextbook.ShowDialog();
                // Only an accepted dialog returns the choice. Cancel, close, or any exception
                // while the dialog is shown returns null.
                return bool_r.HasValue && bool_r.Value ? chaptersInfo : null;
            }
            catch (Exception)
            {
                return null;
            }
        }


        private static string EscapeJsString(string value)
        {
            // Backslashes are doubled first, so the ones added for quotes and line breaks are not
            // doubled again; for example it's becomes it\'s, and null stays null.
            return value?.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        #endregion


        #region 课件播放适配apple相关

        /// <summary>
        /// The player turned a step (prev/next) and is on that page (from 0): the phones follow.
        /// </summary>
        public static void Silde(BrivenexStep type, string pageBeginZero)
        {
            // pageBeginZero is sent as given.
            SendSilde(type, pageBeginZero);
        }


        /// <summary>
        /// The player's own turn buttons: the phones follow from the page last reported.
        /// </summary>
        public static void SildeByBtn(BrivenexStep type)
        {
            // The page comes from CurrentPage, as last set by PlayerCurrentPage.
            SendSilde(type, CurrentPage.ToString());
        }


        private static void SendSilde(BrivenexStep type, string pageBeginZero)
        {
            // Step is the enum name, Page is the zero-based page, and Info is the remote control's
            // current state.
            ExecuteRemoteCommand.Send(NetCommandType.RequestStatusBrivenexPage, new RomteBrivenexPageData
            {
                Info = IntranetRemoteControlCore.Instance.InitialData.State,
                Step = type.ToString(),
                Page = pageBeginZero,
            });
        }


        #endregion


        /// <summary>
        /// Last page state stored by ChangeState; Clear replaces it with a new empty model.
        /// </summary>
        public static NbCurrentPageModel CurrentPageState { get; set; } = new NbCurrentPageModel();
        /// <summary>
        /// The page the player is on now, recorded as PlayerCurrentPage records it.
        /// </summary>
        public static void PlayerCurrentPageNow(string page)
        {
            PlayerCurrentPage(page);
        }


        public static void ChangeState(string json)
        {
            try
            {
                // A failure here or in a later step is caught and ignored, and the steps done
                // before it, such as storing the state, stay done.
                var data = JsonConvert.DeserializeObject<NbCurrentPageModel>(json);
                CurrentPageState = data;

                // The state is also stored on the remote control data, and Indexf and Indexh go
                // out as the step and the page.
                IntranetRemoteControlCore.Instance.InitialData.StateObj.State = data.State;
                var remotePageData = new RomteBrivenexPageData
                {
                    Info = IntranetRemoteControlCore.Instance.InitialData.State,
                    Step = data.State.Indexf.ToString(),
                    Page = data.State.Indexh.ToString(),
                };
                ExecuteRemoteCommand.Send(NetCommandType.RequestStatusBrivenexPage, remotePageData);
            }
            catch (Exception)
            {

            }
        }


        public static void NbReady(int isLoaded)
        {
            // Only 1 means loaded; the window is told of the new value.
            CefWindow.Instance.IsLoadedFinished = isLoaded == 1;
            CefWindow.Instance.CefBrowser_LoadingStateChange(CefWindow.Instance.IsLoadedFinished);
        }


        /// <summary>
        /// Pen commands of the stroke in progress, one JS call per event, sent together on
        /// POINTER_UP.
        /// </summary>
        public static string _brivenexPenCmd = string.Empty;
        public static void PushPenData(string type, string arg)
        {
            var data = JsonConvert.DeserializeObject<BrivenexPenLocusData>(arg);
            var penEvent = new PenDataPair<string, BrivenexPenLocusData>(type, data);
            var json = JsonConvert.SerializeObject(penEvent);
            // For example, events DOWN, MOVE, MOVE, UP add four winSetPenData calls; UP sends all
            // four in one command and empties the buffer.
            _brivenexPenCmd += $"javascript:window.winSetPenData('{EscapeJsString(json)}');";
            if (type == "POINTER_UP")
            {
                BrivenexPenData penData = new BrivenexPenData
                {
                    Cmd = _brivenexPenCmd,
                    Action = type,
                };
                _brivenexPenCmd = string.Empty;
                ExecuteRemoteCommand.Send(NetCommandType.BrivenexPenContent, penData);
            }
        }


        public static void OpenBrush(string data)
        {
            BrivenexPenData penData = new BrivenexPenData
            {
                Action = data
            };
            // The page's brush action string is sent unchanged to open or close the pen.
            ExecuteRemoteCommand.Send(NetCommandType.BrivenexPenOpenOrClose, penData);
        }
    }
}
