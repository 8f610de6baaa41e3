/*
 * Runs a textbook reader window's work with its PDF viewer control (ucReader): PDF text copy by
 * long press, user notes, and opening the resources attached to annotations. A long press moves
 * the viewer from "Hand Tool" to "Select Text Tool", and the matching release copies the selected
 * text to the clipboard. A new note writes an empty .txt file, adds an image annotation whose JSON
 * contents hold the note's id and file name, inserts a user-resource record, and opens the shared
 * noteWin, which calls back into SaveNote and DelNoteFromPDF. Opening an annotation reads its JSON
 * ResType and sends it to the note popup, a user resource, a character card or OpenNQRes. The
 * field mNoteResId is set when a note opens, then read and cleared when noteWin hides, to pick
 * which tracking event is logged.
 */
using SELMELIO.ZalreMex.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using IxlaNia;
using Xilium.CefGlue.WindowsForms;
using SELMELIO.Data;
using SELMELIO.DataAnalytics;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.OsInfo;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Microsoft.Win32;
using lantevan.sdk.dao;
using lantevan.sdk.models;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Common;
using lantevan.sdk.utility.Interfaces;
using lantevan.sdk.utility.Paramter;
using lantevan.sdk.utility.View;
using Path = System.IO.Path;
using TextBox = System.Windows.Controls.TextBox;
using ToolTip = System.Windows.Controls.ToolTip;

namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// ：导读页
    /// </summary>
    public partial class BaseBookReader: Window
    {
        #region 拷贝

        /// <summary>
        /// 启动pdf文本复制
        /// </summary>
        private void HandlePdfTextCopyStart()
        {
            // A new timer is armed only when no selection is in progress, so mouse-downs made
            // while selecting are ignored.
            if (!isStartToSelect)
            {
                // The timer thread polls this flag, and HandlePdfTextCopyEnd clears it, so a
                // release within 1.5 s cancels the tool switch.
                IsLeftMouseDown = true;
                // A timer from an earlier press that is still running or sleeping is stopped, so
                // only the latest press can switch the tool; any exception from stopping it is
                // swallowed.
                if ((th != null) && (th.ThreadState == System.Threading.ThreadState.Running || th.ThreadState == System.Threading.ThreadState.WaitSleepJoin))
                    try
                    {
                        th.Abort();
                    }
                    catch
                    {
                    }
                // This background thread acts as a long-press timer: after 1500 ms, if the button
                // is still down, it hands the work to the UI thread, because the viewer control is
                // changed there.
                th = new Thread(() =>
                {
                    System.Threading.Thread.Sleep(1500);
                    if (IsLeftMouseDown)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The switch happens only from the hand tool; in any other tool the
                            // long press is dropped by clearing IsLeftMouseDown.
                            if (ucReader.GetCurTool() == "Hand Tool")
                            {
                                LogHelper.Instance.Debug("设置PDF为文本复制模式");
                                ucReader.SetCurTool("Select Text Tool");
                                VisualHelper.CorrectMouseCapture(ucReader);
                                // EntryTouch records that the long press really switched the tool,
                                // and HandlePdfTextCopyEnd uses it to choose between a plain reset
                                // and a copy.
                                EntryTouch = true;
                                this.isStartToSelect = true;
                            }
                            else //pdf中正在选择一个批注
                            {
                                IsLeftMouseDown = false;
                            }
                        }));
                    }
                });
                th.Start();
            }
        }

        /// <summary>
        /// 关闭pdf文本复制
        /// </summary>
        private void HandlePdfTextCopyEnd()
        {
            // The long press never switched the tool (an early release), so all four flags are
            // reset and nothing is copied.
            if (!EntryTouch)
            {
                this.isStartToSelect = false;
                EntryTouch = false;
                isSelectText = false;
                IsLeftMouseDown = false;
            }
            else
            {
                // With EntryTouch set, the copy runs only once isSelectText is true; otherwise the
                // flags are left unchanged and selection mode stays on until a later release.
                if (isSelectText)
                {
                    this.isStartToSelect = false;
                    EntryTouch = false;
                    isSelectText = false;
                    IsLeftMouseDown = false;
                    // The flags are reset at once, on this thread, while the clipboard write and
                    // the tool restore run later on the dispatcher.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            // Clipboard.SetText can throw while another process holds the
                            // clipboard, so there are up to two tries; the first success shows the
                            // toast and leaves the loop, and if both tries fail no toast appears.
                            for (int i = 0; i < 2; i++)
                            {
                                try
                                {
                                    System.Windows.Forms.Clipboard.SetText(ucReader.GetSelectedText());
                                    ShowToastInfo(new ToastInfo()
                                    {
                                        Content = "所选内容已复制到粘贴板",
                                        IconType = ToastMessageIconType.Success
                                    });
                                    break;
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                        catch (Exception ex)
                        { }

                        // Runs whether or not the copy worked, putting the viewer back in the hand
                        // tool so the next long press can start again.
                        ucReader.SetCurTool("Hand Tool");
                    }));
                }
            }
        }
        #endregion
       

        #region OpenNotePop
        protected virtual void CreateNewNote(int pageIndex, float left, float top, float right, float bottom)
        {
            // An empty id makes NoteWin_IsVisibleChanged log the new-note event (jx200012) when
            // the popup later hides.
            mNoteResId = string.Empty;

            UserResourceModel userResure = SetNoteResInfo(pageIndex, left, top, right, bottom);
            // SetNoteResInfo returns null when the page index has no page-number mapping; in that
            // case no file, annotation or record is created.
            if (userResure == null)
            {
                return;
            }
            int nPageNum = 0;
            if (DicIndexByPageNum.ContainsKey(pageIndex))
            {
                nPageNum = DicIndexByPageNum[pageIndex];
            }
            // This JSON is what OpenNotebyPoint and OpenAnnotRes later deserialize; ResType 6
            // sends it back to the note popup. Only the file name is kept, and it is joined again
            // with the current user's folder when the note is opened.
            AnnotContentModel annotContent = new AnnotContentModel
            {
                Id = userResure.ID,
                ResType = 6,
                FilePath = Path.GetFileName(userResure.FilePath) ?? "",
                Title = userResure.Title,
                PageNum = nPageNum,
                TurnPageInfo = "",
                GotoPageIndex = -1
            };
            var strContent = mJsHelper.ScriptSerialize(annotContent);
            // The image annotation covers the same page rectangle that was passed in, and the
            // serialized model goes in as its contents.
            var img = ucReader.AddImageAnnot(LantevanPathHelper.GetNoteImagePath(),
                    left, top, right, bottom, strContent, pageIndex, "");

            // The database record is inserted only when the viewer returned an annotation; the
            // empty file from SetNoteResInfo exists either way.
            if (img != null)
            {
                mUserResourceDA.InsertUserResurce(userResure);
            }

            string userResFilePath = LantevanPathHelper.GetResUserFolder(CommonParamter.Instance.CurrentUserId);
            // Opens the note editable (isEdit true) with position -1,-1, the same values
            // OpenNotebyPoint passes when it cannot convert coordinates.
            OpenNotePop(annotContent.Id, Path.Combine(userResFilePath, annotContent.FilePath), nPageNum, false, -1, -1, true);
        }

        /// <summary>
        /// Builds the user-resource record for a new note and creates its empty local file. It
        /// returns null before touching the disk when the page index is not in DicIndexByPageNum.
        /// </summary>
        protected UserResourceModel SetNoteResInfo(int pageIndex, float left, float top, float right, float bottom)
        {
            var model = new UserResourceModel();
            string strUserId = CommonParamter.Instance.LoginUserId;
            string userName = CommonParamter.Instance.UserShowName;
            string curTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
            model.Tbid = TextbookID;
            model.TbName = TextbookName;
            if (DicIndexByPageNum.ContainsKey(pageIndex))
            {
                var pageNum = DicIndexByPageNum[pageIndex];
                var detail = mTextBookReaderVM.GetChapterInfo(TextbookID, pageNum);
                model.OriTreeCode = detail?.Item1;
                model.OriTreeName = detail?.Item2;
                model.PageNum = pageNum;
                // Example: page number 7 with rectangle 10,20,30,40 gives "a,007,10,20,30,40";
                // PadLeft only widens, so page 1234 stays "1234".
                model.OriTreePos = $"a,{pageNum.ToString().PadLeft(3, '0')},{left},{top},{right},{bottom}";
            }
            else
            {
                return null;
            }

            model.Title = "  ";
            string userFolder = LantevanPathHelper.GetResUserFolder(strUserId);
            if (!Directory.Exists(userFolder))
            {
                Directory.CreateDirectory(userFolder);
            }
            // If OriTreeCode is null, the string concatenation gives only the timestamp plus
            // ".txt".
            string fileName = model.OriTreeCode + DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE1) + ".txt";
            var filePath = Path.Combine(userFolder, fileName);

            model.FileFormat = ".txt";
            // FilePath is a slash-separated path made from the org path, the login user id and the
            // file name, while FullPath below is the local file in the user folder.
            model.FilePath = string.Format(@"/my_cloud/{0}/{1}/sys/resuser/{2}", CommonParamter.Instance.OrgsPath,
                 strUserId, fileName);
            model.FileSize = 0;
            model.State = 100;
            model.RangeType = "0";
            // Only 13-character ids are sliced, and other lengths leave these fields unset.
            // Example: id "abcdefghijklm" gives Rkxd "b", Zxxkc "cd", Nj "bh" and Fascicule "ij".
            if (model.Tbid.Length == 13)
            {
                model.Rkxd = model.Tbid.Substring(1, 1);
                model.Zxxkc = model.Tbid.Substring(2, 2);
                model.Nj = model.Rkxd + model.Tbid.Substring(7, 1);
                model.Fascicule = model.Tbid.Substring(8, 2);
            }
            model.Creator = strUserId;
            model.CreatorName = userName;
            model.CreateTime = curTime;
            model.Modifier = strUserId;
            model.ModifierName = userName;
            model.ModifyTime = curTime;
            model.FullPath = Path.Combine(userFolder, fileName);
            // The record id is the same OriTreeCode prefix followed by the integer form of the
            // current time.
            model.ID = model.OriTreeCode + SdkConstants.ConvertDateTimeToInt(DateTime.Now).ToString();
            model.PosType = 1;
            model.PvtbizType = "1";
            // Creates a zero-length file. FileMode.CreateNew throws if the name already exists,
            // and that exception is not caught here or in CreateNewNote.
            using (var f = new FileStream(model.FullPath, FileMode.CreateNew, FileAccess.ReadWrite))
            {
            }


            // The stored MD5 is that of the empty file; SaveNote computes it again after each
            // write.
            model.FileMd5 = new Md5Helper().GetFileMd5Value(PathHelper.GetConvertPath(model.FullPath));


            return model;
        }


        /// <summary>
        /// Called back by noteWin when a note is saved. It rewrites the whole file in UTF-8, then
        /// updates the record's name, time, MD5 and size from the written file. It returns false,
        /// after logging, on any exception, including one from the database update.
        /// </summary>
        protected virtual bool SaveNote(string resid, string strNoteFile, string strContent, string title)
        {
            try
            {
                string dir = Path.GetDirectoryName(strNoteFile);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                using (var sw = new StreamWriter(strNoteFile, false, Encoding.UTF8))
                {
                    sw.Write(strContent);
                }

                // An empty or null title gives an empty name; otherwise "..." is appended, so
                // "Intro" becomes "Intro...".
                var name = string.IsNullOrEmpty(title) ? string.Empty : title + "...";
                var time = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
                var md5 = new Md5Helper().GetFileMd5Value(strNoteFile);
                var size = UtilityHelper.GetFileSize(strNoteFile);
                mUserResourceDA.UpdateResNoteInfo(resid, name, time, md5, size);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("笔记保存失败！[SaveNote]" + ex.ToString());

                return false;
            }
        }

        protected virtual void OpenNotePop(string id, string strFilePath, int pageNum, bool isReagOnly = false, double x = -1, double y = -1, bool isEdit = false)
        {
            // The single noteWin instance is reused. Its owner and callbacks are set again before
            // each show, and since the delegates bind to the virtual methods, subclass overrides
            // of SaveNote and DelNoteFromPDF are the ones called.
            noteWin.Owner = this;
            noteWin.SaveNoteDataCallBack = new SaveNoteData(SaveNote);
            noteWin.DelNoteCallback = new DelNote(DelNoteFromPDF);
            noteWin.ShowNote(id, strFilePath, pageNum, isReagOnly, x, y, isEdit);
        }

        /// <summary>
        /// Opens the note whose annotation content id equals id. It converts the page point into
        /// client coordinates so the popup can be placed near the annotation.
        /// </summary>
        protected virtual void OpenNotebyPoint(string id, int nPageNum, float left, float top)
        {
            try
            {

                // DicPageNumByIndex is keyed by page number and gives the viewer page index, which
                // is the reverse of the lookup used when the note was created.
                if (DicPageNumByIndex == null || !DicPageNumByIndex.ContainsKey(nPageNum))
                {
                    return;
                }
                int pageIndex = DicPageNumByIndex[nPageNum];
                double x = -1;
                double y = -1;
                string strId = string.Empty;
                string fileName = string.Empty;
                // Focus is given back to the viewer asynchronously, after this method returns.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ucReader.SetPDFFocus();
                }));
                PDFPageAnnots annots = ucReader.GetPageAnnots(pageIndex);
                if (annots == null)
                {
                    return;
                }
                // A linear scan where the first matching annotation wins; if none match, strId and
                // fileName stay empty and the popup is still opened with them.
                for (int i = 0; i < annots.GetAnnotsCount(); i++)
                {
                    PDFAnnot annot = annots.GetAnnot(i);
                    var content = annot == null ? null : annot.GetContents();
                    AnnotContentModel model = mJsHelper.JsonsDeserialize<AnnotContentModel>(content);
                    if (model != null && model.Id == id)
                    {
                        string userResFilePath = LantevanPathHelper.GetResUserFolder(CommonParamter.Instance.CurrentUserId);
                        System.Drawing.Point pagePoint = new System.Drawing.Point((int)(left), (int)(top));
                        int cx = -1;
                        int cy = -1;
                        // When the conversion fails, x and y stay -1.
                        if (ucReader.ConvertPageCoordToClientCoord(pageIndex, pagePoint, ref cx, ref cy))
                        {
                            x = cx;
                            y = cy;
                        }
                        strId = model.Id;
                        // model.FilePath is the bare file name stored by CreateNewNote, so it is
                        // joined with the current user's folder.
                        fileName = Path.Combine(userResFilePath, model.FilePath);
                        break;
                    }
                }
                mNoteResId = strId;
                OpenNotePop(strId, fileName, nPageNum, false, x, y, false);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("打开笔记弹窗失败！[OpenNotebyPoint]" + ex.ToString());
            }
        }

        /// <summary>
        /// Logs a tracking event each time noteWin becomes hidden, then clears mNoteResId.
        /// </summary>
        private void NoteWin_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Only Hidden goes on; Visible and Collapsed both return here.
                if (noteWin.Visibility != Visibility.Hidden)
                {
                    return;
                }

                // An empty id means the popup was for a new note (jx200012); otherwise the event
                // for the opened note id is logged together with the textbook id.
                if (string.IsNullOrEmpty(mNoteResId))
                {
                    TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx200012", Passive = TextbookID, FromPos = mClassPath + ".NoteWin_IsVisibleChanged" });
                }
                else
                {
                    TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx200308", Passive = mNoteResId, FromPos = mClassPath + ".NoteWin_IsVisibleChanged", Params = "教材id:" + TextbookID });
                }
                // Cleared so that the next hide does not report this note again unless it is
                // opened once more.
                mNoteResId = string.Empty;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        internal void OpenNote(string resId)
        {
            // Does nothing when there is no overlay.
            mTextbookOverlay?.ClickAddNote(resId);
        }
        #endregion

        #region OpenAnnotRes
        protected virtual void OpenAnnotRes(AnnotContentModel annotContent, string textBookId = "",bool isPopMenuRes=false)
        {
            // In the NetBook branch an invalid token blocks all opening unless the parameter
            // allows it; the refusal is only logged and no message is shown.
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.NetBook
                && SdkConstants.IsTokenInvalid
                && !CommonParamter.Instance.IsAllow2OpenResWindowWhenTokenInvalid)
            {
                LogHelper.Instance.Error("登录已过期或在其它设备登录，请重新登录。");
                return;
            }

            // Checked after the token test, so a null annotation in the blocked case is still
            // logged as expired login.
            if (annotContent == null)
            {
                return;
            }

            // Statistics run on another thread, are not awaited, and are skipped for journals.
            ThreadEx.Run(() =>
            {
                if (!IsJournal)
                {
                    DataStatistic?.OpenAnnotRes(annotContent.Id, annotContent.ResType.ToString());
                }
            });

            // Any ResType not listed here opens nothing; only the statistics call above runs.
            switch (annotContent.ResType)
            {
                case 6:
                    string userResFilePath = LantevanPathHelper.GetResUserFolder(CommonParamter.Instance.CurrentUserId);
                    mNoteResId = annotContent.Id;
                    // Notes open read-only when IsSeeMyBook is false.
                    bool isReagOnly = !CommonParamter.Instance.IsSeeMyBook;
                    OpenNotePop(annotContent.Id, Path.Combine(userResFilePath, annotContent.FilePath), annotContent.PageNum, isReagOnly);
                    break;
                case 5:
                    OpenUserRes(annotContent.Id);
                    break;

                case 1:
                case 2:
                case 7:
                case 8:
                case 11: //视频批注
                    OpenNQRes(annotContent,false, textBookId, isPopMenuRes);
                    break;
                case 9: //汉字卡片
                    OpenNQCharacterCard(annotContent,"", isPopMenuRes);
                    break;
            }
        }
        public void OpenAnnotRes2(AnnotContentModel annotContent,bool isPopMenuRes = false)
        {

            // The textbook id is the first 13 characters of the annotation id; Substring throws
            // for a shorter id.
            string textBookId = annotContent.Id.Substring(0, 13);
            OpenAnnotRes(annotContent, textBookId,isPopMenuRes);
        }

        /// <summary>
        /// Empty here, so calling it has no effect unless a subclass overrides it.
        /// </summary>
        public virtual void SetOpenRestDataStatistcs(int resType, string resId)
        {

        }

        /// <summary>
        /// 打开重难点汉字卡片
        /// </summary>
        public void OpenNQCharacterCard(AnnotContentModel annotContent, string cardId ="",bool isPopMenuRes = false)
        {

            // Passes false to SetToolbarDefaultFeature for courseware annotations and true
            // otherwise, then closes any open resource window before the card opens.
            SetToolbarDefaultFeature(!(annotContent is CoursewareAnnotContentModel), PlayerFeatures.Forward);
            mBookResHelper.CloseResWindow(true, true);

            BookResAnalyticsData analyticsData = new BookResAnalyticsData()
            {
                IsEmbeddedRes = true,
                ResId = annotContent.Id,
                BookId =TextbookID,
                WinId = cardId
            };
            var resModel = mResourcesDataAccess.GetResInfoByResId(annotContent.Id);
            // Any drawing is saved with an empty argument, and the draw mode is reset before the
            // card window opens.
            SaveDrawData("");
            ResetDrawModel(true);
            string resPath = string.Empty;
            // A nonzero result from CheckAndUpdApp uses the online card URL and returns without
            // logging the jx200305 event; zero uses card.html from the local tool folder. Either
            // way the title goes after '#', so title "X" gives "...?mode=0#X".
            if (AppUpdateHelper.Instance.CheckAndUpdApp(AppType.ChineseCharCard) != 0)
            {
                resPath = string.Format("{0}?mode=0#{1}", WebApiConstants.CHINESE_CHAR_CARD_URL, annotContent.Title);
                mBookResHelper.OpenH5Resource(resPath, annotContent.Id, WindowObjectType.QuestTipWindow, "", null, null, analyticsData, resModel);
                return;
            }
            resPath = Path.Combine(LantevanPathHelper.GetAppToolPath("1003"), "card.html");
            resPath = string.Format("{0}?mode=0#{1}", resPath, annotContent.Title);

            TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx200305", Passive = annotContent.Id, FromPos = mClassPath + ".OpenNQCharacterCard", Params = "教材id:" + TextbookID });
            mBookResHelper.OpenH5Resource(resPath, annotContent.Id, WindowObjectType.QuestTipWindow, "", null, null, analyticsData, resModel);
        }
        /// <summary>
        /// 打开批注文件
        /// </summary>
        public virtual async void OpenNQRes(AnnotContentModel annotContent, bool isClosePicView = true, string textBookId = "",bool isPopMenuRes=false)
        {
            // Works like OpenNQCharacterCard: toolbar setup first, then the open resource window
            // is closed, closing the picture view only when isClosePicView is true.
            SetToolbarDefaultFeature(!(annotContent is CoursewareAnnotContentModel), PlayerFeatures.Forward);
            mBookResHelper.CloseResWindow(isClosePicView, true);

            // ResType 1 opens a local flash file. Auto-play is on only when a textbook id was
            // supplied and the database value for that textbook is "1"; OpenAnnotRes2 supplies the
            // id.
            if (annotContent.ResType == 1)
            {
                var swfPath = await mResourcesDataAccess.GetResourceDownLaodPathAsync(annotContent.Id, true);

                bool isAutoPlay = false;
                if (!string.IsNullOrEmpty(textBookId))
                {
                    var isPlay = await mResourcesDataAccess.GetBookShouldTCountNumberFromDBByBookIdAsync(textBookId);
                    if (isPlay == "1")
                    {
                        isAutoPlay = true;
                    }
                }
                SaveDrawData();
                ResetDrawModel(true);
                mBookResHelper.OpenLocalResflash(swfPath, annotContent.Id, WindowObjectType.QuestTipWindow, "", annotContent.Title, null, isAutoPlay);
                return;
            }

            // The analytics data and resource record are built only for the non-flash types below.
            BookResAnalyticsData analyticsData = new BookResAnalyticsData()
            {
                IsEmbeddedRes = true,
                ResId = annotContent.Id,
                BookId = TextbookID,
                IdTrackingStatistics= annotContent.Id
            };
            // The pop-menu flag travels with the analytics data to the resource window.
            analyticsData.IsPopMenuRes = isPopMenuRes;
            var resModel = mResourcesDataAccess.GetResInfoByResId(annotContent.Id);
            switch (annotContent.ResType)
            {
                case 2://h5
                    // A nonzero update result stops H5 opening entirely; unlike types 7 and 8,
                    // there is no online fallback.
                    if (AppUpdateHelper.Instance.CheckAndUpdApp(AppType.InteractiveComponentsH5) != 0)
                    {
                        break;
                    }
                    string resPath = Path.Combine(LantevanPathHelper.GetAppToolPath(AppType.InteractiveComponentsH5.ToString()), annotContent.FilePath);
                    SaveDrawData();
                    ResetDrawModel(true);
                    mBookResHelper.OpenH5Resource(resPath, annotContent.Id, WindowObjectType.QuestTipWindow, "", null, annotContent.RefId, analyticsData, resModel);
                    break;
                case 7: //在线视频批注
                case 8: //文本批注
                    resPath = string.Empty;
                    // A nonzero update result opens the commentary page online, without saving
                    // drawing data; otherwise the local commentary.html is opened with the same
                    // query.
                    if (AppUpdateHelper.Instance.CheckAndUpdApp(AppType.CommentaryH5) != 0)
                    {
                        resPath = string.Format("{0}////?cw=960&ch=540&id={1}&resType={2}", WebApiConstants.COMMENTARY_H5_URL, annotContent.Id, resModel.ResType);
                        ResetDrawModel(true);
                        mBookResHelper.OpenH5Resource(resPath, annotContent.Id, WindowObjectType.QuestTipWindow, "", null, annotContent.RefId, analyticsData, resModel);
                        return;
                    }


                    resPath = Path.Combine(LantevanPathHelper.GetAppToolPath(AppType.CommentaryH5.ToString()), "commentary.html");
                    resPath = string.Format("{0}////?cw=960&ch=540&id={1}&resType={2}", resPath, annotContent.Id, resModel.ResType);
                    SaveDrawData();
                    ResetDrawModel(true);
                    mBookResHelper.OpenH5Resource(resPath, annotContent.Id, WindowObjectType.QuestTipWindow, "", null, annotContent.RefId, analyticsData, resModel);
                    break;
                case 11:
                    {
                        // Video: online it streams through the local proxy, as other media do;
                        // offline the downloaded file is served by the proxy.
                        string strVideoUrl = IsOnline ? GetMediaUrl(annotContent.Id) : await mResourcesDataAccess.GetModeResPropertyAsync(0, "downloadpath", annotContent.Id);
                        // An empty or blank URL opens no player.
                        if (string.IsNullOrWhiteSpace(strVideoUrl))
                        {
                            break;
                        }
                        if (!IsOnline)
                        {
                            // The online URL from GetMediaUrl already goes through the proxy, so
                            // only the offline download path is wrapped here.
                            strVideoUrl = MediaPlayerHelper.ResProxy.CreateProxyUrl(new HttpProxyParas() { Src = strVideoUrl });
                        }
                        SaveDrawData();
                        var playerPara = new PlayerPara()
                        {
                            FilePath = strVideoUrl,
                            Title = annotContent.Title,
                            PlayerMode = PlayerMode.Normal
                        };
                        mBookResHelper.OpenVideoResource(playerPara, analyticsData, annotContent.Id, resource: resModel, isPopMenuRes: isPopMenuRes);
                    }
                    break;
            }
        }
        #endregion
        #region OpenUserRes
        /// <summary>
        /// 获取图片的url
        /// </summary>
        /// <param name="resId">资源id</param>
        /// <param name="multipleImg">是否获取多张图片，如果是采用jsonSgl</param>
        /// <returns></returns>
        internal Task<List<string>> GetImageUrl(string resId,bool multipleImg=true)
        {
          // Runs on a background task: it requests the online-view record for resId, and a null
          // parse or any result code other than 110 is logged and gives an empty list. With
          // multipleImg, every images_url entry is returned in order; otherwise a single URL is
          // built from file_path_d.
          return TaskEx.Run(() =>
            {
                var results = new List<string>();
                string url = ConfigHelper.WebServerUrl;
                var data = HttpHelper.HttpGet(
                 Path.Combine(url, WebApiConstants.VIEW_RES_ONLINE) + $"?id={resId}", null, true, SecurityConst.SecurityKey);
                ViewResOnlineRoot play = JsonHelper.Instance.JsonsDeserialize<ViewResOnlineRoot>(data);
                if (play == null || play._APP_RESULT_OPT_CODE != 110)
                {
                    LogHelper.Instance.Error("请求在线播放时，服务器返回信息解析失败：" + data);
                    return results;
                }

                if (multipleImg)
                {
                    foreach (var item in play.res_info.images_url)
                    {
                        results.Add(item.url);
                    }
                }
                else
                {
                    results.Add(TransFileCommonHelper.GetResUrl(DeviceFlags.Touch, play.res_info.file_path_d));
                }

                return results;
            });
        }
        /// <summary>
        /// Builds the online audio/video URL with the access token, lets TkManager append its token
        /// info, then wraps it in a proxy URL marked as M3U8. Each call uses a new CacheId, so two
        /// calls for the same resId get separate cache entries.
        /// </summary>
        private string GetMediaUrl(string resId)
        {
            var url = $"{ConfigHelper.WebServerUrl}{WebApiConstants.VIEW_RES_AV_ONLINE}?resId={resId}&access_token={CommonParamter.Instance.AccToken.Token}";
            url = TkManager.AppendTokenInfo(url);
            return MediaPlayerHelper.ResProxy
              .CreateProxyUrl(new HttpProxyParas() { IsM3u8 = true, Src = url, CacheId = Guid.NewGuid().ToString("N") });
        }
        /// <summary>
        /// Sends the same request as GetImageUrl and returns the file_path_d URL, or an empty
        /// string when parsing fails or the code is not 110.
        /// </summary>
        private Task<string> GetH5Url(string resId)
        {
            return TaskEx.Run(() =>
            {
                string url = ConfigHelper.WebServerUrl;
                var data = HttpHelper.HttpGet(
                 Path.Combine(url, WebApiConstants.VIEW_RES_ONLINE) + $"?id={resId}", null, true, SecurityConst.SecurityKey);
                ViewResOnlineRoot play = JsonHelper.Instance.JsonsDeserialize<ViewResOnlineRoot>(data);
                if (play == null || play._APP_RESULT_OPT_CODE != 110)
                {
                    LogHelper.Instance.Error("请求在线播放时，服务器返回信息解析失败：" + data);
                    return string.Empty;
                }
                return TransFileCommonHelper.GetResUrl(DeviceFlags.Touch, play.res_info.file_path_d);
            });
        }
        /// <summary>
        /// Request and result are the same as GetH5Url: one URL from file_path_d, or an empty
        /// string on failure.
        /// </summary>
        private Task<string> GetGGBUrl(string resId)
        {
            return TaskEx.Run(() =>
            {
                string url = ConfigHelper.WebServerUrl;
                var data = HttpHelper.HttpGet(
                 Path.Combine(url, WebApiConstants.VIEW_RES_ONLINE) + $"?id={resId}", null, true, SecurityConst.SecurityKey);
                ViewResOnlineRoot play = JsonHelper.Instance.JsonsDeserialize<ViewResOnlineRoot>(data);
                if (play == null || play._APP_RESULT_OPT_CODE != 110)
                {
                    LogHelper.Instance.Error("请求在线播放时，服务器返回信息解析失败：" + data);
                    return string.Empty;
                }
                return TransFileCommonHelper.GetResUrl(DeviceFlags.Touch, play.res_info.file_path_d);
            });
        }
        /// <summary>
        /// Request and result are the same as GetH5Url: one URL from file_path_d, or an empty
        /// string on failure.
        /// </summary>
        private Task<string> GetPdfUrl(string resId)
        {
            return TaskEx.Run(() =>
            {
                string url = ConfigHelper.WebServerUrl;
                var data = HttpHelper.HttpGet(
                 Path.Combine(url, WebApiConstants.VIEW_RES_ONLINE) + $"?id={resId}", null, true, SecurityConst.SecurityKey);
                ViewResOnlineRoot play = JsonHelper.Instance.JsonsDeserialize<ViewResOnlineRoot>(data);
                if (play == null || play._APP_RESULT_OPT_CODE != 110)
                {
                    LogHelper.Instance.Error("请求在线播放时，服务器返回信息解析失败：" + data);
                    return string.Empty;
                }
                return TransFileCommonHelper.GetResUrl(DeviceFlags.Touch, play.res_info.file_path_d);
            });
        }
        public void OpenUserRes2(UserResourceModel model ,string pageId="")
        {
            string fullPath =  model.FullPath;
            // When FullPath is missing on disk, the same file name under the login user's folder
            // is used instead, without checking that it exists, so "D:\x\a.txt" becomes "<user
            // folder>\a.txt".
            if (!System.IO.File.Exists(model.FullPath))
            {
                fullPath = Path.Combine(LantevanPathHelper.GetResUserFolder(CommonParamter.Instance.LoginUserId), Path.GetFileName(model.FullPath));
            }
            OpenLocalUserRes(model.ID, fullPath, model.EcryType, pageId:pageId);
        }
        /// <summary>
        /// 打开用户资源
        /// </summary>
        /// <param name="id">用户资源id</param>
        public virtual void OpenUserRes(string id, Window owner = null)
        {
            try
            {
                UserResourceModel model = null;
                // With IsSeeMyBook false the record comes from GetCloudUserRes; otherwise it comes
                // from GetUserRes.
                if (!CommonParamter.Instance.IsSeeMyBook)
                {
                    model = GetCloudUserRes(id);
                }
                else
                {
                    model = GetUserRes(id);
                }


                if (model == null)
                {
                    CustomMessageBox.Info("用户资源不存在!", owner: owner ?? this);
                    return;
                }

                DataStatistic?.OpenUserRes(id, model.ResSourceType);

                var path = model.FullPath;
                // Goes to online preview when viewing others' books, or when a downloaded record's
                // converted local path is missing. The checks then run in order: NetBook branch
                // refusal, network state, supported format.
                if (!CommonParamter.Instance.IsSeeMyBook || (model.PosType == ViewModel.UserResourcePosType.Download &&
                    !System.IO.File.Exists(PathHelper.GetConvertPath(model.FullPath))))
                {
                    //转码服务器文件就不能被预览了

                    if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.NetBook)
                    {
                        CustomMessageBox.Info("抱歉不支持该文件预览，请同步后查看", owner: owner ?? this);
                        return;
                    }

                    if (!CommonParamter.Instance.GetInternetState)
                    {
                        CustomMessageBox.Info("当前网络不通，暂不能在线预览!", owner: owner ?? this);
                        return;
                    }



                    if (!BookResHelper.IsSupportFormat(model.FileFormat))
                    {
                        CustomMessageBox.Info("抱歉不支持该文件预览，请同步后查看", owner: owner ?? this);
                        return;
                    }
                    var param = string.Empty;
                    // Cloud records are sent with resFlag=1, while local records without a file
                    // send their format without the leading dot, so ".pdf" becomes "format=pdf".
                    if (!CommonParamter.Instance.IsSeeMyBook)
                    {
                        param = $"id={model.ID}&res_type=00&resFlag=1";

                    }
                    else
                    {
                        param = $"id={model.ID}&res_type=00&format={model.FileFormat?.TrimStart('.')}";
                    }

                    mBookResHelper.OpenOnlineRes(ExplorerHelper.ResPreviewPath, param, ucReader, model.ID,
                        WindowObjectType.QuestTipWindow, owner);
                    return;
                }
                if (!System.IO.File.Exists(path) && !string.IsNullOrEmpty(path))
                {
                    var names = path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    System.Text.StringBuilder sb = new System.Text.StringBuilder(200);
                    if (names != null && names.Length >= 6)
                    {
                        for (int i = names.Length - 6; i < names.Length; i++)
                        {
                            sb.Append(names[i] + "\\");
                        }

                        if (sb.Length > 0)
                        {
                            // Removes the trailing backslash added after the last segment.
                            sb.Remove(sb.Length - 1, 1);
                        }

                        path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sb.ToString());
                        // The record is updated only when the rebuilt file exists, but path is
                        // replaced in either case and passed on below.
                        if (File.Exists(path))
                        {
                            model.FullPath = path;
                            mUserResourceDA.UpdateUserRes(model);
                        }
                    }
                }

                // Reached both for existing files and for paths whose rebuild failed;
                // OpenLocalUserRes gets the owner passed into this method.
                OpenLocalUserRes(id, path, model.EcryType, owner);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("打开用户资源失败!" + ex.ToString());
            }
        }
        #endregion
    }
}
