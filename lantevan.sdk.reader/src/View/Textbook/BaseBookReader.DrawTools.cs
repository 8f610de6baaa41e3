/*
 * Implements the drawing, annotation and menu behaviour of the book reader window. Pen,
 * highlighter, shape and eraser choices from the overlay's draw tool become property strings and
 * tool switches on `ucReader`, and each choice is reported to the tracker. Menu clicks from the
 * overlay go through the re-entry guard in `OnAction`, which then dispatches to note, bookmark,
 * screenshot, blackboard, timer and chapter handlers. Most modal windows are owned by the shared
 * mask window, which is shown before the dialog and closed after it returns. Screenshot and
 * blackboard images are saved through `SaveMyRes`, which needs a chapter for the current page.
 * Clicks on answer annotations build a context menu whose items depend on the topic type.
 */
using SELMELIO.CaptureLib;
using SELMELIO.Controls.Enums;
using SELMELIO.CaptureLib;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.LedDigital;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Reader.Wrapper;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using lantevan.sdk.reader.Enums;
using lantevan.sdk.reader.Helpers;
using lantevan.sdk.reader.TextbookUtils.PdfComment;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.View.TextbookAnswer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SELMELIO.Logs;

namespace lantevan.sdk.reader.View.Textbook
{
    public partial class BaseBookReader : Window
    {
        /// <summary>
        /// Runs on a background task and, unless the span is zero, waits there first. It then
        /// queues the action with `BeginInvoke`, so the action runs later on the UI thread at
        /// Background priority rather than inside this task.
        /// </summary>
        private Task DelayExecuteOnUI(TimeSpan span, Action action)
        {
            return TaskEx.Run(() =>
            {
                if (span != TimeSpan.Zero)
                {
                    ThreadEx.Delay(span);
                }
                Dispatcher.BeginInvoke(DispatcherPriority.Background, action);
            });
        }

        /// <summary>
        /// True only while the window is visible and the core's lock control is hidden. Any
        /// exception, such as a null `mTextbookCore`, is logged and gives false.
        /// </summary>
        public bool Test_IsBookOpend()
        {
            try
            {
                return this.IsVisible && !mTextbookCore.ucLock.IsVisible;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Exit and monitor shutdown sit in separate try blocks, so `Test_MonitorError` is still
        /// stopped when the exit handler or the completion event throws.
        /// </summary>
        private void Test_ExitBook()
        {
            try
            {
                TextbookOverlay_OnExit(null, null);
                Test_IsCompleted?.Invoke(null, null);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
            try
            {
                Test_MonitorError?.Stop();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps a single subscription of this handler,
        /// however many times initialisation runs.
        /// </summary>
        private void InitDrawToolEvent()
        {
            mTextbookOverlay.ucDrawTool.SelectPainBrushInfo -= UcDrawTool_SelectPainBrushInfo;
            mTextbookOverlay.ucDrawTool.SelectPainBrushInfo += UcDrawTool_SelectPainBrushInfo;
        }

        /// <summary>
        /// Stores the brush info first and then picks one of three paths. Leaving edit mode resets
        /// the brush and returns to the hand tool. The eraser selection switches to the rubber
        /// tool. Every other selection goes to `SetPaintBrush`. A null argument throws after
        /// `mPaintBrushInfo` has been set to null; the exception is caught and logged.
        /// </summary>
        private void UcDrawTool_SelectPainBrushInfo(PaintBrushInfo paintBrushInfo)
        {
            try
            {
                mPaintBrushInfo = paintBrushInfo;
                // Leaving edit mode hides the draw tool, clears the pen button's Tag and replaces
                // the stored brush with a fresh default, so the next selection starts from
                // defaults.
                if (paintBrushInfo.ExitEdite)
                {
                    mTextbookOverlay.HideDrawTool();
                    mTextbookOverlay.ucDrawTool.btnPen.Tag = null;
                    mPaintBrushInfo = new PaintBrushInfo();
                    ucReader.SetHandTool();
                    return;
                }
                if (paintBrushInfo.SelectType == SELMELIO.Controls.Enums.SelectType.Retract)//如果按了橡皮擦
                {
                    SetRubber();
                    return;
                }
                SetPaintBrush(paintBrushInfo);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"页面作答设置画笔处理失败，失败原因：[{ex.ToString()}]");
            }
        }

        /// <summary>
        /// 打开PDF批注工具
        /// </summary>
        /// <param name="commentStr"></param>
        internal void OpenPdfComment(string commentStr)
        {
            LogHelper.Instance.Debug("打开Comment:" + commentStr);
            string toolName = string.Empty;
            // Null, empty or unmapped names return before any window is touched, and the current
            // tool stays as it was.
            if (string.IsNullOrEmpty(commentStr) || !CommentType.ToolNames.TryGetValue(commentStr, out toolName))
            {
                return;
            }
            // The raw name is compared here, so this branch is reached only when "Hand" is itself
            // a key in `ToolNames`. Every other tool hides the embedded image list and closes
            // resource windows, the mask and toolbar tools before switching.
            if (commentStr == "Hand")
            {
                ShowEmbededImageList();
            }
            else
            {
                HideEmbededImageList();
                mBookResHelper.CloseMaskWin("");
                mBookResHelper.CloseResWindow(true, true);
                TextbookBaseToolBar.CloseAllTool();
            }
            // The tool is set by the mapped name, not by the name that was passed in.
            ucReader.SetCurTool(toolName);
        }

        /// <summary>
        /// Gives every known comment type a new default property object. Only the "Pencil" entry is
        /// then filled from the reader, which relies on "Pencil" being one of `AllCommentTypes`.
        /// </summary>
        internal void InitPdfCommentProperties()
        {
            foreach (string commentType in CommentType.AllCommentTypes)
            {
                mDefaultProperties[commentType] = new CommentProperty();
            }
            CommonPropertyUtil.SetPdfCommentDefaultProperties(ucReader, "Pencil", mDefaultProperties["Pencil"]);
        }

        /// <summary>
        /// Clearing first means each backup replaces the earlier snapshot instead of adding to it,
        /// so `Add` never meets a key that is already present.
        /// </summary>
        internal void BackupPdfCommentProperties()
        {
            mBackupProperteis.Clear();
            foreach (KeyValuePair<string, CommentProperty> item in mDefaultProperties)
            {
                mBackupProperteis.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// An empty backup returns at once, so restoring when no backup was taken leaves the
        /// current defaults in place instead of wiping them.
        /// </summary>
        internal void RestorePdfCommentProperties()
        {
            if (mBackupProperteis.Count <= 0)
            {
                return;
            }
            mDefaultProperties.Clear();
            foreach (KeyValuePair<string, CommentProperty> item in mBackupProperteis)
            {
                mDefaultProperties.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Only the defaults are cleared; the backup is kept, so `RestorePdfCommentProperties` can
        /// still bring the defaults back.
        /// </summary>
        internal void ClearPdfCommentProperties()
        {
            mDefaultProperties.Clear();
        }

        internal void DeleteSelectedComment()
        {
        }

        /// <summary>
        /// 设置画笔
        /// </summary>
        /// <param name="paintBrushInfo"></param>
        private void SetPaintBrush(PaintBrushInfo paintBrushInfo)
        {
            string actionId = "";
            string eventParams = "";
            PaintBrushType paintBrushType = paintBrushInfo.PaintBrushType;
            // A type that is neither Pen nor Highlighter changes no tool. The event below is still
            // sent, with an empty action id and empty params.
            if (paintBrushType != PaintBrushType.Pen)
            {
                //荧光笔
                if (paintBrushType == PaintBrushType.Highlighter)
                {
                    // The highlighter always uses thickness 12 with the Ink type, so the thickness
                    // in the brush info is ignored here.
                    ucReader.ChangePencilToolCursor(LantevanPathHelper.GetHighlightCursor());
                    uint strokeColor = GetStrokeColor10(paintBrushInfo.PencilColorType);
                    string onceSetProperityParams = $"Type=Ink,Thickness={12},Color={strokeColor},Opacity={100},Author=Administrator";
                    ucReader.SetAnnotDefaultProperties(onceSetProperityParams);
                    ucReader.SetPencilTool();
                    actionId = "jx200007";
                    eventParams = $"color:{strokeColor}";
                }
            }
            else
            {
                ucReader.ChangePencilToolCursor(LantevanPathHelper.GetPencilCursor());
                double thickness = paintBrushInfo.Thickness;
                uint strokeColor = GetStrokeColor10(paintBrushInfo.PencilColorType);
                //切换成线条
                if (paintBrushInfo.SelectType == SELMELIO.Controls.Enums.SelectType.Line)
                {
                    string onceSetProperityParams = $"Type=Line,Thickness={thickness},Color={strokeColor},Opacity={100},Author=Administrator";
                    ucReader.SetAnnotDefaultProperties(onceSetProperityParams);
                    // Only Line, the Ink pen and the highlighter set an action id. Rectangle and
                    // ellipse events go out with an empty id.
                    actionId = "jx200006";
                    ucReader.SetLineTool();
                }
                //切换成矩形
                else if (paintBrushInfo.SelectType == SELMELIO.Controls.Enums.SelectType.Rectangular)
                {
                    string onceSetProperityParams = $"Type=Rectangle,Thickness={thickness},Color={strokeColor},Opacity={100},Author=Administrator";
                    ucReader.SetAnnotDefaultProperties(onceSetProperityParams);
                    ucReader.SetRectangleTool();
                }
                //切换成圆
                else if (paintBrushInfo.SelectType == SELMELIO.Controls.Enums.SelectType.Ellipse)
                {
                    string onceSetProperityParams = $"Type=circle,Thickness={thickness},Color={strokeColor},Opacity={100},Author=Administrator";
                    ucReader.SetAnnotDefaultProperties(onceSetProperityParams);
                    ucReader.SetEllipseTool();
                }
                //切换成钢笔
                else
                {
                    string onceSetProperityParams = $"Type=Ink,Thickness={thickness},Color={strokeColor},Opacity={100},Author=Administrator";
                    ucReader.SetAnnotDefaultProperties(onceSetProperityParams);
                    actionId = "jx200005";
                    ucReader.SetPencilTool();
                }
                // Shared by all four pen shapes, so rectangle and ellipse events still carry
                // thickness and color params.
                eventParams = $"thickness:{thickness},color:{strokeColor}";
            }
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = actionId,
                Passive = this.TextbookID,
                FromPos = $"{mClassPath}.{nameof(SetPaintBrush)}",
                Params = eventParams
            });
        }

        /// <summary>
        /// 设置橡皮擦
        /// </summary>
        private void SetRubber()
        {
            // Switches to the eraser and sets `FdfEditFlg`, marking that an edit has been made.
            ucReader.SetRubberTool();
            FdfEditFlg = true;
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx200003",
                Passive = this.TextbookID,
                FromPos = $"{mClassPath}.{nameof(SetRubber)}"
            });
        }

        /// <summary>
        /// Maps a color type to the numeric value written into the "Color=" field of the property
        /// strings. Any type not listed falls back to the same value as Blue.
        /// </summary>
        protected uint GetStrokeColor10(StrokeColorType strokeColorType)
        {
            switch (strokeColorType)
            {
                case StrokeColorType.Black: return 0x000000;
                case StrokeColorType.Red: return 0xff0000;
                case StrokeColorType.Green: return 0x00ff00;
                case StrokeColorType.Blue: return 0x0000ff;
                case StrokeColorType.Yellow: return 0x00ffff;
                case StrokeColorType.Purple: return 0x800080;
                case StrokeColorType.Orange: return 0xB3DEF5;
                default: return 0x0000ff;
            }
        }

        /// <summary>
        /// Holds three strings from `GetChapterInfo` for the current page. It is set only by the
        /// Courseware menu item and becomes null when the page number is not positive.
        /// </summary>
        public Tuple<string, string, string> CurrentChapterInfo { get; set; }

        public List<ChapterInfoModel> CurrentChaptersInfo { get; set; }

        #region 教材事件
        /// <summary>
        /// 菜单操作点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Textbook_MenueOperatorClick(object sender, OperatorMenueType e)
        {
            try
            {
                OnAction(() =>
                {
                    ucReader.SetHandTool();

                    switch (e)
                    {
                        case OperatorMenueType.NoteInput:
                            SetNoteInput();
                            break;
                        case OperatorMenueType.NoteList:
                            ShowNoteList();
                            break;
                        case OperatorMenueType.Screenshot:
                            Screenshot();
                            break;
                        case OperatorMenueType.BookMark:
                            CreateBookmark();
                            break;
                        case OperatorMenueType.Spotlight:
                            Spotlight();
                            break;
                        case OperatorMenueType.Tool:
                            ToolClicked();
                            break;
                        case OperatorMenueType.Blackboard:
                            WhiteBoard();
                            break;
                        case OperatorMenueType.Timer:
                            OpenTimer();
                            break;
                        case OperatorMenueType.StartClass:
                            StartClassFun();
                            break;
                        case OperatorMenueType.Courseware:
                            // Courseware opens no window here; it only refreshes the two chapter
                            // properties, which derived readers can read.
                            int curPageNum = mTextbookHelper.GetCurPageNum();
                            CurrentChapterInfo = curPageNum > 0 ? mTextBookReaderVM.GetChapterInfo(this.TextbookID, curPageNum) : null;
                            CurrentChaptersInfo = ChapterInfoHelpers.GetChapterInfo(this.TextbookID);
                            break;
                        case OperatorMenueType.Logo:
                            QuiteEdit();
                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("点击工具菜单失败。" + ex.ToString());
            }
        }

        /// <summary>
        /// 添加笔记
        /// </summary>
        private void SetNoteInput()
        {
            this.mBookResHelper.CloseResWindow();
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.SdkUser && SdkConstants.IsTokenInvalid)
            {
                LogHelper.Instance.Error("登录已过期或在其它设备登录，请重新登录。");
                return;
            }
            mCreatNote = true;
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx200011",
                Passive = this.TextbookID,
                FromPos = $"{mClassPath}.{nameof(SetNoteInput)}"
            });

        }

        /// <summary>
        /// 查看笔记
        /// </summary>
        private void ShowNoteList()
        {
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx200013",
                Passive = this.TextbookID,
                FromPos = $"{mClassPath}.{nameof(ShowNoteList)}"
            });
            var loginuserId = CommonParamter.Instance.LoginUserId;
            TextbookNotes win = new TextbookNotes(this.TextbookID, loginuserId);
            if (this.OpenBookWithLimit)
            {
                win.PageRange = new int[] { mLimitMinPageNum, mLimitMaxPageNum };
            }
            win.DelNoteCallback = DelNoteFromPDF;
            // After jumping to the page, the capture correction is queued with `BeginInvoke`, so
            // it runs after the current dispatcher work, including the page change.
            win.GotoPageCallBack = ((int pageNum) =>
            {
                GotoPageByPageNum(pageNum);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    VisualHelper.CorrectMouseCapture(this);
                }));
            });
            win.OpenNoteCallback = OpenNotebyPoint;
            TextbookMaskWindow.SingleInstance().ShowTextBookMask(this);
            win.Owner = TextbookMaskWindow.SingleInstance();
            win.ShowDialog();
            TextbookMaskWindow.SingleInstance().CloseTextBookMask();
            VisualHelper.CorrectMouseCapture(this);
        }

        /// <summary>
        /// 从笔记界面中删除PDF上锚点
        /// </summary>
        /// <param name="nPageNum"></param>
        /// <param name="strid"></param>
        private void DelNoteFromPDF(int nPageNum, string strid)
        {
            try
            {
                if (this.DicPageNumByIndex == null || !DicPageNumByIndex.ContainsKey(nPageNum))
                {
                    return;
                }
                int index = DicPageNumByIndex[nPageNum];
                RemoveUserResByID(index, strid);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("笔记列表中删除笔记时删除PDF上锚点失败！" + ex.ToString());
            }
        } 

        /// <summary>
        /// 截图
        /// </summary>
        public void Screenshot()
        {
            ucReader.SetHandTool();
            Thread.Sleep(300);
            ThreadEx.Run(() =>
            {
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    CaptureImageTool capture = new CaptureImageTool(0);
                    capture.GetCaptureImageCallBack = ScreenCaputred;
                    capture.Owner = this;
                    capture.Closed += Capture_Closed;
                    capture.ShowDialog();
                    // The callback is cleared once the modal capture dialog returns, so the tool
                    // no longer refers to `ScreenCaputred`. The overlay and then this window are
                    // re-activated.
                    capture.GetCaptureImageCallBack = null;
                    VisualHelper.CorrectMouseCapture(this);
                    mTextbookOverlay.Activate();
                    this.Activate();
                }));
            });
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx200008",
                Passive = this.TextbookID,
                FromPos = $"{mClassPath}.{nameof(Screenshot)}"
            });
        }

        /// <summary>
        /// Sends the close event with `ScreenCaputred` as its source position, not this method's
        /// name.
        /// </summary>
        private void Capture_Closed(object sender, EventArgs e)
        {
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx200009",
                Passive = this.TextbookID,
                FromPos = $"{mClassPath}.{nameof(ScreenCaputred)}"
            });
        }

        /// <summary>
        /// 截图完成，保存到我的资源
        /// </summary>
        /// <param name="curImage"></param>
        protected virtual void ScreenCaputred(System.Drawing.Image curImage)
        {
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                try
                {
                    var titleName = "用户截图" + DateTime.Now.ToString("yyyyMMddHHmmss");
                    var result = this.SaveMyRes(curImage, titleName);
                    if (result.Item1)
                    {
                        ShowToastInfo(new SELMELIO.Windows.ToastInfo()
                        {
                            Content = "截图已保存,请到我的资源中查看",
                            IconType = SELMELIO.Windows.ToastMessageIconType.Information
                        });
                    }
                    else if (result.Item2)
                    {
                        CustomMessageBox.Info("截图保存失败!", "确定", "", this, WindowStartupLocation.CenterOwner);
                    }
                    this.Activate();
                }
                catch (Exception ex)
                {
                    CustomMessageBox.Info("截图保存失败!", "确定", "", this, WindowStartupLocation.CenterOwner);
                    LogHelper.Instance.Error("截图保存失败[ScreenCaputred]！" + ex.ToString());
                }
                finally
                {
                    curImage.Dispose();
                }
            }));
        }

        /// <summary>
        /// 书签列表
        /// </summary>
        protected void CreateBookmark()
        {
            try
            {
                ucReader.SetHandTool();
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = "jx200010",
                    Passive = this.TextbookID,
                    FromPos = $"{mClassPath}.{nameof(CreateBookmark)}"
                });

                int curPageNum = mTextbookHelper.GetCurPageNum();
                var win = new TextbookMarks(new BookMarkParamter()
                {
                    BookID = TextbookID,
                    PageNum = curPageNum,
                    PdfFileName = mTextbookHelper.GetCurPageIndex().ToString(),
                    UserID = CommonParamter.Instance.LoginUserId,
                });
                win.GotoPagePageCallBack = GotoPageByPageNum;

                TextbookMaskWindow.SingleInstance().ShowTextBookMask(this);
                win.Owner = TextbookMaskWindow.SingleInstance();
                win.ShowDialog();
                TextbookMaskWindow.SingleInstance().CloseTextBookMask();

                VisualHelper.CorrectMouseCapture(this);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("书签列表启动失败！" + ex.ToString());
            }
        }


        /// <summary>
        /// 弹出计时器
        /// </summary>
        private void OpenTimer()
        {
            Window win = new TimerWindow();
            win.Owner = this;
            win.ShowDialog();
        }

        /// <summary>
        /// 工具
        /// </summary>
        protected virtual void ToolClicked()
        {
        }

        /// <summary>
        /// 选择课件
        /// </summary>
        protected virtual void StartClassFun()
        {
            int curPageNum = mTextbookHelper.GetCurPageNum();
            if (curPageNum > 0)
            {
                var chapterInfo = mTextBookReaderVM.GetChapterInfo(this.TextbookID, curPageNum);
                if (chapterInfo != null)
                {
                    this.StartClassCallback?.Invoke(this.TextbookID, chapterInfo.Item1, chapterInfo.Item2);
                }
            }
        }

        /// <summary>
        /// 弹出黑板
        /// </summary>
        protected virtual void WhiteBoard()
        {
            mWhiteBoardWin = new WhiteBoardWin();
            mWhiteBoardWin.OnImageUpload -= MWhiteBoardWin_OnImageUpload;
            mWhiteBoardWin.OnImageUpload += MWhiteBoardWin_OnImageUpload;
            mWhiteBoardWin.Owner = this;
            mWhiteBoardWin.ShowDialog();
        }
        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param> 
        protected virtual void MWhiteBoardWin_OnImageUpload(object sender, System.Windows.Media.Imaging.BitmapSource e)
        {
            try
            {
                var titleName = "黑板截图" + DateTime.Now.ToString("yyyyMMddHHmmss");
                var result = this.SaveMyRes(e, titleName);
                if (result.Item1)
                {
                    ShowToastInfo(new SELMELIO.Windows.ToastInfo()
                    {
                        Content = "已保存,请到我的资源中查看",
                        IconType = SELMELIO.Windows.ToastMessageIconType.Information
                    });
                }
                else if (result.Item2)
                {
                    ShowToastInfo(new SELMELIO.Windows.ToastInfo()
                    {
                        Content = "黑板截图保存失败!",
                        IconType = SELMELIO.Windows.ToastMessageIconType.Information
                    });
                }
            }
            catch (Exception ex)
            {
                ShowToastInfo(new SELMELIO.Windows.ToastInfo()
                {
                    Content = "黑板截图保存失败!",
                    IconType = SELMELIO.Windows.ToastMessageIconType.Information
                });
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 保存资源到我的资源
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="title"></param>
        /// <returns>包含3个结果的Tuple
        ///   第1个参数 是否保存成功
        ///   第2个参数 是否确认了标题输入
        ///   第3个参数 UserResourceModel
        ///</returns>
        internal Tuple<bool, bool, UserResourceModel> SaveMyRes<T>(T data, string title)
        {
            //1.输入文件名称
            TextbookCaptureTitle win = new TextbookCaptureTitle();
            win.TitleName = title;
            win.Owner = this;
            var dr = win.ShowDialog();
            win.Close();
            // A dialog result of false or null counts as cancel, and the second item stays false
            // so callers stay silent.
            if (!dr.HasValue || !dr.Value)
            {
                return Tuple.Create(false, false, (UserResourceModel)null);
            }
            var titlename = win.TitleName;
            //2.保存图片
            string currentBookId = this.TextbookID;
            int currentPageNum = mTextbookHelper.GetCurPageNum();

            var curr_chapter_info = mTextBookReaderVM.GetChapterInfo(currentBookId, currentPageNum);

            string chapterId = curr_chapter_info?.Item1;
            string chapterTitle = curr_chapter_info?.Item2;
            // Saving needs a chapter id for the current page, because the id starts the file name
            // and is stored with the record.
            if (string.IsNullOrEmpty(chapterId))
            {
                LogHelper.Instance.Error($"保存失败，页码:{currentPageNum}，没有获取到章节id信息");
                return Tuple.Create(false, true, (UserResourceModel)null);
            }
            string fileName = "";
            fileName = chapterId + DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE1) + ".jpg";

            string capturePath = LantevanPathHelper.GetResUserFolder(CommonParamter.Instance.LoginUserId);
            // The user's resource folder is created on demand before the path is combined.
            if (!Directory.Exists(capturePath))
            {
                Directory.CreateDirectory(capturePath);
            }
            string fullName = Path.Combine(capturePath, fileName);

            //类型转换
            if (data is System.Drawing.Image)
            {
                (data as System.Drawing.Image).Save(fullName, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            else if (data is System.Windows.Media.Imaging.BitmapSource)
            {
                bool isOk = ImageHelper.SaveBitmapToFile(data as System.Windows.Media.Imaging.BitmapSource, fullName, System.Drawing.Imaging.ImageFormat.Jpeg);
                if (!isOk)
                {
                    return Tuple.Create(false, true, (UserResourceModel)null);
                }
            }
            else
            {
                LogHelper.Instance.Error("SaveMyRes<T>传入数据类型不正确。");
                return Tuple.Create(false, true, (UserResourceModel)null);
            }

            //3.保存记录
            string coreServerId = "";
            // Resource type codes are chosen by project branch: the Student branch uses its own
            // pair, and all other branches use the default pair.
            string resType = "02";
            string resTypeDescription = "08";
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.Student)
            {
                resType = "103";
                resTypeDescription = "106";
            }
            var model = mTextBookReaderVM.SaveCapture(currentBookId, titlename, currentPageNum, chapterId, chapterTitle, fullName, resType, resTypeDescription, coreServerId);
            return Tuple.Create(true, true, model);
        }

        /// <summary>
        /// Leaves editing by returning to the hand tool and sends the "jx200014" event.
        /// </summary>
        protected void QuiteEdit()
        {
            ucReader.SetHandTool();
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx200014",
                Passive = this.TextbookID,
                FromPos = $"{mClassPath}.{nameof(QuiteEdit)}"
            });
        }
        #endregion

        /// <summary>
        /// PDF组件操作
        /// </summary>
        /// <param name="action"></param>
        protected void OnAction(Action action)
        {
            try
            {
                if (mIsOnAction)
                {
                    return;
                }
                mIsOnAction = true;
                action();
            }
            finally
            {
                mIsOnAction = false;
            }
        }

        #region 作答逻辑

        /// <summary>
        /// 课本页面答案数据
        /// </summary>
        public Dictionary<string, AnswerDataTempResult> DicAnswerData { get; set; } = new Dictionary<string, AnswerDataTempResult>();

        /// <summary>
        /// 初始化页面作答
        /// </summary>
        private void InitPageAnswer()
        {
            mTextbookOverlay.ucTrueOrFalse.SetAnnotImageCallBack = this.SetAnswerAnnotImage;
            mTextbookOverlay.ucTrueOrFalse.SetAnswerDataCallBack = this.AddAnswerData;

            mAnswerTextInputWin = new AnswerTextInputWindow();
            mAnswerTextInputWin.Owner = this;
            mAnswerTextInputWin.InitAnswerTextInput();
        }

        /// <summary>
        /// 页面作答处理
        /// </summary>
        /// <param name="e"></param>
        /// <param name="annotContent"></param>
        private void PageAnswerAnnot(FoxitMouseEventArgs e, AnnotContentModel annotContent)
        {
            try
            {
                if (annotContent?.Topic == null)
                {
                    LogHelper.Instance.Debug("页码作答处理处理参数为Null。");
                    return;
                }
                e.IsHandled = true;
                switch (annotContent.Topic.AnnotArea)
                {
                    case 1001:
                        MenuArea(annotContent);
                        break;
                    case 2001:
                        OperationArea(annotContent);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("页面作答处理相应锚点资源失败。失败原因：" + ex);
            }
        }

        /// <summary>
        /// 点击菜单区处理
        /// </summary>
        /// <param name="annotContent"></param>
        private void MenuArea(AnnotContentModel annotContent)
        {
            if (annotContent?.Topic == null)
            {
                LogHelper.Instance.Debug("页码作答点击菜单区输入参数为Null。");
                return;
            }
            this.ClearMenuData();
            bool isData = false;
            List<TopicResourceModel> lstRes = mTopicResourceDA.GetTopicResByGroupidTbid(annotContent.Topic.Tbid, annotContent.Topic.TopicGroupId);
            if (lstRes != null && lstRes.Any(a => a.AnnotArea == 3001))
            {
                isData = true;
            }

            switch (annotContent.Topic.TopicType)
            {
                // Topic types 1–3 always get the judge item and get the show-answer item only when
                // `isData` is true.
                case 1:
                case 2:
                case 3:
                    MenuItem itemJudge = new MenuItem
                    {
                        Header = "提交评判",
                        Name = "itemJudge"
                    };
                    itemJudge.Click += MenuItemJudge_Click;
                    itemJudge.Tag = annotContent;
                    this.mTextbookOverlay.mAnnotMenu.Items.Add(itemJudge);

                    if (isData)
                    {
                        MenuItem itemShowAnswer = new MenuItem
                        {
                            Header = "查答案",
                            Name = "itemShowAnswer"
                        };
                        itemShowAnswer.Click += MenuItemShowAnswer_Click;
                        itemShowAnswer.Tag = annotContent;
                        this.mTextbookOverlay.mAnnotMenu.Items.Add(itemShowAnswer);
                    }

                    OpenAnnotMenu(annotContent);
                    break;
                // Types 4, 30 and 34 add only the show-answer item. `OpenAnnotMenu` is still
                // called when no item was added here.
                case 4:
                case 30:
                case 34:
                    if (isData)
                    {
                        MenuItem itemShowAnswer = new MenuItem
                        {
                            Header = "查答案",
                            Name = "itemShowAnswer"
                        };
                        itemShowAnswer.Click += MenuItemShowAnswer_Click;
                        itemShowAnswer.Tag = annotContent;
                        this.mTextbookOverlay.mAnnotMenu.Items.Add(itemShowAnswer);
                    }

                    OpenAnnotMenu(annotContent);
                    break;
                // Types 5, 6 and 25 always get the answer item and get show-answer only when
                // `isData` is true. Any other topic type leaves the menu cleared and does not open
                // it.
                case 5:
                case 6:
                case 25:
                    MenuItem itemAnswer = new MenuItem
                    {
                        Header = "作答",
                        Name = "itemAnswer"
                    };
                    itemAnswer.Click += MenuItemAswer_Click;
                    itemAnswer.Tag = annotContent;
                    this.mTextbookOverlay.mAnnotMenu.Items.Add(itemAnswer);

                    if (isData)
                    {
                        MenuItem itemShowAnswer = new MenuItem
                        {
                            Header = "查答案",
                            Name = "itemShowAnswer"
                        };
                        itemShowAnswer.Click += MenuItemShowAnswer_Click;
                        itemShowAnswer.Tag = annotContent;
                        this.mTextbookOverlay.mAnnotMenu.Items.Add(itemShowAnswer);
                    }

                    OpenAnnotMenu(annotContent);
                    break;
            }
        }
        #endregion
    }
}
