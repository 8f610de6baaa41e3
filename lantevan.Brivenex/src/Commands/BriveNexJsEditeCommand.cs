/*
 * Serves the editor window's embedded browser page: each public method takes a request from page
 * script and either opens a native dialog or window, calls a resource service, or raises an event.
 * Many answer by running a named callback function in the browser's main frame. Payloads go out as
 * JSON, either base64-encoded inside a single-quoted argument or serialized a second time into a
 * JSON string literal. Three ChaptersInfo fields remember the last choice in each of three chapter
 * dialogs so the next one opens there, and Clear resets them together with CurrentPage. Three
 * events let a host react to end-game, exercise-edit and exercise-review requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.Windows;
using System.Windows;
using SELMELIO.Cef;
using lantevan.Brivenex.BriveNexMind.Views;
using lantevan.Brivenex.Extensions;
using lantevan.sdk.reader.View;
using SELMELIO.Models;
using lantevan.Brivenex.Services;
using Newtonsoft.Json;
using System.Windows.Interop;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Activity;
using System.Windows.Threading;
using SELMELIO.Data;
using SELMELIO.CalveNix;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Windows;
using lantevan.Brivenex.RemoteControl.Commands;
using lantevan.Brivenex.RemoteControl;
using SELMELIO.Threading;

namespace lantevan.Brivenex.Commands
{
    public class BriveNexJsEditeCommand
    {
        /// <summary>
        /// Full path for this class from TrackerUtils; PlayShareResource appends its own method
        /// name to it for the tracking event's FromPos.
        /// </summary>
        private static readonly string mClassPath = TrackerUtils.GetClassOrMethodFullPath("lantevan", "BriveNexJsEditeCommand");

        /// <summary>
        /// Set only from the page through PlayerCurrentPage and reset to 0 by Clear.
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// Last result of the SelectedChapter dialog. While null, the next dialog starts at the
        /// window's CourseBookInfo book and chapter; a cancelled dialog stores null, so the
        /// following one starts there again.
        /// </summary>
        private ChaptersInfo _selectedChapterInfo;
        /// <summary>
        /// Same role as _selectedChapterInfo, but for SelectedExerciseChapterDialog.
        /// </summary>
        private ChaptersInfo _selectedExerciseChapterInfo;
        /// <summary>
        /// Same role for InsertTextbook; a chosen empty book is kept here even though nothing is
        /// inserted.
        /// </summary>
        private ChaptersInfo _selectedInsertTextbookChapterInfo;

        /// <summary>
        /// 结束游戏
        /// </summary>
        public delegate void EndGameHandler();        
        public event EndGameHandler EndGameEvent;
        // 引发该事件的方法
        protected void OnEndGameEvent()
        {
            // The null test keeps the raise from throwing when nothing is subscribed; the other
            // two raise methods follow the same pattern.
            if (EndGameEvent != null)
                EndGameEvent();
        }
        /// <summary>
        /// JS调用【出题-编辑页面类】
        /// </summary>
        public delegate void AnswerQuestionHandler(BriveNexExercise exercise);
        /// <summary>
        /// Raised by StartSendExercise with the exercise decoded from the page.
        /// </summary>
        public event AnswerQuestionHandler AnswerQuestionEvent;
        // 引发该事件的方法
        protected void OnAnswerQuestionEvent(BriveNexExercise exercise)
        {
            if (AnswerQuestionEvent != null)
                AnswerQuestionEvent(exercise);
        }
        /// <summary>
        /// JS调用【试题查看-弹出页面类】
        /// </summary>
        public delegate void ReviewQuestionInfoHandler(string id);
        /// <summary>
        /// Raised by ReviewExercise with the id passed through unchanged.
        /// </summary>
        public event ReviewQuestionInfoHandler ReviewQuestionInfoEvent;
        protected void OnReviewQuestionInfoEvent(string id)
        {
            if (ReviewQuestionInfoEvent != null)
                ReviewQuestionInfoEvent(id);
        }

        /// <summary>
        /// 说课课件调用章节
        /// </summary>
        /// <param name="editeWin"></param>
        public void SelectedChapter(CefEditeWindow editeWin)
        {
            var courseInfo = editeWin.CourseBookInfo;
            var bookId = _selectedChapterInfo == null ? courseInfo.BookId : _selectedChapterInfo.BookId;
            // Reopens at the first chapter of the previous pick; an empty chapter list gives null,
            // which SelectedChapterDlg turns into an empty string.
            var chapterId = _selectedChapterInfo == null ? courseInfo.ChapterId : _selectedChapterInfo.ChaptersId.FirstOrDefault();

            var chapterInfo = SelectedChapterDlg(bookId, chapterId, editeWin);
            // Stored before the null test so a cancelled or failed dialog clears the remembered
            // choice.
            _selectedChapterInfo = chapterInfo;
            if (chapterInfo == null)
                return;

            // An empty book sends the text null instead of chapter data.
            string json = chapterInfo.IsEmptyBook ? "null" : Newtonsoft.Json.JsonConvert.SerializeObject(chapterInfo);
            // The JSON is serialized again so it becomes a quoted, escaped JavaScript string; the
            // callback receives a string it must parse, e.g. the empty-book case arrives as the
            // string "null", not a null value.
            editeWin.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript("selectedChapterDialogCallback(" + JsonConvert.SerializeObject(json) + ")", null, 0);
        }

        /// <summary>
        /// 调用共享资源(NB接口)
        /// </summary>
        /// <param name="shareResParamJson"></param>
        /// <param name="editeWin"></param>
        public void LantevanShareResource(string shareResParamJson, CefEditeWindow editeWin)
        {
            ShareResParam shareResParamJsonModel = JsonConvert.DeserializeObject<ShareResParam>(shareResParamJson);
            // This flag value is handed to each resource's play-URL action inside SharedResource;
            // each share method sets its own value.
            shareResParamJsonModel.SchResFlag = "11";
            string result = string.Empty;
            //调用微嘉资源处理
            if (SELMELIO.LantevanUtility.SdkConstants.PROJECT_BRANCH_TYPE != ProjectBranchEnum.人教发十二册资源版)
            {
                result = SharedResource(shareResParamJsonModel, UserResourceModelExtensions.EncryptPlayUrl);
            }
            else
            {
                shareResParamJsonModel.Dzwjlx = WeiJiaConstValue.GetWeiJiaDzwjlx(shareResParamJsonModel.Dzwjlx);
                var resources = WeiJiaService.WeiJiaSharedResourcesService(shareResParamJsonModel);
                resources.ResList.ForEach(p => p.WeiJiaEncryptPlayUrl(p.FilePath));
                result = JsonConvert.SerializeObject(resources);
            }
            // Base64 keeps the JSON from breaking out of the single-quoted JavaScript argument.
            string script = "shareResourceCallback('" + result.ToBase64() + "')";
            editeWin.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(script, null, 0);
        }
        /// <summary>
        /// 调用共享资源(平台)
        /// </summary>
        /// <param name="shareResParamJson"></param>
        /// <param name="editeWin"></param>
        public void PlatformShareResource(string shareResParamJson, CefEditeWindow editeWin)
        {
            ShareResParam shareResParamJsonModel = JsonConvert.DeserializeObject<ShareResParam>(shareResParamJson);
            // Same flow as SchoolShareResource apart from this flag value.
            shareResParamJsonModel.SchResFlag = "00";
            //调用微嘉资源处理
            bool replaceDzwjlx = false;
            // On this branch SharedResource maps Dzwjlx instead of filling in its default list,
            // and passes true on to UnEncryptPlayUrl for every resource.
            if (SELMELIO.LantevanUtility.SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.人教发十二册资源版)
            {
                replaceDzwjlx = true;
            }
            var result = SharedResource(shareResParamJsonModel, UserResourceModelExtensions.UnEncryptPlayUrl, replaceDzwjlx);
            string script = "shareResourceCallback('" + result.ToBase64() + "')";
            editeWin.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(script, null, 0);
        }
        /// <summary>
        /// 调用共享资源(学校资源)
        /// </summary>
        /// <param name="shareResParamJson"></param>
        /// <param name="editeWin"></param>
        public void SchoolShareResource(string shareResParamJson, CefEditeWindow editeWin)
        {
            ShareResParam shareResParamJsonModel = JsonConvert.DeserializeObject<ShareResParam>(shareResParamJson);
            shareResParamJsonModel.SchResFlag = "01";
            //调用微嘉资源处理
            bool replaceDzwjlx = false;
            if (SELMELIO.LantevanUtility.SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.人教发十二册资源版)
            {
                replaceDzwjlx = true;
            }
            var result = SharedResource(shareResParamJsonModel, UserResourceModelExtensions.UnEncryptPlayUrl, replaceDzwjlx);
            string script = "shareResourceCallback('" + result.ToBase64() + "')";
            editeWin.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(script, null, 0);
        }
        /// <summary>
        /// 调用共享资源(嵌入教材的资源)
        /// </summary>
        /// <param name="shareResParamJson"></param>
        /// <param name="editeWin"></param>
        public void EmbeddedShareResource(string shareResParamJson, CefEditeWindow editeWin)
        {
            ShareResParam shareResParamJsonModel = JsonConvert.DeserializeObject<ShareResParam>(shareResParamJson);
            // Unlike the other share methods, this one never applies the branch mapping and
            // answers through embeddedResourceCallback.
            shareResParamJsonModel.SchResFlag = "12";
            var result = SharedResource(shareResParamJsonModel, UserResourceModelExtensions.EncryptPlayUrl).ToBase64();
            string script = "embeddedResourceCallback('" + result + "')";
            editeWin.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(script, null, 0);
        }
        /// <summary>
        /// 调用我的资源
        /// </summary>
        /// <param name="shareResParamJson"></param>
        public void MyResource(string shareResParamJson, CefEditeWindow editeWin)
        {
            ShareResParam shareResParamJsonModel = JsonConvert.DeserializeObject<ShareResParam>(shareResParamJson);
            // No SchResFlag is set here; this flag is passed as the last argument to
            // UnEncryptPlayUrl and records whether Dzwjlx was mapped.
            var replaceEnDzwjlx = false;
            if (SELMELIO.LantevanUtility.SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.人教发十二册资源版)
            {
                shareResParamJsonModel.Dzwjlx = WeiJiaConstValue.GetWeiJiaDzwjlx(shareResParamJsonModel.Dzwjlx);
                replaceEnDzwjlx = true;
            }
            else if (string.IsNullOrEmpty(shareResParamJsonModel.Dzwjlx))
            {
                // Default type list used only when the page sent none on other branches; it
                // matches the default in SharedResource.
                shareResParamJsonModel.Dzwjlx = "02,05,04,09,99";
            }
            string json = LantevanService.MyResourcesService(shareResParamJsonModel);
            var result = JsonConvert.DeserializeObject<PlayerResourceModel>(json);
            // Each resource's play URL is rewritten from its Tbid, source type and the response's
            // UPath, then its user image URL from UPath; both edit the deserialized list before it
            // is serialized back.
            result.ResList.ForEach(p => p.UnEncryptPlayUrl(p.Tbid, p.ResSourceType, result.UPath, replaceEnDzwjlx));
            result.ResList.ForEach(p => p.ReplaceUserImageUrl(result.UPath));
            json = JsonConvert.SerializeObject(result).ToBase64();
            string script = "myResourceCallback('" + json + "')";
            editeWin.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(script, null, 0);
        }
        /// <summary>
        /// 调用共享资源
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private string SharedResource(ShareResParam param, Action<OnlineResource, string, string, string, bool> action, bool replaceDzwjlx = false)
        {
            if (replaceDzwjlx)
            {
                param.Dzwjlx = WeiJiaConstValue.GetWeiJiaDzwjlx(param.Dzwjlx);
            }
            else if (string.IsNullOrEmpty(param.Dzwjlx))
            {
                param.Dzwjlx = "02,05,04,09,99";
            }
            string json = LantevanService.SharedResourcesService(param);
            var result = JsonConvert.DeserializeObject<PlayerResourceModel>(json);
            result.ResList.ForEach(p => action(p, p.Tbid, param.SchResFlag, result.UPath, replaceDzwjlx));
            return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// 创建新建资源插件
        /// </summary>
        /// <param name="editeWin">呼叫插件的窗口</param>
        public void CreateNewMyResource(CefEditeWindow editeWin)
        {
            // A new upload command per call, owned by the editor window and given its course book
            // info.
            UploadMyResourceCommand uploadMyResourceCommand = new UploadMyResourceCommand();
            uploadMyResourceCommand.Onwer = editeWin;
            uploadMyResourceCommand.CreateNewResource(editeWin.CourseBookInfo);
        }

        /// <summary>
        /// 播放在编辑器中点击资源
        /// </summary>
        /// <param name="json">资源json数据</param>
        /// <param name="courseId">课件id</param>
        /// <param name="type"></param>
        /// <param name="editeWin">呼叫插件的窗口</param>
        public void PlayShareResource(string json, string courseId, int type, CefEditeWindow editeWin)
        {
            var courseRes = JsonConvert.DeserializeObject<UserResourceModel>(json);
            //播放器回写上课情况(播放器要求播放的时候加标记识别)
            courseRes.PosType = (int)ResPosEnum.资源中心;
            // Without a file path the call ends before tracking, so nothing is logged or played.
            if (string.IsNullOrEmpty(courseRes.FilePath))
            {
                return;
            }
            // Tracking event recording the courseware and resource ids; FromPos is mClassPath plus
            // this method's name.
            var pEvent = new EventActivity
            {
                ActionId = "jx400036",
                Passive = courseRes.ID,
                FromPos = mClassPath + ".PlayShareResource",
                Params = "课件Id:" + courseId + " 资源Id:" + courseRes.ID
            };
            TrackerManager.Tracker.OnEvent(pEvent);

            var command = new PlayResourceCommand();
            command.Owner = editeWin;
            // type is compared with ResourceSource values: textbook and chapter resources play
            // encrypted, my-resources go through PlayMyResource, and any other value plays
            // unencrypted.
            if (type == (int)ResourceSource.教材资源 || type == (int)ResourceSource.篇章资源)
            {
                // Dispatcher.Invoke runs playback on the application's UI thread and blocks until
                // it returns.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    command.PlayEncrypt(courseRes);
                }));
            }
            else if (type == (int)ResourceSource.我的资源)
            {
                // Encryption is judged from the page's EcryType before the stored record may
                // replace courseRes, so the flag follows the page data.
                var isEncry = !string.IsNullOrEmpty(courseRes.EcryType);
                var model = new UserResourceDataAccess().GetUserResByID(courseRes.ID);
                // Falls back to the page's data when no stored record exists for the ID.
                courseRes = model ?? courseRes;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    command.PlayMyResource(courseRes, isEncry);
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    command.PlayUnEncrypt(courseRes);
                }));
            }
        }

        /// <summary>
        /// 插入教材
        /// </summary>
        /// <param name="editeWin"></param>
        public void InsertTextbook(CefEditeWindow editeWin)
        {
            var courseInfo = editeWin.CourseBookInfo;
            var bookId = _selectedInsertTextbookChapterInfo == null ? courseInfo.BookId : _selectedInsertTextbookChapterInfo.BookId;
            var chapterId = _selectedInsertTextbookChapterInfo == null ? courseInfo.ChapterId : _selectedInsertTextbookChapterInfo.ChaptersId.FirstOrDefault();

            var chapterInfo = SelectedChapterDlg(bookId, chapterId, editeWin);
            _selectedInsertTextbookChapterInfo = chapterInfo;
            if (chapterInfo == null)
                return;
            // An empty book ends here after being remembered, so the next dialog reopens on it but
            // no window is shown.
            if (chapterInfo.IsEmptyBook)
                return;

            // Opens at the first chosen chapter; ShowDialog is modal, so this returns only after
            // the window closes.
            InsertTextbookWindow window = new InsertTextbookWindow
            {
                BookId = chapterInfo.BookId,
                ChapterId = chapterInfo.ChaptersId.FirstOrDefault(),
                Owner = editeWin,
                Title = "调用教材 - " + chapterInfo.BookName,
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Only path in this class that raises EndGameEvent.
        /// </summary>
        internal void EndCoursewareSameScreen()
        {
            OnEndGameEvent();
        }

        /// <summary>
        /// 游戏提交成绩的内容
        /// </summary>
        /// <param name="json"></param>
        public void GameDataSubmit(string json)
        {
        }

        public void PlayerCurrentPage(string page)
        {
            this.CurrentPage = page.ToInt();
        }

        public void MyResourceMindWindow(string resType, CefEditeWindow editeWin)
        {
            var courseInfo = editeWin.CourseBookInfo;
            // Shown modeless, so each call opens another window and returns at once.
            var myResourceMindWindow = new MyResourceMindWindow()
            {
                Owner = editeWin,
                CourseInfo = courseInfo,
                ResType = resType
            };
            myResourceMindWindow.Show();
        }

        /// <summary>
        /// 出题-编辑页面类
        /// </summary>
        public void StartSendExercise(string base64)
        {
            // The page sends the exercise as base64-encoded JSON; ToPlain decodes it before
            // deserializing.
            var str = base64.ToPlain();
            var exercise = JsonConvert.DeserializeObject<BriveNexExercise>(str);
            var json = JsonConvert.SerializeObject(exercise);
            OnAnswerQuestionEvent(exercise);
        }
        /// <summary>
        /// 试题查看-弹出页面类
        /// </summary>
        public void ReviewExercise(string id)
        {
            OnReviewQuestionInfoEvent(id);
        }

        /// <summary>
        /// 选择章节对话框-试题查询
        /// </summary>
        /// <param name="editeWin"></param>
        public void SelectedExerciseChapterDialog(CefEditeWindow editeWin)
        {
            var courseInfo = editeWin.CourseBookInfo;
            var bookId = _selectedExerciseChapterInfo == null ? courseInfo.BookId : _selectedExerciseChapterInfo.BookId;
            var chapterId = _selectedExerciseChapterInfo == null ? courseInfo.ChapterId : _selectedExerciseChapterInfo.ChaptersId.FirstOrDefault();
            // Both flags are true here: a book must be selected and the chapter option is set,
            // unlike the other two chapter dialogs.
            var chapterInfo = SelectedChapterDlg(bookId, chapterId, editeWin, true, true);
            _selectedExerciseChapterInfo = chapterInfo;
            if (chapterInfo == null)
                return;

            // An empty book gives no callback at all, where SelectedChapter sends the text null.
            if (chapterInfo.IsEmptyBook)
                return;

            string json = JsonConvert.SerializeObject(chapterInfo);
            // Serialized twice as in SelectedChapter, so the callback receives the JSON as a
            // string.
            editeWin.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript("selectedExerciseChapterDialogCallback(" + JsonConvert.SerializeObject(json) + ")", null, 0);
        }

        /// <summary>
        /// HTML类型的编辑页面内的视频打开
        /// </summary>
        /// <param name="json">HTML资源的json数据</param>
        /// <param name="courseId">当前课件的ID</param>
        /// <param name="type">当前打开的资源类型</param>
        /// <param name="editeWin">窗口的句柄</param>
        public void PlayEditHtml(string json, string courseId, int type, CefEditeWindow editeWin)
        {
            var courseRes = JsonConvert.DeserializeObject<OnlineResource>(json);
            // Nothing opens without a PlayerUrl; the preview navigates straight to it in a modal
            // window.
            if (string.IsNullOrEmpty(courseRes.PlayerUrl))
            {
                return;
            }

            PreviewHtml window = new PreviewHtml
            {
                Owner = editeWin
            };
            window.cefBrowser.NavigateTo(courseRes.PlayerUrl);
            window.ShowDialog();
        }

        /// <summary>
        /// 替换成新的二维码
        /// </summary>
        /// <param name="editeWin"></param>
        public void LantevanQrcode(CefEditeWindow editeWin)
        {
            // On this branch the feature only shows a not-yet-available notice.
            if (SELMELIO.LantevanUtility.SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.人教数字教材校园版)
            {
                CustomMessageBox.Info("暂未上线!", "确认", "", editeWin, WindowStartupLocation.CenterOwner);
                return;
            }
            // Does nothing, without a message, when the shared parameters say no QR code is
            // needed.
            if (!SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsNeedQrCode)
                return;

            // The remote-control group info must be present, otherwise the user is told to use
            // teaching mode first.
            var lessonInfo = IntranetRemoteControlCore.Instance.InitialData.GroupInfo;
            if (lessonInfo.IsEmpty)
            {
                CustomMessageBox.Info("请在授课模式下使用此功能!", "确认", "", editeWin, WindowStartupLocation.CenterOwner);
                return;
            }

            ExecuteRemoteCommand.ShowQrcode(editeWin);
        }

        public void SearchExerciseList(string dataJson, CefEditeWindow editeWin)
        {
            var exerciseParam = JsonConvert.DeserializeObject<ExerciseParam>(dataJson);
            // The request's chapter ids are combined by AggregateChapterId; the service's JSON
            // goes back to the page unchanged apart from base64.
            var json = LantevanService.ExerciseList(exerciseParam.ChaptersInfo.AggregateChapterId(), exerciseParam.ExerciseType, exerciseParam.PageNo);

            var script = "searchExerciseListCallback('" + json.ToBase64() + "')";            
            editeWin.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(script, null, 0);
        }

        public void SearchExerciseType(string dataJson, CefEditeWindow editeWin)
        {
            var exerciseParam = JsonConvert.DeserializeObject<ExerciseParam>(dataJson);
            var result = LantevanService.ExerciseType(exerciseParam.XD, exerciseParam.XK);
            var types = JsonConvert.DeserializeObject<List<ExerciseType>>(result);
            // An extra entry is put first with SState 110 so it survives the filter below and
            // stays at the head of the list; the filter then drops every type whose SState is not
            // 110. E.g. service types with SState 110 and 0 give the page the added entry plus the
            // first one.
            types.Insert(0, new ExerciseType() { Id = 998, Name = "全部", SState = 110, TypeId = -1});

            string json = JsonConvert.SerializeObject(types.Where(p => p.SState == 110));
            // Answers through searchExerciseListCallback, the same callback name
            // SearchExerciseList uses.
            var script = "searchExerciseListCallback('" + json.ToBase64() + "')";
            editeWin.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(script, null, 0);
        }

        /// <summary>
        /// 互动学习卡片插入
        /// </summary>
        /// <param name="characterName"></param>
        /// <param name="editeWin"></param>
        public void InsertChineseCard(string characterName, CefEditeWindow editeWin)
        {
            // Serializing the name turns it into a quoted, escaped JavaScript string literal.
            var script = "teachToolChineseCallback(" + JsonConvert.SerializeObject(characterName) + ")";
            editeWin.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(script, null, 0);
        }

        /// <summary>
        /// 激光笔/计时器/白板
        /// </summary>
        /// <param name="toolsType"></param>
        /// <param name="editeWin"></param>
        public void ShowLantevanTools(LantevanTool toolsType, CefEditeWindow editeWin)
        {
            var courseInfo = editeWin.CourseBookInfo;

            var lantevanToolsCommand = new LantevanToolsCommand(editeWin, courseInfo);
            // Values other than the three listed do nothing, though the tools command is still
            // built.
            switch (toolsType)
            {
                case LantevanTool.Spotlight:
                    lantevanToolsCommand.Spotlight();
                    break;
                case LantevanTool.Timer:
                    lantevanToolsCommand.OpenTimer();
                    break;
                case LantevanTool.BlackBoard:
                    lantevanToolsCommand.WhiteBoard();
                    break;
                default:
                    break;
            }
        }

        public void ExitBrivenex(int delay, CefEditeWindow editeWin)
        {
            // Returns at once: after the delay a continuation queues the close on the UI thread
            // with BeginInvoke, and nothing waits for either step.
            TaskEx.Delay(delay).ContinueWith(p =>
            {
                return Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // IsButtonClose is set before Close so it is already true while the window
                        // closes; exceptions from either step are swallowed.
                        editeWin.IsButtonClose = true;
                        editeWin.Close();
                    }
                    catch (Exception)
                    {
                    }
                }));
            });
        }

        public void NbPlayerWindowMin(CefEditeWindow editeWin)
        {            
            // Reuses the minimize button's click handler, passing null sender and arguments.
            editeWin.BtnMinimized_OnClick(null, null);
        }

        public void NbEditorWindowClose(CefEditeWindow editeWin)
        {
            // Closes through ExitBrivenex with a delay of 100.
            ExitBrivenex(100, editeWin);
        }

        public void Clear()
        {
            // Returns all three chapter dialogs to the window's course book defaults and resets
            // the page number.
            CurrentPage = 0;
            _selectedChapterInfo = null;
            _selectedExerciseChapterInfo = null;
            _selectedInsertTextbookChapterInfo = null;
        }

        /// <summary>
        /// 显示资源选择章节窗口
        /// </summary>
        /// <param name="bookId">书的Id</param>
        /// <param name="chapterId">初始选中的章节Id</param>
        /// <param name="editeWin">父窗口</param>
        /// <param name="isMustSelectBook">是否必须选择教材</param>
        /// <param name="selectChapterFlg">设置显示章节</param>
        /// <returns>结果</returns>
        private ChaptersInfo SelectedChapterDlg(string bookId, string chapterId, CefEditeWindow editeWin, bool isMustSelectBook = false, bool selectChapterFlg = false)
        {
            try
            {
                // The dialog gets an empty string rather than null when no chapter is known.
                if (chapterId == null)
                    chapterId = "";
                var newChaptersInfo = new ChaptersInfo();
                TextbookSelectChapter frm = new TextbookSelectChapter(bookId, chapterId, false, selectChapterFlg)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = editeWin,
                    IsMustSelectBook = isMustSelectBook,
                    IsShowActivedBooks = true,
                    ActivedBooksId = NbParameters.Instance.ActivatedBooksIdList,
                    Topmost = true
                };
                frm.ChaptersSelectedEvent += (strBookId, chapterIDs) =>
                {
                    try
                    {
                        newChaptersInfo.BookId = strBookId;
                        // A null id list becomes empty, so callers' FirstOrDefault yields null
                        // instead of throwing.
                        newChaptersInfo.ChaptersId = chapterIDs ?? new List<string>();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error("依据章节刷新资源(RefreshUserResesByChapters)出错：" + ex);
                    }
                };
                frm.SetBookChapterInfoCallBack = (tupleInfo) =>
                {
                    // Only the second and fourth tuple items are used, as book and chapter names.
                    newChaptersInfo.BookName = tupleInfo.Item2;
                    newChaptersInfo.ChapterName = tupleInfo.Item4;
                };
                // Comparing with true covers the nullable dialog result: false and null both count
                // as cancel.
                if (true != frm.ShowDialog())
                {
                    return null;
                }
                return newChaptersInfo;
            }
            catch (Exception)
            { return null; }
        }
    }
}
