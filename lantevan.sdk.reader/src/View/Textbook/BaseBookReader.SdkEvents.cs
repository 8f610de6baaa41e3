/*
 * Handles events from the embedded PDF reader control in a textbook window and builds the small
 * menus shown over annotations. A left press on an annotation is routed by the reader's current
 * tool. The eraser deletes marks under the point, and markup annotations open a delete and
 * settings menu. Resource annotations have their JSON contents deserialized into mDataInstance and
 * may start an image drag. Text form fields whose JSON ID has AnnotArea 2002 record typed answers
 * into DicAnswerData, and hide related areas when clicked. User resources are looked up locally,
 * then on the platform, and downloaded with a completion callback that saves them to the local
 * database.
 */
using GongSolutions.Wpf.DragDrop;
using AxIxlaNia;
using IxlaNia;
using SELMELIO.SpeechEvaluator.Model;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.View;
using SELMELIO.LantevanUtility;
using SELMELIO.Reader.Wrapper;
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.TextbookUtils.PdfComment;
using lantevan.sdk.reader.View.PdfComment;
using lantevan.sdk.reader.View.TextbookAnswer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using lantevan.sdk.utility;
using Point = System.Drawing.Point;
using Timer = System.Windows.Forms.Timer;
using SELMELIO.Magnifier;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SELMELIO.HttpProxy;
using SELMELIO.Networks;
using SELMELIO.OsInfo;
using SELMELIO.CaptureLib;
using System.Windows.Media.Animation;
using MenuItem = System.Windows.Controls.MenuItem;
using ContextMenu = System.Windows.Controls.ContextMenu;
using lantevan.sdk.dao;
using lantevan.sdk.models;
using Microsoft.Win32.SafeHandles;


namespace lantevan.sdk.reader.View.Textbook
{
    public partial class BaseBookReader : Window
    {
        #region 锚点对应的菜单

        /// <summary>
        /// 口语评测题菜单
        /// </summary>
        /// <param name="model"></param>
        private void ShowSpeechEvaluatorMenu(ResourcesModel model)
        {
            // Runs before any item is added, because the items below are appended to the shared
            // mTextbookOverlay.mAnnotMenu.
            ClearMenuData();
            //有无的问题需要后台设置的
            RoutedEventHandler clickhandle = (s, e) =>
            {
                // One handler serves all three items. It reads the clicked item's
                // CommandParameter, parses its text back into a SpeechTestType and opens the
                // evaluator for the model captured by this closure.
                MenuItem menuItem = s as MenuItem;
                object commandparam = menuItem.CommandParameter;
                SpeechTestType temp;
                // CommandParameter holds the enum value, so ToString gives its name, for example
                // ChineseRepeat, which TryParse maps back. A parameter that does not parse ends
                // the click without opening anything.
                if (!Enum.TryParse<SpeechTestType>(commandparam.ToString(), out temp))
                {
                    return;
                }
                OpenSpeechEvaluator(model, temp);
            };

            // A path containing index2.json in any letter case, for example one ending in
            // Index2.JSON, gets ChineseRepeat and GroupRepeat in the first two slots. Every other
            // path gets EnglishRepeat and NumberRead there.
            if (model.FilePath.IndexOf("index2.json", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                MenuItem item1 = new MenuItem { Header = "跟读", CommandParameter = SpeechTestType.ChineseRepeat, };
                item1.Click += clickhandle;
                mTextbookOverlay.mAnnotMenu.Items.Add(item1);

                MenuItem item2 = new MenuItem { Header = "对话", CommandParameter = SpeechTestType.GroupRepeat };
                item2.Click += clickhandle;
                mTextbookOverlay.mAnnotMenu.Items.Add(item2);

                MenuItem item3 = new MenuItem { Header = "背诵", CommandParameter = SpeechTestType.Recite };
                item3.Click += clickhandle;
                mTextbookOverlay.mAnnotMenu.Items.Add(item3);
            }
            else
            {
                MenuItem item1 = new MenuItem { Header = "跟读", CommandParameter = SpeechTestType.EnglishRepeat };
                item1.Click += clickhandle;
                mTextbookOverlay.mAnnotMenu.Items.Add(item1);

                MenuItem item2 = new MenuItem { Header = "自读", CommandParameter = SpeechTestType.NumberRead };
                item2.Click += clickhandle;
                mTextbookOverlay.mAnnotMenu.Items.Add(item2);

                // The recite item in this branch carries SpeechTestType.Recite, the same test type
                // as in the "index2.json" branch.
                MenuItem item3 = new MenuItem { Header = "背诵", CommandParameter = SpeechTestType.Recite };
                item3.Click += clickhandle;
                mTextbookOverlay.mAnnotMenu.Items.Add(item3);
            }

            OpenAnnotMenu(null);
        }

        private void AnnotMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The resource data travels in the menu item's Tag. A sender that is not a
                // MenuItem and a Tag of another type both give null, which ends here with a debug
                // log instead of an exception.
                AnnotContentModel itemData = (sender as MenuItem)?.Tag as AnnotContentModel;
                if (itemData == null)
                {
                    LogHelper.Instance.Debug("资源菜单提取出数据为null。");
                    return;
                }
                ShowResource(itemData);
            }
            catch (Exception ex)
            {
                // Any failure while opening the resource is logged and swallowed, so the click
                // handler itself does not throw.
                LogHelper.Instance.Error($"菜单资源打开失败：[{ex}]");
            }
        }
        private void ShowPdfCommentAnnotMenu(PDFAnnot annot)
        {
            ClearMenuData();
            // 清除批注
            {
                PointF point;
                int pageIndex;
                // The menu is built only when the mouse maps to a page. The pageIndex from that
                // mapping is the page the delete item will act on.
                if (!ucReader.GetPageMousePoint(out point, out pageIndex))
                {
                    return;
                }

                MenuItem itemDel = new MenuItem { Header = "删除", Name = "itemDelete" };
                itemDel.Click += MenuItemDelete_Click;
                // The delete handler receives the annotation name and page index as a two-element
                // object array in Tag, so MenuItemDelete_Click must read them in that order.
                itemDel.Tag = new object[] { annot.Name, pageIndex };
                mTextbookOverlay.mAnnotMenu.Items.Add(itemDel);

                MenuItem itemSetting = new MenuItem { Header = "设置" };
                // The settings item captures the clicked annotation in its closure, so the window
                // edits that exact annotation.
                itemSetting.Click += (s, e) =>
                {
                    ShowPdfCommentSettingWin(annot);
                };
                mTextbookOverlay.mAnnotMenu.Items.Add(itemSetting);
            }

            OpenAnnotMenu(null);
        }

        private void ShowPdfCommentSettingWin(PDFAnnot annot)
        {
            // Closes an earlier settings window through mBookResHelper before a new one is
            // created.
            mBookResHelper.ClosePdfCommentSettingWin();

            // 设置属性
            CommentProperty curProp = CommonPropertyUtil.GetPdfCommentProperty(annot);
            // curProp is the one object the window edits. Each change writes it back onto the
            // annotation and stores the same instance as the default for this subtype in
            // mDefaultProperties, so annotations created later in PdfSDK_OnAnnotCreated get the
            // latest settings.
            PdfCommentSettingWin win = new PdfCommentSettingWin();
            var annotType = annot.GetSubType();
            win.InitData(curProp, annotType);
            win.Owner = mTextbookOverlay;
            win.Show();
            win.OnPropertyChanged = () =>
            {
                CommonPropertyUtil.SetPdfCommentProperties(annot, curProp);
                mDefaultProperties[annotType] = curProp;
            };
            win.OnSetDefault = () =>
            {
                // Restoring defaults applies the annotation's own default property set to it, but
                // leaves curProp and mDefaultProperties as they were.
                var tempProp = annot.GetPdfCommentDefaultProperty();
                CommonPropertyUtil.SetPdfCommentProperties(annot, tempProp);
            };
        }
        #endregion

        #region SDK事件处理
        protected virtual void PdfSDK_OnAnnotLButtonDown(object sender, _DFoxitPDFSDKEvents_OnAnnotLButtonDownEvent e)
        {
            // Cleared on every annotation press, before any of the early returns below.
            IsLeftMouseDown = false;
            try
            {
                PDFAnnot annot = e.annot;
                // With the resource switch off, no annotation or a hidden annotation, the handler
                // returns without touching bDefault, so the SDK's default handling still runs.
                if (!CommonParamter.Instance.ResSwitch || annot == null || annot.Hidden)
                {
                    return;
                }

                string strAnnoteSubType = annot.GetSubType();
                string strCurTool = ucReader.GetCurTool();
                // The list is all markup tools plus the eraser. When the current tool is in it,
                // the press is treated as an editing action and never reaches the resource
                // handling below.
                List<string> tempTools = CommentType.GetTools(CommentType.AllCommentTypes);
                tempTools.Add(CommentType.ToolNames["Earser"]);
                if (tempTools.IndexOf(strCurTool) >= 0)
                {
                    if (strCurTool == CommentType.ToolNames["Earser"])
                    {
                        // 如果是橡皮擦清除，启动编辑模式
                        FdfEditFlg = true;
                        // FdfEditFlg records that annotation data is being edited, then the eraser
                        // removes marks at the SDK-supplied press point e.x, e.y.
                        HandleEarser(strAnnoteSubType, e.x, e.y);
                    }
                    else if (CommentType.AllCommentTypes.IndexOf(strAnnoteSubType) >= 0)
                    {
                        // 标记批注时，单击显示菜单。否则，忽略.
                        e.bDefault = false;
                        ShowPdfCommentAnnotMenu(annot);
                    }
                    return;
                }
                else
                {
                    // With any other tool, markup annotations open the delete and settings menu
                    // with the SDK default cancelled, and every other annotation is treated as a
                    // resource anchor.
                    if (CommentType.AllCommentTypes.IndexOf(strAnnoteSubType) >= 0)
                    {
                        // 标记批注时，单击显示菜单。否则，忽略.
                        e.bDefault = false;
                        ShowPdfCommentAnnotMenu(annot);
                    }
                    else
                    {
                        // Outside IsSeeMyBook mode the SDK default is always cancelled. In that
                        // mode it stays enabled unless an exception reaches the outer catch.
                        if (!CommonParamter.Instance.IsSeeMyBook)
                        {
                            e.bDefault = false;
                        }
                        {

                            AnnotContentModel workResourcesModel = null;
                            try
                            {
                                // The annotation contents must be JSON for an AnnotContentModel.
                                // Contents that throw go to the empty catch and leave
                                // mDataInstance null, while a null result returns before
                                // mDataInstance is touched.
                                workResourcesModel = mJsHelper.JsonsDeserialize<AnnotContentModel>(annot.GetContents());
                                if (workResourcesModel == null)
                                {
                                    return;
                                }

                                // 点击删除批注的当前正在批阅的注释，删除临时注释
                                if (auditTempAnnotInfo != null && (auditTempAnnotInfo.Item3 != null && workResourcesModel.Id == auditTempAnnotInfo.Item3.Name))
                                {
                                    // The third item of auditTempAnnotInfo is a temporary
                                    // annotation. When its Name equals the clicked resource's Id,
                                    // that temporary annotation is deleted.
                                    DeleteTempAnnot();
                                }


                                //迁移拖拽事件处理
                                if (strCurTool == "Hand Tool" && strAnnoteSubType == "Image")
                                {
                                    // A drag starts only with the hand tool on an Image annotation
                                    // whose ResType is 5 or 6, in IsSeeMyBook mode, with the press
                                    // inside the inner area that IsAnnotDraggable checks.
                                    if (workResourcesModel.ResType == 5
                                        || workResourcesModel.ResType == 6)
                                    {
                                        if (CommonParamter.Instance.IsSeeMyBook && IsAnnotDraggable(annot))
                                        {
                                            float left = 0f;
                                            float top = 0f;
                                            float right = 0f;
                                            float bottom = 0f;
                                            // GetRect must succeed. Its values are only printed to
                                            // the console, and the drag itself is positioned from
                                            // the mouse.
                                            int errorCode = annot.GetRect(ref left, ref top, ref right, ref bottom);
                                            if (errorCode != (int)Foxit_ErrCode.e_ErrSuccess)
                                            {
                                                return;
                                            }

                                            Console.WriteLine(string.Format("PdfSDK_OnAnnotLButtonDown left:{0} top:{1} right:{2} bottom:{3}", left, top, right, bottom));
                                            // dragUserAnnot and mOnAnnotLBtnDownDragResId record
                                            // what is being dragged, and the reader is switched to
                                            // its image tool.
                                            this.dragUserAnnot = annot;
                                            mOnAnnotLBtnDownDragResId = workResourcesModel.Id;
                                            ucReader.SetImageTool();

                                            System.Drawing.Point pt = MouseMonitorHelper.GetMousePoint();
                                            if (!ucReader.GetPageMousePoint(out PointF pointPdf, out int pageIndex))
                                            {
                                                return;
                                            }
                                            int cx = 0;
                                            int cy = 0;
                                            // The press point is converted from page to client
                                            // coordinates and then to screen. The offsets keep the
                                            // gap from the cursor to that point: a cursor at
                                            // (500,300) and a point at (490,295) give offsetX 10
                                            // and offsetY 5.
                                            if (ucReader.ConvertPageCoordToClientCoord(pageIndex, new System.Drawing.Point((int)e.x, (int)e.y), ref cx, ref cy))
                                            {
                                                System.Drawing.Point annotPoint = this.ucReader.PointToScreen(new System.Drawing.Point(cx, cy));
                                                offsetX = pt.X - annotPoint.X;
                                                offsetY = pt.Y - annotPoint.Y;

                                                // The overlay line is placed 4 pixels right of and 3
                                                // pixels below the converted point.
                                                this.mTextbookOverlay.SetLinePos(annotPoint.X + 4, annotPoint.Y + 3);
                                                this.mTextbookOverlay.ShowLine();
                                            }

                                            // 先取消。避免批注后，连续出现多个橡皮擦预览图
                                            ucReader.OnReaderMouseUp -= UcReader_OnReaderMouseUp;
                                            // On the drag path the mouse-up handler is left
                                            // detached, unlike the normal path below, which
                                            // reattaches it.
                                            return;
                                        }
                                    }
                                }

                                // 先取消。避免批注后，连续出现多个橡皮擦预览图
                                ucReader.OnReaderMouseUp -= UcReader_OnReaderMouseUp;
                                // Removing before adding keeps at most one subscription, because
                                // removing a handler that is not attached has no effect on a C#
                                // event.
                                ucReader.OnReaderMouseUp += UcReader_OnReaderMouseUp;
                            }
                            catch
                            {
                                // 错误，表示反序列化的资源格式不兼容
                            }
                            // Ends as the deserialized model, or null when deserialization threw.
                            // SetDragAnnotData later reads its Id.
                            mDataInstance = workResourcesModel;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("锚点鼠标按下事件失败[mSDK_OnAnnotLButtonDown]！" + ex.ToString());
                // On any error the SDK's default handling is cancelled as well.
                e.bDefault = false;
            }
        }

        /// <summary>
        /// 手写当前橡皮擦是需要的工具 轨迹当批注进行校验
        /// </summary>
        /// <returns></returns>
        private bool IsRubberToolClear(string strCurTool, string strAnnoteSubType, float fx, float fy)
        {
            // Returns true whenever the switch, IsSeeMyBook and eraser-tool conditions all hold,
            // even when the mouse is off every page and nothing is deleted. Otherwise it returns
            // false with no side effects.
            if (CommonParamter.Instance.ResSwitch
                && CommonParamter.Instance.IsSeeMyBook
                && strCurTool == CommentType.ToolNames["Earser"])
            {
                if (ucReader.GetPageMousePoint(out PointF pointPdf, out int pageIndex))
                {
                    if (CommentType.ShapeTypes.IndexOf(strAnnoteSubType) >= 0 ||
                        CommentType.TextTypes.IndexOf(strAnnoteSubType) >= 0)
                    {
                        // Shape and text markups are removed at fx, fy on the page found from the
                        // mouse position.
                        ucReader.DelAnnotByPoint(pageIndex, fx, fy);
                    }

                    if (strAnnoteSubType == "Image")
                    {
                        // 橡皮擦，改成点击图片。如果图片被整个包住，则删掉图片
                        List<string> types = new List<string>();
                        // Clicking an image passes the shape and text types plus Pencil, together
                        // with the mouse's page point pointPdf rather than fx and fy.
                        types.AddRange(CommentType.ShapeTypes);
                        types.AddRange(CommentType.TextTypes);
                        types.Add("Pencil");
                        ucReader.DelAnnotByContainPoint(types, pageIndex, pointPdf.X, pointPdf.Y);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 处理橡皮擦的额外逻辑。关于标记批注的
        /// </summary>
        /// <param name="strAnnoteSubType"></param>
        /// <param name="fx"></param>
        /// <param name="fy"></param>
        private void HandleEarser(string strAnnoteSubType, float fx, float fy)
        {
            // Same deletion steps as IsRubberToolClear, but without the mode checks or a result,
            // because the caller has already confirmed the eraser tool. When the mouse is not over
            // a page, nothing is deleted.
            if (ucReader.GetPageMousePoint(out PointF pointPdf, out int pageIndex))
            {
                if (CommentType.ShapeTypes.IndexOf(strAnnoteSubType) >= 0 ||
                    CommentType.TextTypes.IndexOf(strAnnoteSubType) >= 0)
                {
                    ucReader.DelAnnotByPoint(pageIndex, fx, fy);
                }

                if (strAnnoteSubType == "Image")
                {
                    // 橡皮擦，改成点击图片。如果图片被整个包住，则删掉图片
                    List<string> types = new List<string>();
                    types.AddRange(CommentType.ShapeTypes);
                    types.AddRange(CommentType.TextTypes);
                    types.Add("Pencil");
                    ucReader.DelAnnotByContainPoint(types, pageIndex, pointPdf.X, pointPdf.Y);
                }
            }
        }

        /// <summary>
        /// 迁移图片的拖拽，必须按下size图片的左上角不放才生效。
        /// </summary>
        /// <param name="annot"></param>
        /// <returns></returns>
        private bool IsAnnotDraggable(PDFAnnot annot)
        {
            if (annot == null)
            {
                return false;
            }

            // 判断鼠标按下点是否在图片size区
            int pagenIndex = 0; // 坐标
            // The mouse position is read again from the reader in page coordinates rather than
            // taken from the event.
            if (!ucReader.GetPageMousePoint(out PointF point, out pagenIndex))
            {
                return false;
            }

            // A failing GetRect returns false before these starting values are ever compared.
            float left = float.MinValue;
            float top = float.MinValue;
            float right = float.MinValue;
            float bottom = float.MinValue;
            int errorCode = annot.GetRect(ref left, ref top, ref right, ref bottom);
            if (errorCode != (int)Foxit_ErrCode.e_ErrSuccess)
            {
                return false;
            }

            // The point must lie at least 2 units inside every edge, and page y grows upward, so
            // top is the larger value. With left 100, right 200, bottom 50 and top 150, x must be
            // in 102 to 198 and y in 52 to 148.
            if (point.X >= left + 2 && point.X <= right - 2
                && point.Y >= bottom + 2 && point.Y <= top - 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 屏蔽双击事件
        /// </summary>
        protected virtual void PdfSDK_OnAnnotLButtonDbClick(object sender, _DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEvent e)
        {
            try
            {
                // A null annotation returns first and leaves the default alone. Every other
                // double-click on an annotation has its default cancelled.
                if (e.annot == null)
                {
                    return;
                }
                //业务需要，屏蔽双击事件，试题不需要音频播放，直接查看大图
                e.bDefault = false;

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("资源锚点双击失败[PdfSDK_OnAnnotLButtonDbClick]！" + ex.ToString());
            }
        }


        /// <summary>
        /// 屏蔽超链接
        /// </summary>
        protected virtual void PdfSDK_OnTextHyperLink(object sender, _DFoxitPDFSDKEvents_OnTextHyperLinkEvent e)
        {
            // Every text hyperlink activation is cancelled.
            e.cancel = true;
        }

        /// <summary>
        /// 全屏时，重新计算
        /// </summary>
        private void PdfSDK_OnZoomChanged(object sender, System.EventArgs e)
        {
            // defaultSacle is taken from the first zoom change that finds it at 0, while
            // currentSacle follows every change.
            if (defaultSacle == 0)
            {
                this.defaultSacle = ucReader.GetZoomLevel();
            }

            this.currentSacle = ucReader.GetZoomLevel();
        }

        private void PdfSDK_OnErrorOccured(object sender, _DFoxitPDFSDKEvents_OnErrorOccurredEvent e)
        {
            // The null-conditional lets the log line be built even when e is null.
            LogHelper.Instance.Error("Pdf SDK发生错误.[Reason: Message:" + e?.errorMsg + "]");
        }

        /// <summary>
        /// 阅读器重绘事件处理
        /// </summary>
        protected virtual void PdfSDK_OnReaderDraw(object sender, FoxitDrawEventArgs e)
        {
            // 字典锚点处理
            CallWhenReDraw();

            // 页码控件
            ResetPageControl();

            // Each redraw closes the first open ResCircularWin, if there is one. A failure while
            // closing is ignored so it does not escape the draw event.
            ResCircularWin resCircularWin = System.Windows.Application.Current.Windows.OfType<ResCircularWin>().FirstOrDefault();
            try { resCircularWin?.Close(); } catch { }
        }



        /// <summary>
        /// 锚点创建
        /// </summary>
        protected virtual void PdfSDK_OnAnnotCreated(object sender, _DFoxitPDFSDKEvents_OnAnnotCreatedEvent e)
        {
            try
            {
                // Focus returns to the PDF view, then the new annotation is fetched by the page
                // and index that the event reports.
                ucReader.SetPDFFocus();
                PDFPageAnnots pageAnnots = ucReader.GetPageAnnots(e.pageIndex);
                PDFAnnot newAnnot = pageAnnots.GetAnnot(e.annotIndex);
                if (newAnnot == null)
                {
                    return;
                }

                {
                    //默认标记批注
                    var annotType = newAnnot.GetSubType();
                    // Only markup subtypes receive defaults. These come from mDefaultProperties
                    // under the subtype, which the settings window updates, and any other
                    // annotation is left as the SDK created it.
                    if (!CommentType.AllCommentTypes.Contains(annotType))
                    {
                        return;
                    }

                    // 给锚点赋值默认属性
                    CommonPropertyUtil.SetPdfCommentProperties(newAnnot, mDefaultProperties[annotType]);
                    //-----------------------设置属性
                    FdfEditFlg = true;
                    newAnnot.Author = string.Empty;

                    // 所有批注，都加锁。不添加批注者的名字
                    newAnnot.Locked = true;

                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"创建注释失败[mSDK_OnAnnotCreated]。{ex}");
            }
        }

        /// <summary>
        /// 表单数据修改事件
        /// </summary>
        private void UcReader_OnOnFormFieldModified(object sender, _DFoxitPDFSDKEvents_OnFormFieldModifiedEvent e)
        {
            try
            {
                PDFFormField item = e.pFormField;
                // Only text fields are handled. A null field or a null Type compares as null and
                // returns.
                if (item?.Type?.ToLower() != "text")
                {
                    return;
                }
                AnnotContentModel resmodel = null;
                try
                {
                    // The field ID holds JSON for an AnnotContentModel. IDs that are not such JSON
                    // leave resmodel null and end the handler.
                    resmodel = mJsHelper.JsonsDeserialize<AnnotContentModel>(item.ID);
                }
                catch { }
                // Only fields whose topic has AnnotArea 2002 record answers.
                if (resmodel == null || resmodel.Topic == null || resmodel.Topic.AnnotArea != 2002)
                {
                    return;
                }
                // The topic is looked up locally by TopicId. The answer copies its group, type,
                // page, position and answer-kind fields, stamped with the current user and time.
                TopicResourceModel topicresmodel = mTopicResourceDA.GetTopicResByid(resmodel.Topic.TopicId);
                if (topicresmodel == null)
                {
                    return;
                }
                TopicAnswerModel answerdata = new TopicAnswerModel
                {
                    UserId = CommonParamter.Instance.LoginUserId,
                    TopicId = topicresmodel.TopicId,
                    TopicGroupId = topicresmodel.TopicGroupId,
                    TopicType = topicresmodel.TopicType,
                    PageNum = topicresmodel.PageNum,
                    Tbid = topicresmodel.TextbookId,
                    AnnotArea = topicresmodel.AnnotArea,
                    AnnotPos = topicresmodel.AnnotPos,
                    AnnotName = topicresmodel.AnnotName,
                    AnswerKindType = topicresmodel.AnswerKindType,
                    ModifyTime = UtilityHelper.GetDateTimeNow()
                };
                string value = item.Value;
                // An emptied field stores an IsDelete entry instead of answer data. Each edit
                // overwrites the entry for its TopicId, so only the latest value per topic is
                // kept.
                if (string.IsNullOrEmpty(value))
                {
                    DicAnswerData[topicresmodel.TopicId] = new TextbookAnswer.AnswerDataTempResult
                    {
                        IsDelete = true
                    };
                }
                else
                {
                    answerdata.AnswerText = value;
                    DicAnswerData[topicresmodel.TopicId] = new TextbookAnswer.AnswerDataTempResult
                    {
                        TopicAnswerData = answerdata
                    };
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"表单数据修改失败：[{ex}]。");
            }
        }

        protected virtual void PdfSDK_OnDocumentOpen(object sender, string e)
        {
            // The document is zoomed to fit before IsDocOpened is set.
            ucReader.ZoomAuto();
            IsDocOpened = true;
        }

        protected virtual void PdfSDK_OnDocumentClose(object sender, string e)
        {
            // Closing clears annotation tooltips and also turns off the IsTeaching flag held in
            // CommonParamter.
            ClearAnnotTooltipList();
            IsDocOpened = false;
            CommonParamter.Instance.IsTeaching = false;
        }


        /// <summary>
        /// 表单数据点击事件
        /// </summary>
        private void UcReader_OnFormFieldClick(object sender, _DFoxitPDFSDKEvents_OnFormFieldClickEvent e)
        {
            try
            {
                PDFFormField item = e.pClickedField;
                // The filtering matches the modified-field handler: text type, JSON ID and
                // AnnotArea 2002.
                if (item == null || item.Type?.ToLower() != "text")
                {
                    return;
                }
                AnnotContentModel resmodel = null;
                try
                {
                    resmodel = mJsHelper.JsonsDeserialize<AnnotContentModel>(item.ID);
                }
                catch { }
                if (resmodel == null || resmodel.Topic == null || resmodel.Topic.AnnotArea != 2002)
                {
                    return;
                }
                try
                {
                    // Every topic of the same textbook and group is fetched. Those with AnnotArea
                    // 3002 go to HideJudgeArea and those with 3001 go to HideAnswerArea.
                    List<TopicResourceModel> lis = mTopicResourceDA.GetTopicResByGroupidTbid(resmodel.Topic.Tbid, resmodel.Topic.TopicGroupId);
                    if (lis == null)
                    {
                        SELMELIO.Logs.LogHelper.Instance.Debug($"页码作答点击作答区获取组内试题数据为空，教材id:[{resmodel.Topic.Tbid}],试题组id:[{resmodel.Topic.TopicGroupId}]。");
                        return;
                    }
                    List<TopicResourceModel> lis2 = lis?.Where(a => a.AnnotArea == 3002)?.ToList();
                    HideJudgeArea(lis2);
                    List<TopicResourceModel> lis3 = lis?.Where(a => a.AnnotArea == 3001)?.ToList();
                    HideAnswerArea(lis3);
                }
                catch (Exception eex)
                {
                    LogHelper.Instance.Error($"文本输入题隐藏评判区、答案显示区出错:[{eex}]。");
                }

                // Runs even when hiding the areas failed, because that failure is caught and
                // logged separately above.
                ShowInputTopicHandwritingLogoAnnot(item, resmodel);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"文本框表单点击失败:[{ex}]。");
            }
        }

        /// <summary>
        /// 开始拖拽事件准备
        /// </summary>
        private void SetDragAnnotData()
        {
            // Builds a drag from the overlay's dragImage that carries mDataInstance.Id under the
            // DragInfo's data format. It stores the DragInfo in the library's static m_DragInfo,
            // then starts a WPF drag that allows copy or move and blocks until the drop ends.
            DragInfo dataObj = new DragInfo(mTextbookOverlay.dragImage);
            dataObj.Effects = System.Windows.DragDropEffects.Copy | System.Windows.DragDropEffects.Move;
            System.Windows.DataObject data = new System.Windows.DataObject(dataObj.DataFormat.Name, mDataInstance.Id);
            GongSolutions.Wpf.DragDrop.DragDrop.m_DragInfo = dataObj;
            System.Windows.DragDrop.DoDragDrop(dataObj.VisualSource, data, dataObj.Effects);
        }

        /// <summary>
        /// 从平台获取用户资源信息
        /// </summary>
        /// <param name="strid"></param>
        /// <returns></returns>
        private UserResourceModel GetCloudUserRes(string strid)
        {
            UserResourceModel userResourc = null;
            // Only a Result of "110" with at least one entry counts as found, and the first entry
            // is returned. Anything else is logged and gives null.
            var userresstring = WebRequestHelper.HttpGetRequest($"resuser/list.json?resIds={strid}");
            var userresjsonModel = new JsonHelper().JsonsDeserialize<UserResourceJsonModel>(userresstring);
            if (userresjsonModel != null && userresjsonModel.Result == "110" && userresjsonModel.UserResourcesList != null && userresjsonModel.UserResourcesList.Count > 0)
            {
                userResourc = userresjsonModel.UserResourcesList[0];
            }
            else
            {
                LogHelper.Instance.Error("从平台获取用户资源没有取到。资源id：" + strid);
            }

            return userResourc;
        }

        /// <summary>
        /// 获取用户自定义资源信息
        /// </summary>
        /// <param name="strid">资源ID</param>
        /// <returns></returns>
        public UserResourceModel GetUserRes(string strid)
        {
            try
            {
                // The local database is checked first, and the platform is queried only when no
                // local record exists.
                UserResourceModel userResMdl = mUserResourceDA.GetUserResourcesById(strid);
                if (userResMdl == null)
                {
                    userResMdl = GetCloudUserRes(strid);
                    if (userResMdl != null)
                    {
                        // A resource fetched from the cloud is marked PosType 2, and its page
                        // number comes from the second comma-separated part of OriTreePos. This
                        // check needs at least two parts, for example "a,12,b" gives page 12,
                        // as does "a,12", the same as the download callback.
                        userResMdl.PosType = 2;
                        int pageNum;
                        string[] temp = userResMdl.OriTreePos?.Split(',');
                        if (temp != null && temp.Length >= 2)
                        {
                            if (int.TryParse(temp[1], out pageNum))
                            {
                                userResMdl.PageNum = pageNum;
                            }
                        }
                    }
                }
                return userResMdl;
            }
            catch (Exception)
            {
                // Any exception, local or network, is logged and turned into null, the same result
                // as not found.
                LogHelper.Instance.Error("获取用户资源失败！资源id：" + strid);
                return null;
            }
        }

        /// <summary>
        /// 下载个人资源
        /// </summary>
        /// <param name="userResMdl">用户资源数据</param>
        private void UserResourceDownload(UserResourceModel userResMdl)
        {
            // The tuple holds a success flag, the server file path, the local save directory and
            // the device flags. A false flag stops here with no window shown.
            var data = UserResourcesManager.Instance.GetUserResInfo(userResMdl, CommonParamter.Instance.LoginUserId);
            if (!data.Item1)
            {
                return;
            }

            string serverFilePath = data.Item2;
            string pathSaveDir = data.Item3;
            DeviceFlags deviceFlags = data.Item4;

            // 下载之前。打开下载窗口
            Dispatcher.Invoke(() =>
            {
                // Dispatcher.Invoke runs synchronously on the UI thread, so the download window is
                // shown and switched to its download page before the transfer is started or
                // restarted.
                DownloadResourcesWindow.GetInstance().ShowTranslateWindow(this);

                // 切换到下载页
                DownloadResourcesWindow.GetInstance().downloadrbtn.IsChecked = true;

            });

            // 这里还需要判断是否已经发起了下载任务。与点击下载按钮时的逻辑相同.
            if (CommonHandle.CheckIsDownloading(System.IO.Path.Combine(pathSaveDir, Path.GetFileName(userResMdl.FilePath.GetConvertPath()))))
            {
                // 重新开始
                DownloadResourcesWindow.GetInstance().ReStartDownload(userResMdl.ID);
            }
            else
            {
                // 重新开始下载。服务器文件名不变.
                UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.SingleIsFinishedCallBack = UserResourceDownloadFinished;
                // 下载userResources
                UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.AllIsFinishedCallBack = null;
                // Both callbacks on the shared transfer list are set before the download starts,
                // so this file's completion reaches UserResourceDownloadFinished and no
                // all-finished callback runs.
                UserResourcesManager.Instance.CenterDownloadUserRes.DownLoadFile2Path(serverFilePath, pathSaveDir,
                    userResMdl, true, deviceFlags, DownloadResourcesWindow.GetInstance().NotifyChange);
            }
        }

        /// <summary>
        /// 当用户自定义资源下载完毕后，通知到界面
        /// </summary>
        private void UserResourceDownloadFinished(TransferFileModel tranfilemodel)
        {
            try
            {
                // BeginInvoke queues the move to the finished list on the UI thread without
                // waiting, so the bookkeeping below continues at once. Errors in the queued part
                // are logged on their own.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        DownloadResourcesWindow.GetInstance().NotifyDownloadIsFinished1(tranfilemodel);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error("用户右键点击锚点下载资源，下载界面从下载列表移动到完成列表失败" + ex);
                    }
                }));

                // The UI notice is queued even when the model is null, and only the bookkeeping
                // below needs UserRm.
                if (tranfilemodel == null || tranfilemodel.UserRm == null) { return; }

                string filefullPath = tranfilemodel.UserRm.FullPath.GetConvertPath();

                // 计算md5码
                Md5Helper md5help = new Md5Helper();
                // The MD5 of the downloaded file and the textbook name are filled in before either
                // save.
                tranfilemodel.UserRm.FileMd5 = md5help.GetFileMd5Value(filefullPath);

                tranfilemodel.UserRm.TbName = TextBookInfoDataHelper.Instance.GetTextBookName(tranfilemodel.UserRm.Tbid);
                // Outside IsSeeMyBook the record is saved as a new resource. Its ID becomes
                // OriTreeCode followed by the current time as an integer, with PosType 1, no tree
                // position, page 0 and the current user as creator and modifier.
                if (!CommonParamter.Instance.IsSeeMyBook)
                {
                    // 是否在教材添加批注，是由云端资源方式的。id不一致的情况下，添加一条记录
                    string dt = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
                    tranfilemodel.UserRm.ID = tranfilemodel.UserRm.OriTreeCode + SdkConstants.ConvertDateTimeToInt(DateTime.Now).ToString();
                    tranfilemodel.UserRm.PosType = 1;
                    tranfilemodel.UserRm.OriTreePos = string.Empty;
                    tranfilemodel.UserRm.Creator = CommonParamter.Instance.LoginUserId;
                    tranfilemodel.UserRm.CreatorName = CommonParamter.Instance.UserShowName;
                    tranfilemodel.UserRm.CreateTime = dt;
                    tranfilemodel.UserRm.PageNum = 0;
                    tranfilemodel.UserRm.Modifier = CommonParamter.Instance.LoginUserId;
                    tranfilemodel.UserRm.ModifierName = CommonParamter.Instance.UserShowName;
                    tranfilemodel.UserRm.ModifyTime = dt;

                    //将用户资源数据存入本地数据库
                    mUserResourceDA.SaveUserRes(tranfilemodel.UserRm);
                }
                else
                {
                    // In IsSeeMyBook mode the page is the second comma part of OriTreePos, so
                    // "x,7" gives 7, and a missing or non-numeric part keeps the existing PageNum.
                    // The record is then saved with PosType 3 and passed to SetUserResLocalInfo.
                    int pageNum;
                    string[] temp = tranfilemodel.UserRm.OriTreePos?.Split(',');
                    if (temp != null && temp.Length >= 2)
                    {
                        if (int.TryParse(temp[1], out pageNum))
                        {
                            tranfilemodel.UserRm.PageNum = pageNum;
                        }
                    }
                    tranfilemodel.UserRm.PosType = 3;
                    //将用户资源数据存入本地数据库
                    mUserResourceDA.SaveUserRes(tranfilemodel.UserRm);

                    //查阅线上资源通知
                    SetUserResLocalInfo(tranfilemodel.UserRm, true);
                }

                //上报用于统计教材使用情况
                TrackerManager.Tracker.OnEvent(
                    new EventActivity() { ActionId = "jx200062", Passive = tranfilemodel.UserRm.ID, FromPos = $"{mClassPath}.UserResourceDownloadFinished", Params = "教材id:" + this.TextbookID });


            }
            catch (Exception ex)
            {
                // A failure in the bookkeeping is logged, and the UI notice queued at the start
                // still runs.
                LogHelper.Instance.Error("用户右键点击锚点下载资源，下载完成时回调函数[UserResourceDownloadFinished]失败！" + ex.ToString());
            }
        }

        public void AddOnFormFieldModified()
        {
            // Detaching first means repeated calls still leave a single subscription, which
            // RemoveOnFormFieldModified takes away.
            ucReader.OnOnFormFieldModified -= UcReader_OnOnFormFieldModified;
            ucReader.OnOnFormFieldModified += UcReader_OnOnFormFieldModified;
        }

        public void RemoveOnFormFieldModified()
        {
            ucReader.OnOnFormFieldModified -= UcReader_OnOnFormFieldModified;
        }

        /// <summary>
        /// PDF点击事件，隐藏输入题的手写标识
        /// </summary>
        private void UcReader_OnClick(object sender, _DFoxitPDFSDKEvents_OnClickEvent e)
        {
            try
            {
                // Each click on the PDF hides the handwriting logo that UcReader_OnFormFieldClick
                // shows for text input fields.
                HideInputTopicHandwritingLogoAnnot();
            }
            catch (Exception ex)
            {

                LogHelper.Instance.Error($"UcReader_OnClick失败:[{ex}]。");
            }
        }


        #endregion
    }
}
