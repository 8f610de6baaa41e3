/*
 * Runs the internal review workflow of the textbook reader window. It opens a review tool window
 * next to a clicked resource or answer area, reacts to review results, and draws checked or
 * unchecked image markers beside reviewed hot zones on the PDF pages. Results arrive through
 * AuditingResult, which updates page states or marks a resource and then calls GetAuditInfo.
 * GetAuditInfo subscribes RefreshResState and re-requests the audit list for the visible pages;
 * RefreshResState walks that list in parallel and sends each marker change back to the UI thread.
 * Page index and page number conversion relies on the shared DicIndexByPageNum and
 * DicPageNumByIndex dictionaries, and one temporary hot-zone marker is tracked in
 * auditTempAnnotInfo. The same partial class also exports pages to PNG, converts PDF rectangles to
 * screen coordinates, and runs a timed self-test that pages through the book opening and closing
 * each resource.
 */
using IxlaNia;
using SELMELIO.DataAnalytics;
using SELMELIO.DataAnalytics.Log;
using SELMELIO.Logs;
using SELMELIO.Magnifier;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using Newtonsoft.Json;
using lantevan.sdk.dao;
using lantevan.sdk.models;
using lantevan.sdk.reader;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.View;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Timer = System.Threading.Timer;

namespace lantevan.sdk.reader.View.Textbook
{
    public partial class BaseBookReader : Window
    {
        #region 审核部分页面通知/响应

        /// <summary>
        /// 响应资源审核结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AuditingResult(object sender, lantevan.sdk.reader.Common.AuditingEventArgs e)
        {
            // Invoke runs the handler synchronously on the UI thread, because the toast, the view
            // model and the reader control are touched below and the event may be raised from
            // another thread.
            base.Dispatcher.Invoke(new Action(() =>
            {
                SELMELIO.Windows.ToastInfo ti = new SELMELIO.Windows.ToastInfo();
                // Only result code "500110" takes the success path. Any other code shows a warning
                // toast that includes the returned Msg, except whole-book results (ObjectType 3),
                // which are forwarded without a toast.
                if (e.AuditingModel.ResultCode == "500110")
                {
                    ti.Content = "操作完成";
                    ti.IconType = SELMELIO.Windows.ToastMessageIconType.Success;
                    // For a resource (0) or an answer area (2), the matching entry in the current
                    // page's audit list is found by id before its marker is drawn.
                    if (e.AuditingModel.ObjectType == 0 || e.AuditingModel.ObjectType == 2)//音视频资源或作答
                    {
                        //获取主资源
                        var auditRes = mTextBookReaderVM.CurrentPageAuditResList.Where(r => r.id == e.AuditingModel.ObjectId).FirstOrDefault();
                        var mainRes = auditRes != null ? auditRes.IsMainRes : false;
                        try
                        {
                            // A pop-menu resource returns from the lambda here, so no toast is
                            // shown; the finally block still runs, so GetAuditInfo is called in
                            // both branches.
                            if (!e.AuditingModel.IsPopMenuRes)
                            {
                                // An exception here, including one raised when no list entry
                                // matched, is swallowed by the empty catch. The finally then
                                // re-requests audit states for the visible pages.
                                AddAnnotImage(auditRes, true);
                            }
                            else
                            {
                                return;
                            }
                        }
                        catch { }
                        finally
                        { GetAuditInfo(); }
                    }
                    else if (e.AuditingModel.ObjectType == 1)//页面审核
                    {
                        // Page results set the left page state (State) or the right page state
                        // (RightState) in the view model. A left index of 0 means the spread shows
                        // only a right page, so the result goes to RightState without comparing
                        // page numbers.
                        int leftPageIndex = ucReader.CurLeftPage;
                        //如果不是跨页
                        if (leftPageIndex == 0)
                        {
                            int pageNum = DicIndexByPageNum[leftPageIndex + 1];
                            mTextBookReaderVM.RightState = e.AuditingModel.State;
                        }
                        //如果左右均有pdf页
                        else
                        {
                            // In a two-page spread, each side is updated only when its mapped page
                            // number equals the result's PageNum. A result for a page that is not
                            // on screen changes neither state.
                            if (DicIndexByPageNum[leftPageIndex] == e.AuditingModel.PageNum)
                            {
                                mTextBookReaderVM.State = e.AuditingModel.State;
                            }
                            // Keys.Contains guards the right side, because the index after the
                            // left page may have no mapped page.
                            if (DicIndexByPageNum.Keys.Contains(leftPageIndex + 1) && DicIndexByPageNum[leftPageIndex + 1] == e.AuditingModel.PageNum)
                            {
                                mTextBookReaderVM.RightState = e.AuditingModel.State;
                            }
                        }
                    }
                    else if (e.AuditingModel.ObjectType == 3)//全书是否通过
                    {
                        // Whole-book results are sent on the MessageBus as a console call with the
                        // arguments {1, state, message} on success, or {0, state, message} on
                        // failure. In both cases the method returns before any toast.
                        var sdkMis = new SdkMessage();
                        sdkMis.Command = SdkCommand.CommandConsoleCall;
                        sdkMis.Args = new object[] { 1, e.AuditingModel.State, "操作成功" };
                        SELMELIO.Utilities.MessageBus.Default.Send<SdkMessage>(sdkMis);
                        return;
                    }
                }
                else
                {
                    if (e.AuditingModel.ObjectType == 3)//全书是否通过
                    {
                        var sdkMis = new lantevan.sdk.utility.SdkMessage();
                        sdkMis.Command = lantevan.sdk.utility.SdkCommand.CommandConsoleCall;
                        sdkMis.Args = new object[] { 0, e.AuditingModel.State, "操作失败" };
                        SELMELIO.Utilities.MessageBus.Default.Send<SdkMessage>(sdkMis);
                        return;
                    }
                    // The failure toast appends the server message to a fixed prefix, with a
                    // warning icon.
                    ti.Content = "操作失败：" + e.AuditingModel.Msg;
                    ti.IconType = SELMELIO.Windows.ToastMessageIconType.Warn;
                }
                // Reached only by the success paths of object types 0 and 1, and by failures of
                // other types.
                this.ShowToastInfo(ti);
            }));
        }

        /// <summary>
        /// 处理主资源
        /// </summary>
        /// <param name="mainRes"></param>
        /// <param name="e"></param>
        private void ProcessMainRes(AuditRes_List mainRes, AuditingEventArgs e)
        {
            // Derives a main resource's combined state from the ids in res_rel_ids. The id being
            // reported uses the incoming state, and the other ids use their stored state. Example:
            // with ids "a,b,c", a=1, b=1 and a report of c=1, passSum is 3, which equals the
            // length, so main_state becomes 1. If b were 2, main_state would be 2; if b were 0, it
            // would be 0 and the marker would only be removed.
            bool auditPass = false;
            bool auditException = false;
            // RemoveEmptyEntries means "a,,b" yields two ids. An id missing from
            // CurrentPageAuditResList is skipped but still counted in resIds.Length, so the main
            // resource cannot reach passSum equality while any id is missing.
            var resIds = mainRes.res_rel_ids.Split(new char[1] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int passSum = 0;
            foreach (var id in resIds)
            {
                var auditRes = mTextBookReaderVM.CurrentPageAuditResList.Where(d => d.id == id).FirstOrDefault();
                if (auditRes == null)
                {
                    continue;
                }
                if (id == e.AuditingModel.ObjectId)
                {
                    if (e.AuditingModel.State == 1)
                    {
                        passSum++;
                    }
                    if (e.AuditingModel.State == 2)
                    {
                        auditException = true;
                    }
                }
                else
                {
                    if (auditRes.state == 1)
                    {
                        passSum++;
                    }
                    if (auditRes.state == 2)
                    {
                        auditException = true;
                    }
                }
            }
            // Passing needs every listed id in state 1 and takes precedence. Otherwise any state 2
            // gives main_state 2, and anything else gives 0.
            if (resIds.Length == passSum)
            {
                auditPass = true;
                mainRes.main_state = 1;
            }
            else if (auditException)
            {
                mainRes.main_state = 2;
            }
            else
            {
                mainRes.main_state = 0;
            }
            //移除临时批注
            RemoveTempAuditAnnot(mainRes);
            // A main resource in state 0 is left without a marker.
            if (mainRes.main_state == 0)
            {
                return;
            }
            //添加主资源
            AddAnnotImage(mainRes, auditPass);
        }

        /// <summary>
        /// 加载资源审核状态
        /// </summary>
        private void GetAuditInfo()
        {
            // Audit states are loaded only for internal use; otherwise this does nothing.
            if (SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsInternalUse)
            {
                // Removing the handler before adding it keeps RefreshResState subscribed only
                // once, however often GetAuditInfo is called.
                mTextBookReaderVM.WhenDataBackHandler -= RefreshResState;
                mTextBookReaderVM.WhenDataBackHandler += RefreshResState;
                bool isDoubleSheet = ucReader.IsDoubleSheet();
                int leftPageIndex = ucReader.CurLeftPage;
                // An index with no mapped page is requested as page number 0. The right page is
                // requested only in double-sheet mode and is otherwise 0.
                int leftPageNum = DicIndexByPageNum.Keys.Contains(leftPageIndex) ? DicIndexByPageNum[leftPageIndex] : 0;
                int rightPageNum = 0;
                if (isDoubleSheet)
                {
                    rightPageNum = DicIndexByPageNum.Keys.Contains(leftPageIndex + 1) ? DicIndexByPageNum[leftPageIndex + 1] : 0;
                }
                mTextBookReaderVM.GetTextBookAuditInfo(TextbookID, leftPageNum, rightPageNum);
            }
        }

        /// <summary>
        /// 资源审核状态返回失败
        /// </summary>
        private void ShowGetBookStateDataError(string error)
        {
            // Shows the error text as a warning toast, synchronously on the UI thread.
            base.Dispatcher.Invoke(new Action(() =>
            {
                SELMELIO.Windows.ToastInfo ti = new SELMELIO.Windows.ToastInfo();
                ti.Content = error;
                ti.IconType = SELMELIO.Windows.ToastMessageIconType.Warn;
                this.ShowToastInfo(ti);
            }));
        }

        #endregion

        #region 审批标签处理

        /// <summary>
        /// 刷新审核列表
        /// </summary>
        private void RefreshResState()
        {
            // Count is read once here. Inside the loop each index is checked against the live
            // Count as well, because the list may change while the background workers run.
            int totalCount;
            try
            {
                totalCount = mTextBookReaderVM.CurrentPageAuditResList.Count;
                if (totalCount <= 0) { return; }
                // The work runs on a pool task, with at most one worker per entry and never more
                // than ProcessorCount. For example, 3 entries on 8 cores give 3 workers, and 20
                // entries give 8.
                Task.Factory.StartNew(() =>
                {
                    ParallelOptions po = new ParallelOptions();
                    po.MaxDegreeOfParallelism = totalCount < Environment.ProcessorCount ? totalCount : Environment.ProcessorCount;
                    Parallel.For(0, totalCount, po, (nIndex, ParallelLoopState) =>
                    {
                        try
                        {
                            if (nIndex < 0 || nIndex >= totalCount || nIndex >= mTextBookReaderVM.CurrentPageAuditResList.Count) { return; }
                            var auditRes = mTextBookReaderVM.CurrentPageAuditResList[nIndex];
                            // Entries in state 0 get no marker.
                            if (auditRes.state == 0) { return; }
                            // For pop-menu resources, only the entry whose parent_id equals its
                            // own id is processed. It is passed through ProcessMainRes with its
                            // own state as the incoming result. Child entries are not drawn here;
                            // they count only through their main resource.
                            if (auditRes.IsPopMenuRes)
                            {
                                var mainRes = mTextBookReaderVM.CurrentPageAuditResList.Where(rr => rr.id == auditRes.parent_id).FirstOrDefault();
                                if (mainRes == null) { return; }
                                if (mainRes.id == auditRes.id)
                                {
                                    var au = new SELMELIO.Models.AuditModel() { ObjectId = auditRes.id, State = auditRes.state };
                                    base.Dispatcher.Invoke(new Action(() => ProcessMainRes(auditRes, new AuditingEventArgs(au))));
                                }
                            }
                            else
                            {
                                // Plain resources get a marker for their own state.
                                // Dispatcher.Invoke blocks this worker until the UI thread has
                                // added the annotation.
                                base.Dispatcher.Invoke(new Action(() => AddAnnotImage(auditRes, true)));
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure is logged per entry so the other entries still run. The
                            // outer empty catch covers only reading Count and starting the task.
                            SELMELIO.Logs.LogHelper.Instance.Error("设置热区开关SetHotZnoeSwitch并发处理失败！" + ex);
                        }
                    });
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// 移除临时批注
        /// </summary>
        /// <param name="r"></param>
        private void RemoveTempAuditAnnot(AuditRes_List r)
        {
            try
            {
                // r.page is a page number, mapped to a reader page index. A missing key throws and
                // is swallowed by the empty catch.
                var pageNum = DicPageNumByIndex[r.page];
                PDFPageAnnots annots = ucReader.GetPageAnnots(pageNum);
                if (annots != null)
                {
                    var count = annots.GetAnnotsCount();
                    for (int i = 0; i < count; i++)
                    {
                        var ann = annots.GetAnnot(i);
                        // Matching on the "r_{id}_" prefix ignores the state suffix. Only the
                        // first matching annotation is removed.
                        if (ann.Name.StartsWith($"r_{r.id}_"))
                        {
                            annots.RemoveAnnot(ann);
                            break;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// AddAnnotImage
        /// </summary>
        /// <param name="r"></param>
        private void AddAnnotImage(AuditRes_List r, bool isAllAudited)
        {
            // position is "left,top,right,bottom". Fewer than four fields, or any field that does
            // not parse as a float, means no marker is drawn.
            var posFields = r.position.Split(',');
            float left = 0;
            float top = 0;
            float right = 0;
            float bootom = 0;
            if (posFields.Length < 4 || !MathConverter.TryObjectToFloat(posFields[0], out left) || !MathConverter.TryObjectToFloat(posFields[1], out top) || !MathConverter.TryObjectToFloat(posFields[2], out right) || !MathConverter.TryObjectToFloat(posFields[3], out bootom))
            {
                return;
            }

            // Main resources pick the image from isAllAudited. Other resources pick "checked.png"
            // only when their own state is 1.
            var imgName = r.IsMainRes ? (isAllAudited ? "checked.png" : "unchecked.png") : (r.state == 1 ? "checked.png" : "unchecked.png");
            // The image is loaded from Resources\Images under the application base directory.
            var img = $@"{AppDomain.CurrentDomain.BaseDirectory}{@"Resources\Images"}\{imgName}";

            var pageIndex = DicPageNumByIndex[r.page];
            var pagePdfRect = ucReader.GetPageRectangle(pageIndex);

            // Near the right page edge the marker is pulled inward. Example: with page width 600
            // and right 595, 595+7 is at least 600, so right becomes 585 and the marker spans x
            // 587–592, with top raised by 5.
            if (right + 7 >= pagePdfRect.Width)
            {
                right -= 10;
                top += 5;
            }

            // The annotation name carries the id and state. For example, id "42" with main_state 2
            // gives "r_42_2", and RemoveTempAuditAnnot finds it by its "r_42_" prefix.
            var thickness = r.IsMainRes ? r.main_state : r.state;
            var img_id = $"r_{r.id}_{thickness}";
            // The marker is a 5-by-5 image placed just right of the zone, from right+2 to right+7,
            // and from top down to top-5.
            ucReader.AddImageAnnot(img, right + 2, top, right + 7, top - 5, "auditing", pageIndex, img_id);
        }

        #endregion

        /// <summary>
        /// 关闭资源播放弹出窗体
        /// </summary>
        private void CloseResMethod()
        {
            // Returns at once when IsTeaching is set. Otherwise the overlay is activated and then
            // Instance, so Instance is the window left active.
            if (SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsTeaching) return;//判断教师机/学生机
            this.Dispatcher.Invoke(new Action(() =>
            {
                mTextbookOverlay.Activate();
                Instance.Activate();
            }));
        }

        #region 资源审核

        /// <summary>
        /// 打开工具窗体
        /// </summary>
        /// <param name="owner">位置</param>
        /// <param name="resource">资源</param>
        private void OpenResMethod(System.Windows.Window owner, BaseModel resource, bool isPopMenuRes = false)
        {
            // A null resource, including a non-BaseModel object passed through OpenResMethod2, is
            // ignored.
            if (resource == null)
            {
                return;
            }
            // The review tool is offered only in internal use on a machine where IsTeaching is not
            // set.
            if (!SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsInternalUse || SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsTeaching) return;//判断教师机/学生机      

            // Any open review tool window is closed first, so a new one replaces it.
            CloseAuditWindow();
            try
            {
                var auditingModel = new SELMELIO.Models.AuditModel();
                auditingModel.IsPopMenuRes = isPopMenuRes;
                float left = 0;
                float top = 0;
                float right = 0;
                float bootom = 0;
                if (resource is ResourcesModel)
                {
                    var _resource = resource as ResourcesModel;
                    if (_resource == null)
                    {
                        return;
                    }
                    // OriTreePos must have at least six comma fields; the rectangle is read from
                    // fields 2 to 5. Pos is rebuilt as "left,top,right,bottom".
                    string[] posFields = _resource.OriTreePos.Split(',');
                    if (posFields.Length < 6 || !MathConverter.TryObjectToFloat(posFields[2], out left) || !MathConverter.TryObjectToFloat(posFields[3], out top) || !MathConverter.TryObjectToFloat(posFields[4], out right) || !MathConverter.TryObjectToFloat(posFields[5], out bootom))
                    {
                        return;
                    }
                    auditingModel.ObjectType = 0;
                    auditingModel.PageNum = _resource.PageNum;
                    auditingModel.ObjectId = _resource.ResID;
                    auditingModel.Pos = $"{left},{top},{right},{bootom}";
                    auditingModel.Title = _resource.Title;
                    auditingModel.Left = left;
                    auditingModel.Right = right;
                    auditingModel.Top = top;
                }
                else if (resource is TopicContentModel)
                {
                    var _resource = resource as TopicContentModel;
                    if (_resource == null)
                    {
                        return;
                    }
                    // AnnotPos uses fields 0 to 3 directly. Answer areas are sent with ObjectType
                    // 2, a textbook id and a fixed title.
                    string[] posFields = _resource.AnnotPos.Split(',');
                    if (posFields.Length < 4 || !MathConverter.TryObjectToFloat(posFields[0], out left) || !MathConverter.TryObjectToFloat(posFields[1], out top) || !MathConverter.TryObjectToFloat(posFields[2], out right) || !MathConverter.TryObjectToFloat(posFields[3], out bootom))
                    {
                        return;
                    }
                    auditingModel.TbId = _resource.Tbid;
                    auditingModel.PageNum = _resource.PageNum;
                    auditingModel.ObjectId = _resource.TopicId;
                    auditingModel.ObjectType = 2;
                    auditingModel.Pos = $"{left},{top},{right},{bootom}";
                    auditingModel.Title = "页面作答";
                    auditingModel.Left = left;
                    auditingModel.Right = right;
                    auditingModel.Top = top;
                }

                // Other BaseModel types leave ObjectId unset and return here, as does a resource
                // with an empty id.
                if (string.IsNullOrEmpty(auditingModel.ObjectId))
                {
                    return;
                }

                // The window is created and placed on the UI thread. An exception thrown inside
                // comes back out of Invoke and is swallowed by the outer empty catch.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    #region AuditingToolWindow

                    AuditingToolWindow mAuditingToolWindow = new AuditingToolWindow();

                    mAuditingToolWindow.Closing += MAuditingToolWindow_Closing;
                    mAuditingToolWindow.AuditingModel = auditingModel;
                    // When the owner is loaded, the tool window is tied to it. owner.Tag holds the
                    // tool window until its Closing clears it, closing the owner closes the tool
                    // window, and moving the owner moves it through Owner_LocationChanged.
                    if (owner != null && owner.IsLoaded)
                    {
                        mAuditingToolWindow.Owner = owner;
                        owner.Tag = mAuditingToolWindow;
                        owner.Closed += delegate (object sender, EventArgs e)
                          {
                              mAuditingToolWindow.Close();
                          };
                        owner.LocationChanged += Owner_LocationChanged;
                    }
                    mAuditingToolWindow.Show();

                    // An answer area gets the tool window at the screen point of the zone's
                    // top-left corner, shifted 50 pixels right. The point goes from page
                    // coordinates to client coordinates to screen coordinates.
                    if (auditingModel.ObjectType == 2)
                    {
                        int clientX = 0, clientY = 0;
                        int pageIndex = DicPageNumByIndex[auditingModel.PageNum];
                        ucReader.ConvertPageCoordToClientCoord(pageIndex, new System.Drawing.Point((int)auditingModel.Left, (int)auditingModel.Top), ref clientX, ref clientY);
                        var p = this.ucReader.PointToScreen(new System.Drawing.Point(clientX, clientY));
                        mAuditingToolWindow.Top = p.Y;
                        mAuditingToolWindow.Left = p.X + 50;
                    }
                    else
                    {
                        // Other objects get the tool window at the owner's top-left corner, or at
                        // 0,0 when there is no owner.
                        mAuditingToolWindow.Top = owner == null ? 0 : owner.Top;
                        mAuditingToolWindow.Left = owner == null ? 0 : owner.Left;
                    }

                    #endregion
                }));

            }
            catch
            {
            }
        }

        /// <summary>
        /// The reviewers' tool for an object shown in its own window (a clip or a card).
        /// </summary>
        internal void OpenResMethod2(System.Windows.Window owner, object obj)
        {
            // A non-BaseModel object becomes null and is dropped by OpenResMethod's null check.
            // isPopMenuRes keeps its default of false.
            OpenResMethod(owner, obj as BaseModel);
        }

        /// <summary>
        /// Hides the tool window stored in the owner's Tag when the owner becomes invisible.
        /// Nothing here shows it again.
        /// </summary>
        private void Owner_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var win = sender as Window;
            if (win == null || win.Tag == null)
            {
                return;
            }
            var toolWin = win.Tag as Window;
            if (toolWin == null || !toolWin.IsVisible) return;
            if (!(bool)e.NewValue)
            {
                toolWin.Visibility = Visibility.Hidden;
            }
        }

        private void MAuditingToolWindow_Closing(object sender, CancelEventArgs e)
        {
            var win = sender as Window;
            if (win == null || win.Owner == null)
            {
                return;
            }
            // Clearing the owner's Tag stops Owner_LocationChanged and Owner_IsVisibleChanged from
            // acting on a closing tool window.
            win.Owner.Tag = null;
        }

        /// <summary>
        /// Keeps the tool window pinned to the owner's top-left corner by copying Top and Left
        /// whenever the owner moves.
        /// </summary>
        private void Owner_LocationChanged(object sender, EventArgs e)
        {
            var win = sender as Window;
            if (win == null || win.Tag == null || !(win.Tag is Window))
            {
                return;
            }
            var c = win.Tag as Window;
            c.Top = win.Top;
            c.Left = win.Left;
        }

        /// <summary>
        /// 关闭审核弹出窗体
        /// 代码审核
        /// </summary>
        private void CloseAuditWindow()
        {
            // Only in internal use; every open AuditingToolWindow is closed on the UI thread, and
            // errors are ignored.
            if (!SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsInternalUse) return;
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    //关闭审核界面
                    foreach (Window win in Application.Current.Windows)
                    {
                        if (win is AuditingToolWindow)
                        {
                            win.Close();
                        }
                    }
                }
                catch
                {
                }
            }));
        }

        /// <summary>
        /// 打开页面审核窗口
        /// </summary>
        /// <param name="isLeftPage">true:打开左页审核窗口</param>
        /// <param name="isPass">是否通过</param>
        private void AuditBookPage(bool isLeftPage, int isPass)
        {
            int curLeftPage = ucReader.CurLeftPage;
            // State is normalised to 2, 1 or 0. Any isPass value other than 1 or 2 becomes 0, and
            // such a value also matches no case below except 0.
            AuditModel model = new AuditModel() { State = isPass == 2 ? 2 : (isPass == 1 ? 1 : 0), TbId = TextbookID, ObjectId = TextbookID, ObjectType = 1, Title = TextbookName };

            if (isLeftPage)
            {
                // A left index of 0 means the spread has no left page, so a left-page audit does
                // nothing.
                if (curLeftPage == 0)
                {
                    return;
                }
                var pageNum = DicIndexByPageNum[curLeftPage];
                model.PageNum = pageNum;
            }
            else
            {
                // The right page is the index after the left one. A missing key there throws
                // KeyNotFoundException to the caller.
                curLeftPage += 1;
                var pageNum = DicIndexByPageNum[curLeftPage];
                model.PageNum = pageNum;
            }

            // 1 sends the pass straight through AuditingHelper. 2 opens the reject window, and 0
            // opens the audit list, both owned by the overlay. Other values do nothing.
            switch (isPass)
            {
                case 1://通过
                    lantevan.sdk.reader.Common.AuditingHelper.AuditingRes(model);
                    break;
                case 2://驳回
                    Window mAuditingWindow = new AuditingWindow(model) { Owner = this.mTextbookOverlay };
                    mAuditingWindow.Show();
                    break;
                case 0://查看
                    model.State = 0;
                    Window mAuditingWindow2 = new AuditListWindow(model) { Owner = this.mTextbookOverlay };
                    mAuditingWindow2.Show();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 全部审核通过
        /// </summary>
        private void SetAllPageChecked()
        {
            // Marks every page of the current textbook as passed through AuditingHelper.
            lantevan.sdk.reader.Common.AuditingHelper.SetAllTextbookPagePass(TextbookID);
        }

        public uint ParseRGB(System.Windows.Media.Color color)
        {
            // Packs the colour as 0x00BBGGRR with red in the low byte and drops alpha. Example:
            // Colors.Red (255,0,0) gives 0xFF = 255, and Colors.Transparent (#00FFFFFF) gives
            // 0x00FFFFFF.
            return ((uint)color.B << 16) | (ushort)(color.G << 8 | color.R);
        }

        /// <summary>
        /// 删除热区标记
        /// </summary>
        private void DeleteTempAnnot()
        {
            // auditTempAnnotInfo holds (annotation index, page index, annotation). The finally
            // clears it even when removal fails, so a stale marker is never retried.
            if (auditTempAnnotInfo != null)
            {
                try
                {
                    PDFPageAnnots annots = ucReader.GetPageAnnots(auditTempAnnotInfo.Item2);
                    if (annots == null || auditTempAnnotInfo.Item3 == null) { return; }
                    annots.RemoveAnnot(auditTempAnnotInfo.Item3);
                }
                catch { }
                finally
                {
                    auditTempAnnotInfo = null;
                }
            }
        }

        /// <summary>
        /// 添加临时标记
        /// </summary>
        /// <param name="resId">资源ID</param>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="oriTreePos">标记位置</param>
        /// <param name="bSetImageToolFlg">是否切换为图片工具</param>
        /// <returns></returns>
        internal int AddTempResInfo(string resId, int pageIndex, string oriTreePos, bool bSetImageToolFlg = false)
        {
            // Only one temporary marker exists at a time; the previous one is removed first.
            DeleteTempAnnot();

            var posFields = oriTreePos.Split(',');
            float left, top, right, bootom;
            // A position with fewer than four fields, or any unparsable field, returns -1 without
            // adding anything.
            if (posFields.Length < 4 || !MathConverter.TryObjectToFloat(posFields[0], out left) || !MathConverter.TryObjectToFloat(posFields[1], out top) || !MathConverter.TryObjectToFloat(posFields[2], out right) || !MathConverter.TryObjectToFloat(posFields[3], out bootom))
            {
                return -1;
            }
            int nThickness = 2;
            bool bSetLink = false;
            // The marker is a 5-unit strip along the zone's bottom edge, widened by 5 on each
            // side. Example: "100,300,200,250" gives left 95, top 250, right 205 and bottom 245,
            // with thickness 2 and no link.
            return AddResImage(resId, pageIndex, (short)nThickness, left - 5, bootom, right + 5, bootom - 5, bSetLink, bSetImageToolFlg);
        }

        /// <summary>
        /// 添加写字模式下的图片工具
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="nThickness"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <returns></returns>
        private int AddResImage(string resId, int pageIndex, short nThickness, float left, float top, float right, float bottom, bool bSetLink, bool bSetImageToolFlg = false)
        {
            // Returns the new annotation's index on the page, or -1 when the reader, page index or
            // page annotations are unavailable.
            if (ucReader == null)
            {
                return -1;
            }
            if (pageIndex < 0)
            {
                return -1;
            }
            var pageAnnots = ucReader.GetPageAnnots(pageIndex);
            if (pageAnnots == null)
            {
                return -1;
            }

            string mediaPoster = string.Format(@"{0}{1}\{2}", AppDomain.CurrentDomain.BaseDirectory, @"lantevan.sdk\Images", "rectangle.png");
            // Transparent packs to 0x00FFFFFF and red to 255. Both are above 0, so both the fill
            // and pen colours are applied below.
            uint col_fill = ParseRGB(System.Windows.Media.Colors.Transparent);
            uint col_pen = ParseRGB(System.Windows.Media.Colors.Red);
            int SelectedImgW = 20;
            int SelectedImgH = 20;
            int annotIndex = -1;
            int nTryCount = 0;
            // Up to three attempts are made. If setting up the annotation throws, the last
            // annotation on the page is removed and the add is retried; a third failure rethrows
            // to the caller.
            while (nTryCount < 3)
            {
                nTryCount++;
                // float.MinValue in any coordinate selects a fallback 20-by-20 box at x 30 at the
                // page top, as given by GetPageHeight, and switches the reader to the image tool.
                if (left == float.MinValue || top == float.MinValue || right == float.MinValue || bottom == float.MinValue)
                {
                    left = 30;
                    top = ucReader.GetPageHeight((short)pageIndex);
                    right = left + SelectedImgW;
                    bottom = top - SelectedImgH;
                    bSetImageToolFlg = true;
                }
                PDFAnnot annot = pageAnnots.AddAnnot(null, "Image", left, top, right, bottom);
                if (annot == null)
                {
                    // A null result from AddAnnot ends the method with -1 instead of retrying.
                    return -1;
                }
                try
                {
                    annot.Name = resId;
                    annot.Locked = false;
                    annot.Thickness = nThickness;
                    if (col_pen > 0)
                    {
                        annot.Color = col_pen;
                    }
                    if (col_fill > 0)
                    {
                        annot.FillColor = col_fill;
                    }
                    if (!string.IsNullOrEmpty(mediaPoster))
                    {
                        annot.SetMediaPoster(mediaPoster);
                    }
                    if (bSetImageToolFlg)
                    {
                        ucReader.SetImageTool();
                    }

                    annotIndex = pageAnnots.GetAnnotIndex(annot);
                    // The new marker is recorded so the next AddTempResInfo or DeleteTempAnnot can
                    // remove it.
                    auditTempAnnotInfo = new Tuple<int, int, PDFAnnot>(annotIndex, pageIndex, annot);
                    return annotIndex;
                }
                catch
                {
                    if (nTryCount == 3)
                    {
                        throw;
                    }
                    try
                    {
                        PDFPageAnnots apn = ucReader.GetPageAnnots(pageIndex);
                        PDFAnnot newadd = pageAnnots.GetAnnot(apn.GetAnnotsCount() - 1);
                        pageAnnots.RemoveAnnot(newadd);
                    }
                    catch { }

                }
            }
            return annotIndex;
        }
        #endregion

        #region 截图
        /// <summary>
        /// 将当前教材所有页转为图片
        /// </summary>
        public void ExportAllPagesAsPng()
        {
            // Pages are exported into a per-textbook folder under data folder "1000", which is
            // created when missing.
            var mPath = LantevanPathHelper.GetDataFolderPath("1000", TextbookID);
            if (!Directory.Exists(mPath))
            {
                Directory.CreateDirectory(mPath);
            }
            foreach (var item in this.DicIndexByPageNum)
            {
                var imagePath = Path.Combine(mPath, $"{item.Key}.png");
                // Pages whose PNG already exists are skipped, so a rerun exports only missing
                // pages. PageImageDic.Add throws if the key is already present.
                if (!File.Exists(imagePath))
                {
                    // The path returned by ExportPdfToPng is moved to "{index}.png" in the same
                    // folder.
                    var exportTaskId = ucReader.ExportPdfToPng(item.Key, mPath);
                    File.Move(exportTaskId, imagePath);
                    PageImageDic.Add(item.Key, imagePath);
                }
            }
        }

        private void GetAllPageResult(bool isSuccess, string msg)
        {
            // BeginInvoke posts the toast without waiting. Success shows a fixed text, and failure
            // shows msg.
            base.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (isSuccess)
                {
                    this.ShowToastInfo(new SELMELIO.Windows.ToastInfo() { Content = "设置成功", IconType = SELMELIO.Windows.ToastMessageIconType.Success });
                }
                else
                {
                    this.ShowToastInfo(new SELMELIO.Windows.ToastInfo() { Content = msg, IconType = SELMELIO.Windows.ToastMessageIconType.Success });
                }
            }));
        }
        #endregion

        #region 平移至某页面相应热区

        internal AnnotScreenData GetScreenPointByPdfPoint(string position, int pageNum)
        {
            // Returns null for an empty position, fewer than four fields, or any field that does
            // not parse as a float.
            if (string.IsNullOrEmpty(position))
            {
                return null;
            }
            var m_p = position.Split(',');
            if (m_p.Length < 4)
            {
                return null;
            }
            float left = 0;
            float top = 0;
            float right = 0;
            float bootom = 0;
            if (m_p.Length < 4 || !MathConverter.TryObjectToFloat(m_p[0], out left) || !MathConverter.TryObjectToFloat(m_p[1], out top) || !MathConverter.TryObjectToFloat(m_p[2], out right) || !MathConverter.TryObjectToFloat(m_p[3], out bootom))
            {
                return null;
            }
            return GetScreenPointByPdfPoint(left, top, right, bootom, pageNum);
        }


        /// <summary>
        /// pageNum is a page number mapped to a reader index. A missing key throws
        /// KeyNotFoundException.
        /// </summary>
        internal AnnotScreenData GetScreenPointByPdfPoint(float left, float top, float right, float bottom, int pageNum)
        {
            AnnotScreenData mData = new AnnotScreenData();
            var matrix = SELMELIO.Utilities.VisualHelper.GetTransformFromDevice(this);
            int page = DicPageNumByIndex[pageNum];
            int startClientX = 0, startClientY = 0;
            // Both corners are truncated to integers, then converted from page coordinates to
            // client coordinates and then to screen coordinates.
            ucReader.ConvertPageCoordToClientCoord(page, new System.Drawing.Point((int)left, (int)top), ref startClientX, ref startClientY);
            var startPoint = ucReader.PointToScreenEx(new System.Drawing.Point(startClientX, startClientY));

            int endClientX = 0, endClientY = 0;
            ucReader.ConvertPageCoordToClientCoord(page, new System.Drawing.Point((int)right, (int)bottom), ref endClientX, ref endClientY);
            var endPoint = ucReader.PointToScreenEx(new System.Drawing.Point(endClientX, endClientY));
            // Width and height come from client-coordinate differences scaled by M11 of the matrix
            // from GetTransformFromDevice; height uses M11 as well. Example: a 150-pixel
            // difference with M11 0.8 gives 120.
            double width = Math.Abs(endClientX - startClientX) * matrix.M11;
            double height = Math.Abs(endClientY - startClientY) * matrix.M11;

            mData.Start = new System.Windows.Point(startPoint.X, startPoint.Y);
            mData.End = new System.Windows.Point(endPoint.X, endPoint.Y);
            mData.Width = width;
            mData.Height = height;

            return mData;
        }
        #endregion


        public event EventHandler Test_IsCompleted;

        public void AutoTest()
        {
            try
            {
                // Restarting replaces any running monitor with a fresh 2-second timer, then begins
                // the page walk from the start.
                if (Test_MonitorError != null)
                {
                    Test_MonitorError.Stop();
                }
                Test_MonitorError = new System.Timers.Timer();
                Test_MonitorError.Interval = 2000;
                Test_MonitorError.Elapsed += Test_MonitorError_Elapsed;
                Test_MonitorError.Start();
                Test_ChangePage(true);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex);
            }
        }

        private void Test_MonitorError_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Timer callbacks run off the UI thread, so window access is posted to the dispatcher
            // at Background priority.
            base.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                try
                {
                    foreach (Window win in Application.Current.Windows)
                    {
                    }
                }
                catch (Exception ex)
                {
                    SELMELIO.Logs.LogHelper.Instance.Error(ex);
                }
            }));
        }

        private void Test_ChangePage(bool isFirstTime = false)
        {
            try
            {
                // The first call jumps to page number 1001. Later calls advance one page, and on
                // the last page Test_ExitBook ends the run.
                if (!isFirstTime)
                {
                    if (!mTextbookHelper.CanGotoNextPage())
                    {
                        Test_ExitBook();
                        return;
                    }
                    mTextbookHelper.GotoNextPage();
                }
                else
                {
                    this.GotoPageByPageNum(1001);
                }
                // A fresh queue is filled from the left page and, when present, the right page.
                // Opening starts after a one-second delay.
                Test_ResourceQueue = new ConcurrentQueue<AnnotContentModel>();
                var cur_pageIndex = mTextbookHelper.GetCurPageIndex();
                if (cur_pageIndex != -1)
                {
                    Test_GetCurPageResourceQueue(cur_pageIndex);
                }
                var doubleRight_PageIndex = mTextbookHelper.GetDoubleRightPageIndex();
                if (doubleRight_PageIndex != -1)
                {
                    Test_GetCurPageResourceQueue(doubleRight_PageIndex);
                }
                DelayExecuteOnUI(TimeSpan.FromSeconds(1), () =>
                {
                    Test_OpenCurPageResource();
                });
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Each annotation's contents are parsed as AnnotContentModel JSON. ResType 1, 2, 7 or 8 is
        /// queued unless its file has a .html extension, and a failure on one annotation is logged
        /// and skipped.
        /// </summary>
        private void Test_GetCurPageResourceQueue(int pageIndex)
        {
            try
            {
                PDFPageAnnots pageAnnotss = ucReader.GetPageAnnots(pageIndex);
                if (pageAnnotss == null) { return; }
                int annotsCount = pageAnnotss.GetAnnotsCount();
                for (int i = 0; i < annotsCount; i++)
                {
                    try
                    {
                        PDFAnnot pDFAnnot2 = pageAnnotss.GetAnnot(i);
                        AnnotContentModel annotContentModel = null;

                        string text = pDFAnnot2?.GetContents();
                        annotContentModel = this.mJsHelper.JsonsDeserialize<AnnotContentModel>(text);

                        if (annotContentModel != null)
                        {
                            if (annotContentModel.ResType == 8 || annotContentModel.ResType == 7 || annotContentModel.ResType == 2 || annotContentModel.ResType == 1)
                            {
                                if (Path.GetExtension(annotContentModel.FilePath)?.ToLowerInvariant() != ".html")
                                {
                                    Test_ResourceQueue.Enqueue(annotContentModel);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SELMELIO.Logs.LogHelper.Instance.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex);
            }
        }
        /// <summary>
        /// Opens queued resources one at a time. Each is closed after 4.5 seconds and the next is
        /// opened 4 seconds later; an empty queue moves to the next page after 2 seconds. Example:
        /// a page with 3 resources takes about 1 + 3×8.5 + 2 = 28.5 seconds.
        /// </summary>
        private void Test_OpenCurPageResource()
        {
            AnnotContentModel temp = null;
            if (!Test_ResourceQueue.TryDequeue(out temp))//加载完成
            {
                DelayExecuteOnUI(TimeSpan.FromSeconds(2), () =>
                {
                    Test_ChangePage();
                });
                return;
            }
            try
            {
                OpenNQRes(temp, true);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex);
            }
            finally
            {
                // Scheduling in finally keeps the chain going even when OpenNQRes throws.
                DelayExecuteOnUI(TimeSpan.FromMilliseconds(4500), () =>
                {
                    mBookResHelper.CloseResWindow(true, true);
                    DelayExecuteOnUI(TimeSpan.FromMilliseconds(4000), () =>
                    {
                        Test_OpenCurPageResource();
                    });
                });
            }
        }
    }

}
