/*
 * Opens a textbook in the reader window on a BackgroundWorker, then finishes the UI work when the
 * worker completes. mOpenTextBook_DoWork checks the user and book ids, reads the book's page
 * range, finds the encrypted PDF in the configured folders and opens it through OpenPDFByBookID
 * and OpenPDF. It stores the resulting position-to-page-number maps in the window's fields and
 * starts background loading of hot zones and resource tooltips. Failures are reported through
 * e.Result codes 1 to 4, which mOpenTextBook_RunWorkerCompleted turns into a message, a callback,
 * and either hiding the window or shutting down during class. On success it shows the overlays,
 * moves to the requested page and wires up the SDK events, while the helpers below restore the
 * saved layout and last page and record open time, offline operations and usage statistics.
 */
using SELMELIO.HttpProxy;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Microsoft.VisualBasic.Devices;
using lantevan.sdk.models;
using lantevan.sdk.reader.Converters;
using lantevan.sdk.reader.Lesson.Prepare.Views;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.dao;
using lantevan.sdk.utility.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// 教材阅读序
    /// </summary>
    public partial class BaseBookReader : Window
    {
        #region 事件

        /// <summary>
        /// 打开教材(异步操作，在线程里调用)
        /// </summary>
        private void mOpenTextBook_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is a (user id, book id, resource list) tuple. A missing tuple or an
            // empty id returns with e.Result left null, which the completion handler reads as code
            // 0, the success path.
            Tuple<string, string, List<UserResourceModel>> tupleObj = e.Argument as Tuple<string, string, List<UserResourceModel>>;
            if (tupleObj == null || String.IsNullOrEmpty(tupleObj.Item1) || String.IsNullOrEmpty(tupleObj.Item2))
            {
                return;
            }

            // Hot zones from the previously opened book are cleared first; GetHotePoint refills
            // this map later on a background thread.
            mDicPageHotPoint.Clear();

            string strUserid = tupleObj.Item1;
            string strBookid = tupleObj.Item2;
            // Bookmark data is synced before the book's metadata is checked, so this runs even
            // when the open later fails.
            SyncFDFBookmarkData(strBookid);
            //取教材信息
            int pdfStartIndex, pdfEndIndex, nBookFirstPageNum;
            TextbookModel bookInfo = this.mTextBookReaderVM.GetBookModel(strBookid);
            // BookS and BookE are the PDF positions where the body starts and ends, and PageS is
            // the printed number of the first body page. All three must parse as integers and
            // PageS must be at least 1; otherwise the open stops with code 1.
            if (bookInfo == null || !int.TryParse(bookInfo.BookS, out pdfStartIndex)
                || !int.TryParse(bookInfo.BookE, out pdfEndIndex) || !int.TryParse(bookInfo.PageS, out nBookFirstPageNum) || nBookFirstPageNum < 1)
            {
                LogHelper.Instance.Info(string.Format(@"根据教材ID：{0}，取得的教材信息错误!", strBookid));
                e.Result = 1;
                return;
            }

            bool isSubscibe = false;
            // A user id other than the logged-in user marks the book as subscribed, so no answers,
            // annotation file or download marks are loaded for it. For the user's own book the
            // cloud resource list is fetched on a separate task whose return value is discarded. A
            // failure there only sets mShowErrInfo, which the completion handler reads.
            if (!strUserid.Equals(CommonParamter.Instance.LoginUserId))
            {
                isSubscibe = true;
            }
            else
            {
                TaskEx.Run(() => { GetUserResList(strUserid, strBookid); });
            }

            String strEncrpytionType = "01";
            String pdfFilePath = string.Empty;
            // The first folder whose file exists wins; a folder's value is its name's spelling, not
            // an encryption type, so the file opens as "01". If none exists, the last candidate
            // path fails the check below with code 2.
            foreach (var item in SdkConstants.PdfFolders)
            {
                pdfFilePath = Path.Combine(LantevanPathHelper.GetAesEncPath(item.Key, strBookid), $@"{strBookid}{SdkConstants.PDF_SUFFIX}");
                if (File.Exists(pdfFilePath))
                {
                    break;
                }
            }
            // This check also covers an empty folder list, where the path stays empty.
            if (!File.Exists(pdfFilePath))
            {
                LogHelper.Instance.Info("教材文件不存在");
                e.Result = 2;
                return;
            }
            // The sidebar page is reset to -1 before the new book's page maps are installed.
            mSidebarPageNum = -1;

            //批注与笔记
            List<TopicAnswerModel> lstTopicAnswerModel = null;
            string strFdfFilePath = string.Empty;
            // Answers and the annotation file path are looked up only for the user's own book. A
            // subscribed book keeps a null answer list and an empty path, so OpenPDFByBookID
            // imports no annotations for it.
            if (!isSubscibe)
            {
                lstTopicAnswerModel = GetLastAnswerData(strUserid, strBookid);
                strFdfFilePath = GetFdfFile(strUserid, strBookid);
            }
            // Note sync starts before the PDF is opened, so it is already running if the open then
            // fails with code 3.
            NoteSyncManager.Instance.Start(strBookid);
            //读取教材信息
            OpenPDFFileParamter paramter = new OpenPDFFileParamter()
            {
                TextBookID = strBookid,
                PDFFilePath = pdfFilePath,
                FDFFilePath = strFdfFilePath,
                IsSubscibe = isSubscibe,
                UserID = strUserid,
                EncrpytionType = strEncrpytionType,
                BookPageIndexS = pdfStartIndex,
                BookPageIndexE = pdfEndIndex,
                BookFirstPageNum = nBookFirstPageNum
            };
            // OpenPDFByBookID returns (success, position→page number, page number→position, body
            // page numbers). Any failure there ends the open with code 3.
            var tVal = OpenPDFByBookID(paramter);

            if (tVal == null || !tVal.Item1)
            {
                e.Result = 3;
                return;
            }
            // The zoom is read after ZoomAuto ran in OpenPDFByBookID, so it records the fitted
            // zoom level.
            InitZoomLevel = ucReader.GetZoomLevel();
            this.TextbookID = strBookid;
            this.TextbookName = bookInfo?.Name;
            // Later page lookups, TextbookHelper and the page checks below all use these maps, so
            // they are assigned before those checks run.
            mDicIndexByPageNnum = tVal.Item2;
            mDicPageNumByIndex = tVal.Item3;
            mlstPageNum = tVal.Item4;
            // Only the user's own books get page download marks; a subscribed book has none.
            if (!isSubscibe)
            {
                GetTextBookResourceDownloadStatus(strBookid);
            }
            else
            {
                mDicPageResourceDownloadStatus.Clear();
            }

            // Answer data is loaded for both own and subscribed books; a subscribed book passes a
            // null list.
            LoadAnswerData(strUserid, strBookid, lstTopicAnswerModel);

            // Hot zones and tooltips load on a separate thread; the worker does not wait for them
            // before it completes.
            ThreadEx.Run(() =>
            {
                GetHotePoint(strBookid);
                GetResToolTip(strBookid);
            });

            // Two data-exchange modes force a page-limited open. This method only sets the flag
            // and never clears it.
            if (CommonParamter.Instance.DataExChangeType == ExChangeEnum.按页码包括大于页面 || CommonParamter.Instance.DataExChangeType == ExChangeEnum.按页码包括大于等于1页面)
            {
                OpenBookWithLimit = true;

            }
            // In a limited open the requested page must be one of the book's page numbers.
            // Otherwise the open fails with code 4, and the completion handler shows mInitPageNum
            // in its message.
            if (OpenBookWithLimit && !LstPageNum.Contains(mInitPageNum))
            {
                e.Result = 4;
                return;
            }
            // A targeted open needs the requested page to be a key of the page-number→position
            // map. A value of -1 skips this check.
            if (OpenBookPage && mInitPageNum != -1 && !mDicPageNumByIndex.ContainsKey(mInitPageNum))
            {
                e.Result = 4;
                return;
            }
            // TextbookHelper is given the page maps when it is constructed, so it is created only
            // after they are assigned.
            this.mTextbookHelper = new TextbookHelper(this.TextbookID, ucReader, DicIndexByPageNum, DicPageNumByIndex);
            this.mTextbookHelper.RemoveOnFormFieldModify = this.RemoveOnFormFieldModified;
            this.mTextbookHelper.AddOnFormFieldModify = this.AddOnFormFieldModified;

            //设置教材其他信息
            SetOtherInfo(strBookid, isSubscibe);

            // SetUserOperationHistory changes the reader's layout and page, so it is queued to the
            // UI thread rather than run on this worker thread.
            base.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.SetUserOperationHistory(strBookid, strUserid);
            }), new object[] { });

            //修改打开时间
            this.UpdateOpenTime(strUserid, strBookid);

            // This starts two fire-and-forget background jobs; nothing waits for them before the
            // worker completes.
            SendServerOpenBookInfo();
        }

        protected virtual string GetFdfFile(string strUserid, string strBookid)
        {
            // The annotation file sits in the user's per-book annotation folder and is named after
            // the book id with an .fdf extension. OpenPDFByBookID checks later whether it exists.
            string strFdfFilePath = Path.Combine(LantevanPathHelper.GetAnnotFolderPath(strUserid, strBookid), $@"{strBookid}.fdf");
            return strFdfFilePath;
        }

        /// <summary>
        /// Empty hook that subclasses can override. It runs on the worker thread after the page
        /// maps and TextbookHelper exist.
        /// </summary>
        protected virtual void SetOtherInfo(string bookId, bool isSubscribe = false)
        {

        }
        /// <summary>
        /// Fetches the resource list, going online when the connection check reports internet
        /// access. On any exception it sets mShowErrInfo, logs the error and falls back to the
        /// locally stored list for this user and book.
        /// </summary>
        protected virtual List<UserResourceModel> GetUserResList(string userId, string bookId)
        {
            List<UserResourceModel> userResList = null;
            try
            {
                var networkIsEnable = CommonHandle.GetInternetConnectedState() == ConnectedState.Internet;
                userResList = UserResourcesManager.Instance.GetUserResList(networkIsEnable, userId, bookId, true, true);
            }
            catch (Exception ex)
            {
                mShowErrInfo = true;
                LogHelper.Instance.Error("打开教材时获取云端资源出错。" + ex);
                userResList = mUserResourceDA.GetUserResourcesList(userId, bookId);
            }
            return userResList;
        }


        /// <summary>
        /// 打开教材完成(异步操作完成事件，安全线程里操作)
        /// </summary>
        private void mOpenTextBook_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Analytics event for the open. Request is set to "False" or "True" below,
                // according to the outcome, before the event is sent.
                var eventAct = new SELMELIO.DataAnalytics.Activity.EventActivity
                {
                    ActionId = "jx200002",
                    Passive = this.TextbookID,
                    FromPos = mClassPath + ".mOpenTextBook_RunWorkerCompleted"
                };
                // e.Result is read only when the worker did not throw. A null or non-integer
                // result leaves nResult at 0, which counts as success.
                int nResult = 0;
                if (e.Error == null && e.Result != null)
                {
                    int.TryParse(e.Result.ToString(), out nResult);
                }

                // Worker exceptions and codes 1, 2 and 3 all get the generic load-failure text;
                // only code 4 gets the page-number message.
                if (e.Error != null || nResult > 0)
                {
                    if (e.Error != null)
                    {
                        LogHelper.Instance.Error("打开教材线程失败！[]" + e.Error);
                    }

                    string errorInfo;
                    if (nResult == 4)
                    {
                        errorInfo = string.Format("页码不正确![页码：{0}]", mInitPageNum);
                        NotifyOpenBookReusltCallBack?.Invoke(false, this.TextbookID, errorInfo);
                    }
                    else
                    {
                        errorInfo = "教材加载失败!";
                        NotifyOpenBookReusltCallBack?.Invoke(false, this.TextbookID, "教材加载失败");
                    }
                    CustomMessageBox.Info(errorInfo, "确定", "", this);
                    eventAct.Request = "False";
                    TrackerManager.Tracker.OnEvent(eventAct);

                    // While a class is in progress, a failed open shuts down the whole application
                    // instead of just hiding the reader.
                    if (CommonParamter.Instance.CourseIsClassing)
                    {
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        HideBookWin();
                    }

                    return;
                }
                GetAuditInfo();
                eventAct.Request = "True";
                TrackerManager.Tracker.OnEvent(eventAct);
                CommonParamter.Instance.IsTeaching = false;
                // The overlay is maximized at the screen origin and owned by this window, so WPF
                // keeps it above this window and minimizes it with it.
                mTextbookOverlay.WindowState = WindowState.Maximized;
                mTextbookOverlay.Top = 0;
                mTextbookOverlay.Left = 0;
                mTextbookOverlay.Owner = this;
                mTextbookOverlay.Show();

                mLessonControllerOverlay.Top = 0;
                mLessonControllerOverlay.Left = 0;

                if (ucReader.Visibility != Visibility.Visible)
                {
                    ucReader.Visibility = Visibility.Visible;
                }
                
                mTextbookOverlay.ucChapter.InitData(this.TextbookID);
                this.SortMyTextBookCallBack?.Invoke();

                // The network warning toast appears only outside class. The flag is cleared in
                // either case, so the next open starts without it.
                if (mShowErrInfo && !CommonParamter.Instance.CourseIsClassing)
                {
                    ShowToastInfo(new ToastInfo()
                    {
                        Content = "网络不稳定，云端资源锚点获取失败",
                        IconType = ToastMessageIconType.WARNING
                    });
                }
                mShowErrInfo = false;

                // A limited open and a targeted open both go to mInitPageNum. OpenBookPage is then
                // reset, so later opens fall back to the saved last page in
                // SetUserOperationHistory.
                if (this.OpenBookWithLimit)
                {
                    this.GotoPageByPageNum(this.mInitPageNum);
                }
                else if (OpenBookPage)
                {
                    this.GotoPageByPageNum(this.mInitPageNum);
                }
                OpenBookPage = false;
                this.NotifyOpenBookReusltCallBack?.Invoke(true, this.TextbookID, "教材打开成功");

                //绑定sdk的各种事件
                InitPdfSDKEvent();

                ClearPageAnswerData();

                mBookToolBar.GetToolsModelData();
                base.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.Activate();
                    this.Focus();
                }), new object[] { });

                mTextbookOverlay.SetPageButtonVisible(true);

                //设置打开状态
                isBookOpened = true;
                // The default zoom is captured only on the first successful open, while it is
                // still 0; currentSacle is refreshed on every open.
                if (defaultSacle == 0)
                {
                    this.defaultSacle = this.ucReader.GetZoomLevel();
                }
                currentSacle = ucReader.GetZoomLevel();

                ResetPageControl();

                InitPdfCommentProperties();
                // In class mode the login control is hidden and ClassBegin runs only after all
                // page state is ready.
                if (CommonParamter.Instance.CourseIsClassing)
                {
                    TopTitleUserControl.HideLoginControl();
                    ClassBegin();
                }

                mTextbookOverlay.embededImageList.Init(this.TextbookID, ucReader);
                StartEmbededImageList();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
            finally
            {
                // The finally block always clears the opening flag and hides the loading lock,
                // whether the open succeeded, failed or threw.
                IsBookOpening = false;
                this.mTextbookCore.ucLock.Visibility = Visibility.Collapsed;
                this.mTextbookCore.ucLock.LoadingEnd();
                // For this branch type, an invalid token closes the reader through the overlay's
                // exit handler, even after a successful open.
                if (SdkConstants.PROJECT_BRANCH_TYPE == SELMELIO.Enums.ProjectBranchEnum.中央 && SdkConstants.IsTokenInvalid)
                {
                    LogHelper.Instance.Error("登录已过期或在其它设备登录，请重新登录。");
                    TextbookOverlay_OnExit(null, null);
                }
            }
        }
        #endregion

        #region Math方法

        /// <summary>
        /// 根据教材ID取得该教材的对应的Index到PageNum的字典数据 [外界调用比较频繁]
        /// </summary>
        /// <param name="paramter">打开教材参数</param>
        /// <param name="lstUserRes">用户资源列表</param>
        /// <returns>给定教材Id教材的Index到PageNum的字典数据</returns>
        private Tuple<bool, Dictionary<int, int>, Dictionary<int, int>, List<int>> OpenPDFByBookID(OpenPDFFileParamter paramter,List<UserResourceModel> lstUserRes = null)
        {
            // The default is a failed result with empty maps. It is returned on every early exit,
            // so callers only need to check Item1.
            var returnVal = new Tuple<bool, Dictionary<int, int>, Dictionary<int, int>, List<int>>(false, new Dictionary<int, int>(), new Dictionary<int, int>(), new List<int>());
            // Both a book id and a user id are required, and a null parameter object also fails.
            if (paramter == null || String.IsNullOrEmpty(paramter.TextBookID) || String.IsNullOrEmpty(paramter.UserID))
            {
                return returnVal;
            }
            var openFileSuccess = OpenPDF(paramter.PDFFilePath, paramter.TextBookID, paramter.EncrpytionType);
            if (!openFileSuccess)
            {
                return returnVal;
            }
            //自适应设置页面大小
            ucReader.ZoomAuto();
            //如果是两页两页显示，设置为两页两页
            ucReader.SetDoubleSheet();
            // The reader is set to auto zoom and double sheet before the page count is read. The
            // user's saved layout is applied later, on the UI thread, by SetUserOperationHistory.
            Tuple<List<int>, Dictionary<int, int>, Dictionary<int, int>, List<int>> pageInfo = null;
            // Type "00" files already carry a blank first and last page, which
            // GetTextBookPageInfoHaveBlankPage skips. For other types the page info is built from
            // the original count, and then a blank page the size of the first page is inserted at
            // the front and at the end. After that insertion, the 1-based key n from
            // GetTextBookPageInfo names the page now at position n, which matches the "00" scheme.
            if (paramter.EncrpytionType == "00")
            {
                pageInfo = this.GetTextBookPageInfoHaveBlankPage(paramter.BookPageIndexS, paramter.BookPageIndexE, paramter.BookFirstPageNum, ucReader.GetPDFPageCount());
            }
            else
            {
                pageInfo = this.GetTextBookPageInfo(paramter.BookPageIndexS, paramter.BookPageIndexE, paramter.BookFirstPageNum, ucReader.GetPDFPageCount());
                if (pageInfo != null && pageInfo.Item1.Count > 0)
                {
                    int pageWidth = (int)ucReader.GetPageWidth(0);
                    int pageHeight = (int)ucReader.GetPageHeight(0);
                    ucReader.InsertNewPage(0, pageWidth, pageHeight);
                    // The end position is read after the front insertion, so it already counts the
                    // new first page.
                    var pageCount = ucReader.GetPDFPageCount();
                    ucReader.InsertNewPage(pageCount, pageWidth, pageHeight);
                }
            }
            // An empty page list, for example from a page count of 0, fails the open before any
            // annotations are imported.
            if (pageInfo == null || pageInfo.Item1.Count == 0)
            {
                return returnVal;
            }
            if (!String.IsNullOrEmpty(paramter.FDFFilePath) && File.Exists(paramter.FDFFilePath))
            {
                // Annotations are imported after the blank pages are inserted, so they land on the
                // padded document.
                ucReader.ImportAnnotsFromFDFFile(paramter.FDFFilePath);
            }
            returnVal = new Tuple<bool, Dictionary<int, int>, Dictionary<int, int>, List<int>>(true, pageInfo.Item2, pageInfo.Item3, pageInfo.Item4);
            return returnVal;
        }
        /// <summary>
        /// 打开指定教材的PDF文件
        /// </summary>
        /// <param name="strPDFFile">文件路径</param>
        /// <param name="strBookID">教材Id</param>
        /// <returns>打开PDF文件是否成功</returns>
        private bool OpenPDF(string strPDFFile, string strBookID, string encrpytionType)
        {
            if (!File.Exists(strPDFFile))
            {
                LogHelper.Instance.Error("下载的教材文件不存在，教材路径：" + strPDFFile);
                //存在文件缺失的情况，提示错误
                return false;
            }
            //在异步线程里执行
            SELMELIO.Utilities.EncryptorHelper encrypotorHelper = new SELMELIO.Utilities.EncryptorHelper();

            // Only "00" and "01" are handled; any other type returns false.
            switch (encrpytionType)
            {
                case "00":// 新的教材源文件打开方式
                    {
                        // Type "00" opens the file directly, with a password that EncryptorHelper
                        // derives from the book id.
                        string pwd = encrypotorHelper.GetTextBookPwd(strBookID);
                        return ucReader.OpenFile(strPDFFile, pwd);
                    }
                case "01":
                    {
                        bool success = false;
                        byte[] bufferReult = null;
                        // Type "01" first decrypts the whole file into memory and opens the
                        // buffer. A false return from OpenBuffer is only logged and returned. An
                        // exception switches to the on-disk fallback in the catch block.
                        try//在内存数组打开
                        {
                            bufferReult = encrypotorHelper.FileDecrypt(strPDFFile);

                            success = ucReader.OpenBuffer(bufferReult, bufferReult.Length, "");
                            if (!success)
                            {
                                LogHelper.Instance.Error("教材解密到内存数组成功，调用mSDK.OpenBuffer()返回false，打开教材失败!");
                            }
                            return success;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Instance.Error("教材解密到内存数组失败！" + ex.ToString());
                            //解密到本地文件
                            string dataPath = LantevanPathHelper.GetDataFolderPath("01", strBookID);
                            var newfilePath = Path.Combine(dataPath, strBookID);
                            if (!Directory.Exists(dataPath))
                            {
                                Directory.CreateDirectory(dataPath);
                            }
                            if (File.Exists(newfilePath))
                            {
                                File.Delete(newfilePath);
                            }
                            if (bufferReult != null)
                            {
                                using (FileStream stream = new FileStream(newfilePath, FileMode.Create))
                                {
                                    stream.Write(bufferReult, 0, bufferReult.Length);
                                }
                            }
                            else
                            {
                                encrypotorHelper.FileDecrypt(strPDFFile, newfilePath);
                            }

                            // The decrypted copy first opens without a password. On success a
                            // time-stamped user password is set, the file is saved over itself and
                            // reopened with that password, so the copy left on disk is
                            // password-protected. If setting the password fails, the password-less
                            // open is kept and returned as success.
                            success = ucReader.OpenFile(newfilePath, "");
                            if (!success)
                            {
                                LogHelper.Instance.Error(String.Format("教材打开失败，mSDK.OpenFile(strFile, \"\")返回false。教材路径：" + newfilePath + "。"));
                            }
                            else
                            {
                                //教材保存后，再打开使用密码打开，打开后，修改密码，直接再次保存，将之前文件覆盖
                                string newPwd = "lantevan" + DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE1);
                                if (ucReader.SetUserPassword(newPwd))
                                {
                                    ucReader.Save();
                                    success = ucReader.OpenFile(newfilePath, newPwd);
                                }
                            }
                            return success;
                        }

                    }

                default:
                    {

                        return false;
                    }
            }



        }



        /// <summary>
        /// Imports annotations from an FDF file after moving each page reference one page later.
        /// The lines are read and written with the Windows-1252 code page.
        /// </summary>
        private void ImportAnnotInfo(string strfdf)
        {
            if (!File.Exists(strfdf)) return;
            Encoding encoding = Encoding.GetEncoding(1252);
           var lstFdfInfo= File.ReadLines(strfdf, encoding);
            List<string> lstTemp = new List<string>();
            foreach(var item in lstFdfInfo)
            {
                // A line changes only when "Page" appears after its first character and the four
                // characters that follow it, with any trailing '>' trimmed, parse as an integer.
                // Example: "/Page 12>>" gives " 12>", then " 12", then 12, so "Page 12" becomes
                // "Page 13".
                var index = item.IndexOf("Page");
                string newInfo = item;
                if(index>0 && int.TryParse(item.Substring(index+4, 4).TrimEnd('>'),out int oldPage))
                {
                    int newPage = oldPage + 1;
                    newInfo = item.Replace(string.Format("Page {0}", oldPage), string.Format("Page {0}", newPage));
                }
                lstTemp.Add(newInfo);
            }    

            // The shifted lines go to a temporary "_temp.fdf" file beside the source. It is
            // deleted before writing and again after the import, and the source file is left
            // unchanged.
            string strTempFdf = Path.Combine(Path.GetDirectoryName(strfdf), $@"{Path.GetFileNameWithoutExtension(strfdf)}_temp.fdf");
            UtilityHelper.DelFile(strTempFdf);
           
            File.WriteAllLines(strTempFdf, lstTemp.ToArray(), encoding);
            ucReader.ImportAnnotsFromFDFFile(strTempFdf);
            UtilityHelper.DelFile(strTempFdf);
        }

        /// <summary>
        /// 根据PDF书页和书页PageNum对应关系，得到书页地址和PageNum之间的对应关系
        /// </summary>
        /// <param name="nBookIndexS">起始页码</param>
        /// <param name="nBookIndexE">结束页码</param>
        /// <param name="nFirstPageNum">教材首个阅读页的页码</param>
        /// <param name="nTotalPageNum">教材的总页数</param>
        /// <returns></returns>
        private Tuple<List<int>, Dictionary<int, int>, Dictionary<int, int>, List<int>> GetTextBookPageInfo(int nBookIndexS, int nBookIndexE, int nFirstPageNum, int nTotalPageNum)
        {
            // Item1 collects every page number. Item2 maps 1-based PDF position to page number,
            // Item3 maps page number back to position, and Item4 lists only the body page numbers.
            var result = new Tuple<List<int>, Dictionary<int, int>, Dictionary<int, int>, List<int>>(new List<int>(), new Dictionary<int, int>(), new Dictionary<int, int>(), new List<int>());

            // A first page number below 1 or an empty document returns empty results, which
            // OpenPDFByBookID treats as failure.
            if (nFirstPageNum < 1 || nTotalPageNum < 1)
            {
                LogHelper.Instance.Error(String.Format("获取教材页码信息函数参数错误，nFirstPageNum：{0},nTotalPageNum:{1}.", nFirstPageNum, nTotalPageNum));
                return result;
            }

            int lastPageNum = nFirstPageNum - 1;
            int aftertextIndex = 0;
            string tempPageNum = string.Empty;
            // Pages before BookS get 1000 plus their position, and pages from BookS through BookE
            // get consecutive printed numbers starting at nFirstPageNum. Pages after BookE get
            // 3000 plus their count past the body, while the value fits in three digits. Example:
            // BookS 3, BookE 5, first number 1 and seven pages give 1001, 1002, 1, 2, 3, 3001,
            // 3002.
            for (int i = 0; i < nTotalPageNum; i++)
            {
                tempPageNum = string.Empty;
                int pageNum;
                if (i + 1 < nBookIndexS)
                {
                    tempPageNum = "1" + (i + 1).ToString().PadLeft(3, '0');
                    pageNum = int.Parse(tempPageNum);
                }
                else if (i + 1 <= nBookIndexE)
                {
                    lastPageNum++;
                    tempPageNum = "2" + lastPageNum.ToString().PadLeft(3, '0');
                    pageNum = lastPageNum;
                    result.Item4.Add(pageNum);
                }
                else
                {
                    aftertextIndex++;
                    tempPageNum = "3" + aftertextIndex.ToString().PadLeft(3, '0');
                    pageNum = int.Parse(tempPageNum);
                }
                // When two positions produce the same number, Item1 and Item3 keep the first
                // position. Item2 keys are distinct positions, so they never collide.
                if (!result.Item1.Contains(pageNum))
                {
                    result.Item1.Add(pageNum);
                }
                if (!result.Item2.ContainsKey(i + 1))
                {
                    result.Item2.Add(i + 1, pageNum);
                }
                if (!result.Item3.ContainsKey(pageNum))
                {
                    result.Item3.Add(pageNum, i + 1);
                }
            }
            return result;
        }
        /// <summary>
        /// 根据PDF书页和书页PageNum对应关系，得到书页地址和PageNum之间的对应关系
        /// </summary>
        /// <param name="nBookIndexS">起始序号</param>
        /// <param name="nBookIndexE">结束序号</param>
        /// <param name="nFirstPageNum">首个阅读页序号</param>
        /// <param name="nTotalPageNum">教材总页数</param>
        /// <returns></returns>
        private Tuple<List<int>, Dictionary<int, int>, Dictionary<int, int>, List<int>> GetTextBookPageInfoHaveBlankPage(int nBookIndexS, int nBookIndexE, int nFirstPageNum, int nTotalPageNum)
        {
            // Same result shape as GetTextBookPageInfo, but the keys run from position 1 through
            // nTotalPageNum-2, because position 0 and the last position are blank pages.
            var result = new Tuple<List<int>, Dictionary<int, int>, Dictionary<int, int>, List<int>>(new List<int>(), new Dictionary<int, int>(), new Dictionary<int, int>(), new List<int>());

            if (nFirstPageNum < 1 || nTotalPageNum < 1)
            {
                LogHelper.Instance.Error(String.Format("获取教材页码信息函数参数错误，nFirstPageNum：{0},nTotalPageNum:{1}.", nFirstPageNum, nTotalPageNum));
                return result;
            }
            int lastPageNum = nFirstPageNum - 1;
            int aftertextIndex = 0;
            string tempPageNum = string.Empty;
            // Example: BookS 3, BookE 5, first number 1 and nine pages give 1001 and 1002 at
            // positions 1 and 2, 1 to 3 at positions 3 to 5, and 3001 and 3002 at positions 6 and
            // 7. Positions 0 and 8 get nothing, and fewer than three pages yields an empty result.
            for (int i = 1; i < nTotalPageNum - 1; i++)//去掉首页和尾页的空白页
            {
                tempPageNum = string.Empty;
                int pageNum;
                if (i < nBookIndexS)
                {
                    tempPageNum = "1" + i.ToString().PadLeft(3, '0');
                    pageNum = int.Parse(tempPageNum);
                }
                else if (i <= nBookIndexE)
                {
                    lastPageNum++;
                    tempPageNum = "2" + lastPageNum.ToString().PadLeft(3, '0');
                    pageNum = lastPageNum;
                    result.Item4.Add(pageNum);
                }
                else
                {
                    aftertextIndex++;
                    tempPageNum = "3" + aftertextIndex.ToString().PadLeft(3, '0');
                    pageNum = int.Parse(tempPageNum);
                }
                if (!result.Item1.Contains(pageNum))
                {
                    result.Item1.Add(pageNum);
                }
                if (!result.Item2.ContainsKey(i))
                {
                    result.Item2.Add(i, pageNum);
                }
                if (!result.Item3.ContainsKey(pageNum))
                {
                    result.Item3.Add(pageNum, i);
                }
            }
            return result;
        }



        #endregion

        #region 用户数据及模块设置


        /// <summary>
        /// 设置用户操作记录
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="userId"></param>
        protected virtual void SetUserOperationHistory(string bookId, string userId)
        {
            // The layout comes from the user's stored settings: "2" means double sheet and any
            // other stored value means single sheet. When no settings are stored, the double-sheet
            // default is kept.
            OpenBookHistoryDataAccess operationHistoryDA = new OpenBookHistoryDataAccess();
            OpenBookHistoryModel model = operationHistoryDA.GetSettingHistoryInfo(userId);
            bool bIsDouble = true;
            if (model != null) //设置工具模块打开状态
            {
                //性能生态规则优化，默认值以两页两页显示
                if ("2".Equals(model.SheetLayout))
                {
                    ucReader.SetDoubleSheet();
                }
                else
                {
                    ucReader.SetSingeSheet();
                    bIsDouble = false;
                }
            }

            //开关从代码里写死（不显示了）
            CommonParamter.Instance.ResSwitch = true;
            // The resource switch is fixed on, and the hot-zone switch follows IsInternalUse.
            CommonParamter.Instance.HotZoneSwitch = CommonParamter.Instance.IsInternalUse ? true : false;


            OpenBookHistoryModel bookHisModel = operationHistoryDA.GetOpenBookHistoryInfo(bookId, userId);
            // The saved last page is used only when no limited or targeted page was requested. A
            // history with PageNum 0 or below leaves the page unchanged. With no history at all
            // the reader goes to 1001, the number GetTextBookPageInfo gives the first PDF page
            // when the body does not start at position 1.
            if (!OpenBookWithLimit && !OpenBookPage)
            {
                if (bookHisModel != null && bookHisModel.PageNum > 0)
                {
                    this.GotoPageByPageNum(bookHisModel.PageNum);
                }
                else if (bookHisModel == null)
                {
                    this.GotoPageByPageNum(1001);
                }
            }
            // The layout is applied again after navigation and stored in IsDoubleSheet, which sets
            // the toolbar button text at the end.
            CommonParamter.Instance.IsDoubleSheet = bIsDouble;
            if (bIsDouble)
            {
                ucReader.SetDoubleSheet();
            }
            else
            {
                ucReader.SetSingeSheet();
            }
            // ResSwitch was set true above and is inverted to false right before
            // Textbook_OnShowOrHideAnnots, so that handler runs with the switch off.
            CommonParamter.Instance.ResSwitch = !CommonParamter.Instance.ResSwitch;
            this.Textbook_OnShowOrHideAnnots();

            mBookToolBar.SetPageLayoutBtnText(CommonParamter.Instance.IsDoubleSheet);
        }

        /// <summary>
        /// 修改打开时间(修改用户对此教材的打开时间)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="bookId"></param>
        protected virtual void UpdateOpenTime(string userId, string bookId)
        {
            // The open time is written to the local store in the SDK date format. The same string
            // is passed to the callback, so the host's list shows the identical value.
            TransferTextBookDataAccess transfertextbookDA = new TransferTextBookDataAccess();

            string now = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
            transfertextbookDA.UpdateOpenTimeByID(userId, bookId, now);
            this.UpdateMyTextBookOpenTimeCallBack?.Invoke(bookId, now);
        }

        #endregion


        /// <summary>
        /// 发送服务器操作记录等
        /// </summary>
        private void SendServerOpenBookInfo()
        {
            // Both calls only queue work on background threads and return at once.
            DealOperateRecord();
            UploadOpenBookInfoSync();
        }

        /// <summary>
        /// 上传教材打开数据
        /// </summary>
        private void UploadOpenBookInfoSync()
        {
            ThreadEx.Run(() =>
            {
                try
                {
                    // Nothing is reported for journals or when no statistics object is set.
                    // Exceptions are logged and not rethrown.
                    if (!IsJournal && DataStatistic != null)
                    {
                        DataStatistic.OpenBooktime = DateTime.Now;
                        DataStatistic.OpenBook(TextbookID);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("打开教材上报详细信息出错。" + ex);
                }
            });
        }


        /// <summary>
        /// 保存教材操作记录
        /// </summary>
        private void DealOperateRecord()
        {
            ThreadEx.Run(() =>
            {
                try
                {
                    // A record is saved only when the internet state is reported as unavailable;
                    // an online open saves nothing here.
                    if (!CommonParamter.Instance.GetInternetState)
                    {
                        mRecordOper.SaveRecord(TextbookID, CommonParamter.Instance.LoginUserId, "1220");
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("DealTBOperateRecord出错：" + ex);
                }
            });
        }


        /// <summary>
        /// 获取当前教材所有热区及坐标
        /// </summary>
        /// <param name="bookid"></param>
        protected virtual void GetHotePoint(string bookid)
        {
            try
            {
                // The map is cleared at the start, so each call rebuilds it rather than appending
                // to it.
                mDicPageHotPoint.Clear();
                ResourcesDataAccess resDA = new ResourcesDataAccess();
                var list = resDA.GetResourcesInfoByTbid(bookid);
                if (list == null || list.Count == 0)
                {
                    return;
                }
                foreach (ResourcesModel item in list)
                {
                    // Only resources with link type 3, or gallery 4 or 6, count as hot zones.
                    if (item.LinkType == 3 || item.Gallery == 4 || item.Gallery == 6)
                    {
                        //OriTreePos 原文目录  tag对象(电子书1,  第117页118,  368.2826,  366.8522,  256.9389,  254.2125,  512)

                        string[] strOriTreePos = item.OriTreePos?.Split(',');
                        // OriTreePos is comma-separated: field 1 is the page index and fields 2 to
                        // 5 are left, top, right and bottom. A resource with fewer than six
                        // fields, or any value that fails to parse, is skipped.
                        if (strOriTreePos != null && strOriTreePos.Length >= 6 && int.TryParse(strOriTreePos[1], out int index) && float.TryParse(strOriTreePos[2], out float left) && float.TryParse(strOriTreePos[3], out float top) && float.TryParse(strOriTreePos[4], out float right) && float.TryParse(strOriTreePos[5], out float bottom))
                        {
                            PdfAnnotPoint sourcePoint = new PdfAnnotPoint() { Left = left, Top = top, Right = right, Bottom = bottom };

                            List<PdfAnnotPoint> lstResRect = null;
                            // Rectangles are grouped per page index: a new page is added with
                            // TryAdd, and an existing list is extended in place.
                            if (!mDicPageHotPoint.TryGetValue(index, out lstResRect))
                            {
                                lstResRect = new List<PdfAnnotPoint>();
                                lstResRect.Add(sourcePoint);
                                mDicPageHotPoint.TryAdd(index, lstResRect);
                            }
                            else
                            {

                                lstResRect.Add(sourcePoint);
                                mDicPageHotPoint[index] = lstResRect;
                            }

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("获取当前页码热区坐标失败。" + ex);
            }
        }

        protected virtual void GetResToolTip(string bookid)
        {
            // Old tooltips are cleared even when downloads are off or the book has no resources,
            // so none carry over to the new book.
            ClearAnnotTooltipList();
            if (CommonParamter.Instance.ResourceDownload != 1)
            {
                return;
            }
            ResourcesDataAccess resDA = new ResourcesDataAccess();
            var list = resDA.GetResourcesInfoByTbid(bookid);
            if (list == null || list.Count == 0)
            {
                return;
            }
            foreach (ResourcesModel item in list)
            {
                //先判断业务数据，不考虑用户类型（如果存在该用户类型有特殊业务数据存在，才会跳过，
                //因为前一版本时已经在分组时过滤，现在所有资源都下载，UI上需判断）
                if (CommonParamter.Instance.IsTeacher || String.IsNullOrEmpty(item.Yhlx) || item.Yhlx.ToLower() == "a07" || (!String.IsNullOrEmpty(CommonParamter.Instance.UserRole) && item.Yhlx.IndexOf(CommonParamter.Instance.UserRole, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    string[] strOriTreePos = item.OriTreePos?.Split(',');
                    // Field 1 must be a key of DicPageNumByIndex, and the mapped value becomes the
                    // tooltip's PageIndex. Resources with an unknown key or coordinates that do
                    // not parse are left out.
                    if (strOriTreePos != null && strOriTreePos.Length >= 6 && int.TryParse(strOriTreePos[1], out int pageIndex) && DicPageNumByIndex.ContainsKey(pageIndex) && MathConverter.TryObjectToFloat(strOriTreePos[2], out float left) && MathConverter.TryObjectToFloat(strOriTreePos[3], out float top) && MathConverter.TryObjectToFloat(strOriTreePos[4], out float right) && MathConverter.TryObjectToFloat(strOriTreePos[5], out float bottom))
                    {
                        int nIndex = DicPageNumByIndex[pageIndex];
                        // A LinkSort value that does not parse gives sort index 0.
                        int.TryParse(item.LinkSort, out int sortIndex);
                        AddAnnotTooltip(new AnnotTooltipModel()
                        {
                            Id = item.ResID,
                            Title = ResCaptionConverter.GetCaption(item),
                            PageIndex = nIndex,
                            Left = left,
                            Bottom = bottom,
                            Right = right,
                            Top = top,
                            SortIndex = sortIndex
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 解析课程包信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="isHot"></param>
        public void ParsingPackageData(string filePath, bool isHot = true)
        {
            // The window is created through the dispatcher, so this can be called from any thread.
            // It returns before the window exists.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var parsingWin = new ParsingPackageWindow(filePath);
                parsingWin.Show();
                parsingWin.Activate();

            }));
        }

        #region 事件

        /// <summary>
        /// Delegates the host assigns to receive reader notifications; each stays null until it is
        /// set.
        /// </summary>
        public StartClass StartClassCallback { get; set; }
        public NavigateToMenue NavigateToMenueCallBack { get; set; }

        public ExitReaderSyncData ExitReaderSyncDataCallBack { get; set; }

        public ExitReaderSaveAnswerData ExitReaderSaveAnswerDataCallBack { get; set; }
        #endregion
    }
}
