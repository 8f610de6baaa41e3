/*
 * Handles a resource dropped onto the open textbook, and runs the reader window's full-screen
 * spotlight and dynamic-clip overlays. A drop is turned into a small box on the PDF page under the
 * mouse. The dragged resource model is then given the book, chapter and box string, and is saved
 * locally, posted to the server, or copied on the server through DumpRes; its annotation is drawn
 * and the reader refreshed. Spotlight and DynamicClips turn off paging and drag scrolling, open an
 * overlay window owned by the textbook overlay, and pass it the screen corners of the visible
 * pages; the close handlers turn those settings back on. The shared fields scale and tempScale are
 * reset to 1 when an overlay opens or the spotlight closes, and comparing them tells when a zoom
 * step has settled.
 */
using SELMELIO.ZalreMex.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Newtonsoft.Json;
using SELMELIO.Controls.Adorners;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Magnifier.SpotLight.View;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Paramter;

namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// 教材阅读窗口的基础类，主要弹出磁贴窗口使用
    /// </summary>
    public partial class BaseBookReader : Window
    {
        /// <summary>
        /// 资源拖拽事件处理
        /// </summary>
        /// <param name="resId">资源Id</param>
        /// <param name="posType">拖拽所在位置,1：教材阅读区，2：微锚界面，3：课本大纲</param>
        /// <param name="resType">资源类型</param>
        /// <param name="isMyRes"></param>
        protected virtual void ResMarkViewer_ResourceDraged(string resId, string posType, string resType, bool isMyRes, System.Windows.Point dropPoint, System.Windows.DragEventArgs e)
        {
            // The viewer is closed before any check, so it is gone even when the drop is rejected
            // below.
            mResMarkViewer.Close();
            try
            {
                // Uses the current mouse position, not dropPoint; when no page or box is found the
                // drop is ignored without any message.
                Tuple<bool, int, float, float, float, float> annotPt = MousePointConvertPDFPagePoint();
                if (!annotPt.Item1)
                {
                    return;
                }

                int pageIndex = annotPt.Item2;
                // pageIndex is the reader's page index; the helper maps it to the book page
                // number, and any result below 1 rejects the drop.
                int pageNum = mTextbookHelper.GetPageNum(pageIndex);

                if (pageNum < 1)
                {
                    return;
                }

                float bottom = annotPt.Item4;
                float top = annotPt.Item6;
                float left = annotPt.Item3;
                float right = annotPt.Item5;

                // Only a UserResourceModel carried in the drag data is accepted; any other drop
                // ends here.
                if (e.Data.GetDataPresent(typeof(UserResourceModel)) == false)
                {
                    return;
                }
                UserResourceModel tmpTreeNode = e.Data.GetData(typeof(UserResourceModel)) as UserResourceModel;
                if (tmpTreeNode == null)
                {
                    return;
                }

                //原本就不是本页还是锚点上的资源
                bool isRes = false;
                // isRes marks a resource that already had a page position; those get a copy or a
                // new ID below, while resources without one are updated in place.
                if (!string.IsNullOrEmpty(tmpTreeNode.OriTreePos))
                {
                    isRes = true;
                }
                //是否切换了页面
                bool isChangeBook = false;

                // A resource dragged from another book is re-bound to the open book, and
                // isChangeBook then skips the duplicate-title prompt.
                if ((tmpTreeNode.Tbid != TextbookID))
                {
                    isChangeBook = true;
                    //教材是否切换了
                    tmpTreeNode.Tbid = TextbookID;
                }

                tmpTreeNode.TbName = TextbookName;

                // Chapter code, name and keywords for the page are required; without them nothing
                // is saved and only an error is logged.
                Tuple<string, string, string> chapterInfo = mTextBookReaderVM.GetChapterInfo(TextbookID, pageNum);

                if (chapterInfo == null)
                {
                    LogHelper.Instance.Error(string.Format("获取章节信息没有取到。教材id：{0},页码：{1}", TextbookID, pageNum));
                    return;
                }

                tmpTreeNode.OriTreeCode = chapterInfo.Item1;
                tmpTreeNode.OriTreeName = chapterInfo.Item2;
                tmpTreeNode.Keywords = chapterInfo.Item3;


                //是否切换了不同的页
                bool isDiffPage = false;
                // isDiffPage is true when the stored page equals the drop page, and only then,
                // within the same book, does the title prompt run; otherwise the drop page is
                // stored.
                if (tmpTreeNode.PageNum == pageNum)
                {
                    isDiffPage = true;
                }
                else
                {
                    tmpTreeNode.PageNum = pageNum;
                }

                // Builds "a,page,left,bottom,right,top" with the page padded to three digits, so
                // page 7 with box values 300, 400, 320, 380 gives "a,007,300,400,320,380".
                string tmpPos = "a," + pageNum.ToString("000") + "," + left.ToString() + "," +
                                bottom.ToString() + "," + right.ToString() + "," +
                                top.ToString();

                tmpTreeNode.OriTreePos = tmpPos;
                // posType values other than "1", "2" and "3" match no case, so nothing is saved or
                // drawn, although the fields above are already set on tmpTreeNode.
                switch (posType)
                {
                    case "2":  //微锚
                        {
                            try
                            {
                                // Own resources of a type other than the cloud type take the
                                // branch below; other users' resources and the cloud type are
                                // copied through DumpRes.
                                tmpTreeNode.PosType = 2;
                                //资源
                                if (isMyRes && resType != SdkConstants.RJ_CLOUD_RES_TYPE)
                                {
                                    //原本是教材上的锚点
                                    if (isRes)
                                    {
                                        // The prompt is pre-filled with a title from
                                        // GetDragLocalUserResourceTitle; cancelling reactivates
                                        // the reader and returns without copying.
                                        if (!isChangeBook & isDiffPage)//我的资源标题重复校验
                                        {
                                            string strTitle = mUserResOper.GetDragLocalUserResourceTitle(tmpTreeNode.Creator, tmpTreeNode.Tbid, tmpTreeNode.Title);
                                            TextbookCaptureTitle captureTitle = new TextbookCaptureTitle();
                                            captureTitle.lblInfo.Text = "该资源在教材页面上已经存在锚点，将复制一份相同资源";
                                            captureTitle.TitleName = strTitle;
                                            captureTitle.Owner = this;
                                            bool? dialogResult = captureTitle.ShowDialog();
                                            if (dialogResult != true)
                                            {
                                                BaseBookReader.Instance.Activate();
                                                return;
                                            }
                                            tmpTreeNode.Title = captureTitle.TitleName;
                                        }
                                        // Copies the resource on the server; DumpRes draws and
                                        // stores the copy only when the server reports success.
                                        DumpRes(tmpTreeNode, pageNum, resType);
                                        //如果是资源，我们需要把它复制一份
                                    }
                                    else
                                    {
                                        List<UserResourceModel> listRes = new List<UserResourceModel>();
                                        listRes.Add(tmpTreeNode);
                                        // The single resource is sent as a one-element JSON list
                                        // under the key resList.
                                        string strRes = mJsHelper.ListToJson<UserResourceModel>(listRes);

                                        Dictionary<string, string> paramDic = new Dictionary<string, string>();
                                        paramDic.Add("resList", strRes);
                                        var saveRes = WebRequestHelper.HttpPostRequest(WebApiConstants.SAVE_RESOURCE_URL, paramDic, 30000, 0, false, true);
                                        ReturnJsonUserResourcesModel resMdl = mJsHelper.JsonsDeserialize<ReturnJsonUserResourcesModel>(saveRes);

                                        // Only the result "110" leads to drawing the annotation
                                        // and saving the model locally; any other reply, or none,
                                        // shows a retry message and logs the ID.
                                        if (resMdl != null && resMdl.Result == "110")
                                        {
                                            AddUserResAnnot(tmpTreeNode, false);
                                            //刷新，默认不显示
                                            ucReader.Refresh();
                                            mUserResourceDA.SaveUserRes(tmpTreeNode);
                                        }
                                        else
                                        {
                                            CustomMessageBox.Info("更新云端失败，请重试！", "确定", "", this, WindowStartupLocation.CenterOwner);
                                            LogHelper.Instance.Error(string.Format("更新云端资源失败，云端资源id:{0}", tmpTreeNode.ID));
                                        }

                                        // The tracking event is sent whether or not the save
                                        // succeeded; RetCode is null when the reply could not be
                                        // parsed.
                                        TrackerManager.Tracker.OnEvent(new EventActivity
                                        {
                                            ActionId = "jx200076",
                                            Passive = tmpTreeNode.ID,
                                            FromPos = mClassPath + ".ResMarkViewer_ResourceDraged",
                                            Params = "拖拽资源信息:" + strRes,
                                            Request = Path.Combine(ConfigHelper.WebServerUrl, WebApiConstants.SAVE_RESOURCE_URL),
                                            RetCode = resMdl?.Result
                                        });
                                    }
                                }
                                //标记
                                else
                                {
                                    DumpRes(tmpTreeNode, pageNum, resType);
                                }
                                // This break leaves the switch on the normal path, so the break
                                // after the catch is reached only after an exception was handled.
                                break;
                            }
                            catch (Exception ex)
                            {
                                // Errors in the micro-anchor branch are shown to the user; errors
                                // elsewhere in the method are only logged by the outer catch.
                                LogHelper.Instance.Error(ex);
                                CustomMessageBox.Info("数据取得失败，请重试！", "确定", "", this, WindowStartupLocation.CenterOwner);
                            }
                            break;
                        }
                    case "1":  //教材
                    case "3":  //目录
                        {
                            //原本是教材上的锚点
                            if (isRes)
                            {
                                // The same duplicate-title prompt as in the micro-anchor case,
                                // shown for the same book when the stored page equals the drop
                                // page.
                                if (!isChangeBook & isDiffPage)//当前教材 && 拖入不同页 校验标题
                                {
                                    string strTitle = mUserResOper.GetDragLocalUserResourceTitle(tmpTreeNode.Creator, tmpTreeNode.Tbid, tmpTreeNode.Title);
                                    TextbookCaptureTitle captureTitle = new TextbookCaptureTitle();
                                    captureTitle.lblInfo.Text = "该资源在教材页面上已经存在锚点，将复制一份相同资源";
                                    captureTitle.TitleName = strTitle;
                                    captureTitle.Owner = this;
                                    bool? dialogResult = captureTitle.ShowDialog();
                                    if (dialogResult != true)
                                    {
                                        BaseBookReader.Instance.Activate();
                                        return;
                                    }
                                    tmpTreeNode.Title = captureTitle.TitleName;
                                }
                                // A new ID from the chapter code plus a number from the current
                                // time turns the drop into a new resource instead of moving the
                                // old one.
                                tmpTreeNode.ID = tmpTreeNode.OriTreeCode + SdkConstants.ConvertDateTimeToInt(DateTime.Now);
                                // The save runs on a background thread, so the annotation below is
                                // drawn and the event tracked without waiting for it or seeing its
                                // outcome.
                                ThreadEx.Run(() =>
                                             mUserResOper.SaveNewUserRes(tmpTreeNode, true, false, false));
                            }
                            else
                            {
                                // A resource with no earlier position is updated in place with a
                                // fresh modify time.
                                tmpTreeNode.ModifyTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);

                                mUserResDAOper.UpdateUserRes(tmpTreeNode);
                            }
                            // Both branches draw the annotation and refresh; the tracking event
                            // then carries the whole serialized model.
                            AddUserResAnnot(tmpTreeNode, false);
                            ucReader.Refresh();

                            TrackerManager.Tracker.OnEvent(new EventActivity
                            {
                                ActionId = "jx200076",
                                Passive = tmpTreeNode.ID,
                                FromPos = mClassPath + ".ResMarkViewer_ResourceDraged",
                                Params = "拖拽资源信息:" + mJsHelper.ScriptSerialize<UserResourceModel>(tmpTreeNode),
                            });

                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Any other failure, including one in the textbook or outline branch, is logged
                // without a message to the user.
                LogHelper.Instance.Error("响应拖动资源事件(mResMarkViewer_ResourceDraged)出错：" + ex);
            }
        }
        /// <summary>
        /// Maps the current screen mouse position to a page point and rejects points outside the
        /// page rectangle. It then builds a 20 by 20 box at that point, clamped to the page, and
        /// asks GetAnnotPosition for the final box. The first tuple item is false when any step
        /// fails, so callers check it before using the coordinates.
        /// </summary>
        protected Tuple<bool, int, float, float, float, float> MousePointConvertPDFPagePoint()
        {
            System.Drawing.Point point = MouseMonitorHelper.GetMousePoint();

            // pageNo is filled by the reader even when the conversion fails, so failure results
            // still carry it.
            int pageNo = 0;
            PointF docPoint = ucReader.ScreenPointToPagePoint(point.X, point.Y, out pageNo);
            // An empty PointF from the reader marks a screen point that hits no page.
            if (docPoint == PointF.Empty)
            {
                return Tuple.Create(false, pageNo, 0F, 0F, 0F, 0F);
            }
            RectangleF pageRect = ucReader.GetPageRectangle(pageNo);
            if (pageRect == RectangleF.Empty)
            {
                return Tuple.Create(false, pageNo, 0F, 0F, 0F, 0F);
            }
            // Before the bounds test, odd page indexes shift the point 10 units left and even ones
            // shift it 2; on page index 3, X 310 becomes 300.
            if (pageNo % 2 != 0)
            {
                docPoint.X = docPoint.X - 10;
            }
            else
            {
                docPoint.X = docPoint.X - 2;
            }
            //表明鼠标位置在页面上
            if (docPoint.X <= pageRect.X || docPoint.Y <= pageRect.Y || docPoint.X >= pageRect.Width + pageRect.X || docPoint.Y >= pageRect.Height + pageRect.Y)
            {
                // A point on or beyond any edge of the page rectangle is rejected, so the box
                // below starts strictly inside the page.
                return Tuple.Create(false, pageNo, 0F, 0F, 0F, 0F);
            }

            #region 转换标注框大小
            float DefaultWidth = 20F;
            float DefaultHeight = 20F;

            float top;
            if (docPoint.Y < pageRect.Y)
            {
                top = pageRect.Y;;
            }
            else
            {
                // Near the bottom edge the box moves up: with page Y 0 and height 800, a point at
                // Y 790 gives top 760 and bottom 780. Otherwise the box sits above the point, so Y
                // 400 gives top 380 and bottom 400.
                if (docPoint.Y + DefaultHeight > pageRect.Y + pageRect.Height)//被截断了
                {
                    top = (pageRect.Y + pageRect.Height) - DefaultHeight - 20;
                }
                else
                {
                    top = docPoint.Y - DefaultHeight;
                }
            }
            float bottom = top + DefaultHeight;
            float right;
            float left;
            if (docPoint.X < pageRect.X)
            {
                left = pageRect.X;
            }
            else
            {
                // Near the right edge the box is pushed left to end at the edge: page width 600
                // and X 590 give left 580 and right 600; otherwise the box starts at the point.
                if (docPoint.X + DefaultWidth > pageRect.X + pageRect.Width)//被截断了
                {
                    left = (pageRect.X + pageRect.Width) - DefaultWidth;
                }
                else
                {
                    left = docPoint.X;
                }
            }
            right = left + DefaultWidth;
            #endregion

            // On success, items 3 to 6 of the result come from the returned Left, Top, Right and
            // Bottom. Otherwise the computed left, bottom, right and top come back with false.
            Tuple<bool, PdfAnnotPoint> docPointResult = GetAnnotPosition(left, bottom, right, top, pageNo, -1, null);
            if (docPointResult.Item1)
            {
                return Tuple.Create(true, pageNo, docPointResult.Item2.Left, docPointResult.Item2.Top, docPointResult.Item2.Right, docPointResult.Item2.Bottom);
            }
            return Tuple.Create(false, pageNo, left, bottom, right, top);
        }
        protected void DumpRes(UserResourceModel userResMdl, int pageNum, string resType)
        {
            SharedResResultModel mdl = null;
            try
            {
                if (userResMdl == null)
                {
                    return;
                }

                Dictionary<string, string> dicParms = new Dictionary<string, string>();
                // The form carries the source ID, login user, chapter code and name, position
                // string, keywords, title and the resource type passed in.
                dicParms["id"] = userResMdl.ID;
                dicParms["userId"] = CommonParamter.Instance.LoginUserId;
                dicParms["chapterId"] = userResMdl.OriTreeCode;
                dicParms["chapterName"] = userResMdl.OriTreeName;
                dicParms["oriTreePos"] = userResMdl.OriTreePos;
                dicParms["keywords"] = userResMdl.Keywords;
                dicParms["title"] = userResMdl.Title;

                dicParms["res_type"] = resType;
                // The access token is added only when one exists, and it is filtered out of the
                // failure log below.
                if (CommonParamter.Instance.IsTokenExist) { dicParms[SdkConstants.TOKEN_KEY] = CommonParamter.Instance.AccToken.Token; }
                string Url = ConfigHelper.WebServerUrl + WebApiConstants.COPY_RESOURCE_URL;
                string ret = HttpHelper.HttpPost(Url, dicParms, null, SecurityConst.SecurityKey, true);
                // An empty reply ends the method without a message or a tracking event.
                if (string.IsNullOrEmpty(ret)) { return; }
                // A reply that is not valid JSON throws and lands in the catch, which shows the
                // network message.
                mdl = JsonConvert.DeserializeObject<SharedResResultModel>(ret);
                if (mdl != null && mdl.Code == "110")
                {
                    // The copy from the server is re-bound to the open book and drop page and
                    // given position type 2, then drawn and inserted locally.
                    mdl.UserResourceModel.PosType = 2;
                    mdl.UserResourceModel.Tbid = TextbookID;
                    mdl.UserResourceModel.TbName = TextbookName;
                    mdl.UserResourceModel.PageNum = pageNum;
                    AddUserResAnnot(mdl.UserResourceModel,false);
                    //刷新，默认不显示
                    ucReader.Refresh();

                    mUserResDAOper.InsertUserResurce(mdl.UserResourceModel);

                    // The statistics upload runs in the background and is skipped when
                    // DataStatistic is null.
                    ThreadEx.Run(() => DataStatistic?.UploadCreateResData(mdl.UserResourceModel.ID, mdl.UserResourceModel.ExZynrlID));

                }
                else
                {
                    LogHelper.Instance.Error("转存资源接口调用失败,参数：" + string.Join(",", dicParms.Where(p => p.Key != SdkConstants.TOKEN_KEY)));
                    CustomMessageBox.Info("操作失败，请稍候重试。", "确定", "", this, WindowStartupLocation.CenterOwner);
                }
                // Tracked for success and server failure alike; Passive and RetCode are null when
                // no model came back.
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200076",
                    Passive = mdl?.UserResourceModel?.ID,
                    FromPos = mClassPath + ".DumpRes",
                    Params = "转存资源id:" + userResMdl.ID + ",转存后新生成资源信息:" + ret,
                    Request = Url,
                    RetCode = mdl?.Code,
                });
            }
            catch (Exception ex)
            {

                CustomMessageBox.Info("资源拖拽失败！请查看网络是否正常", "确定", "", this, WindowStartupLocation.CenterOwner);
                LogHelper.Instance.Error("资源转存处理失败！" + ex);
            }

        }


        /// <summary>
        /// PDF聚光灯功能开启响应事件
        /// </summary>
        protected void Spotlight()
        {
            try
            {

                // Drag scrolling, quick paging and page buttons stay off while the mask is open;
                // MaskWindow_Closed, attached below before Show, turns them back on.
                ucReader.EnableDragToScroll = false;
                EnableQuickPaging = false;
                mTextbookOverlay.SetPageButtonVisible(false);
                // Other mask and resource windows are closed through BaseBookReader.Instance
                // first, so only the new mask covers the page.
                BaseBookReader.Instance.mBookResHelper.CloseMaskWin(string.Empty);
                BaseBookReader.Instance.mBookResHelper.CloseResWindow(true, true);
                // Whiteboard mode is left through its exit button handler before the mask opens.
                if(mLessonControllerOverlay.isWhiteBoardModel)
                {
                    mLessonControllerOverlay.btnExit_Click(null, null);
                }
                ResetDrawModel(false);
                ucReader.SetHandTool();
                this.ucReader.Margin = new Thickness(0);
                MaskWindowNew maskWindow = new MaskWindowNew();
                // Each spotlight starts unzoomed; GetScaledPoint compares these two fields to tell
                // when a zoom step has settled.
                tempScale = 1;
                scale = 1;
                maskWindow.IsSpotlight = true;
                maskWindow.Owner = mTextbookOverlay;
                //绑定放大蒙板事件
                maskWindow.WhenUserClickZoomInHandler += (s, e) =>
                {
                    ScaleSpotlight(maskWindow, e);
                };
                maskWindow.Closed += MaskWindow_Closed;//关闭弹出窗口触发
                // ReOpenMask calls Spotlight again, which builds a new mask window with fresh
                // handlers.
                maskWindow.ReOpenMaskWindowHandler += ReOpenMask;
                maskWindow.MoveCenterHandler += MoveScaleWindowCenterNew;
                // The mask is given the screen positions of the bottom-left and top-right corners
                // of the visible pages before it is shown.
                GetPDFLimitPoints(ref maskWindow.PDFLeftScreenCornerPoint, ref maskWindow.PDFRightScreenCornerPoint);
                maskWindow.Show();

                Dispatcher.Invoke(new Action(() =>
                {
                    mBookToolBar.HideToolBar();
                }));

                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx210046",
                    Passive = TextbookID,
                    FromPos = mClassPath + ".Spotlight"
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("TextBookOperatorUC_SpotlightMenuClicked失败！" + ex);
            }
        }

        /// <summary>
        /// 获取左右两侧点
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        private void GetPDFLimitPoints(ref System.Drawing.Point left, ref System.Drawing.Point right)
        {
            int screenPointX = 0;
            int screenPointY = 0;
            int screenPointRX = 0;
            int screenPointRY = 0;
            int offset = 1;
            int DefaultPageIndex = 0;
            int LPageIndex = 0;
            int lX = 0;
            int lY = 0;
            int rX = 0;
            int rY = 0;
            // Both corners start 1 unit inside the page. In double-sheet mode the top-right corner
            // comes from the page after CurLeftPage, so the two points span both visible pages; in
            // single mode both come from CurLeftPage. A 600 by 800 page gives page points (1, 799)
            // and (605, 1).
            if (ucReader.IsDoubleSheet())
            {
                DefaultPageIndex = ucReader.CurLeftPage;
                LPageIndex = DefaultPageIndex + 1;
                lX = offset;
                lY = ucReader.SinglePageHeight - offset;
                rX = ucReader.SinglePageWidth + 5;//5是为了考虑到页码条分割线的宽度
                rY = offset;
            }
            else
            {
                DefaultPageIndex = ucReader.CurLeftPage;
                LPageIndex = DefaultPageIndex;
                lX = offset;
                lY = ucReader.SinglePageHeight - offset;
                rX = ucReader.SinglePageWidth + 5;
                rY = offset;
            }
            //获取左下角点
            ucReader.ConvertPageCoordToClientCoord(DefaultPageIndex, new System.Drawing.Point(lX, lY), ref screenPointX, ref screenPointY);
            left = ucReader.PointToScreenEx(new System.Drawing.Point(screenPointX, screenPointY));

            //获取右上角点
            ucReader.ConvertPageCoordToClientCoord(LPageIndex, new System.Drawing.Point(rX, rY), ref screenPointRX, ref screenPointRY);
            right = ucReader.PointToScreenEx(new System.Drawing.Point(screenPointRX, screenPointRY));
        }
        private void ReOpenMask(bool isTempModel, bool isShowModel)
        {
            // BeginInvoke at Send priority runs Spotlight asynchronously, after the handler that
            // raised the event has returned.
            Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
            {
                Spotlight();
            }));

        }
        /// <summary>
        /// 转换放大之后的截图区域
        /// </summary>
        /// <param name="window"></param>
        private void GetScaledPoint(System.Windows.Window window)
        {
            // A null window is ignored; each of the three overlay types is handled by its own type
            // check below.
            if (window == null)
                return;

            //聚光灯模式
            if (window is MaskWindowNew)
            {
                MaskWindowNew mask = window as MaskWindowNew;
                // The stored page corners are mapped back to screen points and the mask is
                // rescaled. A step settles when scale already equals tempScale: with scale 1.5 and
                // tempScale 1 the mask rescales and tempScale becomes 1.5, and the next call
                // rescales and marks it complete.
                if (mask != null && mask.isScaleOperate && !mask.IsScalCompleted)
                {
                    int PageLX = 0;
                    int PageLY = 0;
                    ucReader.ConvertPageCoordToClientCoord(mask.CurrentPageIndex, new System.Drawing.Point((int)mask.PageLeftPointX, (int)mask.PageLeftPointY), ref PageLX, ref PageLY);
                    var pageLPoint = ucReader.PointToScreen(new System.Drawing.Point(PageLX, PageLY));

                    int PageRX = 0;
                    int PageRY = 0;
                    ucReader.ConvertPageCoordToClientCoord(mask.RightPageIndex, new System.Drawing.Point((int)mask.PageRightPointX, (int)mask.PageRightPointY), ref PageRX, ref PageRY);
                    var pageRPoint = ucReader.PointToScreen(new System.Drawing.Point(PageRX, PageRY));
                    if (tempScale == scale)
                    {
                        mask.IsScalCompleted = true;
                        mask.ScaleMask(scale, new System.Windows.Point(pageLPoint.X, pageLPoint.Y), new System.Windows.Point(pageRPoint.X, pageRPoint.Y), null);
                    }
                    else
                    {
                        mask.ScaleMask(scale, new System.Windows.Point(pageLPoint.X, pageLPoint.Y), new System.Windows.Point(pageRPoint.X, pageRPoint.Y), null);
                        tempScale = scale;
                    }
                }
            }
            //聚光动态剪切模式
            if (window is MaskProWindowNew)
            {
                MaskProWindowNew pro = window as MaskProWindowNew;
                if (pro != null && pro.isScaleOperate && !pro.IsScalCompleted)
                {
                    // Dynamic-clip and long screenshot windows only track whether the step has
                    // settled; nothing is rescaled here.
                    if (tempScale == scale)
                    {
                        pro.IsScalCompleted = true;
                    }
                    else
                    {
                        tempScale = scale;
                    }
                }
            }
            //长截图模式
            if (window is LongShootWindow)
            {
                LongShootWindow longWindow = window as LongShootWindow;
                if (longWindow != null && longWindow.isScaleOperate && !longWindow.IsScalCompleted)
                {
                    if (tempScale == scale)
                    {
                        longWindow.IsScalCompleted = true;
                    }
                    else
                    {
                        tempScale = scale;
                    }
                }
            }
        }



        private void MaskWindow_Closed(object sender, EventArgs e)//关闭窗口时，清楚蒙板界面
        {
            // Scale and the paging and scrolling settings turned off by Spotlight are restored at
            // once; the rest is queued on the dispatcher.
            tempScale = 1;
            scale = 1;
            mTextbookOverlay.SetPageButtonVisible(true);
            EnableQuickPaging = true;
            ucReader.EnableDragToScroll = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
            {
                // The reader background is restored only when it is not an image brush and a
                // default was saved.
                if (!(mTextbookCore.baseGrid.Background is ImageBrush) && DefaultReaderCoreBG != null)
                {
                    mTextbookCore.baseGrid.Background = DefaultReaderCoreBG;
                }
                // The cleanup below runs only for spotlight masks.
                if (!(sender is MaskWindowNew))
                    return;
                var _sender = sender as MaskWindowNew;
                if (_sender == null)
                    return;
                //防止内存泄露
                _sender.Owner = null;
                // The owner and the handlers attached in Spotlight are cleared so the closed
                // window keeps no references to the reader, then it is disposed and closed.
                _sender.WhenUserClickZoomInHandler = null;
                _sender.Closed -= MaskWindow_Closed;//关闭弹出窗口触发
                _sender.ReOpenMaskWindowHandler = null;
                _sender.MoveCenterHandler = null;
                ucReader.Margin = new Thickness(0);
                _sender.Dispose();
                _sender.Close();
                _sender = null;

                this.Dispatcher.Invoke(new Action(() =>
                {
                    mBookToolBar.ShowToolBar();
                }));

                // After the toolbar is shown again, the reader returns to its default size and the
                // window is activated.
                Textbook_OnRestore();//聚光灯结束时自动还原到默认大小
                this.Activate();
            }));
        }

        public void PerfReaderDraw()
        {
            // Passes straight through to the reader control.
            ucReader.PerfReaderDraw();
        }

        /// <summary>
        /// 动态剪切功能
        /// </summary>
        public void DynamicClips()
        {
            try
            {
                // Same setup as Spotlight, but with the dynamic-clip window, which also gets a
                // save action and a Closing handler that can delay the close for a save.
                tempScale = 1;
                scale = 1;
                mBookToolBar.HideToolBar();
                ResetDrawModel(false);
                ucReader.EnableDragToScroll = false;
                EnableQuickPaging = false;
                mTextbookOverlay.SetPageButtonVisible(false);
                ucReader.SetHandTool();
                MaskProWindowNew proWindow = new MaskProWindowNew();
                // SaveAction forwards to SaveDynamicClipsData, the same method ProWindow_Closing
                // calls.
                proWindow.SaveAction = (data, window) => SaveDynamicClipsData(data, window);
                proWindow.Owner = mTextbookOverlay;

                proWindow.WhenUserClickZoomInHandler += (s, e) =>
                {
                    ScaleDynamicClips(proWindow, e);
                };
                proWindow.Closing += ProWindow_Closing;
                proWindow.Closed += MaskProWindow_Closed;
                proWindow.MoveCenterHandler = MoveRectCenter;
                GetPDFLimitPoints(ref proWindow.PDFLeftScreenCornerPoint, ref proWindow.PDFRightScreenCornerPoint);
                proWindow.Show();

                // The global flag marks the clip window as open; it is set only after Show returns
                // without throwing.
                CommonParamter.Instance.IsDynamicClipsWindowOpened = true;
                #region Tracker
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx210002",
                    Passive = TextbookID,
                    FromPos = mClassPath + ".DynamicClips"
                });
                #endregion
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("TextBookOperatorUC_SpotlightMenuClicked失败！" + ex);
            }
        }

        /// <summary>
        /// The first close request of a window holding a clip is cancelled so the clip is saved
        /// first (on the dispatcher); the save closes the window, and that second close passes
        /// straight through via isUserClose. A window never saved closes at once.
        /// </summary>
        private void ProWindow_Closing(object sender, CancelEventArgs e)
        {
            // On the second pass the flag is cleared and the close goes ahead.
            if (isUserClose)
            {
                isUserClose = false;
                return;
            }

            if (!isUserClose)
            {
                isUserClose = true;
                e.Cancel = true;
            }

            // ClosedDynamicClips is raised on the first close request, before the check for a
            // saved clip.
            if (ClosedDynamicClips != null)
            {
                ClosedDynamicClips((sender as Window)?.GetAData());
            }

            var proWindow = sender as MaskProWindowNew;
            // A window whose clip was never saved closes at once.
            if (proWindow?.FillRect == null)
            {
                isUserClose = false;
                e.Cancel = false;
                return;
            }
            // The save maps screen points through the reader control, so it runs on the UI thread;
            // it closes the window itself when it saved.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // When SaveDynamicClipsData returns false, the flag is set and the window is
                // closed here, so that close passes the first check above.
                if (!SaveDynamicClipsData(proWindow.FillRect, proWindow))
                {
                    isUserClose = true;
                    proWindow.Close();
                }
            }));
        }


        private void ScaleDynamicClips(MaskProWindowNew proWindow, FullScreenEventArgs e)  //放大时获取选择区域坐标
        {
            // Skipped for a null window, a step that has already settled, or a window not in a
            // scale operation.
            if (proWindow == null || proWindow.IsScalCompleted || !proWindow.isScaleOperate)
                return;

            var transform = VisualHelper.GetTransformFromDevice(this);
            int pageIndex = 0;
            // The selection's screen start and end are mapped to page points only once. Each point
            // is shifted by X minus 3 and Y plus 5, and each end keeps its own page index, so a
            // selection can span two pages.
            if (!proWindow.IsPagePointHasValue)
            {
                var startPagePoint = ucReader.ScreenPointToPagePoint(e.StartPoint.X, e.StartPoint.Y, out pageIndex);
                proWindow.PageLeftPointX = startPagePoint.X - 3;
                proWindow.PageLeftPointY = startPagePoint.Y + 5;
                proWindow.CurrentPageIndex = pageIndex;
                // A page index of -1 is logged but kept.
                if (proWindow.CurrentPageIndex == -1)
                {
                    LogHelper.Instance.Error($"方法【ScaleDynamicClips，所在行1553】获取当前页索引失败，值：{pageIndex}");
                }

                pageIndex = 0;
                var endPagePoint = ucReader.ScreenPointToPagePoint(e.EndPoint.X, e.EndPoint.Y, out pageIndex);

                proWindow.PageRightPointX = endPagePoint.X - 3;
                proWindow.PageRightPointY = endPagePoint.Y + 5;
                proWindow.RightPageIndex = pageIndex;

                proWindow.IsPagePointHasValue = true;
            }
            //图形标注转换
            foreach (InkCanvasChildItem item in proWindow.UserPaintObjects)
            {
                // Polygon drawings map each vertex on its own; other drawings map their canvas
                // start and end to screen and then to page points. Each item is mapped only once,
                // guarded by IsPagePointHasValue.
                if (item.UserOperate == UserDrawOpreateType.Polygon || item.OriUserOperate == UserDrawOpreateType.Polygon)
                {
                    foreach (PolygonPointModel polygonPointModel in item.PagePoint)
                    {
                        if (!item.IsPagePointHasValue)
                        {
                            pageIndex = 0;
                            var polygonPagePoint = ucReader.ScreenPointToPagePoint(polygonPointModel.PointX, polygonPointModel.PointY, out pageIndex);
                            polygonPointModel.CurrentPageIndex = pageIndex;
                            polygonPointModel.PagePointX = polygonPagePoint.X - 3;
                            polygonPointModel.PagePointY = polygonPagePoint.Y + 5;
                        }
                    }
                    item.IsPagePointHasValue = true;
                }
                else
                {
                    if (!item.IsPagePointHasValue)
                    {
                        pageIndex = 0;
                        System.Windows.Point p1 = proWindow.mainCanvas.PointToScreen(item.Start);
                        System.Windows.Point p2 = proWindow.mainCanvas.PointToScreen(item.End);
                        var startPagePoint = ucReader.ScreenPointToPagePoint(p1.X, p1.Y, out pageIndex);

                        item.PageLeftPointX = startPagePoint.X - 3;
                        item.PageLeftPointY = startPagePoint.Y + 5;
                        item.CurrentPageIndex = pageIndex;

                        pageIndex = 0;
                        var endPagePoint = ucReader.ScreenPointToPagePoint(p2.X, p2.Y, out pageIndex);
                        item.PageRightPointX = endPagePoint.X - 3;
                        item.PageRightPointY = endPagePoint.Y + 5;
                        item.RightPageIndex = pageIndex;
                        item.IsPagePointHasValue = true;
                    }
                }
            }
            // The stored page corners are mapped back to client coordinates to measure the
            // selection at the current zoom, scaled by the device transform.
            if (proWindow.IsPagePointHasValue)
            {
                //剔除将通栏页上裁剪的图排除
                int leftClientX = 0, leftClientY = 0;

                ucReader.ConvertPageCoordToClientCoord(proWindow.CurrentPageIndex, new System.Drawing.Point((int)proWindow.PageLeftPointX, (int)proWindow.PageLeftPointY), ref leftClientX, ref leftClientY);
                int rightClientX = 0, rightClientY = 0;
                ucReader.ConvertPageCoordToClientCoord(proWindow.RightPageIndex, new System.Drawing.Point((int)proWindow.PageRightPointX, (int)proWindow.PageRightPointY), ref rightClientX, ref rightClientY);

                double tempW = Math.Abs(rightClientX - leftClientX) * transform.M11;
                double tempH = Math.Abs(rightClientY - leftClientY) * transform.M11;
                // Zooming stops once another 25 percent would overflow the work area. With a
                // 1920-wide work area, a 1600-wide selection gives 2000 and is marked complete,
                // while 1500 gives 1875 and zooms in.
                if (tempW > SystemParameters.WorkArea.Width || tempH > SystemParameters.WorkArea.Height)
                {
                    proWindow.IsScalCompleted = true;
                    return;
                }
                else if ((tempW * 1.25 > SystemParameters.WorkArea.Width) || (tempH * 1.25 > SystemParameters.WorkArea.Height))
                {
                    proWindow.IsScalCompleted = true;
                    return;
                }
            }
            // Otherwise the reader zooms in one step through BaseBookReader.Instance.
            BaseBookReader.Instance.Textbook_OnZoomIn();
        }
    }
}
