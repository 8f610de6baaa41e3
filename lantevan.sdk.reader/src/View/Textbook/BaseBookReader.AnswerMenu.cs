/*
 * Builds and handles the pop-up menu on a textbook page's answer anchors: answering a question,
 * showing its answer, judging it, deleting an anchor and opening it for audit, plus clicks on the
 * answer area itself. Each click handler reads its data from the clicked MenuItem's Tag, loads all
 * resource records of the topic's group through mTopicResourceDA, and filters them by AnnotArea
 * (Answer, True, Operation, Judge). It then acts by topic type or answer display mode, and clears
 * the Tag in a finally block. MenuMatching, ClearMenuData and OpenAnnotMenu rebuild and open the
 * shared menu, and ClearMenuData must run before new items are added. AnalysisPos and
 * SetTextFieldStatus are helpers for parsing anchor positions and showing or hiding PDF text
 * fields.
 */
using SELMELIO.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.SelvaRa.Paramter;

using IxlaNia;
using SELMELIO.Logs;
using lantevan.sdk.reader.View.TextbookAnswer;

namespace lantevan.sdk.reader.View.Textbook
{
    public partial class BaseBookReader : Window
    {
        /// <summary>
        /// 页码作答功能区-解答题作答菜单点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemAswer_Click(object sender, RoutedEventArgs e)
        {
            // The Tag carries the anchor data set when the menu was built. The as-casts give null
            // rather than throwing for any other sender or Tag, and the check below then returns
            // before the try block.
            MenuItem menuItem = sender as MenuItem;
            AnnotContentModel annotData = menuItem?.Tag as AnnotContentModel;
            if (annotData == null || annotData.Topic == null)
            {
                LogHelper.Instance.Debug("页码作答点击作答按钮取出数据为null。");
                return;
            }
            try
            {
                // Loads every resource record in the topic's group for this textbook, and each
                // case below picks the records it needs. A null result stops here silently, while
                // an empty list still reaches the switch, where the cases find nothing to act on.
                List<TopicResourceModel> lstTopicRes = mTopicResourceDA.GetTopicResByGroupidTbid(annotData.Topic.Tbid, annotData.Topic.TopicGroupId);
                if (lstTopicRes == null)
                    return;
                switch (annotData.Topic.TopicType)
                {
                    // Fill-in questions hide the group's Answer-area text fields and show its
                    // True-area text fields. setValueFlg is left false, so the field values are
                    // not touched.
                    case TopicTypeConst.Fill://填空题
                        List<TopicResourceModel> lstHideAnswer = lstTopicRes.Where(a => a.AnnotArea == AnnotAreaTypeConst.Answer).ToList();
                        SetTextFieldStatus(lstHideAnswer, false);
                        List<TopicResourceModel> lstShowTrue = lstTopicRes.Where(a => a.AnnotArea == AnnotAreaTypeConst.True).ToList();
                        SetTextFieldStatus(lstShowTrue, true);
                        break;
                    case TopicTypeConst.Question://解答题
                        // Setting Owner ties the shared input window to this reader window before
                        // it is shown.
                        mAnswerTextInputWin.Owner = this;
                        // Only the first resource whose TopicId matches the clicked topic is used.
                        // If none matches, the error is logged and no input window opens.
                        TopicResourceModel answerTextInputWinData = lstTopicRes.Where(a => a.TopicId == annotData.Topic.TopicId)?.FirstOrDefault();
                        if (answerTextInputWinData == null)
                        {
                            LogHelper.Instance.Error("解答题获取的数据为null，试题id：" + annotData.Topic.TopicId + "。");
                            return;
                        }
                        mAnswerTextInputWin.TopicRes = lstTopicRes.Where(a => a.TopicId == annotData.Topic.TopicId)?.FirstOrDefault();
                        mAnswerTextInputWin.SetAnswerDataCallBack = new SetAnswerData(AddAnswerData);
                        // An answer already held in DicAnswerData for this topic comes first. Only
                        // when there is none is the saved answer loaded through mTopicAnswerDA for
                        // the logged-in user. A null or empty TopicId skips the dictionary and
                        // goes straight to that lookup.
                        if (!string.IsNullOrEmpty(answerTextInputWinData.TopicId) && DicAnswerData.ContainsKey(answerTextInputWinData.TopicId))
                            mAnswerTextInputWin.TopicAnswer = DicAnswerData[answerTextInputWinData.TopicId].TopicAnswerData;
                        else
                            mAnswerTextInputWin.TopicAnswer = mTopicAnswerDA.GetTopicAnswerByTopicid(CommonParamter.Instance.LoginUserId, annotData.Topic.TopicId);
                        mAnswerTextInputWin.ShowAnswerTextInput();
                        break;
                    case TopicTypeConst.Drawing://绘画工具
                        // The drawing tool opens at the current mouse position. The System.Drawing
                        // point is copied into a System.Windows Point because ShowDrawTool takes
                        // the WPF type.
                        System.Drawing.Point mousePoint = MouseMonitorHelper.GetMousePoint();
                        mTextbookOverlay.ShowDrawTool(new Point(mousePoint.X, mousePoint.Y));
                        List<TopicResourceModel> lstDrawingOperation = lstTopicRes.Where(a => a.AnnotArea == AnnotAreaTypeConst.Operation)?.ToList();
                        // With no Operation-area records, the pen button's Tag is set to null.
                        // Otherwise it is replaced by the coordinate list built below, so no
                        // earlier list stays attached either way.
                        if (lstDrawingOperation == null || lstDrawingOperation.Count == 0)
                        {
                            //当教材上属于绘画工具时，因为工具没有动态加载，所以这里需要初始化动态加载工具标记对象渲染对象
                            mTextbookOverlay.ucDrawTool.btnPen.Tag = null;
                        }
                        else
                        {
                            List<AnnotCoordinate> lstCoordinates = new List<AnnotCoordinate>();
                            foreach (TopicResourceModel item in lstDrawingOperation)
                            {
                                AnnotCoordinate itemCoordinate = AnalysisPos(item.AnnotPos);
                                // Records whose AnnotPos does not parse, or whose PageNum has no
                                // entry in DicPageNumByIndex, are skipped rather than failing the
                                // loop. A record on page number 12, for example, gets whatever
                                // index the dictionary stores for 12.
                                if (itemCoordinate != null && DicPageNumByIndex.ContainsKey(item.PageNum))
                                {
                                    itemCoordinate.PageIndex = DicPageNumByIndex[item.PageNum];
                                    lstCoordinates.Add(itemCoordinate);
                                }
                            }
                            mTextbookOverlay.ucDrawTool.btnPen.Tag = lstCoordinates;
                        }
                        // Runs only after btnPen.Tag has been set, so it sees either the fresh
                        // coordinate list or null.
                        mTextbookOverlay.ucDrawTool.CallPaintBreushInfo();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookups, windows or overlay is logged with its full text
                // and not rethrown, so the click handler returns normally.
                LogHelper.Instance.Error("页面作答锚点功能区弹出菜单选择作答处理失败，失败原因：[" + ex.ToString() + "]。");
            }
            finally
            {
                // Cleared on every path past the null check, including failures, so this item
                // cannot act again on the same anchor data until a new Tag is set.
                menuItem.Tag = null;
            }
        }

        /// <summary>
        /// 页面作答锚点功能区-弹出菜单-查看答案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemShowAnswer_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            AnnotContentModel annotData = menuItem?.Tag as AnnotContentModel;
            if (annotData == null || annotData.Topic == null)
            {
                LogHelper.Instance.Debug("页码作答点击菜单查答案取出数据为null。");
                return;
            }
            try
            {
                // Only Answer-area records are kept. If the group has none, the handler logs and
                // returns.
                List<TopicResourceModel> lstTopicRes = mTopicResourceDA.GetTopicResByGroupidTbid(annotData.Topic.Tbid, annotData.Topic.TopicGroupId)?.Where(a => a.AnnotArea == AnnotAreaTypeConst.Answer)?.ToList<TopicResourceModel>();
                if (lstTopicRes == null || lstTopicRes.Count == 0)
                {
                    LogHelper.Instance.Debug("页码作答点击菜单查答案没有取到答案显示区数据。");
                    return;
                }
                // The first record's AnswerDisplayMode decides how the whole group's answer is
                // shown, and that record also supplies the text, the image name and the textbook
                // id. A mode not listed here does nothing.
                switch (lstTopicRes[0].AnswerDisplayMode)
                {
                    case AnswerDisplayModeConst.TextContent:
                        // Text mode shows the first record's AnswerText in a modal window owned by
                        // this reader.
                        AnswerTextWindow win1 = new AnswerTextWindow() { InitText = lstTopicRes[0].AnswerText, Owner = this };
                        win1.ShowDialog();
                        break;
                    case AnswerDisplayModeConst.AnnotAreaToggle:
                        // Toggle mode shows every Answer-area text field in the group. Because
                        // setValueFlg is false, their values are left unchanged.
                        SetTextFieldStatus(lstTopicRes, true, false, "");
                        break;
                    case AnswerDisplayModeConst.ImageView:
                        // Image mode builds the image path from the textbook id and AnswerImg,
                        // then shows the image modally.
                        AnswerImageWindow win2 = new AnswerImageWindow(LantevanPathHelper.GetAnswerImage(lstTopicRes[0].TextbookId, lstTopicRes[0].AnswerImg)) { Owner = this };
                        win2.ShowDialog();
                        break;
                    case AnswerDisplayModeConst.AnnotContentToggle:
                        // Passes the whole Answer-area list with the same flags the text-field
                        // toggle uses.
                        SetAnnotStatus(lstTopicRes, true, false, string.Empty);
                        break;
                    case AnswerDisplayModeConst.AnswerDocView:
                        // Document mode resolves its file path with the same helper and the same
                        // AnswerImg name as image mode.
                        string pdfPath = LantevanPathHelper.GetAnswerImage(lstTopicRes[0].TextbookId, lstTopicRes[0].AnswerImg);
                        PDFViewer pdfViewer = new PDFViewer();
                        // The lambda captures pdfPath and runs only once the viewer has loaded,
                        // after ShowDialog has started. Inside it, the reader is set up first,
                        // then the file is opened, then the double-page layout is applied.
                        pdfViewer.Loaded += (object sender1, RoutedEventArgs e1) =>
                        {
                            pdfViewer.InternalLoadReader();
                            pdfViewer.OpenPDf(pdfPath);
                            pdfViewer.ImgBtnDoublePage_Click(null, null);
                        };
                        pdfViewer.WindowState = WindowState.Normal;
                        pdfViewer.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        pdfViewer.Owner = this;
                        // ShowDialog blocks until the viewer closes, so the finally block runs
                        // only after that.
                        pdfViewer.ShowDialog();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("页面作答锚点菜单点击查答案失败，失败原因:[{0}]。", ex));
            }
            finally
            {
                menuItem.Tag = null;
                // Called with this window whichever branch ran, errors included, and always after
                // any dialog above has closed.
                VisualHelper.CorrectMouseCapture(this);
            }
        }

        /// <summary>
        /// 页面作答锚点功能区-弹出菜单-主观题评判
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemJudge_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            AnnotContentModel annotData = menuItem?.Tag as AnnotContentModel;
            if (annotData == null || annotData.Topic == null)
            {
                LogHelper.Instance.Debug("页码作答点击菜单提交评判取出数据为null。");
                return;
            }
            try
            {
                List<TopicResourceModel> lstTopicRes = mTopicResourceDA.GetTopicResByGroupidTbid(annotData.Topic.Tbid, annotData.Topic.TopicGroupId);
                // Operation records are checked for answers, and Judge records receive the right
                // or wrong image. If the lookup returns null or either list is empty, the handler
                // logs and stops.
                List<TopicResourceModel> lstOperationTopicRes = lstTopicRes?.Where(a => a.AnnotArea == AnnotAreaTypeConst.Operation)?.ToList<TopicResourceModel>();
                List<TopicResourceModel> lstJudgeTopicRes = lstTopicRes?.Where(a => a.AnnotArea == AnnotAreaTypeConst.Judge)?.ToList<TopicResourceModel>();
                if (lstOperationTopicRes == null || lstOperationTopicRes.Count == 0 || lstJudgeTopicRes == null || lstJudgeTopicRes.Count == 0)
                {
                    LogHelper.Instance.Debug("页码作答点击菜单提交评判没有取到作答区域数据。");
                    return;
                }

                // hadAnswerFlg records whether anything in the group was answered. rightFlg holds
                // the overall result for choice and true/false questions, and dicJudgeRight maps
                // each Judge record to its own result for matching questions.
                bool hadAnswerFlg = false;
                bool rightFlg = false;
                Dictionary<TopicResourceModel, bool> dicJudgeRight = new Dictionary<TopicResourceModel, bool>();
                switch (annotData.Topic.TopicType)
                {
                    case TopicTypeConst.Choice://单选题
                        // For single choice the loop stops at the first answered option.
                        // rightFlg then holds the result for that option only, and it stays false
                        // if nothing was answered.
                        foreach (TopicResourceModel resItem in lstOperationTopicRes)
                        {
                            if (CheckAnnotIsAnswer(resItem, out rightFlg))
                            {
                                hadAnswerFlg = true;
                                break;
                            }
                        }
                        break;
                    case TopicTypeConst.MultipleChoice://多选题
                    case TopicTypeConst.TrueFalse://判断题
                        bool anwserFlg = false;
                        bool allRightFlg = true;
                        foreach (TopicResourceModel resItem in lstOperationTopicRes)
                        {
                            // CheckAnnotIsAnswer sets anwserFlg through out on every call. An item
                            // that was not answered counts as correct when its expected value is
                            // empty or equals CommonChoiceError, so items that should stay
                            // unmarked do not fail the whole question.
                            if (CheckAnnotIsAnswer(resItem, out anwserFlg))
                                hadAnswerFlg = true;
                            else if (string.IsNullOrEmpty(resItem.AnnotValue) || string.Compare(resItem.AnnotValue, ResConstant.CommonChoiceError, true) == 0)
                                anwserFlg = true;
                            // A single item that fails makes the whole question wrong.
                            // With the true start value, a question whose items all pass reports
                            // as right.
                            if (!anwserFlg)
                                allRightFlg = false;
                        }
                        // For example, three items where the first is answered correctly, the
                        // second is unanswered with an empty AnnotValue and the third is answered
                        // wrongly give true, true and false, so rightFlg ends false.
                        rightFlg = allRightFlg;
                        break;
                    case TopicTypeConst.Matching:
                        // Each answered Operation record is paired with the Judge record whose
                        // TopicId equals its AnnotRelateId, and that item's own result is stored.
                        // Unanswered records, and records with no matching Judge record, add
                        // nothing.
                        foreach (TopicResourceModel itemTopic in lstOperationTopicRes)
                        {
                            bool hadAnswerItemFlg = false;
                            if (CheckAnnotIsAnswer(itemTopic, out hadAnswerItemFlg))
                            {
                                hadAnswerFlg = true;
                                TopicResourceModel item = lstJudgeTopicRes.Where(a => a.TopicId == itemTopic.AnnotRelateId).FirstOrDefault();
                                if (item != null)
                                    dicJudgeRight.Add(item, hadAnswerItemFlg);
                            }
                        }
                        break;
                }
                // When nothing was answered, the student is told to answer first and no judge
                // marks change.
                if (!hadAnswerFlg)
                {
                    CustomMessageBox.Info("请先作答再提交评判。", "确定", "", this, WindowStartupLocation.CenterOwner);
                    return;
                }
                foreach (TopicResourceModel itemJudge in lstJudgeTopicRes)
                {
                    switch (annotData.Topic.TopicType)
                    {
                        case TopicTypeConst.Choice://单选题
                        case TopicTypeConst.MultipleChoice://多选题
                        case TopicTypeConst.TrueFalse://判断题
                            // Choice and true/false questions put the same right or wrong image on
                            // every Judge record in the group.
                            if (rightFlg)
                                SetAnnotStatus(itemJudge, true, true, LantevanPathHelper.GetJudgeRightPath());
                            else
                                SetAnnotStatus(itemJudge, true, true, LantevanPathHelper.GetJudgeErrorPath());
                            break;
                        case TopicTypeConst.Matching:
                            // Matching questions mark only Judge records that got an entry above.
                            // The others are left as they were.
                            if (dicJudgeRight.ContainsKey(itemJudge))
                            {
                                string strSrc = string.Empty;
                                if (dicJudgeRight[itemJudge])
                                    strSrc = LantevanPathHelper.GetJudgeRightPath();
                                else
                                    strSrc = LantevanPathHelper.GetJudgeErrorPath();
                                SetAnnotStatus(itemJudge, true, true, strSrc);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("页面作答锚点菜单点击提交评判失败，失败原因:[{0}]。", ex));
            }
            finally
            {
                menuItem.Tag = null;
            }
        }

        //删除菜单
        private void MenuMatching(string annotName, int pageIndex)
        {
            // Clearing first leaves the menu holding only the Delete item, with no handlers or
            // Tags from earlier menus.
            ClearMenuData();
            MenuItem itemDelete = new MenuItem() { Header = "删除", Name = "itemDelete" };
            itemDelete.Click += MenuItemDelete_Click;
            // The anchor name and page index travel as a two-element array, in the order
            // MenuItemDelete_Click reads them.
            itemDelete.Tag = new object[] { annotName, pageIndex };
            mTextbookOverlay.mAnnotMenu.Items.Add(itemDelete);
            // Called without anchor data, so OpenAnnotMenu adds no audit item here.
            OpenAnnotMenu();
        }

        //菜单 删除锚点
        private void MenuItemDelete_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            object[] objData = menuItem?.Tag as object[];
            // The Tag must be an array whose first element is a string name and whose second
            // element has a ToString that parses as an int. Anything else logs and returns,
            // leaving the Tag as it is.
            if (objData == null || objData.Length < 2 || !(objData[0] is string) || objData[1] == null || !int.TryParse(objData[1]?.ToString(), out int pageIndex))
            {
                LogHelper.Instance.Error("锚点菜单删除传入数据为Null。");
                return;
            }
            try
            {
                string annotName = objData[0] as string;
                PDFPageAnnots docAnnots = ucReader.GetPageAnnots(pageIndex);
                PDFAnnot delAnnot = docAnnots?.GetAnnotByName(annotName);
                if (delAnnot != null)
                {
                    // Unlocked before removal. FdfEditFlg is set only when an annotation was
                    // actually removed, so a name not found on the page changes nothing.
                    delAnnot.Locked = false;
                    docAnnots.RemoveAnnot(delAnnot);
                    FdfEditFlg = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("锚点菜单删除处理失败。" + ex);
            }
            finally
            {
                menuItem.Tag = null;
            }
        }
        /// <summary>
        /// 页面作答功能区-根据试题组信息显示作答区域
        /// </summary>
        private void OperationArea(AnnotContentModel annotData)
        {
            try
            {
                // These checks sit inside the try, so any failure below is logged and the method
                // returns without rethrowing.
                if (annotData?.Topic == null)
                {
                    LogHelper.Instance.Debug("页码作答点击作答区输入参数为Null。");
                    return;
                }
                List<TopicResourceModel> lstTopicRes = mTopicResourceDA.GetTopicResByGroupidTbid(annotData.Topic.Tbid, annotData.Topic.TopicGroupId);
                if (lstTopicRes == null)
                {
                    LogHelper.Instance.Debug("页码作答点击作答区获取组内试题数据为空，教材id:[" + annotData.Topic.Tbid + "],试题组id:[" + annotData.Topic.TopicGroupId + "]。");
                    return;
                }

                //隐藏判断区域 hidejudge
                List<TopicResourceModel> lstJudgeArea = lstTopicRes?.Where(a => a.AnnotArea == AnnotAreaTypeConst.Judge)?.ToList<TopicResourceModel>();
                // The Judge and Answer lists are handled before the Operation check below, so they
                // are processed even when the group has no Operation records.
                HideJudgeArea(lstJudgeArea);

                //隐藏答案区域 hideanswer
                List<TopicResourceModel> lstAnswerArea = lstTopicRes?.Where(a => a.AnnotArea == AnnotAreaTypeConst.Answer)?.ToList<TopicResourceModel>();
                HideAnswerArea(lstAnswerArea);

                //显示作答区域  operation
                List<TopicResourceModel> lstOperationArea = lstTopicRes?.Where(a => a.AnnotArea == AnnotAreaTypeConst.Operation)?.ToList<TopicResourceModel>();
                if (lstOperationArea == null || lstOperationArea.Count == 0)
                {
                    LogHelper.Instance.Debug("页码作答点击作答区获取组内试题d的答题区数据为空，教材id:[" + annotData.Topic.Tbid + "],试题组id:[" + annotData.Topic.TopicGroupId + "]。");
                    return;
                }

                switch (annotData.Topic.TopicType)
                {
                    case TopicTypeConst.Choice://单选题
                        // Single and multiple choice share ChoiceOperation, and the last argument
                        // is true only for single choice.
                        ChoiceOperation(lstOperationArea, annotData.Topic.TopicId, true);
                        break;
                    case TopicTypeConst.MultipleChoice://多选题
                        ChoiceOperation(lstOperationArea, annotData.Topic.TopicId, false);
                        break;
                    case TopicTypeConst.TrueFalse://判断题
                        // Takes the first Operation record for this topic, which is null when none
                        // matches, and hands it to the overlay.
                        TopicResourceModel trueFlaseOperation = lstOperationArea.Where(a => a.TopicId == annotData.Topic.TopicId).FirstOrDefault();
                        mTextbookOverlay.InitTrueOrFalse(trueFlaseOperation);
                        break;
                    case TopicTypeConst.WriteBoard://书写题
                        TopicResourceModel writeBoard = lstOperationArea.Where(a => a.TopicId == annotData.Topic.TopicId).FirstOrDefault();
                        string fullName = GetWriteInitFile(writeBoard);
                        string[] pos = writeBoard.AnnotPos?.Split(',');
                        Single start_x, start_y, end_x, end_y;
                        // AnnotPos holds start_x,start_y,end_x,end_y. If there are fewer than four
                        // parts, or any of the first four does not parse, an error is logged and
                        // no window opens.
                        if (pos.Length < 4 || !Single.TryParse(pos[0], out start_x) || !Single.TryParse(pos[1], out start_y) || !Single.TryParse(pos[2], out end_x) || !Single.TryParse(pos[3], out end_y))
                        {
                            LogHelper.Instance.Error("书写题书写区域锚点图标位置:[" + writeBoard.AnnotPos + "]不正确。");
                            return;
                        }
                        WriteWindow writeWin = new WriteWindow()
                        {
                            InitImgPath = fullName,
                            Owner = this,
                            TopicRes = writeBoard
                        };
                        // The window size is the absolute difference of the box corners. For
                        // example, "100,200,400,260" gives 300 by 60.
                        writeWin.InitUI(Math.Abs(start_x - end_x), Math.Abs(start_y - end_y));
                        // Both callbacks are wired before ShowDialog: one for the annotation image
                        // and one for answer data, and both are handled in this class.
                        writeWin.SetAnnotImageCallBack = new SetAnnotImage(SetAnswerAnnotImage);
                        writeWin.SetAnswerDataCallBack = new SetAnswerData(AddAnswerData);
                        writeWin.ShowDialog();
                        // Runs only after the modal writing window closes.
                        VisualHelper.CorrectMouseCapture(this);
                        break;
                    case TopicTypeConst.Matching:
                        // Matching works over two clicks. The first click stores the clicked
                        // Operation record. A later record on the same page and in the same group,
                        // but with a different AnnotLineGroup (compared ignoring case), goes to
                        // AnnotMatching. A record in the same line group, on another page or in
                        // another group replaces the stored one instead.
                        if (mMatchingData == null)
                            mMatchingData = lstOperationArea.Where(a => a.TopicId == annotData.Topic.TopicId).FirstOrDefault();
                        else
                        {
                            TopicResourceModel record = lstOperationArea.Where(a => a.TopicId == annotData.Topic.TopicId).FirstOrDefault();
                            if (record != null)
                            {
                                if (string.Compare(mMatchingData.AnnotLineGroup, record.AnnotLineGroup, true) == 0 || mMatchingData.PageNum != record.PageNum || mMatchingData.TopicGroupId != record.TopicGroupId)
                                    mMatchingData = record;
                                else
                                    AnnotMatching(record);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("作答区域操作处理失败，失败原因：[{0}]。", ex));
            }
        }

        /// <summary>
        /// 清理锚点菜单数据
        /// </summary>
        private void ClearMenuData()
        {
            // Before the list is emptied, each item's Tag and CommandParameter are cleared and
            // RemoveRoutedEventHandlers is called for its Click event.
            foreach (var item in mTextbookOverlay.mAnnotMenu.Items.OfType<MenuItem>())
            {
                item.Tag = null;
                item.CommandParameter = null;
                TreeViewItemHelper.RemoveRoutedEventHandlers(item, MenuItem.ClickEvent);
            }
            mTextbookOverlay.mAnnotMenu.Items.Clear();
        }

        /// <summary>
        /// 打开菜单
        /// </summary>
        /// <param name="annotContent">锚点数据</param>
        private void OpenAnnotMenu(AnnotContentModel annotContent = null)
        {
            // The audit item is added only for internal use and only when anchor data is passed,
            // after any items the caller already added.
            if (CommonParamter.Instance.IsInternalUse && annotContent != null)
            {
                MenuItem itemAudit = new MenuItem() { Header = "审核", Name = "itemAudit" };
                itemAudit.Click += MenuItemAudit_Click;
                itemAudit.Tag = annotContent;
                mTextbookOverlay.mAnnotMenu.Items.Add(itemAudit);
            }
            // An empty menu is not opened, so a call with no items and no audit item does nothing.
            if (mTextbookOverlay.mAnnotMenu.Items.Count == 0)
                return;
            // The menu opens at the mouse pointer.
            mTextbookOverlay.mAnnotMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            mTextbookOverlay.mAnnotMenu.IsOpen = true;
        }

        //菜单点击：审核
        private void MenuItemAudit_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            // Acts only when the Tag holds an AnnotContentModel. This handler leaves the Tag in
            // place, and ClearMenuData clears it when the menu is rebuilt.
            if (menuItem == null || menuItem.Tag == null || !(menuItem.Tag is AnnotContentModel))
                return;
            AnnotContentModel taskRes = menuItem.Tag as AnnotContentModel;
            if (taskRes != null)
                OpenResMethod(this, taskRes.Topic, false);
        }

        /// <summary>
        /// 解析锚点位置数据
        /// </summary>
        /// <param name="strPos"></param>
        /// <returns></returns>
        private AnnotCoordinate AnalysisPos(string strPos)
        {
            // The input is split on ';'. A null strPos returns null, and an empty string fails the
            // four-number check below.
            string[] multipleLine = strPos?.Split(';');
            if (multipleLine == null || multipleLine.Length == 0)
                return null;
            //start_x,start_y,end_x,end_y
            string[] tempPos = multipleLine[0].Split(',');
            if (tempPos == null || tempPos.Length != 4)
                return null;

            Single tempStartX, tempStartY, tempEndX, tempEndY;
            // Single.TryParse reads the numbers with the current culture's number format. Any part
            // that fails returns null for the whole position.
            if (!Single.TryParse(tempPos[0], out tempStartX) ||
                !Single.TryParse(tempPos[1], out tempStartY) ||
                !Single.TryParse(tempPos[2], out tempEndX) ||
                !Single.TryParse(tempPos[3], out tempEndY))
                return null;
            AnnotCoordinate annotCoordinate = new AnnotCoordinate(tempStartX, tempStartY, tempEndX, tempEndY);
            if (multipleLine.Length > 1)
            {
                //自由线条 start_x, start_y
                string[] startPoint = multipleLine[1].Split(',');
                // A second part that is too short or does not parse is ignored, and the
                // four-number coordinate is still returned. Parts after the second are never read.
                if (startPoint != null && startPoint.Length >= 2)
                {
                    //保存自由线条开始锚点
                    Single tempStart_X, tempStart_Y;
                    if (Single.TryParse(startPoint[0], out tempStart_X) && Single.TryParse(startPoint[1], out tempStart_Y))
                    {
                        annotCoordinate.StartX = tempStart_X;
                        annotCoordinate.StartY = tempStart_Y;
                    }
                }
            }
            return annotCoordinate;
        }

        /// <summary>
        /// 设置文本域显示状态
        /// </summary>
        /// <param name="lstData"></param>
        /// <param name="showFlg"></param>
        /// <param name="value"></param>
        /// <param name="setValueFlg"></param>
        private void SetTextFieldStatus<T>(T lstData, bool showFlg, bool setValueFlg = false, string value = "")
        {
            // A TopicAnswerModel is wrapped as a one-item list that carries only its AnnotName,
            // since the field name is all the loop uses. Any other type, null or an empty list
            // returns with no change.
            List<TopicResourceModel> lstTopicRes = null;
            if (lstData is List<TopicResourceModel>)
                lstTopicRes = lstData as List<TopicResourceModel>;
            else if (lstData is TopicAnswerModel)
            {
                TopicAnswerModel topicResultInfo = lstData as TopicAnswerModel;
                lstTopicRes = new List<TopicResourceModel>();
                lstTopicRes.Add(new TopicResourceModel()
                {
                    AnnotName = topicResultInfo.AnnotName,
                });
            }
            if (lstTopicRes == null || lstTopicRes.Count == 0)
                return;
            // Fields are looked up by name in the reader's current PDF form. With no form, the
            // call logs and stops.
            IPDFForm form = ucReader.GetCurrentForm();
            if (form == null)
            {
                LogHelper.Instance.Error("获取PDF表单为Null.");
                return;
            }
            foreach (TopicResourceModel item in lstTopicRes)
            {
                PDFFormField formField = form.GetFieldByName(item.AnnotName);
                // Only fields whose lower-cased type equals ResConstant.FieldTypeText change, and
                // missing fields or other types are skipped. Visibility is the inverse of showFlg,
                // and the value is written only when setValueFlg is true, so the defaults change
                // visibility alone.
                if (formField?.Type?.ToLower() == ResConstant.FieldTypeText)
                {
                    formField.IsHidden = !showFlg;
                    if (setValueFlg)
                        formField.Value = value;
                }
            }
        }
    }
}
