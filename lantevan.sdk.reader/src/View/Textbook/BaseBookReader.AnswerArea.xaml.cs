/*
 * Runs the answer areas of the textbook reader on top of PDF annotations. It shows, hides and
 * re-images answer and judge areas, records choice selections, draws matching lines and runs the
 * handwriting board for fill-in-the-blank topics. Each annotation is found by mapping a page
 * number to a page index through DicPageNumByIndex and then looking it up by name on ucReader.
 * Answers given in the session are kept in DicAnswerData, keyed by topic id. The per-annotation
 * private flag carries the selected or judged state between ChoiceOperation, SetAnswerAnnotImage
 * and CheckAnnotIsAnswer. Handlers on ucReader are detached around edits the code makes itself and
 * attached again afterwards.
 */
using SELMELIO.Controls.Enums;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows;
using System.IO;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.TextbookUtils;
using System.Linq;
using SELMELIO.LantevanUtility;
using SELMELIO.SelvaRa.Paramter;
using IxlaNia;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using SELMELIO.Models;
using SELMELIO.Enums;
using SELMELIO.Data;
using System.Drawing.Imaging;
using SELMELIO.Windows;
using SELMELIO.Reader.View.UserControls;
using lantevan.sdk.reader.View.TextbookAnswer;
using System.Text;
using System.Drawing;

namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// 教材阅读器基础类
    /// </summary>
    public partial class BaseBookReader : Window
    {
        /// <summary>
        /// 显示或者隐藏锚点区域
        /// </summary>
        /// <param name="lstData"></param>
        /// <param name="showFlg"></param>
        private void SetAnnotStatus<T>(T lstData, bool showFlg, bool setImageFlg = false, string imagePath = "", string privateFlag = "")
        {
            // The input is narrowed by its runtime type into one list. Four shapes are accepted: a
            // list of resources, one resource, a list of answers or one answer. Any other type, or
            // null, leaves the list null and the method returns without touching an annotation.
            List<TopicResourceModel> lstTopicData = null;

            if (lstData is List<TopicResourceModel>)
            {
                lstTopicData = lstData as List<TopicResourceModel>;
            }
            else if (lstData is TopicResourceModel)
            {
                lstTopicData = new List<TopicResourceModel>();
                lstTopicData.Add(lstData as TopicResourceModel);
            }
            else if (lstData is List<TopicAnswerModel>)
            {
                // Answer models become resource models that carry only the fields read below.
                // AnnotArea is not copied here, so the choice-image override further down depends
                // on that property's default value.
                lstTopicData = new List<TopicResourceModel>();
                (lstData as List<TopicAnswerModel>).ForEach(a =>
                {
                    lstTopicData.Add(new TopicResourceModel()
                    {
                        TopicType = a.TopicType,
                        AnnotName = a.AnnotName,
                        PageNum = a.PageNum,
                        TextbookId = a.Tbid,
                        AnswerKindType = a.AnswerKindType
                    });
                });
            }
            else if (lstData is TopicAnswerModel)
            {
                // A single answer copies only the name, page and textbook id. It therefore carries
                // no TopicType or AnswerKindType for the choice branch below.
                lstTopicData = new List<TopicResourceModel>();

                TopicAnswerModel topicAnswerModel = lstData as TopicAnswerModel;
                lstTopicData.Add(new TopicResourceModel()
                {
                    AnnotName = topicAnswerModel.AnnotName,
                    PageNum = topicAnswerModel.PageNum,
                    TextbookId = topicAnswerModel.Tbid
                });
            }
          
            if (lstTopicData == null || lstTopicData.Count == 0)
            {
                return;
            }

            foreach (var item in lstTopicData)
            {
                // Items that are null or whose page number has no index in the current document
                // are skipped silently. One bad item does not stop the rest of the batch.
                if (item == null || !DicPageNumByIndex.ContainsKey(item.PageNum))
                {
                    continue;
                }

                int pageIndex = DicPageNumByIndex[item.PageNum];
                // The lookup is null-safe at the page level, so a page without annotations ends up
                // in the same missing-annotation branch as an unknown name.
                PDFAnnot curPdfAnnot = ucReader.GetPageAnnots(pageIndex)?.GetAnnotByName(item.AnnotName);

                if (curPdfAnnot == null)
                {
                    LogHelper.Instance.Debug(string.Format("设置锚点状态，获取当前教材[{0}]第[{1}]页的锚点名称[{2}]失败."
                         , item.TextbookId, item.PageNum, item.AnnotName));

                    continue;
                }

                // For choice topics the caller's imagePath is replaced with the tick-style image.
                // Because the parameter itself is reassigned, the new path also carries over to
                // every later item in the same loop.
                if (item.TopicType == (int)AnnotMenuTopicType.ChoiceTopic
                    || item.TopicType == (int)AnnotMenuTopicType.MultipleChoiceTopic)
                {
                    if (item.AnnotArea == (int)AnnotMenuClickModel.Answer)
                    {
                        // A blank or whitespace-only AnswerKindType falls back to the default tick
                        // image. Any other value is used as an image name; if that file is
                        // missing, this is only logged and the path is still applied.
                        string judgeAnswerImageName = item.AnswerKindType?.Trim();
                        if (string.IsNullOrEmpty(judgeAnswerImageName))
                        {
                            imagePath = LantevanPathHelper.GetJudgeTopicAnswerFile("对号");
                        }
                        else
                        {
                            imagePath = LantevanPathHelper.GetJudgeTopicAnswerFile(judgeAnswerImageName);

                            if (!File.Exists(imagePath))
                            {
                                LogHelper.Instance.Error("获取选择题选中的图标:[" + imagePath + "]不存在。");
                            }
                        }
                    }
                }

                // Hiding sets both Hidden and Opacity 0, and showing sets both back with Opacity
                // 100. Both properties are written each time, so an annotation's visibility always
                // depends on these two values together.
                if (!showFlg)
                {
                    curPdfAnnot.Hidden = true;
                    curPdfAnnot.Opacity = 0;

                    if (setImageFlg)
                    {
                        curPdfAnnot.SetMediaPoster(imagePath);
                    }
                }
                else
                {
                    curPdfAnnot.Hidden = false;
                    curPdfAnnot.Opacity = 100;
                    if (setImageFlg)
                    {
                        curPdfAnnot.SetMediaPoster(imagePath);
                    }
                }

                // The private flag is written on every pass, even when showFlg is false. Callers
                // that omit privateFlag therefore reset any stored selection or judgement to the
                // empty string, which CheckAnnotIsAnswer then reads as unanswered.
                curPdfAnnot.SetPrivateFlag(privateFlag);
            }
        }

        /// <summary>
        /// 香藏判断区域，并设置相关的内部状态值
        /// </summary>
        /// <param name="lstJudgeArea"></param>
        private void HideJudgeArea(List<TopicResourceModel> lstJudgeArea)
        {
            // A null or empty list is a no-op, so no image path is resolved.
            if (lstJudgeArea == null || lstJudgeArea.Count == 0)
            {
                return;
            }

            var imageFileName = LantevanPathHelper.GetRectangleImagePath();
            // Judge areas are hidden and given the blank rectangle image, so the area shows its
            // empty frame when it is shown again.
            SetAnnotStatus(lstJudgeArea, false, true, imageFileName);
        }

        /// <summary>
        /// 隐藏答案区域，并设置相关的内部状态值
        /// </summary>
        /// <param name="lstAnswerArea"></param>
        private void HideAnswerArea(List<TopicResourceModel> lstAnswerArea)
        {
            if (lstAnswerArea == null || lstAnswerArea.Count == 0)
            {
                return;
            }

            // Any open answer text or image window is closed first. Only the first window of each
            // type is found and closed.
            var curAnswerTextWindow = Application.Current.Windows.OfType<lantevan.sdk.reader.View.TextbookAnswer.AnswerTextWindow>().FirstOrDefault();
            if (curAnswerTextWindow != null)
            {
                curAnswerTextWindow.Close();
            }

            var curAnswerImageWindow = Application.Current.Windows.OfType<AnswerImageWindow>().FirstOrDefault();
            if (curAnswerImageWindow != null)
            {
                curAnswerImageWindow.Close();
            }

            //关窗口
            var lstTypeAnswerText = lstAnswerArea.Where(a => a.AnswerDisplayMode == (int)AnnotDisplayMode.TextWindow).ToList();

            // Only entries with the TextWindow display mode go to the text-field path, and only
            // ImageWindow entries are hidden as annotations. Entries with any other display mode
            // are left as they are.
            SetTextFieldStatus(lstTypeAnswerText, false);

            //隐藏图片
            var lstTypeAnswerImage = lstAnswerArea.Where(a => a.AnswerDisplayMode == (int)AnnotDisplayMode.ImageWindow).ToList();

            SetAnnotStatus(lstTypeAnswerImage, false);
        }

        /// <summary>
        /// 检验锚点是否为当前试题对应的答案
        /// </summary>
        /// <param name="topicData"></param>
        /// <returns></returns>
        private bool CheckAnnotIsAnswer(TopicResourceModel topicData, out bool isRight)
        {
            // isRight is cleared up front so that every early return reports false for it.
            isRight = false;

            // A false return means the topic is unanswered or could not be checked; the caller
            // cannot tell these cases apart except through the debug log.
            if (topicData == null || !DicPageNumByIndex.ContainsKey(topicData.PageNum))
            {
                LogHelper.Instance.Debug("锚点菜单点击提交评判按钮时，判断试题是否作答处理传入数据不正确。");
                return false;
            }

            int pageIndex = DicPageNumByIndex[topicData.PageNum];

            PDFAnnot targetAnnot = ucReader.GetPageAnnots(pageIndex)?.GetAnnotByName(topicData.AnnotName);

            if (targetAnnot == null)
            {
                LogHelper.Instance.Debug(string.Format("获取当前教材[{0}]第[{1}]页的锚点名称[{2}]失败."
                    , topicData.TextbookId, topicData.PageNum, topicData.AnnotName));

                return false;
            }

            // The private flag is the stored answer state written by ChoiceOperation or
            // SetAnswerAnnotImage. An empty flag means no answer has been given.
            string privateFlag = targetAnnot.GetPrivateFlag();
            if (string.IsNullOrEmpty(privateFlag))
            {
                //未作答
                return false;
            }

            // The comparison ignores case. For example, a flag of "T" against an AnnotValue of "t"
            // sets isRight to true; against "F" it leaves isRight false, but the method still
            // returns true because the topic was answered.
            if (string.Compare(privateFlag, topicData.AnnotValue, true) == 0)
            {
                //选中且为正确答案
                isRight = true;
            }

            return true;
        }

        /// <summary>
        /// 选择题答案区域的操作
        /// </summary>
        /// <param name="lstOperationArea"></param>
        /// <param name="curOperationId">当前操作的试题答案区域,选择题为ID</param>
        /// <param name="singleFlg">是否单选， true 只能选择一个， false，可以选择多个, 该参数主要针对判断题和选择题</param>
        private void ChoiceOperation(List<TopicResourceModel> lstOperationArea, string curOperationId, bool singleFlg)
        {
            // An empty list is a no-op and leaves DicAnswerData unchanged.
            if (lstOperationArea == null || lstOperationArea.Count == 0)
            {
                return;
            }

            foreach (var item in lstOperationArea)
            {
                if (item == null || !DicPageNumByIndex.ContainsKey(item.PageNum))
                {
                    continue;
                }

                int pageIndex = DicPageNumByIndex[item.PageNum];

                PDFAnnot curPdfAnnot = ucReader.GetPageAnnots(pageIndex)?.GetAnnotByName(item.AnnotName);

                if (curPdfAnnot == null)
                {
                    continue;
                }

                // A fresh answer record is built for every resolved item. It is stored only when
                // that item becomes selected; deselected items store a delete marker instead.
                TopicAnswerModel newAnswerData = new TopicAnswerModel()
                {
                    UserId = CommonParamter.Instance.LoginUserId,
                    TopicId = item.TopicId,
                    TopicGroupId = item.TopicGroupId,
                    TopicType = item.TopicType,
                    PageNum = item.PageNum,
                    Tbid = item.TextbookId,
                    AnnotArea = item.AnnotArea,
                    AnnotPos = item.AnnotPos,
                    AnnotName = item.AnnotName,
                    AnswerKindType = item.AnswerKindType,
                    ModifyTime = UtilityHelper.GetDateTimeNow()
                };

                // In single mode every option in the group is rewritten: the option with
                // curOperationId is marked "T" with the tick image, and every other option is
                // cleared to the rectangle image and marked for deletion. Choosing option B after
                // A therefore deletes A's entry and records B's.
                if (singleFlg)
                {
                    //单选操作
                    if (item.TopicId == curOperationId)
                    {

                        curPdfAnnot.SetPrivateFlag("T");

                        string imagePath = LantevanPathHelper.GetSelectImagePath();

                        // A missing AnswerKindType image file falls back to the default tick
                        // image, so a selected option never shows a missing picture.
                        if (string.IsNullOrEmpty(item.AnswerKindType))
                        {
                            imagePath = LantevanPathHelper.GetJudgeTopicAnswerFile("对号");
                        }
                        else
                        {
                            imagePath = LantevanPathHelper.GetJudgeTopicAnswerFile(item.AnswerKindType);

                            if (!File.Exists(imagePath))
                            {
                                LogHelper.Instance.Error("选择题设置的答题类型选择图片:[" + imagePath + "]不存在。");
                                imagePath = LantevanPathHelper.GetJudgeTopicAnswerFile("对号");
                            }
                        }

                        curPdfAnnot.SetMediaPoster(imagePath);

                        // Later writes overwrite earlier entries, so DicAnswerData keeps only the
                        // latest state for each topic id.
                        DicAnswerData[item.TopicId] = new lantevan.sdk.reader.View.TextbookAnswer.AnswerDataTempResult()
                        {
                            TopicAnswerData = newAnswerData
                        };
                    }
                    else
                    {
                        curPdfAnnot.SetPrivateFlag("");
                        string imagePath = LantevanPathHelper.GetRectangleImagePath();
                        curPdfAnnot.SetMediaPoster(imagePath);

                        DicAnswerData[item.TopicId] = new lantevan.sdk.reader.View.TextbookAnswer.AnswerDataTempResult()
                        {
                            IsDelete = true
                        };
                    }
                }
                else
                {
                    // In multiple mode only the clicked option changes: an empty flag means it was
                    // unselected and becomes selected, otherwise it is cleared. Other options keep
                    // their state.
                    if (item.TopicId == curOperationId)
                    {
                        if (string.IsNullOrEmpty(curPdfAnnot.GetPrivateFlag()))
                        {
                            curPdfAnnot.SetPrivateFlag("T");

                            string imagePath = string.Empty;

                            if (string.IsNullOrEmpty(item.AnswerKindType))
                            {
                                imagePath = LantevanPathHelper.GetJudgeTopicAnswerFile("对号");
                            }
                            else
                            {
                                imagePath = LantevanPathHelper.GetJudgeTopicAnswerFile(item.AnswerKindType);
                                if (!File.Exists(imagePath))
                                {
                                    LogHelper.Instance.Error("选择题设置的答题类型选择图片:[" + imagePath + "]不存在。");
                                    imagePath = LantevanPathHelper.GetJudgeTopicAnswerFile("对号");
                                }
                            }

                            curPdfAnnot.SetMediaPoster(imagePath);

                            DicAnswerData[item.TopicId] = new lantevan.sdk.reader.View.TextbookAnswer.AnswerDataTempResult()
                            {
                                TopicAnswerData = newAnswerData
                            };
                            // The method returns right after the clicked option is toggled, so
                            // options later in the list are never visited.
                            return;
                        }
                        else
                        {
                            curPdfAnnot.SetPrivateFlag("");
                            string imagePath = LantevanPathHelper.GetRectangleImagePath();
                            curPdfAnnot.SetMediaPoster(imagePath);

                            DicAnswerData[item.TopicId] = new lantevan.sdk.reader.View.TextbookAnswer.AnswerDataTempResult()
                            {
                                IsDelete = true
                            };
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置书写题和判断题对应的答题区域的图标
        /// </summary>
        /// <param name="topticRes"></param>
        /// <param name="imagePath"></param>
        /// <param name="isRight"></param>
        private void SetAnswerAnnotImage(TopicResourceModel topticRes, string imagePath, bool? isRight)
        {
            try
            {
                // A null topic, or a topic type other than judge, fill-in-the-blank, write or
                // draw, leaves the annotation unchanged.
                if (topticRes == null)
                {
                    return;
                }

                switch (topticRes.TopicType)
                {
                    case (int)AnnotMenuTopicType.JudgeTopic:
                        {
                            // For judge topics an empty image path leaves the area as it is.
                            // Otherwise the area is shown with the result image.
                            if (string.IsNullOrEmpty(imagePath))
                            {
                                return;
                            }
                            string privarFlag = string.Empty;
                            // A null isRight counts as wrong. The flag becomes "T" only when
                            // isRight is true, and "F" for both false and null.
                            if (isRight != null && isRight == true)
                            {
                                privarFlag = "T";
                            }
                            else
                            {
                                privarFlag = "F";
                            }

                            SetAnnotStatus(topticRes, true, true, imagePath, privarFlag);
                        }
                        break;
                    case (int)AnnotMenuTopicType.FillInTheBlankTopic:
                        // Without a privateFlag argument, SetAnnotStatus clears the flag, so for
                        // these topic types the result image is shown but no judged state is
                        // stored.
                        SetAnnotStatus(topticRes, true, true, imagePath);

                        break;
                    case (int)AnnotMenuTopicType.WriteTopic:
                        SetAnnotStatus(topticRes, true, true, imagePath);

                        break;
                    case (int)AnnotMenuTopicType.DrawTopic:
                        SetAnnotStatus(topticRes, true, true, imagePath);

                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failed image update never reaches the
                // caller.
                LogHelper.Instance.Error("书写题/判断题答题完之后设置答题结果图标失败。" + ex);
            }
        }

        /// <summary>
        /// 匹配题匹配处理事件
        /// </summary>
        /// <param name="curTopicRes"></param>
        private void AnnotMatching(TopicResourceModel curTopicRes)
        {
            try
            {
                //解绑属性changed事件
                ucReader.OnAnnotCreated -= new OnAnnotCreatedHandler(PdfSDK_OnAnnotCreated);

                // mMatchingData holds the first endpoint that is still waiting for a partner. A
                // pair on different pages, or on a page with no index, is ignored and the pending
                // endpoint is kept.
                if (mMatchingData == null || curTopicRes == null || mMatchingData.PageNum != curTopicRes.PageNum
                    || !DicPageNumByIndex.ContainsKey(mMatchingData.PageNum))
                {
                    return;
                }

                int pageIndex = DicPageNumByIndex[mMatchingData.PageNum];

                // A line is named "first---second" by topic id. Both orders are checked, so areas
                // A and B can be linked only once whichever of them was clicked first.
                string annotName1 = mMatchingData.TopicId + "---" + curTopicRes.TopicId;
                string annotName2 = curTopicRes.TopicId + "---" + mMatchingData.TopicId;

                PDFPageAnnots curPDFPageAnnots = ucReader.GetPageAnnots(pageIndex);
                if (curPDFPageAnnots == null)
                {
                    return;
                }

                PDFAnnot curAnnot1 = curPDFPageAnnots?.GetAnnotByName(annotName1);
                PDFAnnot curAnnot2 = curPDFPageAnnots?.GetAnnotByName(annotName2);
                // If the pair is already linked, the pending endpoint is dropped so that the next
                // click starts a new pair.
                if (curAnnot1 != null || curAnnot2 != null)
                {
                    mMatchingData = null;
                    return;
                }

                // AnalysisPos must parse both AnnotPos strings; if either fails, no line is drawn
                // and the pending endpoint is kept.
                AnnotCoordinate ac1 = AnalysisPos(mMatchingData.AnnotPos);
                AnnotCoordinate ac2 = AnalysisPos(curTopicRes.AnnotPos);
                if (ac1 == null || ac2 == null)
                {
                    return;
                }

                // The line is created with a placeholder rectangle, and its real endpoints are set
                // straight afterwards from the start corner of each area.
                PDFAnnot curPdfAnnot = curPDFPageAnnots.AddAnnot(null, "Line", 0F, 100F, 100F, 0F);

                if (curPdfAnnot == null)
                {
                    return;
                }

                curPdfAnnot.SetStartingPoint(ac1.StartX, ac1.StartY);
                curPdfAnnot.SetEndingPoint(ac2.StartX, ac2.StartY);

                curPdfAnnot.Thickness = Convert.ToInt16(0);

                curPdfAnnot.Color = 0u;
                // Only the first-then-second name is stored. The reversed-name check above is what
                // catches a reversed duplicate.
                curPdfAnnot.Name = annotName1;
                curPdfAnnot.Author = string.Empty;
                // Locking keeps the user from editing or moving the line by hand.
                curPdfAnnot.Locked = true;

                // Marks the document's annotations as changed by the reader.
                FdfEditFlg = true;

                mMatchingData = null;
            }
            finally
            {
                // The handler is removed before it is added, so it is attached exactly once
                // whichever path was taken through the try block.
                ucReader.OnAnnotCreated -= new OnAnnotCreatedHandler(PdfSDK_OnAnnotCreated);

                //绑定个属性改变的事件
                ucReader.OnAnnotCreated += new OnAnnotCreatedHandler(PdfSDK_OnAnnotCreated);
            }
        }

        /// <summary>
        /// 验证当前点击的位置是否在其它矩形间
        /// </summary>
        /// <param name="pagePos"></param>
        /// <param name="pageIndex"></param>
        /// <param name="annotCoordinate"></param>
        /// <returns></returns>
        private bool CheckPosContain(PointF pagePos, int pageIndex, AnnotCoordinate annotCoordinate)
        {
            // A null coordinate, or one on another page, never matches.
            if (annotCoordinate == null || annotCoordinate.PageIndex != pageIndex)
            {
                return false;
            }

            // All four bounds are inclusive, and Y is tested against Bottom as the lower bound and
            // Top as the upper, as in page space where Y grows upward. For example, a box with
            // Left 10, Right 100, Bottom 20 and Top 80 contains (10, 80) but not (101, 50).
            if (pagePos.X >= annotCoordinate.Left
                && pagePos.X <= annotCoordinate.Right
                && pagePos.Y >= annotCoordinate.Bottom
                && pagePos.Y <= annotCoordinate.Top)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 处理田字格书写题具体细节
        /// </summary>
        /// <param name="TopicRes"></param>
        /// <returns></returns>
        private string InitWriteIndexFile(TopicResourceModel TopicRes)
        {
            // Stays empty when no student image is found. The template copy is still returned in
            // that case, without an embedded image.
            string imgStudentsAnswer = string.Empty;

            if (TopicRes == null)
            {
                return null;
            }

            // The user's answer folder for this textbook is created when missing, before any
            // answer path is built under it.
            string answerFolder = LantevanPathHelper.GetUserPageAnswerFolder(CommonParamter.Instance.LoginUserId, TopicRes.TextbookId);

            if (!Directory.Exists(answerFolder))
            {
                Directory.CreateDirectory(answerFolder);
            }

            string indexFileName = string.Empty;
            indexFileName = LantevanPathHelper.GetWirteIndexFile();

            // Without the template file no page can be built, and null is returned, as it is for a
            // null topic.
            if (!File.Exists(indexFileName))
            {
                LogHelper.Instance.Error("田字格书写文件不存在。");
                return null;
            }

            string wirteFolder = Path.GetDirectoryName(indexFileName);

            // The copy is named with the current date and time and written next to the template,
            // so the template itself is never modified.
            string curDatetimeString = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE1);
            string fileName = curDatetimeString + "_index.html";

            string filePath = Path.Combine(wirteFolder, fileName);

            UtilityHelper.CopyFile(indexFileName, wirteFolder, fileName, true);

            // The session cache wins when it holds an answer file name. Otherwise the stored
            // answer is loaded from mTopicAnswerDA. The cached entry's IsDelete flag is not
            // checked here.
            if (!string.IsNullOrEmpty(TopicRes.TopicId) && DicAnswerData.ContainsKey(TopicRes.TopicId)
                && !string.IsNullOrEmpty(DicAnswerData[TopicRes.TopicId].TopicAnswerData?.AnswerText))
            {
                imgStudentsAnswer = Path.Combine(answerFolder, DicAnswerData[TopicRes.TopicId].TopicAnswerData.AnswerText);
            }
            else
            {
                //获取答案数据
                TopicAnswerModel topicAnswerData = mTopicAnswerDA.GetTopicAnswerByTopicid(CommonParamter.Instance.LoginUserId, TopicRes.TopicId);
                if (topicAnswerData != null && !string.IsNullOrEmpty(topicAnswerData.AnswerText))
                {
                    imgStudentsAnswer = Path.Combine(answerFolder, topicAnswerData.AnswerText);
                }
            }

            // The student's image is encoded as PNG base64. If that produces nothing, the copy is
            // returned unchanged.
            string strBase64 = UtilityHelper.ImgToBase64String(imgStudentsAnswer, ImageFormat.Png);

            if (!string.IsNullOrEmpty(strBase64))
            {
                // The copy is read and written back in the encoding detected from the file, so
                // non-ASCII text in the page keeps its encoding.
                Encoding encode = EncodingTypeHelper.GetType(filePath);
                string[] strArray = File.ReadAllLines(filePath, encode);

                for (int i = 0; i < strArray.Length; i++)
                {
                    string curStr = strArray[i];
                    // Only the first line holding the empty base64-write-card span is filled. The
                    // image goes in as a data:image/png;base64 URI inside the span.
                    if (curStr.IndexOf("id=\"base64-write-card\"></span>") > 0)
                    {
                        string newStr = curStr.Replace("id=\"base64-write-card\"></span>", "id=\"base64-write-card\">"
                            + "data:image/png;base64,"
                            + strBase64
                            + "</span>");
                        strArray[i] = newStr;
                        break;
                    }
                }

                File.WriteAllLines(filePath, strArray, encode);
            }

            return filePath;
        }

        /// <summary>
        /// 根据答案初始化书写题答案缓存数据
        /// </summary>
        /// <param name="TopicRes"></param>
        private string GetWriteInitFile(TopicResourceModel TopicRes)
        {
            // An empty string, never null, means there is no answer file for this topic.
            string filePath = string.Empty;
            if (TopicRes == null)
            {
                return filePath;
            }

            string answerFolder = LantevanPathHelper.GetUserPageAnswerFolder(CommonParamter.Instance.LoginUserId, TopicRes.TextbookId);

            if (!Directory.Exists(answerFolder))
            {
                Directory.CreateDirectory(answerFolder);
            }

            if (!string.IsNullOrEmpty(TopicRes.TopicId) && DicAnswerData.ContainsKey(TopicRes.TopicId))
            {
                // A cached entry with no file name, or one marked for deletion, returns empty
                // without falling back to the stored answer. A removed answer in the session
                // therefore hides the saved one.
                if (string.IsNullOrEmpty(DicAnswerData[TopicRes.TopicId].TopicAnswerData?.AnswerText) || DicAnswerData[TopicRes.TopicId].IsDelete)
                {
                    return filePath;
                }
                filePath = Path.Combine(answerFolder, DicAnswerData[TopicRes.TopicId].TopicAnswerData.AnswerText);
            }
            else
            {
                //获取答案数据
                TopicAnswerModel topicAnswerData = mTopicAnswerDA.GetTopicAnswerByTopicid(CommonParamter.Instance.LoginUserId, TopicRes.TopicId);
                if (topicAnswerData != null && !string.IsNullOrEmpty(topicAnswerData.AnswerText))
                {
                    filePath = Path.Combine(answerFolder, topicAnswerData.AnswerText);
                }
            }
            return filePath;
        }



        #region 填空题手写答案锚点处理



        /// <summary>
        /// 显示填空题下面的手写板下图片logo锚点
        /// </summary>
        /// <param name="field"></param>
        /// <param name="annotContent"></param>
        private bool ShowInputTopicHandwritingLogoAnnot(PDFFormField field, AnnotContentModel annotContent)
        {
            // Returns true only when the logo annotation exists or was created and is now visible.
            // Every failure is reported as false.
            if (field == null || annotContent == null || annotContent.Topic == null)
            {
                return false;
            }

            // The field rectangle is read up front because it is stored below as the area where
            // the finished handwriting image will be placed.
            float curFieldBottom = field.GetRectBottom();
            float curFieldTop = field.GetRectTop();
            float curFieldRight = field.GetRectRight();
            float curFieldLeft = field.GetRectLeft();

            if (!DicPageNumByIndex.ContainsKey(annotContent.Topic.PageNum))
            {
                LogHelper.Instance.Error(string.Format("显示填空题手写板logo锚点失败,根据页码:[{0}]获取教材索引失败。", annotContent.PageNum));
                return false;
            }

            int pageIndex = DicPageNumByIndex[annotContent.Topic.PageNum];

            PDFPageAnnots curPageAnnots = ucReader.GetPageAnnots(pageIndex);

            // The logo is tied to its blank by the suffix "_logo" on the blank's annotation name,
            // so one logo exists per field.
            string curAnnotLogName = annotContent.Topic.AnnotName + "_logo";

            var curLogoAnnot = curPageAnnots?.GetAnnotByName(curAnnotLogName);
            if (curLogoAnnot == null)
            {
                RectangleF curPageRect = ucReader.GetPageRectangle(pageIndex);
                if (curPageRect.IsEmpty)
                {
                    LogHelper.Instance.Error(string.Format("显示填空题手写板logo锚点失败,根据页面:[{0}]尺寸失败。", pageIndex));
                    return false;
                }

                // The logo is a 15-unit square at the field's top-right corner, with its left edge
                // on the field's right edge. For example, a field whose right edge is at 590 on a
                // page ending at 595 gives 605, which is clamped to 595, and the square is shifted
                // left to start at 580.
                float right = curFieldRight;
                float annotRight = curFieldRight + 15f;
                float top = curFieldTop;
                float annotButtom = curFieldTop - 15f;

                if (annotRight > curPageRect.Right)
                {
                    annotRight = curPageRect.Right;
                    right = annotRight - 15f;
                }

                // Likewise, if the square's bottom falls below the page rectangle's Top value, it
                // is clamped there and the square is moved up by 15.
                if (annotButtom < curPageRect.Top)
                {
                    annotButtom = curPageRect.Top;
                    top = annotButtom + 15f;
                }

                InputTopicHandwritingModel handwritingData = new InputTopicHandwritingModel()
                {
                    FinishImageAnnotBottom = curFieldBottom,
                    FinishImageAnnotLeft = curFieldLeft,
                    FinishImageAnnotRight = curFieldRight,
                    FinishImageAnnotTop = curFieldTop,
                    LogoAnnotName = curAnnotLogName,
                    AnswerAnnotName = annotContent.Topic.AnnotName + "_answer",
                    TextFieldName = annotContent.Topic.AnnotName,
                    AnnotArea = annotContent.Topic.AnnotArea,
                    TopicType = annotContent.Topic.TopicType,
                    PageNum = annotContent.Topic.PageNum,
                    Tbid = annotContent.Topic.Tbid,
                    TopicGroupId = annotContent.Topic.TopicGroupId,
                    TopicId = annotContent.Topic.TopicId,
                };

                // The click data is stored as JSON on the logo annotation with ResType Answer.
                // InpuTopicHandwritingClick later reads this to open the board seeded from the
                // text field.
                AnnotContentModel newJsonContent = new AnnotContentModel()
                {
                    ResType = (int)AnnotMenuClickModel.Answer,
                    HandwritingBordData = handwritingData
                };

                string jsonString = JsonHelper.Instance.ScriptSerialize(newJsonContent);

                string imgPath = LantevanPathHelper.GetInputTopicLogoImage();

                PDFAnnot curImageAnnot = ucReader.AddImageAnnot(imgPath, right, top, annotRight, annotButtom, jsonString, pageIndex, curAnnotLogName);

                if (curImageAnnot != null)
                {
                    // The dictionary serves as a set of logo names currently shown; the value is
                    // unused. HideInputTopicHandwritingLogoAnnot walks its keys.
                    this.DicInputTopicLogoAnnoeName[curAnnotLogName] = null;

                    return true;
                }
            }
            else
            {
                //手写板交卷图片改成显示状态
                curLogoAnnot.Opacity = 100;
                curLogoAnnot.Hidden = false;

                this.DicInputTopicLogoAnnoeName[curAnnotLogName] = null;

                return true;
            }

            // Reached when AddImageAnnot returns null.
            return false;
        }

        /// <summary>
        /// 隐藏填空题下面手写板的logo锚点
        /// </summary>
        private void HideInputTopicHandwritingLogoAnnot()
        {
            try
            {
                // The keys are copied first so the dictionary can be cleared after both pages have
                // been processed.
                var allKeys = this.DicInputTopicLogoAnnoeName.Keys.ToList();
                var pageLeftIndex = mTextbookHelper.GetCurPageIndex();
                // -1 means no page is shown on that side. The left page and, in double-page view,
                // the right page are both scanned for every recorded logo name.
                if (pageLeftIndex != -1)
                {
                    PDFPageAnnots curPageAnnots = ucReader.GetPageAnnots(pageLeftIndex);

                    foreach (var key in allKeys)
                    {
                        PDFAnnot curAnnot = curPageAnnots.GetAnnotByName(key);
                        if (curAnnot != null)
                        {
                            curAnnot.Opacity = 0;
                            curAnnot.Hidden = true;
                        }
                    }
                }

                var pageRightIndex = mTextbookHelper.GetDoubleRightPageIndex();
                if (pageRightIndex != -1)
                {
                    PDFPageAnnots curPageAnnots = ucReader.GetPageAnnots(pageRightIndex);

                    foreach (var key in allKeys)
                    {
                        PDFAnnot curAnnot = curPageAnnots.GetAnnotByName(key);
                        if (curAnnot != null)
                        {
                            curAnnot.Opacity = 0;
                            curAnnot.Hidden = true;
                        }
                    }
                }
                // The set is emptied even when neither page index was valid, so logos on other
                // pages are no longer tracked after this call.
                this.DicInputTopicLogoAnnoeName.Clear();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed; the set is cleared only when the method
                // completes without one.
                LogHelper.Instance.Error(string.Format("填空题手写板锚点设置隐藏失败:[{0}]。", ex));
            }
        }

        /// <summary>
        /// 填空题打开手写板点击事件
        /// </summary>
        private void InpuTopicHandwritingClick(AnnotContentModel annotContent)
        {
            try
            {
                // Only the two ResTypes written into annotation JSON by this file are handled:
                // Answer from a logo and HandwritingAnswer from a finished image. Any other
                // content is ignored.
                if (annotContent == null || (annotContent.ResType != (int)AnnotMenuClickModel.Answer
                   && annotContent.ResType != (int)AnnotMenuClickModel.HandwritingAnswer) || annotContent.HandwritingBordData == null)
                {
                    return;
                }

                InputTopicHandwritingModel handwritingData = annotContent.HandwritingBordData;

                if (annotContent.ResType == (int)AnnotMenuClickModel.Answer)
                {
                    // From a logo, the board starts from the current text of the field when it is
                    // a text field. For example, a blank already holding "cat" opens with "cat".
                    PDFFormField curTextField = ucReader.GetCurrentForm()?.GetFieldByName(handwritingData.TextFieldName);
                    HandwritingBoardWindow winContent = new HandwritingBoardWindow();
                    winContent.Owner = this;
                    winContent.HandwritingData = handwritingData;

                    winContent.SetAnswerDataCallBack = new SetAnswerData(AddAnswerData);
                    winContent.ShowTextFieldOrImageCallBack = ShowTextFieldOrImage;


                    // Type is compared in lower case, so "Text" and "TEXT" both match. A missing
                    // field leaves InitTextValue unset.
                    if (curTextField?.Type?.ToLower() == "text")
                    {
                        winContent.InitTextValue = curTextField.Value;
                    }

                    winContent.ShowDialog();
                }
                else if (annotContent.ResType == (int)AnnotMenuClickModel.HandwritingAnswer)
                {
                    // From a finished image, the board reopens on the saved handwriting image
                    // instead of on text.
                    HandwritingBoardWindow winContent = new HandwritingBoardWindow();
                    winContent.Owner = this;
                    winContent.HandwritingData = handwritingData;

                    winContent.SetAnswerDataCallBack = new SetAnswerData(AddAnswerData);
                    winContent.ShowTextFieldOrImageCallBack = ShowTextFieldOrImage;

                    // ShowDialog blocks until the board closes. Its callbacks meanwhile write
                    // DicAnswerData through AddAnswerData and switch the blank's display through
                    // ShowTextFieldOrImage.
                    winContent.InitImgPath = handwritingData.AnswerImagePath;

                    winContent.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("填空题调用手写板报错:[{0}]。", ex));
            }
            finally
            {
                // Runs whether or not the dialog succeeded, to restore mouse capture on this
                // window after the modal board.
                VisualHelper.CorrectMouseCapture(this);
            }

        }

        /// <summary>
        /// 手写板关闭显示手写结果或者删除手写结果锚点 true显示文本框数据，false手写板数据
        /// </summary>
        /// <param name="handwriteData"></param>
        /// <param name="textFlg"></param>
        private void ShowTextFieldOrImage(InputTopicHandwritingModel handwriteData, bool textFlg)
        {
            try
            {
                // Field clicks are ignored while the blank is switched between text and image, and
                // the handler is attached again exactly once in finally.
                ucReader.OnFormFieldClick -= new OnFormFieldClickHandler(UcReader_OnFormFieldClick);

                if (handwriteData == null || !DicPageNumByIndex.ContainsKey(handwriteData.PageNum))
                {
                    return;
                }

                int pageIndex = DicPageNumByIndex[handwriteData.PageNum];

                PDFPageAnnots curPageAnnots = ucReader.GetPageAnnots(pageIndex);

                PDFAnnot curAnswerAnnot = curPageAnnots?.GetAnnotByName(handwriteData.AnswerAnnotName);

                // textFlg false means a handwritten answer: the text field is emptied and the
                // finished image is shown over the field's rectangle.
                if (!textFlg)
                {
                    try
                    {
                        // The form-modified handler is detached while the field is emptied, so
                        // clearing it here is not treated as a user edit.
                        this.RemoveOnFormFieldModified();

                        PDFFormField curTextField = ucReader.GetCurrentForm()?.GetFieldByName(handwriteData.TextFieldName);

                        if (curTextField?.Type?.ToLower() == "text")
                        {
                            curTextField.Value = string.Empty;
                        }
                    }
                    finally
                    {
                        this.AddOnFormFieldModified();
                    }

                    if (curAnswerAnnot == null)
                    {
                        // The new image annotation carries JSON with ResType HandwritingAnswer.
                        // Clicking it later reopens the board on this image.
                        AnnotContentModel tempData = new AnnotContentModel()
                        {
                            ResType = (int)AnnotMenuClickModel.HandwritingAnswer,
                            HandwritingBordData = handwriteData
                        };

                        string jsonString = JsonHelper.Instance.ScriptSerialize(tempData);

                        // The image is placed at the rectangle captured from the text field, under
                        // the name ending in "_answer", which is the name that is looked up next
                        // time.
                        ucReader.AddImageAnnot(handwriteData.AnswerImagePath, handwriteData.FinishImageAnnotLeft, handwriteData.FinishImageAnnotTop
                                , handwriteData.FinishImageAnnotRight, handwriteData.FinishImageAnnotBottom, jsonString, pageIndex, handwriteData.AnswerAnnotName);

                    }
                    else
                    {
                        //更新图片
                        curAnswerAnnot.Opacity = 100;
                        curAnswerAnnot.Hidden = false;
                        // When the image annotation already exists it is made visible again and
                        // given the new image, instead of adding a duplicate.
                        curAnswerAnnot.SetMediaPoster(handwriteData.AnswerImagePath);
                    }
                }
                else
                {
                    // textFlg true means a typed answer: any handwritten image annotation is
                    // removed so the text field shows through.
                    if (curAnswerAnnot != null)
                    {
                        curPageAnnots.RemoveAnnot(curAnswerAnnot);
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and the click handler is still restored in
                // finally.
                LogHelper.Instance.Error(string.Format("填空题的手写板 设置填空答题区显示Textfield还是显示image时出错:[{0}]。", ex));
            }
            finally
            {
                ucReader.OnFormFieldClick -= new OnFormFieldClickHandler(UcReader_OnFormFieldClick);
                ucReader.OnFormFieldClick += new OnFormFieldClickHandler(UcReader_OnFormFieldClick);
            }
        }

        /// <summary>
        /// 把答案数据转换为填空题手写板数据模型
        /// </summary>
        /// <param name="answerModel"></param>
        /// <returns></returns>
        private InputTopicHandwritingModel AnswerDataConvertToHandwritingData(TopicAnswerModel answerModel)
        {
            // Only answers of the school-network fill-in-the-blank type are converted; any other
            // answer type, or null, gives null.
            if (answerModel == null || answerModel.FillInTheBlankAnswerType != (int)FillInTheBlankTopicAnswerType.SchoolNetFillInTheBlank)
            {
                return null;
            }

            // AnnotPos must hold at least four comma-separated numbers, read in the order left,
            // bottom, right, top. Extra values are ignored, and any value that does not parse
            // gives null. For example, "10,20,110,60" parses to 10, 20, 110 and 60.
            var posParams = answerModel.AnnotPos?.Split(new char[] { ',' });

            if (posParams == null || posParams.Length < 4 ||
                    !float.TryParse(posParams[0], out var fLeft) ||
                    !float.TryParse(posParams[1], out var fBottom) ||
                    !float.TryParse(posParams[2], out var fRight) ||
                    !float.TryParse(posParams[3], out var fTop))
            {
                return null;
            }

            // The image path is rebuilt under the logged-in user's answer folder for this
            // textbook, using the stored AnswerText as the file name.
            string userAnswerFolder = LantevanPathHelper.GetUserPageAnswerFolder(CommonParamter.Instance.LoginUserId, answerModel.Tbid);

            // The annotation names follow the same "_logo" and "_answer" suffix scheme as
            // ShowInputTopicHandwritingLogoAnnot, so the converted data finds the same
            // annotations.
            InputTopicHandwritingModel curHandwrite = new InputTopicHandwritingModel()
            {
                FinishImageAnnotBottom = fTop,
                FinishImageAnnotLeft = fLeft,
                FinishImageAnnotRight = fRight,
                FinishImageAnnotTop = fBottom,
                LogoAnnotName = answerModel.AnnotName + "_logo",
                AnswerAnnotName = answerModel.AnnotName + "_answer",
                TextFieldName = answerModel.AnnotName,
                AnnotArea = answerModel.AnnotArea,
                TopicType = answerModel.TopicType,
                PageNum = answerModel.PageNum,
                Tbid = answerModel.Tbid,
                TopicGroupId = answerModel.TopicGroupId,
                TopicId = answerModel.TopicId,
                AnswerImagePath = Path.Combine(userAnswerFolder, answerModel.AnswerText)
            };
            return curHandwrite;
        }


        #endregion

        /// <summary>
        /// 添加答题答案数据
        /// </summary>
        /// <param name="topicid"></param>
        /// <param name="topicAnswerResult"></param>
        private void AddAnswerData(string topicid, AnswerDataTempResult topicAnswerResult)
        {
            // Assignment by indexer adds or replaces, so the latest result for a topic id wins.
            // This is the callback the handwriting board uses to report answers.
            this.DicAnswerData[topicid] = topicAnswerResult;
        }

        /// <summary>
        /// 文档页面翻页，退出相关正在编辑的操作，目前包括 页斜杆圈画批注、匹配题、判断题区域划线
        /// </summary>
        private void PageAnswerChangePage()
        {
            //退出匹配题正在编辑的缓存
            mMatchingData = null;

            // Tells the drawing tool to leave any edit in progress, so nothing being drawn carries
            // over to the new page.
            UcDrawTool_SelectPainBrushInfo(new PaintBrushInfo() { ExitEdite = true });
        }
    }
}
