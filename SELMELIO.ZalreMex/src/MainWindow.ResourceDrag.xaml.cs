/*
 * Loads the user's resources for the open textbook, keeps a five-minute heartbeat with the web
 * server, uploads a profile photo and handles dragging resources onto textbook pages. Dragging
 * from the resource list starts at ResourceListDrag, which opens a ResMarkWindow. When that
 * window's ResourceDraged event fires, the drop handler turns the mouse position into a page box
 * with MousePointConvertPDFPagePoint. It then stores the resource through the AddUserRes endpoint,
 * DumpRes or the local data store, and draws it with AddUserResAnnot. Shared state includes
 * dispatcherTimer, mResMarkViewer and the reader control ucTBReader, whose refresh shows the new
 * annotations.
 */
using SELMELIO.ZalreMex.Extensions;
using System;
using System.Collections.Generic;
using System.Management;
using System.Windows;
using SELMELIO.Windows;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.View;
using SELMELIO.CalveNix;
using SELMELIO.Models;
using System.IO;
using SELMELIO.Logs;
using System.Drawing;
using Xilium.CefGlue.WindowsForms;
using Xilium.CefGlue;
using System.Threading;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.ViewModel;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.Net.Http;
using System.Timers;
using AxIxlaNia;
using SELMELIO.ZalreMex.Model;
using System.Collections;
using System.Windows.Controls;
using System.Web.Script.Serialization;
using SELMELIO.Data;
using ZenlaNix;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.ZaldeNix;
using SELMELIO.WmTouchDevice;
using SELMELIO.ZalreMex.View.InnerReaderControl;
using SELMELIO.Enums;
using SELMELIO.DragHelper;
using System.Net.Sockets;
using SELMELIO.Threading;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private void OpenMySubscribe(string userid, string path)
        {
            // With no user id, nothing is requested and the page script at the end is not run.
            if (string.IsNullOrEmpty(userid))
            {
                return;
            }
            try
            {
                // The textbook id is recorded in currenttbid before the request so the query and
                // later code use the same textbook.
                this.currenttbid = this.TextbookID;
                var url = ConfigHelper.WebServerUrl;
                var requestUrl = string.Format("/api/User/GetUserResources?userId={0}&tbId={1}",
                    userid, this.currenttbid);
                var url2 = System.IO.Path.Combine(url, requestUrl);

                // The request URL is built by plain concatenation, so WebServerUrl must not end
                // with a slash, or the path gets a doubled separator.
                var result = this.mHttpOper.HttpGet(url + requestUrl);
                var ret = this.mJsonOper.JsonsDeserialize<UserResourceJsonModel>(result);

                List<UserResourceModel> lstUserRes = new List<UserResourceModel>();
                // A null reply leaves the list empty and only the page script runs. A reply whose
                // UserResourcesList is null throws and ends in the catch below.
                if (ret != null && ret.UserResourcesList.Count > 0)
                {
                    lstUserRes = ret.UserResourcesList;
                }
                //匹配
                foreach (var item in lstUserRes)
                {
                    // The second comma-separated field of OriTreePos is read as the page number;
                    // for "x,7" PageNum becomes 7. Items with fewer than two fields or a
                    // non-numeric second field are skipped.
                    var mOriTreeArr = item.OriTreePos?.Split(',');
                    if (mOriTreeArr != null && mOriTreeArr.Length >= 2)
                    {
                        int pageNum = 0;
                        if (int.TryParse(mOriTreeArr[1], out pageNum))
                        {
                            item.PageNum = pageNum;

                            // Only items of the RISE cloud type are downloaded; other items only
                            // get their PageNum set.
                            if (item.PvtbizType == ApplicationConsts.RISE_CLOUD_RES_TYPE)
                            {
                                // A resource whose path lookup fails is skipped; later items are
                                // still downloaded and the page script at the end still runs.
                                var res_path_info_res = UserResourcesManager.Instance.GetUserResInfo(item, userid);
                                if (!res_path_info_res.Item1)
                                {
                                    continue;
                                }

                                var toosPath = res_path_info_res.Item2;
                                var resPath = res_path_info_res.Item3;
                                var deviceFlags = res_path_info_res.Item4;

                                // A new DownloadHelper is made for each item; the file goes from
                                // the tools path to the resource path with the device flags from
                                // the lookup.
                                var downLoadHelper = new DownloadHelper();
                                downLoadHelper.DownLoadFile2Path(toosPath, resPath, item, true, deviceFlags);
                            }
                        }
                    }
                }
                // The page script and hiding the resource browser are queued to the window's
                // dispatcher rather than run inline.
                Dispatcher.BeginInvoke(new Action(delegate
                {
                    MainBrowser.ExecuteJavaScript("initResourceInfoLocal()", "", 0);
                    this.ShowResBrowser(false);
                }));
            }
            catch (Exception ec)
            {
                LogHelper.Instance.Error(ec.ToString());
                // On any failure the current user is reset to the logged-in user before the
                // resource browser is hidden.
                CommonParamter.Instance.CurrentUserId = CommonParamter.Instance.LoginUserId;
                ShowResBrowser(false, "");
            }
        }
        /// <summary>
        /// 心跳函数
        /// </summary>
        private void HeartBeatMethod()
        {
            try
            {
                // An existing timer is unhooked and disposed first, so calling this again restarts
                // the count and never leaves two timers sending heartbeats.
                if (dispatcherTimer != null)
                {
                    dispatcherTimer.Elapsed -= DispatcherTimer_Elapsed;
                    dispatcherTimer.Stop();
                    dispatcherTimer.Enabled = false;
                    dispatcherTimer.Dispose();
                    dispatcherTimer = null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
            // The Elapsed handler is attached before Start so the first tick is not missed. Five
            // minutes is 300000 milliseconds.
            dispatcherTimer = new System.Timers.Timer();
            dispatcherTimer.Elapsed += DispatcherTimer_Elapsed;
            dispatcherTimer.Interval = TimeSpan.FromMinutes(5).TotalMilliseconds;
            dispatcherTimer.Start();
        }
        /// <summary>
        /// 每5分钟计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DispatcherTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the HTTP call
                // here does not block the UI.
                var http = new HttpHelper();
                var url = ConfigHelper.WebServerUrl + "/api/User/HeartBeat";
                var result = http.HttpGet(url);
                // Any non-empty reply counts as success; its content is not parsed.
                if (!string.IsNullOrEmpty(result))
                {
                    // The reader control belongs to the UI thread, so the resource refresh script
                    // is marshalled through the dispatcher.
                    Dispatcher.BeginInvoke(new Action(delegate
                    {
                        if (ucTBReader != null)
                        {
                            // The login user id is inserted into the script without quotes, so it
                            // is passed as a bare script value.
                            var js = string.Format("initResourceInfo({0})", CommonParamter.Instance.LoginUserId);
                            ucTBReader.ucReader.ExecuteJsAsync(js);
                        }
                    }));
                }
            }
            catch (Exception ec)
            {
                LogHelper.Instance.Error("发送心跳失败：" + ec.ToString());
            }
        }
        /// <summary>
        /// /结束心跳计时器
        /// </summary>
        private void DisposeHeartBeat()
        {
            // Same teardown as at the start of HeartBeatMethod; after this dispatcherTimer is null
            // until HeartBeatMethod runs again.
            if (dispatcherTimer != null)
            {
                dispatcherTimer.Elapsed -= DispatcherTimer_Elapsed;
                dispatcherTimer.Stop();
                dispatcherTimer.Enabled = false;
                dispatcherTimer.Dispose();
                dispatcherTimer = null;
            }
        }
        /// <summary>
        /// 资源库上传头像
        /// </summary>
        /// <param name="uploadPath"></param>
        /// <returns></returns>
        public string UploadUserPhoto(string uploadPath)
        {
            string filename = string.Empty;
            try
            {
                // The photo to send is the reduced image made earlier by mReduceImageOper; an
                // empty name means there is nothing to upload and an empty string is returned.
                string photoName = mReduceImageOper.GetReducedImageFullName();
                if (string.IsNullOrEmpty(photoName))
                {
                    return filename;
                }
                FileInfo photoInfo = new FileInfo(photoName);
                if (!photoInfo.Exists)
                {
                    CustomMessageBox.Info("选择的图片已经不存在了！", "提示", "", null);
                    return filename;
                }
                // The limit is 2 * 1024 * 1024 = 2097152 bytes; a file of 2097153 bytes is
                // refused.
                if (photoInfo.Length > 2 * 1024 * 1024)
                {
                    CustomMessageBox.Info("图片超过规定大小（2Mb）！", "提示", "", null);
                    return filename;
                }

                // A new GUID name keeps uploads from overwriting each other, while the original
                // extension is kept.
                string fileNewname = Guid.NewGuid().ToString() + Path.GetExtension(photoName);
                // Only the first character is removed, so "/photos" becomes "photos" and "\\srv\x"
                // becomes "\srv\x".
                if (uploadPath.StartsWith(@"\\") || uploadPath.StartsWith(@"/"))
                {
                    uploadPath = uploadPath.Substring(1);
                }
                bool isOk = mUploadOper.UploadUserPhoto(photoName, uploadPath, fileNewname);
                if (!isOk)
                {
                    // If the main upload fails, the download device's first three fields form a
                    // share path: "\\" + field0 + "\" + field1 + field2, for example fields "h",
                    // "s", "\p" give \\h\s\p. The file is then posted there in 1024-byte chunks.
                    var deviceInfos = new DevicesDataAccess().GetDeviceInfo((int)Enums.DeviceType.DownLoad);
                    if (deviceInfos == null || deviceInfos.Count < 3)
                    {
                        return string.Empty;
                    }
                    var otherPath = @"\\" + deviceInfos[0] + @"\" + deviceInfos[1] + deviceInfos[2];
                    isOk = mHttpOper.HttpPostFile(otherPath, photoName, uploadPath, fileNewname, 1024);
                }
                // filename stays empty when both uploads fail, and the two page scripts below
                // still run with an empty string.
                if (isOk)
                {
                    filename = Path.Combine(uploadPath, fileNewname);
                }
                // A name that starts with "/" but not with "\\" gets "\\" put in front.
                if (!filename.StartsWith(@"\\") && filename.StartsWith(@"/"))
                {
                    filename = @"\\" + filename;
                }
                // Backslashes are doubled so the script string keeps the path's separators.
                string js = @"updateVideoUserPic('" + filename.Replace(@"\", @"\\") + "')";
                MainBrowser.ExecuteJavaScript(js, "", 0);
                js = @"updateUserPic('" + filename.Replace(@"\", @"\\") + "')";
                MainBrowser.ExecuteJavaScript(js, "", 0);

                //如果删除失败，不影响正常的使用
                try
                {
                    // The reduced copy is deleted after the upload attempt, whether it succeeded
                    // or not.
                    photoInfo.Delete();
                }
                catch (Exception ec)
                {
                    LogHelper.Instance.Error(ec);
                }

            }
            catch (Exception ec)
            {
                // Any exception in the steps above, not only a missing file, shows the "image no
                // longer exists" message. The method then returns whatever filename held at that
                // point.
                CustomMessageBox.Info("选择的图片已经不存在了！", "提示", "", null);
                LogHelper.Instance.Error("指定上传用户头像的路径失败:" + ec.ToString());
            }
            return filename;
        }

        /// <summary>
        /// 激活图书浏览器窗体
        /// </summary>
        private void ActiveMainWindow()
        {
            try
            {
                // Send is the highest dispatcher priority, so activation runs ahead of other
                // queued UI work.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(delegate
                {
                    if (!this.IsActive)
                        this.Activate();

                    IntPtr handle = ucTBReader.ucReader.ReaderWnd;
                }));

            }
            catch (Exception ec)
            {
                LogHelper.Instance.Error(ec);
            }
        }

        /// <summary>
        /// 保存登录信息，重新启动时使用
        /// </summary>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        /// <param name="isAutoLogin"></param>
        private void SaveLoginInfo(string username, string pwd, bool isAutoLogin)
        {
            // Only passes the values on to mLoginOper; it decides how they are stored.
            mLoginOper.SaveLoginInfo(username, pwd, isAutoLogin);
        }

        #region 文件下载
        public void TextBookDownload(string tbId, int downType)
        {
            // The download is queued to the UI dispatcher, so this returns at once and the work on
            // mMainVM runs later on the UI thread.
            Action action = () =>
            {
                mMainVM.TextBookDownload(tbId, downType);
            };
            Dispatcher.BeginInvoke(action);
        }
        #endregion

        #region 资源列表拖动到课本中涉及的方法或事件
        public void MyResourceDownload(string resid, string srtType)
        {
            // One provider is built per drag and filled on the worker thread before it is wrapped
            // in the DataObject.
            ResDataObjectProvider mDataObjectProvider = new ResDataObjectProvider();

            // This runs off the UI thread. The drag is started back on the UI thread (OLE drag and
            // drop needs it); the message boxes open there by themselves.
            ThreadEx.Run(() =>
            {
                ResourceFormatType dragType;
                // "ELBEDOR" resources are cloud toolkits found by id: the type check uses resid +
                // ".CR", and the id itself is used as tool and source id.
                if (srtType == "ELBEDOR")
                {
                    dragType = LibCommon.GetResourceDragType(resid + ".CR");

                    // Media resources are not dragged; only a notice is shown.
                    if (dragType != ResourceFormatType.Media)
                    {
                        mDataObjectProvider.CurTool = resid;
                        mDataObjectProvider.CurSrcId = resid;
                        mDataObjectProvider.CurSrcType = "CloudToolkits";
                        mDataObjectProvider.CurUserId = CommonParamter.Instance.LoginUserId;

                        // Prepare is called on the filled provider before the DataObject is built,
                        // and its result is not used here.
                        var result = new LibDragOperation().Prepare(mDataObjectProvider);
                        DragDropEffects dragDropEffect = DragDropEffects.Copy | DragDropEffects.Link;
                        dragDropEffect = DragDropEffects.Copy;

                        DataObject dataObject = new DataObject(mDataObjectProvider);

                        // Dispatcher.Invoke blocks this worker thread until DoDragDrop returns on
                        // the UI thread, that is, until the drop or cancel. Copy and Link are both
                        // allowed.
                        dragDropEffect = Dispatcher.Invoke(() => DragDrop.DoDragDrop(this, dataObject, dragDropEffect | DragDropEffects.Link));
                    }
                    else
                    {
                        CustomMessageBox.Info("暂不支持该格式，请前往错题重现中开启，谢谢！");

                        return;
                    }
                }
                else
                {
                    // Local resources sit in a folder named after the part before the first dot.
                    // For resid "abc.mp4" the path is root + "abc\abc.mp4".
                    var splitobj = resid.Split('.');

                    var resRoot = LibCommon.GetLocalFlagPath() + "CommonResources\\UserResources\\";
                    var resPath = resRoot + splitobj[0] + "\\" + resid;

                    // The containment check comes before File.Exists, so an id whose segments
                    // would lead outside UserResources is refused with the same not-found message.
                    if (!IsPathInFolder(resRoot, resPath) || !File.Exists(resPath))
                    {
                        CustomMessageBox.Info("该资源不存在，或已被移动，请重新下载资源");

                        return;
                    }

                    dragType = LibCommon.GetResourceDragType(resPath);

                    if (dragType != ResourceFormatType.Media)
                    {
                        // The tool id is the full path with each backslash turned into "-":
                        // C:\r\a.pdf gives "R-CustomTools-C:-r-a.pdf".
                        string resIdChange = "R-CustomTools-" + resPath.Replace("\\", "-");

                        mDataObjectProvider.CurTool = resIdChange;
                        mDataObjectProvider.CurSrcType = "CustomTools";
                        mDataObjectProvider.CurSrcId = resIdChange;
                        mDataObjectProvider.CurUserId = CommonParamter.Instance.LoginUserId;

                        var result = new LibDragOperation().Prepare(mDataObjectProvider);
                        DragDropEffects dragDropEffect = DragDropEffects.Copy | DragDropEffects.Link;
                        dragDropEffect = DragDropEffects.Copy;

                        DataObject dataObject = new DataObject(mDataObjectProvider);

                        dragDropEffect = Dispatcher.Invoke(() => DragDrop.DoDragDrop(this, dataObject, dragDropEffect | DragDropEffects.Link));
                    }
                    else
                    {
                        CustomMessageBox.Info("暂不支持该格式，请前往错题重现中开启，谢谢！");

                        return;
                    }
                }
                return;
            });
        }

        private static bool IsPathInFolder(string folder, string path)
        {
            try
            {
                // GetFullPath resolves ".." and relative parts, so the compare works on the real
                // target. For example, root\..\x does not match root.
                var root = System.IO.Path.GetFullPath(folder);
                // Adding the trailing separator stops a sibling such as C:\a\resX from matching
                // the root C:\a\res.
                if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    root += System.IO.Path.DirectorySeparatorChar;
                }
                var full = System.IO.Path.GetFullPath(path);
                // The compare ignores case, as Windows paths do.
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Paths GetFullPath cannot handle, such as those with invalid characters, count as
                // outside the folder.
                return false;
            }
        }

        /// <summary>
        /// 1、可将列表拖到教材窗口
        /// 2、显示区分线
        /// 3、资源批注浏览窗体Close时，调用JS清理临时列表中的引用相关内存
        /// </summary>
        public void ResourceListDrag(string resId, string posType, string resType)
        {
            // Only one mark window exists at a time: the old one is closed before a new one takes
            // the field.
            if (mResMarkViewer != null)
            {
                mResMarkViewer.Close();
            }
            // Handlers are attached before Show so the first drag-over or drop on the new window
            // is caught.
            mResMarkViewer = new ResMarkWindow();
            mResMarkViewer.ResourceDraged += new ResMarkWindow.ResourceDragedHandle(mResMarkViewer_ResourceDraged);
            mResMarkViewer.DragOver += new DragEventHandler(mResMarkViewer_DragOver);
            mResMarkViewer.Closed += new EventHandler(mResMarkViewer_Closed);
            mResMarkViewer.ResId = resId;
            mResMarkViewer.PosType = posType;
            mResMarkViewer.ResType = resType;
            // Topmost keeps the mark window above the main window while the user drags from it.
            mResMarkViewer.Topmost = true;
            mResMarkViewer.Show();

            // The inner reader window, if open, is hidden and shown again once the topmost mark
            // window is up.
            if (mInnerReaderWindow != null)
            {
                mInnerReaderWindow.Hide();
                mInnerReaderWindow.Show();
            }
        }

        /// <summary>
        /// 资源浏览器关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mResMarkViewer_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// As soon as something is dragged over the mark window, the resource browser is hidden so
        /// the textbook page under it can take the drop.
        /// </summary>
        void mResMarkViewer_DragOver(object sender, DragEventArgs e)
        {
            ShowResBrowser(false, "");
        }

        /// <param name="dropPoint">鼠标相对于屏幕的坐标</param>
        void mResMarkViewer_ResourceDraged(string resId, string posType, string resType, System.Windows.Point dropPoint, DragEventArgs e)
        {
            // The mark window is closed first, so it is gone even when the drop is refused below.
            mResMarkViewer.Close();

            try
            {
                // The drop position is read again from the reader's current mouse point; dropPoint
                // is not used. Returns with no change if the pointer is off every page.
                var tupleConvertVal = MousePointConvertPDFPagePoint();
                if (!tupleConvertVal.Item1)
                    return;

                int pageIndex = tupleConvertVal.Item2; //从0开始
                int pageNum = GetPageNum(pageIndex); //将pageIndex值转化为pageNum值，从1开始。
                if (pageNum < 1) //去除任何不合理的pageNum
                {
                    return;
                }

                // With the tuple order from MousePointConvertPDFPagePoint, a page at X=100, Y=50,
                // W=600, H=800 and a mouse at (300,400) give x1=290, x2=410, y1=310, y2=390.
                var x2 = tupleConvertVal.Item4;  //mouse写入的批注的右上角矩形的相对于pdf内容p页面的坐标点
                var y2 = tupleConvertVal.Item6;

                var x1 = tupleConvertVal.Item3;
                var y1 = tupleConvertVal.Item5;

                // Only drops that carry a UserResourceModel are handled; any other data is
                // ignored.
                if (!e.Data.GetDataPresent(typeof(UserResourceModel)))
                {
                    return;
                }
                var cloudRes = e.Data.GetData(typeof(UserResourceModel)) as UserResourceModel;
                if (cloudRes == null)
                {
                    return;
                }

                //本地库的资源
                bool mUserResCloudID = false;
                // A non-empty OriTreePos means the resource already has a place in a textbook; the
                // flag is read before OriTreePos is replaced below.
                if (!string.IsNullOrEmpty(cloudRes.OriTreePos))
                {
                    mUserResCloudID = true;
                }

                cloudRes.Tbid = this.TextbookID;
                cloudRes.TbName = this.TextbookName;
                // The chapter code, name and keywords for the drop page become the resource's tree
                // fields; with no chapter info nothing is saved.
                var tuplePageNumValue = mMainVM.GetChapterInfo(this.TextbookID, pageNum);
                if (tuplePageNumValue == null)
                {
                    LogHelper.Instance.Error(string.Format("获取Tbid={0}, 页面{1}下的教材目录异常!", this.TextbookID, pageNum));
                    return;
                }
                cloudRes.OriTreeCode = tuplePageNumValue?.Item1;
                cloudRes.OriTreeName = tuplePageNumValue?.Item2;
                cloudRes.Keywords = tuplePageNumValue?.Item3;

                cloudRes.PageNum = pageNum;
                // For page 5 and the sample numbers above, the stored position is
                // "page5,290,410,310,390".
                string mTempPosition = "page" + pageNum.ToString() + "," + x1 + "," + x2 + "," + y1 + "," + y2;
                cloudRes.OriTreePos = mTempPosition;

                // POSTYPE_CF resources get PosType 2. The user's own resources that are not of the
                // RJ type are either given a new title and copied by DumpRes or posted to
                // AddUserRes; all others go straight to DumpRes.
                if (posType == ApplicationConsts.POSTYPE_CF)
                {
                    try
                    {
                        cloudRes.PosType = 2;
                        if (cloudRes.Creator == CommonParamter.Instance.LoginUserId && resType != ApplicationConsts.RJ_CLOUD_RES_TYPE)
                        {
                            if (mUserResCloudID)
                            {
                                // A title for the already-placed resource is taken from
                                // mUserResOper and shown for editing; cancelling the dialog stores
                                // nothing.
                                var title = this.mUserResOper.GetDragLocalUserResourceTitle(cloudRes.Creator, cloudRes.Tbid, cloudRes.Title);

                                TextBookCaptureTitle captureTitle = new View.TextBookCaptureTitle();
                                captureTitle.lblInfo.Text = "资源批注已经存在,请输入你的个人知识点:";
                                captureTitle.TitleName = title;
                                captureTitle.Owner = this;
                                var result = captureTitle.ShowDialog();
                                if (!result.HasValue || !result.Value)
                                {
                                    return;
                                }

                                cloudRes.Title = captureTitle.TitleName;

                                DumpRes(cloudRes, pageNum, resType);
                            }
                            else
                            {
                                // The server endpoint takes a JSON list, so the single resource is
                                // wrapped in a one-item list.
                                List<UserResourceModel> lstResource = new List<UserResourceModel>();
                                lstResource.Add(cloudRes);
                                var lstResourceStr = mJsonOper.ListToJson<UserResourceModel>(lstResource);
                                Dictionary<string, string> postsub = new Dictionary<string, string>();
                                postsub.Add("userRes", lstResourceStr);
                                var addRet = WebRequestHelper.HttpPostRequest("api/User/AddUserRes", postsub);
                                var retdata = mJsonOper.JsonsDeserialize<ReturnJsonUserResourcesModel>(addRet);
                                // Only after the server confirms is the annotation drawn, the
                                // reader refreshed and the resource saved locally. The tracking
                                // event below is sent whether or not it succeeded.
                                if (retdata != null && retdata.Result == CommonParamter.BOOLTRUE)
                                {
                                    //添加上下文资源
                                    AddUserResAnnot(cloudRes, false);
                                    ucTBReader.ucReader.Refresh();

                                    mUserResourceDA.SaveUserRes(cloudRes);
                                }
                                else
                                {
                                    CustomMessageBox.Info("引用上下文资源失败，请重试！", "提示", "", this);
                                    LogHelper.Instance.Error(string.Format("引用上下文资源失败, ResID={0}无法找到.", cloudRes.ID));
                                }
                                TrackerManager.Tracker.OnEvent(new EventActivity
                                {
                                    ActionId = DataAnalyticsID.RES_REF,
                                    Passive = cloudRes.ID,
                                    FromPos = DataAnalyticsID.REF_FROM_RESLIB,
                                    Params = string.Format("CloudResModel={0}", lstResourceStr),
                                    Request = System.IO.Path.Combine(ConfigHelper.WebServerUrl, "api/User/AddUserRes"),
                                    RetCode = retdata?.Result,
                                });
                            }
                        }
                        else
                        {
                            DumpRes(cloudRes, pageNum, resType);
                        }
                    }
                    catch (Exception ec)
                    {
                        LogHelper.Instance.Error(ec);
                        CustomMessageBox.Info("拖动资源失败，请重试！", "提示", "", this);
                    }
                }
                else if (posType == ApplicationConsts.RISE_CLOUD_RES_TYPE || posType == ApplicationConsts.POSTYPE_CG)
                {
                    if (mUserResCloudID)
                    {
                        //已经添加过批注
                        var title = this.mUserResOper.GetDragLocalUserResourceTitle(cloudRes.Creator, cloudRes.Tbid, cloudRes.Title);

                        TextBookCaptureTitle captureTitle = new View.TextBookCaptureTitle();
                        captureTitle.lblInfo.Text = "资源批注已经存在,请输入你的个人知识点:";
                        captureTitle.TitleName = title;
                        captureTitle.Owner = this;
                        var result = captureTitle.ShowDialog();
                        if (!result.HasValue || !result.Value)
                        {
                            return;
                        }

                        cloudRes.Title = captureTitle.TitleName;

                        //添加一条批注
                        cloudRes.ID = cloudRes.OriTreeCode + ApplicationConsts.ConvertDateTimeToInt(DateTime.Now);
                        // The insert runs on a background thread, while the annotation and refresh
                        // below do not wait for it.
                        ThreadEx.Run(() =>
                        {
                            mUserResDAOper.InsertUserResurce(cloudRes);
                        });
                    }
                    else
                    {
                        //修改
                        cloudRes.ModifyTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
                        mUserResDAOper.UpdateUserRes(cloudRes);
                    }

                    AddUserResAnnot(cloudRes, false);
                    ucTBReader.ucReader.Refresh();

                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = DataAnalyticsID.RES_REF,
                        Passive = cloudRes.ID,
                        FromPos = DataAnalyticsID.REF_FROM_RESLIB,
                        Params = string.Format("CloudResModel={0}", mJsonOper.ScriptSerialize(cloudRes)),
                    });

                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("资源拖动失败：" + ex.ToString());
            }
        }

        /// <summary>
        /// 获取当前
        /// </summary>
        /// <returns>item1: true 表示被选中了，false表示没有被选中， item2: pageIndex, 从0开始
        /// item3 att left p页面相对于pdf内容页面的坐标点，从左到右会越来越大
        /// item4 att right p页面相对于pdf内容页面的坐标点，left <-> right <-> longth
        /// item5 att top
        /// item6 att bottom m < n
        /// </returns>
        private Tuple<bool, int, float, float, float, float> MousePointConvertPDFPagePoint()
        {
            // The check order is: pointer on a page, page rectangle known, pointer strictly inside
            // it. Each failure returns false with zero box values.
            System.Drawing.PointF mMousePoint;

            int mPageIndex = 0;

            if (!ucTBReader.ucReader.GetPageMousePoint(out mMousePoint, out mPageIndex))
                return Tuple.Create<bool, int, float, float, float, float>(false, mPageIndex, 0, 0, 0, 0); //任何异常都返回false

            //得到当前页的矩形位置
            var mPageRect = ucTBReader.ucReader.GetPageRectangle(mPageIndex);

            if (mPageRect == RectangleF.Empty)
                return Tuple.Create<bool, int, float, float, float, float>(false, mPageIndex, 0, 0, 0, 0);

            if (mMousePoint.X <= mPageRect.X || mMousePoint.Y <= mPageRect.Y || mMousePoint.X >= mPageRect.Width + mPageRect.X || mMousePoint.Y >= mPageRect.Height + mPageRect.Y)
            {
                return Tuple.Create<bool, int, float, float, float, float>(false, mPageIndex, 0, 0, 0, 0);
            }

            // The box is 20 by 20 in the reader's scaled units.
            float capWidth = 20f; //单位是缩放之后的  
            float capheight = 20f;
            float x1, x2;
            float y1, y2;

            // The local x1/x2 pair holds the vertical extent, taken from Y. Near the top it is
            // pinned to the page top. Near the bottom it starts 20 above the last spot where the
            // box still fits, so H=800 at Y=50 gives 810.
            if (mMousePoint.Y - capheight / 2 < mPageRect.Y)
            {
                x1 = mPageRect.Y;
            }
            else if (mMousePoint.Y + capheight / 2 > mPageRect.Y + mPageRect.Height)
            {
                x1 = mPageRect.Y + mPageRect.Height - capheight - 20; //x1 是右上角
            }
            else
            {
                x1 = mMousePoint.Y - capheight / 2;
            }
            x2 = x1 + capheight;

            // The local y1/y2 pair holds the horizontal extent, taken from X. The right-edge test
            // uses the full width, not half: with X=100 and W=600, a mouse at 690 gives y2 = 680.
            if (mMousePoint.X - capWidth / 2 < mPageRect.X)
            {
                y2 = mPageRect.X;
            }
            else if (mMousePoint.X + capWidth > mPageRect.X + mPageRect.Width)
            {
                y2 = mPageRect.X + mPageRect.Width - capWidth;
            }
            else
            {
                y2 = mMousePoint.X - capWidth / 2;
            }
            y1 = y2 + capWidth;
            // Order returned: left, vertical end, horizontal end, vertical start, which the drop
            // handler reads as x1, x2, y1, y2.
            return Tuple.Create<bool, int, float, float, float, float>(true, mPageIndex, y2, x2, y1, x1);
        }

        private void DumpRes(UserResourceModel userResMdl, int pageNum, string resType)
        {
            try
            {
                // A null model returns before any request, message or tracking event.
                if (userResMdl == null) return;
                IDictionary<string, string> dictQuery = new Dictionary<string, string>();
                dictQuery["Id"] = userResMdl.ID;
                // The creator sent is always the logged-in user, not the model's own creator; the
                // server copies the resource under that user.
                dictQuery["Creator"] = CommonParamter.Instance.LoginUserId;
                dictQuery["OriTreeCode"] = userResMdl.OriTreeCode;
                dictQuery["OriTreeName"] = userResMdl.OriTreeName;
                dictQuery["OriTreePos"] = userResMdl.OriTreePos;
                dictQuery["Keywords"] = userResMdl.Keywords;
                dictQuery["Title"] = userResMdl.Title;
                dictQuery["PvtbizType"] = resType;
                var fucContent = new FormUrlEncodedContent(dictQuery);
                var httpClient = new HttpClient();
                // The three-second timeout keeps this blocking call short, since .Result waits on
                // the calling thread.
                httpClient.Timeout = new TimeSpan(0, 0, 3);
                var url = ConfigHelper.WebServerUrl + "/api/User/AddUserRes";
                var response = httpClient.PostAsync(url, fucContent).Result;
                // A non-success HTTP status returns at once, with no message to the user and no
                // tracking event.
                if (!response.IsSuccessStatusCode) return;
                var content = response.Content.ReadAsStringAsync().Result;
                var jsonObj = JsonConvert.DeserializeObject<SharedResResultModel>(content);
                if (jsonObj != null && jsonObj.Code == CommonParamter.BOOLTRUE)
                {
                    // The server's returned model is stored, not the one passed in, after it is
                    // given PosType 2, the current textbook and the page number.
                    jsonObj.UserResourceModel.PosType = 2;
                    jsonObj.UserResourceModel.Tbid = this.TextbookID;
                    jsonObj.UserResourceModel.TbName = this.TextbookName;
                    jsonObj.UserResourceModel.PageNum = pageNum;
                    AddUserResAnnot(jsonObj.UserResourceModel, false);
                    this.ucTBReader.ucReader.Refresh();

                    mUserResDAOper.InsertUserResurce(jsonObj.UserResourceModel);
                }
                else
                {
                    // The log lists the sent fields as key-value pairs joined with "&", so the
                    // failed request can be traced.
                    LogHelper.Instance.Error(string.Format("提交查询条件传输到远程拷贝资源服务出错={0}",
                      string.Join("&", dictQuery)));
                    CustomMessageBox.Info("拷贝资源失败，请重试", "提示", "", this);
                }
                // When the reply cannot be parsed, jsonObj is null, and Passive and RetCode are
                // sent as null.
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = DataAnalyticsID.RES_REF,
                    Passive = jsonObj?.UserResourceModel?.ID,
                    FromPos = DataAnalyticsID.REF_FROM_RESLIB,
                    Params = string.Format("Params:ID={0}, Return:{1}", userResMdl.ID, content),
                    Request = url,
                    RetCode = jsonObj?.Code,
                });
            }
            catch (Exception ec)
            {
                CustomMessageBox.Info("拷贝资源失败，请重试", "提示", "", this);
                LogHelper.Instance.Error("拷贝远端资源异常：" + ec.ToString());
            }
        }

        public void ShowDebugWindow(string flag = "")
        {
            // The flag "wm" skips DevTools; any other value, including the default empty string,
            // opens them.
            if (flag!="wm")
            {
                CefBrowserHost host = this.cefBrowser.Browser.GetHost();
                CefWindowInfo window = CefWindowInfo.Create();
                // The DevTools window opens as a popup with no parent window.
                window.SetAsPopup(IntPtr.Zero, "cefdebug");
                host.ShowDevTools(window, new DevToolsWebClient(), new CefBrowserSettings(), new CefPoint(0, 0));
            }
        }
        #endregion
        /// <summary>
        /// 按页号查索引[1-n]
        /// </summary>
        public Dictionary<int, int> DicIndexByPageNum
        {
            // The getter returns the field itself, so callers share and can change the same map of
            // page number to index.
            get { return mDicIndexByPageNnum; }
            set { mDicIndexByPageNnum = value; }
        }
        /// <summary>
        /// 按索引查页号
        /// </summary>
        public Dictionary<int, int> DicPageNumByIndex
        {
            // The setter replaces the reference without copying; keep this map the inverse of
            // DicIndexByPageNum.
            get { return mDicPageNumByIndex; }
            set { mDicPageNumByIndex = value; }
        }

    }
}
