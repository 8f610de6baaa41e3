/*
 * Handles annotation events and context-menu commands from the textbook PDF reader inside
 * MainWindow. The reader's callbacks for button release, creation, deletion and modification check
 * the current tool and the annotation subtype. Depending on that, they open a linked resource,
 * restyle or lock a new mark, snap a resized resource marker back to a fixed size inside the page
 * and save its position, or only set FdfEditFlg. Square annotations have their contents read as a
 * JSON AnnotContentModel. A right click stores its Id as the context menu tag, and the delete,
 * rename and download items read that tag back; it is cleared when the menu closes. User resources
 * are looked up in the local store first and then from the web service, and changes go to the
 * local store and, for cloud resources, to the server as well.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Drawing;
using System.Runtime.CompilerServices;
using AxIxlaNia;
using IxlaNia;
using SELMELIO.CalveNix;
using SELMELIO.Reader.View.UserControls;
using SELMELIO.Models;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Enums;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Utilities;
using SELMELIO.Threading;
using System.Windows.Forms;
using SELMELIO.ZalreMex.View;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Controls;
using SELMELIO.OsInfo;
using SELMELIO.DataAnalytics;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Windows;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 橡皮擦工具清除批注
        /// </summary>
        /// <param name="strCurTool"></param>
        /// <param name="strAnnoteSubType"></param>
        /// <param name="fx"></param>
        /// <param name="fy"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRubberToolClear(string strCurTool, string strAnnoteSubType, float fx, float fy)
        {
            // Returns true whenever ResSwitch, IsSeeMyBook and the eraser tool all hold, even if
            // the mouse point cannot be mapped to a page and nothing is deleted; in every other
            // case it returns false.
            if (CommonParamter.Instance.ResSwitch 
                && CommonParamter.Instance.IsSeeMyBook 
                && strCurTool == FoxitConstants.RUBBITOOL)
            {
                PointF pdfPoint;
                int iPageNum;
                // The page number used for deletion comes from the current mouse position, not
                // from the caller.
                if (ucTBReader.ucReader.GetPageMousePoint(out pdfPoint, out iPageNum))
                {
                    // Ink marks are removed at the passed coordinates fx and fy, while squares use
                    // the page-space mouse point instead; other subtypes are left alone.
                    if (strAnnoteSubType == FoxitConstants.PDFANNOT_INK)
                    {
                        ucTBReader.ucReader.DelAnnotByPoint(iPageNum, fx, fy);
                    }
                    if (strAnnoteSubType == FoxitConstants.PDFANNOT_SQUARE)
                    {
                        // The square subtype is not in this list, so only ink, free text and line
                        // marks containing the mouse point are targeted, not the square that was
                        // hit.
                        List<string> lstSubType = new List<string>()
                        {
                            FoxitConstants.PDFANNOT_INK,
                            FoxitConstants.PDFANNOT_FreeText,
                            FoxitConstants.PDFANNOT_LINE,
                        };
                        ucTBReader.ucReader.DelAnnotByContainPoint(lstSubType, iPageNum, pdfPoint.X, pdfPoint.Y);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 批注是否可拖拽
        /// </summary>
        /// <param name="annot"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsAnnotDraggable(PDFAnnot annot)
        {
            if (annot == null)
            {
                return false;
            }
            int iPageNum = 0;
            PointF pdfPoint;
            // The hit test uses the current mouse position on the page rather than a point from
            // the event; if it cannot be mapped, the annotation counts as not draggable.
            if (!ucTBReader.ucReader.GetPageMousePoint(out pdfPoint, out iPageNum))
            {
                return false;
            }
            float fLeft = float.MinValue;
            float fTop = float.MinValue;
            float fRight = float.MinValue;
            float fBottom = float.MinValue;
            // GetRect reports success with 0; any other result leaves the rectangle unknown, so
            // dragging is refused.
            if (annot.GetRect(ref fLeft, ref fTop, ref fRight, ref fBottom) != 0)
            {
                return false;
            }
            // The point must lie at least 2 units inside every edge, so the border itself does not
            // count, and Y grows upward with bottom below top. Example: left 100, right 200,
            // bottom 50, top 80 accepts X from 102 to 198 and Y from 52 to 78.
            if ((pdfPoint.X >= fLeft + 2 && pdfPoint.X <= fRight - 2)
                && (pdfPoint.Y >= fBottom + 2 && pdfPoint.Y <= fTop - 2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 批注编辑后触发，打开资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnAnnotLButtonUp(object sender, _DFoxitPDFSDKEvents_OnAnnotLButtonUpEvent e)
        {
            try
            {
                // Detaching OnAnnotModified keeps the modification handler from running while this
                // release is processed; the finally block reattaches it on every exit, including
                // the early returns.
                ucTBReader.ucReader.OnAnnotModified -= UcTBReader_OnAnnotModified;

                if (e.annot == null)
                {
                    return;
                }
                string strSubType = e.annot.GetSubType();
                // Contents that do not deserialize into an AnnotContentModel end handling here, so
                // plain marks never open a resource.
                AnnotContentModel annotModel = mJsonOper.JsonsDeserialize<AnnotContentModel>(e.annot.GetContents());
                if (annotModel == null)
                {
                    return;
                }
                string strCurTool = ucTBReader.ucReader.GetCurTool();
                // Only a square released with the edit tool while ResSwitch is on opens its
                // resource, and the tool is switched back to the hand before OpenAnnotRes.
                if (CommonParamter.Instance.ResSwitch 
                    && strCurTool == FoxitConstants.EDITTOOL
                    && strSubType == FoxitConstants.PDFANNOT_SQUARE)
                {
                    ucTBReader.ucReader.SetHandTool();
                    OpenAnnotRes(annotModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[MainWindow_UcTBReader_OnAnnotLButtonUp]" + ex.ToString());
            }
            finally
            {
                // Runs on every exit, so the reader does not stay in the edit tool after a
                // release.
                string strTool = ucTBReader.ucReader.GetCurTool();
                if (strTool == FoxitConstants.EDITTOOL)
                {
                    ucTBReader.ucReader.SetHandTool();
                }
                ucTBReader.ucReader.OnAnnotModified += new OnAnnotModifiedHandler(UcTBReader_OnAnnotModified);
            }
        }

        /// <summary>
        /// 批注新建完成后触发，批注右上角完成勾选后触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnAnnotCreated(object sender, _DFoxitPDFSDKEvents_OnAnnotCreatedEvent e)
        {
            try
            {
                // Focus returns to the PDF view before the new annotation is fetched by page and
                // index.
                ucTBReader.ucReader.SetPDFFocus();
                PDFPageAnnots annot = ucTBReader.ucReader.GetPageAnnots(e.pageIndex);
                PDFAnnot pdfAnnot = annot.GetAnnot(e.annotIndex);
                if (pdfAnnot == null)
                {
                    return;
                }
                string strSubType = pdfAnnot.GetSubType();//批注PDFAnnot对象对应的分类值
                // Only free text, line, ink and note creations are handled; squares and other
                // subtypes return before FdfEditFlg is set.
                if (strSubType != FoxitConstants.PDFANNOT_FreeText && strSubType != FoxitConstants.PDFANNOT_LINE && strSubType != FoxitConstants.PDFANNOT_INK && strSubType != FoxitConstants.PDFANNOT_NOTE)
                {
                    return;
                }
                // Set for every handled subtype, before any subtype-specific work.
                FdfEditFlg = true;
                if (strSubType == FoxitConstants.PDFANNOT_NOTE)
                {
                    pdfAnnot.Color = 0xFFFF;   // 黄色
                    pdfAnnot.Author = string.Empty;
                    pdfAnnot.Description = string.Empty;
                    pdfAnnot.Subject = string.Empty;
                    // Creating a note also changes the toolbar selection through SelectArc with
                    // EditConstants.BOOKTOOLARCHAT.
                    TextBookOperatorWin.SingleInstance().TextBookOperatorUC.SelectArc(EditConstants.BOOKTOOLARCHAT);
                    // The replacement note is a 15 by 15 box anchored at the created annotation's
                    // left and bottom. Example: left 100, bottom 300 gives left 100, top 315,
                    // right 115, bottom 300, passed in left, top, right, bottom order.
                    float fFdfLeft = pdfAnnot.GetRectLeft();
                    float fFdfRight = fFdfLeft + 15f;
                    float fFdfBottom = pdfAnnot.GetRectBottom();
                    float fFdfTop = fFdfBottom + 15f;
                    //创建完成后删除图章（编辑便签工具会自动创建图章）
                    annot.RemoveAnnot(pdfAnnot);
                    // The corners are read before RemoveAnnot, and the removed object is not
                    // touched afterwards.
                    CreateNewNote(e.pageIndex, fFdfLeft, fFdfTop, fFdfRight, fFdfBottom);

                    // RestoreHandToolAfterNote is started through ThreadEx.Run and the handler
                    // returns at once, so notes skip the pencil styling and the locking below.
                    ThreadEx.Run(RestoreHandToolAfterNote);
                    return;
                }

                //铅笔工具
                if (mTBToolInfo.EditTool == EditType.Pencil && strSubType == FoxitConstants.PDFANNOT_INK)
                {
                    // Ink takes thickness and color from mTBToolInfo only when the pencil is the
                    // active edit tool; other ink keeps its own style.
                    pdfAnnot.Thickness = mTBToolInfo.Thinkniss;
                    pdfAnnot.Color = mTBToolInfo.PencilColor;
                }
                //添加任意批注立即禁止选中
                pdfAnnot.Locked = true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[MainWindow_UcTBReader_OnAnnotCreated]" + ex.ToString());
            }
        }

        /// <summary>
        /// 批注删除后触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnAnnotDeleted(object sender, _DFoxitPDFSDKEvents_OnAnnotDeletedEvent e)
        {
            try
            {
                // Every deletion sets FdfEditFlg, whatever the subtype.
                FdfEditFlg = true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[MainWindow_UcTBReader_OnAnnotDeleted]" + ex.ToString());
            }
        }

        /// <summary>
        /// 批注编辑后触发（控制点调节大小）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnAnnotModified(object sender, _DFoxitPDFSDKEvents_OnAnnotModifiedEvent e)
        {
            // The tool is read before the try so the catch block can still decide whether to leave
            // the edit tool.
            string strTool = ucTBReader.ucReader.GetCurTool();
            try
            {
                // OnAnnotLButtonUp is detached for the whole handler and reattached in finally,
                // mirroring the release handler.
                ucTBReader.ucReader.OnAnnotLButtonUp -= UcTBReader_OnAnnotLButtonUp;
                ucTBReader.ucReader.SetPDFFocus();
                PDFPageAnnots pageAnnot = ucTBReader.ucReader.GetPageAnnots(e.pageIndex);
                PDFAnnot annot = pageAnnot.GetAnnot(e.annotIndex);
                int index = 0;
                if (annot == null)
                {
                    return;
                }
                if (strTool == FoxitConstants.EDITTOOL)
                {
                    // With the edit tool the resize is retried: index takes the values 0 to 3, so
                    // there are up to four attempts, and each one after the first fetches the
                    // annotation again by page and index. The first attempt that completes
                    // returns; an exception is logged with its attempt number and the loop
                    // continues.
                    while (index <= 3)
                    {
                        if (index > 0)
                        {
                            annot = ucTBReader.ucReader.GetPageAnnots(e.pageIndex).GetAnnot(e.annotIndex);
                        }
                        index++;
                        // GC.KeepAlive keeps the annotation reference reachable at least up to
                        // this call.
                        GC.KeepAlive(annot);
                        try
                        {
                            string strContents = annot.GetContents();
                            AnnotContentModel annotModel = mJsonOper.JsonsDeserialize<AnnotContentModel>(strContents);
                            // Resource markers are forced to a fixed size: 15 for note resources
                            // and 20 for anything else, including contents that do not
                            // deserialize.
                            int iOffsetX = (annotModel != null && annotModel.ResType == (int)ResType.Note) ? 15 : 20;
                            int iOffsetY = (annotModel != null && annotModel.ResType == (int)ResType.Note) ? 15 : 20;

                            RectangleF rectPage = ucTBReader.ucReader.GetPageRectangle(e.pageIndex);
                            float fFdfLeft = float.MinValue;
                            float fFdfTop = float.MinValue;
                            float fFdfRight = float.MinValue;
                            float fFdfBottom = float.MinValue;
                            // Horizontal clamp: a left edge beyond the page's left is pinned
                            // there, otherwise a right edge beyond the page's right is pinned
                            // there, otherwise left is kept. In each case the width becomes the
                            // fixed size. Example with page X 0, width 600, size 20: left -5 gives
                            // 0 to 20, right 610 gives 580 to 600, and left 100 gives 100 to 120.
                            if (annot.GetRect(ref fFdfLeft, ref fFdfTop, ref fFdfRight, ref fFdfBottom) == 0)
                            {
                                if (fFdfLeft < rectPage.X)
                                {
                                    fFdfLeft = rectPage.X;
                                    fFdfRight = fFdfLeft + iOffsetX;
                                }
                                else if (fFdfRight > (rectPage.X + rectPage.Width))
                                {
                                    fFdfRight = (rectPage.X + rectPage.Width);
                                    fFdfLeft = fFdfRight - iOffsetX;
                                }
                                else
                                {
                                    fFdfRight = fFdfLeft + iOffsetX;
                                }

                                // The vertical clamp works the same way, but its upper limit is 20
                                // units below the page top. Example with page Y 0, height 800,
                                // size 15: top 790 gives top 780 and bottom 765, bottom -3 gives
                                // bottom 0 and top 15, and otherwise top is kept with bottom 15
                                // below it.
                                if (fFdfBottom < rectPage.Y)
                                {
                                    fFdfBottom = rectPage.Y;
                                    fFdfTop = fFdfBottom + iOffsetY;
                                }
                                else if (fFdfTop > (rectPage.Y + rectPage.Height - 20))
                                {
                                    fFdfTop = (rectPage.Y + rectPage.Height - 20);
                                    fFdfBottom = fFdfTop - iOffsetY;
                                }
                                else
                                {
                                    fFdfBottom = fFdfTop - iOffsetY;
                                }
                                // If GetRect fails, the rectangle is not changed, and the save
                                // below still uses the annotation's current coordinates.
                                annot.SetRect(fFdfLeft, fFdfTop, fFdfRight, fFdfBottom);
                            }

                            int iBookIndex;
                            // A page with no entry in DicIndexByPageNum returns without saving;
                            // the inner and outer finally blocks still run.
                            if (this.DicIndexByPageNum == null || !this.DicIndexByPageNum.ContainsKey(e.pageIndex))
                            {
                                return;
                            }
                            iBookIndex = this.DicIndexByPageNum[e.pageIndex];
                            //更新批注图片位置
                            var tooltip = ucTBReader.DeleteAnnotTooltip(annotModel?.Id);
                            if (tooltip != null)
                            {
                                tooltip.Left = annot.GetRectLeft();
                                tooltip.Top = annot.GetRectTop();
                                tooltip.Right = annot.GetRectRight();
                                tooltip.Bottom = annot.GetRectBottom();
                                tooltip.PageIndex = e.pageIndex;
                                ucTBReader.AddAnnotTooltip(tooltip);
                            }
                            // The saved position is read back from the annotation after SetRect,
                            // not taken from the local variables.
                            mMainVM.SaveUserResInfo(annotModel?.Id, TextbookID, iBookIndex, annot.GetRectLeft(), annot.GetRectTop(), annot.GetRectRight(), annot.GetRectBottom());

                            ucTBReader.ucReader.SetHandTool();

                            TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
                            {
                                ActionId = ActivityType.AR_UserResource,
                                Passive = annotModel?.Id,
                                FromPos = ActivityConstants.AC_Pos_EditResource,
                                Params = string.Format(ActivityConstants.AC_Format_EditResource,
                                strContents),
                            });
                            return;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Instance.Error(string.Format("[MainWindow_UcTBReader_OnAnnotModified_{0}]{1}", index, ex.ToString()));
                        }
                        finally
                        {
                            // Runs after every attempt, including the successful one, before its
                            // return completes.
                            GC.Collect();
                        }
                    }

                    // Reached only when all four attempts threw.
                    ucTBReader.ucReader.SetHandTool();
                    return;
                }

                // Without the edit tool, a modification only sets FdfEditFlg, and only for free
                // text, line, ink or note annotations.
                string strSubType = annot.GetSubType();
                if (strSubType == FoxitConstants.PDFANNOT_FreeText ||
                    strSubType == FoxitConstants.PDFANNOT_LINE ||
                    strSubType == FoxitConstants.PDFANNOT_INK || strSubType == FoxitConstants.PDFANNOT_NOTE)
                {
                    FdfEditFlg = true;
                }
            }
            catch (Exception ex)
            {
                // strTool is the tool read on entry, which may differ from the current one.
                if (strTool == FoxitConstants.EDITTOOL)
                {
                    ucTBReader.ucReader.SetHandTool();
                }
                LogHelper.Instance.Error("[MainWindow_UcTBReader_OnAnnotModified]" + ex.ToString());
            }
            finally
            {
                // The tool is read again because the steps above may already have switched it.
                string strCurTool = ucTBReader.ucReader.GetCurTool();
                if (strCurTool == FoxitConstants.EDITTOOL)
                {
                    ucTBReader.ucReader.SetHandTool();
                }
                // Reattached on every exit, including the returns inside the retry loop.
                ucTBReader.ucReader.OnAnnotLButtonUp += UcTBReader_OnAnnotLButtonUp;
            }
        }

        /// <summary>
        /// 右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnAnnotRButtonDown(object sender, _DFoxitPDFSDKEvents_OnAnnotRButtonDownEvent e)
        {
            try
            {
                // PDFOnClick runs on every right click, before any annotation checks.
                PDFOnClick();
                PDFAnnot annot = e.annot;
                if (annot == null)
                {
                    return;
                }
                if (annot.GetSubType() != FoxitConstants.PDFANNOT_SQUARE)
                {
                    return;
                }
                AnnotContentModel annotModel = mJsonOper.JsonsDeserialize<AnnotContentModel>(e.annot.GetContents());
                // Only note and user-resource markers get a menu; other squares, or contents that
                // do not deserialize, are ignored.
                if (annotModel == null || (annotModel.ResType != (int)ResType.Note && annotModel.ResType != (int)ResType.UserRes))
                {
                    return;
                }
                bool isNote = annotModel.ResType == (int)ResType.Note;
                // When IsSeeMyBook is false, user resources get the menu with -1 and true, notes
                // get none, and no lookup is done.
                if (!CommonParamter.Instance.IsSeeMyBook)
                {
                    if (!isNote)
                    {
                        ucTBReader.SetContexMenueTag(annotModel.Id);
                        ucTBReader.ShowContextMenue(-1, true);
                    }
                    return;
                }
                // GetUserRes checks the local store and then the web service; if neither has the
                // resource, no menu is shown.
                UserResourceModel userResModel = this.GetUserRes(annotModel.Id);
                if (userResModel == null)
                {
                    return;
                }
                // The tag set here is what the menu items read back. A PosType other than 1, 2 or
                // 3 shows no menu, but the tag stays set.
                ucTBReader.SetContexMenueTag(userResModel.ID);
                switch (userResModel.PosType)
                {
                    case 1:
                        ucTBReader.ShowContextMenue(1, isNote);
                        break;
                    case 2:
                        ucTBReader.ShowContextMenue(2, isNote);
                        break;
                    case 3:
                        ucTBReader.ShowContextMenue(3, isNote);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[TeachingHelperWindow_ucTeachingBookReader_OnAnnotRButtonDown]" + ex.ToString());
            }
        }

        /// <summary>
        /// Clearing the tag when the menu closes means a stale Id is not reused, because the
        /// delete, rename and download items all return on an empty tag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cmAnnot_Closed(object sender, RoutedEventArgs e)
        {
            ucTBReader.SetContexMenueTag(string.Empty);
        }

        /// <summary>
        /// 删除教材批注资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void miAnnotDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string curFdfId = ucTBReader.GetContexMenueTag();
                if (string.IsNullOrEmpty(curFdfId))
                {
                    return;
                }
                UserResourceModel userResModel = this.GetUserRes(curFdfId);
                if (userResModel == null)
                {
                    return;
                }
                int iPageNum = userResModel.PageNum;
                // OriTreePos is a comma-separated list. Deletion needs at least four parts, with
                // parts 2 and 3 parseable as floats, and PageNum must be a key of
                // DicPageNumByIndex. Example: parts whose 2 and 3 are 100.5 and 200 pass, while
                // three parts or a non-number there return silently.
                string[] posArr = userResModel.OriTreePos?.Split(',');
                float fRectLeft, fRectTop;
                if (DicPageNumByIndex == null || !DicPageNumByIndex.ContainsKey(iPageNum) || posArr == null || posArr.Length < 4 || !float.TryParse(posArr[2], out fRectLeft) || !float.TryParse(posArr[3], out fRectTop))
                {
                    return;
                }
                //Track - 删除批注
                TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
                {
                    ActionId = ActivityType.AR_DelCom,
                    Passive = userResModel.ID,
                    FromPos = ActivityConstants.AC_Pos_DelCom,
                    Params = string.Format(ActivityConstants.AC_Format_TBook,
                    this.TextbookID, iPageNum),
                });
                // DicPageNumByIndex maps the resource's page number to the book index used by
                // RemoveUserResByID and the tooltip calls. The delete event above is tracked
                // before removal, so it records attempts; the success event follows only if
                // removal succeeds.
                int iBookIndex = DicPageNumByIndex[iPageNum];
                if (ucTBReader.RemoveUserResByID(iBookIndex, curFdfId))
                {
                    //移除固定提示
                    ucTBReader.DeleteAnnotTooltip(iBookIndex, userResModel.ID);

                    // One timestamp is shared by the server payload and the local update.
                    string strModifyTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
                    //云资源批注-云删除
                    if (userResModel.PosType == (int)ResourcePosType.Cloud)
                    {
                        // Cloud resources have the server clear OriTreePos. A failed response is
                        // only logged, and the local record is still updated.
                        List<UserResourceJsonPartModel> lstPart = new List<UserResourceJsonPartModel>();
                        UserResourceJsonPartModel partModel = new UserResourceJsonPartModel()
                        {
                            ID = userResModel.ID,
                            ModifyTime = strModifyTime,
                            OriTreePos = string.Empty
                        };
                        lstPart.Add(partModel);
                        string strjsonbody = mJsonOper.ListToJson<UserResourceJsonPartModel>(lstPart);
                        Dictionary<string, string> dicParam = new Dictionary<string, string>();
                        dicParam.Add(ConfigurationHelper.UpHB, strjsonbody);
                        string strRet = mHttpOper.HttpPost(ConfigHelper.WebServerUrl + ApplicationConsts.UpdateUserResources, dicParam);
                        ReturnJsonUserResourcesModel returnModel = mJsonOper.JsonsDeserialize<ReturnJsonUserResourcesModel>(strRet);
                        if (returnModel == null || returnModel.Result != ApplicationConsts.SUCCESS)
                        {
                            LogHelper.Instance.Error("[UpdateUserResInfo]Response error");
                        }
                        // The local record is kept, but its PageNum is set to 0 and its OriTreePos
                        // is emptied.
                        UserResourceModel uploadModel = new UserResourceModel()
                        {
                            PageNum = 0,
                            OriTreePos = string.Empty,
                            ModifyTime = strModifyTime,
                            ID = userResModel.ID
                        };
                        mUserResourceDA.UpdateResourcePos(uploadModel,true);
                    }
                    //收藏夹批注移除
                    else if (userResModel.PvtbizType == "3")
                    {
                        //更新最后下载时间
                        try
                        {
                            // For PvtbizType "3", a web request with action lastdownloadtime is
                            // sent. Its exception is caught and logged so the record is still
                            // deleted outright through TrueDelUserResources.
                            string urlParam = string.Format(ConstC.VIP_DELETE_USER_DEVICES_URL + "?userresourcesid={0}&action=lastdownloadtime",
                          userResModel.ID);
                            WebRequestHelper.WebSubmitDataRequest(urlParam);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Instance.Error("[miAnnotDelete_Click][VIP_HTTP_DELETE_LASTDOWNLOADTIME]http请求出现异常！" + ex.ToString());
                        }
                        mUserResourceDA.TrueDelUserResources(userResModel.ID);
                    }
                    else
                    {
                        // Every other resource has its page and position cleared locally, with no
                        // server call.
                        UserResourceModel uploadModel = new UserResourceModel()
                        {
                            PageNum = 0,
                            OriTreePos = string.Empty,
                            ModifyTime = strModifyTime,
                            ID = userResModel.ID
                        };
                        mUserResourceDA.UpdateResourcePos(uploadModel,true);
                    }

                    TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
                    {
                        ActionId = ActivityType.AR_DelComSuc,
                        Passive = userResModel.ID,
                        FromPos = ActivityConstants.AC_Pos_DelCom,
                        Params = string.Format(ActivityConstants.AC_Format_TBook,
                        this.TextbookID, iPageNum),
                    });
                }
                else
                {
                    // Reached when RemoveUserResByID reports false; nothing local or remote has
                    // changed.
                    LogHelper.Instance.Error("[ucTeachingBookReader]:page find FDFannot failed");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[MainWindow_miAnnotDelete_Click]" + ex.ToString());
            }
        }

        /// <summary>
        /// 重命名资源名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void miAnnotRename_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string curFdfId = ucTBReader.GetContexMenueTag();
                if (string.IsNullOrEmpty(curFdfId))
                {
                    return;
                }

                UserResourceModel userResModel = GetUserRes(curFdfId);
                if (userResModel == null)
                {
                    return;
                }
                // The dialog opens with the current title and is owned by this window; any result
                // other than true ends here without tracking.
                TextBookCaptureTitle escapeDialog = new TextBookCaptureTitle();
                escapeDialog.TitleName = userResModel.Title;
                escapeDialog.Owner = this;
                bool? showDialog = escapeDialog.ShowDialog();
                if (showDialog == null || showDialog == false)
                {
                    return;
                }
                TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
                {
                    ActionId = ActivityType.AR_ReName,
                    Passive = userResModel.ID,
                    FromPos = ActivityConstants.AC_Pos_ReName,
                    Params = string.Format(ActivityConstants.AC_Format_TBookBook, this.TextbookID),
                });
                string newTitleName = escapeDialog.TitleName;
                string strModifyTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
                
                //云资源批注-更新标题
                if (userResModel.PosType == (int)ResourcePosType.Cloud)
                {
                    // For cloud resources the server is updated first. Unlike deletion, a failed
                    // response returns before the local title changes.
                    List<UserResourceJsonPart2Model> lstPart = new List<UserResourceJsonPart2Model>();
                    UserResourceJsonPart2Model partModel = new UserResourceJsonPart2Model()
                    {
                        ID = userResModel.ID,
                        ModifyTime = strModifyTime,
                        Title = newTitleName
                    };
                    lstPart.Add(partModel);
                    string strjsonbody = mJsonOper.ListToJson<UserResourceJsonPart2Model>(lstPart);
                    Dictionary<string, string> dicParam = new Dictionary<string, string>();
                    dicParam.Add(ConfigurationHelper.UpHB, strjsonbody);
                    string strRet = mHttpOper.HttpPost(ConfigHelper.WebServerUrl + ApplicationConsts.UpdateUserResources, dicParam);
                    ReturnJsonUserResourcesModel returnModel = mJsonOper.JsonsDeserialize<ReturnJsonUserResourcesModel>(strRet);
                    if (returnModel == null || returnModel.Result != ApplicationConsts.SUCCESS)
                    {
                        LogHelper.Instance.Error("[更新标题]Response error");
                        return;
                    }
                }
                // The local title is written for every resource that reaches this point, then the
                // page's tooltip, if any, takes the new title.
                mUserResourceDA.UpdateResTitle(userResModel.ID, newTitleName, strModifyTime, true);
                // PageNum must be a key of DicPageNumByIndex. Otherwise the indexer throws and the
                // catch logs it, after the local title has already been saved.
                int iBookIndex = DicPageNumByIndex[userResModel.PageNum];
                var tooltip = ucTBReader.GetAnnotTooltipById(iBookIndex, userResModel.ID);
                if (tooltip != null)
                {
                    tooltip.Title = newTitleName;
                }
                // The success event is tracked only after the store and tooltip have both been
                // updated.
                TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
                {
                    ActionId = ActivityType.AR_ReNameSuc,
                    Passive = userResModel.ID,
                    FromPos = ActivityConstants.AC_Pos_ReName,
                    Params = string.Format(ActivityConstants.AC_Format_TBookBook, this.TextbookID),
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[MainWindow_miAnnotRename_Click]" + ex.ToString());
            }
        }

        /// <summary>
        /// 收藏批注资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void miAnnotDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string curFdfId = ucTBReader.GetContexMenueTag();
                if (string.IsNullOrEmpty(curFdfId))
                {
                    return;
                }
                UserResourceModel userResModel = null;
                // When IsSeeMyBook is false, the resource comes only from the web service;
                // otherwise GetUserRes tries the local store first.
                if (!CommonParamter.Instance.IsSeeMyBook)
                {
                    userResModel = GetCloudUserRes(curFdfId);
                }
                else
                {
                    userResModel = GetUserRes(curFdfId);
                }
                if (userResModel == null)
                {
                    return;
                }
                // Passive is the menu tag rather than the model's ID.
                TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
                {
                    ActionId = ActivityType.AR_Download,
                    Passive = curFdfId,
                    FromPos = ActivityConstants.AC_Pos_Download,
                    Params = string.Format(ActivityConstants.AC_Format_TBookBook, this.TextbookID),
                });
                UserResourceDownload(userResModel);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[MainWindow_miAnnotDownload_Click]" + ex.ToString());
            }
        }

        /// <summary>
        /// 获取http资源批注
        /// </summary>
        /// <param name="strid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private UserResourceModel GetCloudUserRes(string strid)
        {
            UserResourceModel userResourceModel = null;
            // The id goes into an Id query string on ConstC.VIP_COLLECT_USER_DEVICES_URL;
            // exceptions from the request are not caught here.
            string strRet = WebRequestHelper.HttpGetRequest(string.Format(ConstC.VIP_COLLECT_USER_DEVICES_URL + "?Id={0}", strid));
            UserResourceJsonModel jsonModel = mJsonOper.JsonsDeserialize<UserResourceJsonModel>(strRet);
            // Success needs a SUCCESS result and a non-empty list; only the first entry is
            // returned and the rest are ignored.
            if (jsonModel != null && jsonModel.Result == ApplicationConsts.SUCCESS && jsonModel.UserResourcesList != null && jsonModel.UserResourcesList.Count > 0)
            {
                userResourceModel = jsonModel.UserResourcesList[0];
            }
            else
            {
                LogHelper.Instance.Error("[GetUserResources]get data failed" + strid);
                return null;
            }
            return userResourceModel;
        }

        //获取批注资源
        [MethodImpl(MethodImplOptions.NoInlining)]
        private UserResourceModel GetUserRes(string strid)
        {
            try
            {
                // A local record wins; the web service is asked only when none exists.
                UserResourceModel userResourceModel = mUserResourceDA.GetUserResourcesById(strid);
                if (userResourceModel == null)
                {
                    userResourceModel = GetCloudUserRes(strid);
                    if (userResourceModel != null)
                    {
                        // A resource fetched from the web gets PosType 2, and PageNum is taken
                        // from part 1 of OriTreePos when there are more than two parts. Example:
                        // parts x, 7, y give PageNum 7, while a non-integer part 1 leaves PageNum
                        // as the service returned it.
                        userResourceModel.PosType = 2;
                        int pageIndex;
                        string[] poss = userResourceModel.OriTreePos?.Split(',');
                        if (poss != null && poss.Length > 2 && int.TryParse(poss[1], out pageIndex))
                        {
                            userResourceModel.PageNum = pageIndex;
                        }
                    }
                }
                return userResourceModel;
            }
            catch (Exception)
            {
                // Any exception, including one from the web lookup, is logged with the id and
                // becomes null, so callers treat it like a missing resource.
                LogHelper.Instance.Error(string.Format("获取资源批注信息失败，id = {0}", strid));
                return null;
            }
        }
    }
}
