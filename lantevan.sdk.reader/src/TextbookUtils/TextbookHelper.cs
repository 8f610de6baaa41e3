/*
 * Wraps a Reader control for one textbook and turns its viewer calls into page navigation, zoom
 * steps, layout switching, annotation visibility and FDF import/export. Most of these actions are
 * recorded through the tracker with the textbook id and a method path. Two dictionaries passed in
 * at construction translate between PDF page indexes and printed book page numbers, and the
 * page-number methods go through them. Hot-zone switching reads each image annotation's JSON
 * content and, on background tasks, sets border thickness and visibility by resource and topic
 * type. Text-field answer areas are handled separately through the current form. Dispose drops the
 * reader and the maps, so reader calls fail after it.
 */
using IxlaNia;
using SELMELIO.Data;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Reader.View.UserControls;
using SELMELIO.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace lantevan.sdk.reader.TextbookUtils
{
    public sealed partial class TextbookHelper : IDisposable
    {
        /// <summary>
        /// Built once and prefixed to every FromPos sent to the tracker, with the method name
        /// appended, e.g. mClassPath + ".ZoomIn".
        /// </summary>
        private static readonly string mClassPath = TrackerUtils.GetClassOrMethodFullPath(new[] { "lantevan", "sdk", "reader", "TextbookUtils", "TextbookHelper" });
        /// <summary>
        /// Parses annotation contents and form-field IDs into AnnotContentModel; the same instance
        /// is used inside the parallel hot-zone loop and inside the input-area task.
        /// </summary>
        private JsonHelper mJsHelper = new JsonHelper();
        private bool mIsOnAction = false;
        /// <summary>
        /// PDF page index (translated from a topic's printed page number) to the names of fill-in
        /// text fields on that page; filled by SetInputAreaHotZoneSwitch while empty and reused
        /// afterwards.
        /// </summary>
        internal Dictionary<int, List<string>> TopicResourceKVs = new Dictionary<int, List<string>>();
        private string mTextbookId;
        private Reader ucReader;

        /// <summary>
        /// Looked up with a PDF page index and returns the printed page number, as GetCurPageNum,
        /// GetDoubleRightPageNum and GetPageNum read it.
        /// </summary>
        public Dictionary<int, int> DicIndexByPageNum { get; private set; }

        /// <summary>
        /// Looked up with a printed page number and returns the PDF page index, as
        /// GotoPageByPageNum, GetPageIndex and SetInputAreaHotZoneSwitch read it.
        /// </summary>
        public Dictionary<int, int> DicPageNumByIndex { get; private set; }

        /// <summary>
        /// Invoked in the finally block of SetInputAreaHotZoneSwitch, after the field borders are
        /// edited, even when that work threw.
        /// </summary>
        public Action AddOnFormFieldModify { get; set; }

        /// <summary>
        /// Invoked in SetInputAreaHotZoneSwitch just before the text-field borders are edited; its
        /// counterpart is AddOnFormFieldModify.
        /// </summary>
        public Action RemoveOnFormFieldModify { get; set; }



        /// <summary>
        /// Blocks parameterless construction from outside, so every instance gets a book id, reader
        /// and maps from the constructor below.
        /// </summary>
        private TextbookHelper()
        { }

        /// <summary>
        /// The map references are stored as given, not copied, so later changes made by the caller
        /// show through here; actualPageMap becomes DicIndexByPageNum and bookPageMap becomes
        /// DicPageNumByIndex. The JsonHelper and topic cache replace the field-initializer
        /// instances.
        /// </summary>
        public TextbookHelper(string bookId, Reader reader, Dictionary<int, int> actualPageMap, Dictionary<int, int> bookPageMap)
        {
            mJsHelper = new JsonHelper();
            TopicResourceKVs = new Dictionary<int, List<string>>();
            mTextbookId = bookId;
            ucReader = reader;
            DicIndexByPageNum = actualPageMap;
            DicPageNumByIndex = bookPageMap;
        }

        /// <summary>
        /// Toggles between one-page and two-page view and returns the layout now shown. If an
        /// exception escapes before a branch finishes, it is logged and Double, the initial value,
        /// is returned.
        /// </summary>
        public TextbookPageLayout ChangePageLayout()
        {
            TextbookPageLayout pageLayout = TextbookPageLayout.Double;
            try
            {
                bool isDouble = ucReader.IsDoubleSheet();
                ucReader.SetHandTool();//设置为手型工具状态，退出批注状态，防止误操作生成批注
                if (isDouble)
                {
                    ucReader.SetSingeSheet();
                    int leftIndex = ucReader.CurLeftPage;
                    int pageCount = ucReader.GetPDFPageCount();

                    // In one-page view the cover positions are avoided: left index 0 moves to 1
                    // and the last index moves to the one before it (with 100 pages, 99 goes to
                    // 98); other positions stay where they are.
                    if (leftIndex == 0)
                    {
                        ucReader.GoToPage(1);
                    }
                    else if (leftIndex == pageCount - 1)
                    {
                        ucReader.GoToPage(pageCount - 2);
                    }

                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = "jx200049",
                        Passive = mTextbookId,
                        FromPos = mClassPath + ".ChangePageLayout"
                    });

                    pageLayout = TextbookPageLayout.Single;
                }
                else
                {
                    ucReader.SetDoubleSheet();

                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = "jx200050",
                        Passive = mTextbookId,
                        FromPos = mClassPath + ".ChangePageLayout"
                    });

                    pageLayout = TextbookPageLayout.Double;

                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("单双页切换处理失败[imgBtnDoublePage_Click]！" + ex.ToString());
            }

            return pageLayout;
        }

        /// <summary>
        /// Steps the zoom up by a quarter of initZoomLevel, capped at ten times it. With
        /// initZoomLevel 100 the step is 25 and the cap 1000: level 400 becomes 425, while 990
        /// would become 1015 and is set to 1000. The step is truncated to int, so an initZoomLevel
        /// below 4 gives a step of 0.
        /// </summary>
        public int ZoomIn(int initZoomLevel, ref double scale)
        {
            int maxZoomLevel = initZoomLevel * 10;
            int level = ucReader.GetZoomLevel();
            // Already past the cap: clamp and return at once, leaving scale as passed in and
            // recording no event.
            if (level > maxZoomLevel)
            {
                ucReader.SetZoom(maxZoomLevel);
                return maxZoomLevel;
            }

            level = level + (int)(initZoomLevel * 0.25);
            // scale is the stepped level over the current one, e.g. 425 / 400 = 1.0625; it is
            // assigned before the cap check, so a clamped step still reports that unclamped ratio.
            scale = (double)level / ucReader.GetZoomLevel();
            if (level > maxZoomLevel)
            {
                ucReader.SetZoom(maxZoomLevel);
                return maxZoomLevel;
            }
            else
            {
                // Only a step that stays within the cap records the zoom-in event.
                ucReader.SetZoom(level);

                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200047",
                    Passive = mTextbookId,
                    FromPos = mClassPath + ".ZoomIn"
                });
                return level;
            }
        }

        /// <summary>
        /// Steps the zoom down by a quarter of initZoomLevel, never below initZoomLevel itself.
        /// With initZoomLevel 100, level 300 becomes 275, while 110 would reach 85 and is set to
        /// 100 instead; only an unclamped step records the event.
        /// </summary>
        public int ZoomOut(int initZoomLevel)
        {
            int level = ucReader.GetZoomLevel();
            if (level < initZoomLevel)
            {
                ucReader.SetZoom(initZoomLevel);
                return initZoomLevel;
            }

            level = level - (int)(initZoomLevel * 0.25);
            if (level < initZoomLevel)
            {
                ucReader.SetZoom(initZoomLevel);
                return initZoomLevel;
            }
            else
            {
                ucReader.SetZoom(level);

                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200048",
                    Passive = mTextbookId,
                    FromPos = mClassPath + ".ZoomOut"
                });
                return level;
            }
        }

        /// <summary>
        /// Sets zoom level 1 directly, independent of the initZoomLevel the other zoom methods use,
        /// and records the same action ID as ZoomOut; only FromPos tells the two apart.
        /// </summary>
        public void ZoomRevert()
        {
            ucReader.SetZoom(1);

            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx200048",
                Passive = mTextbookId,
                FromPos = mClassPath + ".ZoomRevert"
            });
        }

        /// <summary>
        /// Forward paging is blocked when the left page is one of the last two indexes; with 100
        /// pages, left index 98 or 99 returns false.
        /// </summary>
        public bool CanGotoNextPage()
        {
            int NewCurrentPage = ucReader.CurLeftPage;
            int PDFPageCount = ucReader.GetPDFPageCount();
            //UI位于中封面或底封面。
            if (NewCurrentPage == PDFPageCount - 2 || NewCurrentPage == PDFPageCount - 1)
            {
                return false;
            }

            return true;
        }

        public bool GotoNextPage()
        {
            if (!CanGotoNextPage())
            {
                return false;
            }

            // The page numbers before and after the move are both logged; GetCurPageNum gives -1
            // for either when the map is empty or lacks that index.
            int currentPageNum = GetCurPageNum();
            ucReader.GoToNextPage();

            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx200055",
                Passive = mTextbookId,
                FromPos = mClassPath + ".GotoNextPage",
                Params = string.Format("当前教材页码:{0},翻页之后页码:{1}", currentPageNum, GetCurPageNum())
            });

            return true;
        }

        /// <summary>
        /// The front-end counterpart of CanGotoNextPage: only left indexes 0 and 1 block moving
        /// back, so no page count is needed.
        /// </summary>
        public bool CanGotoPrePage()
        {
            int NewCurrentPage = ucReader.CurLeftPage;
            //UI位于首封面或首页。
            if (NewCurrentPage == 1 || NewCurrentPage == 0)
            {
                return false;
            }

            return true;
        }

        public bool GotoPrePage()
        {
            if (!CanGotoPrePage())
            {
                return false;
            }

            // Same before-and-after logging as GotoNextPage, under its own action ID.
            int currentPageNum = GetCurPageNum();
            ucReader.GoToPrevPage();

            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx200056",
                Passive = mTextbookId,
                FromPos = mClassPath + ".GotoPrePage",
                Params = string.Format("当前教材页码:{0},翻页之后页码:{1}", currentPageNum, GetCurPageNum())
            });

            return true;
        }

        /// <summary>
        /// Translates a printed page number to a PDF index through DicPageNumByIndex and jumps only
        /// if the index lies in 0..count-1. E.g. an entry 12 → 14 in a 100-page PDF goes to index
        /// 14, while an entry pointing to 100 or beyond returns false. A missing page number, or
        /// any exception (which is logged), also gives false.
        /// </summary>
        public bool GotoPageByPageNum(int pageNum)
        {
            try
            {
                if (!DicPageNumByIndex.ContainsKey(pageNum))
                {
                    return false;
                }
                int index = DicPageNumByIndex[pageNum];
                int count = ucReader.GetPDFPageCount();

                if (index >= count || index < 0)
                {
                    return false;
                }

                ucReader.GoToPage(index);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("根据页码跳转失败！[GotoPageByPageNum]" + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Applies the switch to the cover-adjusted left page, to the right page in two-page view,
        /// and then to the fill-in text fields of the current view. The per-page work runs on
        /// background tasks, so this returns before the annotations change. At left index 0 both
        /// index helpers return 1, so that page is processed twice.
        /// </summary>
        public void SetCurViewHotZoneSwitch(bool isOpen)
        {
            int pageIndex = GetCurPageIndex();
            if (pageIndex != -1)
            {
                SetHotZoneSwitch(pageIndex, isOpen);
            }

            int rpageIndex = GetDoubleRightPageIndex();
            if (rpageIndex != -1)
            {
                SetHotZoneSwitch(rpageIndex, isOpen);
            }

            SetInputAreaHotZoneSwitch(isOpen);
        }

        /// <summary>
        /// Only the focus, annotation lookup and count run on the calling thread; the
        /// per-annotation work runs in a Parallel.For inside a started task whose Task object is
        /// not kept, so this method's catch only sees failures before the task starts. A null
        /// annotation set returns without any change.
        /// </summary>
        public void SetHotZoneSwitch(int pageIndex, bool isOpen)
        {
            try
            {
                ucReader.SetPDFFocus();
                PDFPageAnnots annots = ucReader.GetPageAnnots(pageIndex);

                if (annots == null)
                {
                    return;
                }

                int nAnnotCount = annots.GetAnnotsCount();
                Task.Factory.StartNew(() =>
                {
                    Parallel.For(0, nAnnotCount, new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount }, (nIndex, ParallelLoopState) =>
                    {
                        try
                        {
                            // When both the project-branch check and the invalid-token flag hold,
                            // the annotation is skipped and the error is logged once per
                            // annotation.
                            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.兀典平台
                                && SdkConstants.IsTokenInvalid)
                            {
                                LogHelper.Instance.Error("登录已过期或在其它设备登录，请重新登录。");
                                return;
                            }
                            PDFAnnot annot = annots.GetAnnot(nIndex);
                            // Only annotations whose lower-cased subtype is "image" get parsed
                            // content; every other annotation keeps annotContent null and reaches
                            // the helper call below, which returns at once for null, so it is left
                            // unchanged.
                            string fieldName = annot?.GetSubType()?.ToLower();
                            AnnotContentModel annotContent = null;
                            if (fieldName == "image")
                            {
                                try
                                {
                                    string strContent = annot?.GetContents();
                                    // Empty contents, the literal "auditing", or JSON that fails
                                    // to parse skip this annotation entirely.
                                    if (string.IsNullOrEmpty(strContent) || strContent == "auditing")
                                    {
                                        return;
                                    }
                                    annotContent = mJsHelper.JsonsDeserialize<AnnotContentModel>(strContent);
                                }
                                catch
                                {
                                    return;
                                }
                            }

                            //内部交流
                            if (CommonParamter.Instance.IsInternalUse && isOpen && annotContent?.Topic != null)
                            {
                                //批注显示
                                if (annotContent.Topic.TopicType == 4 || annotContent.Topic.TopicType == 30 || annotContent.Topic.TopicType == 34 )
                                {
                                    // In internal-use mode with the switch on, topics of types 4,
                                    // 30 and 34 are made visible and nothing else is changed for
                                    // them.
                                    annot.Opacity = 100;
                                    annot.Hidden = false;
                                    return;
                                }
                            }

                            // After this point only non-topic resource content is handled.
                            // Annotations with no content, or with a topic, stop here once their
                            // answer area border has been updated.
                            if (annotContent == null || annotContent.Topic != null)
                            {
                                SetAnswerInputAreaHotZoneSwitch(annot, annotContent, isOpen);
                                return;
                            }

                            // Resources of type 2, 7 or 9, or with ShowType 1002, get border
                            // thickness 1 when the switch is on and 0 when it is off; other
                            // resources keep their thickness.
                            if ((annotContent != null && (annotContent.ResType == 2 || annotContent.ResType == 7 || annotContent.ResType == 9)) ||
                                annotContent.ShowType == 1002)
                            {
                                if (isOpen)
                                {
                                    annot.Thickness = 1;
                                }
                                else
                                {
                                    annot.Thickness = 0;
                                }
                            }

                            SetAnswerInputAreaHotZoneSwitch(annot, annotContent, isOpen);

                            //内部交流
                            if (CommonParamter.Instance.IsInternalUse)
                            {
                                // Internal use stops after the border change, so the visibility
                                // rules below apply only outside internal use.
                                return;
                            }

                            // Visibility of image resources other than types 5 and 6 depends on
                            // role and download settings, not on isOpen. Teachers, resources with
                            // no Yhlx, and Yhlx equal to "a07" in any case are shown only when
                            // ResourceDownload is 1. Any other Yhlx also needs a non-empty
                            // UserRole contained in it, case-insensitively: Yhlx "b01b02" is shown
                            // for role "B02" and hidden for role "b03".
                            if (annotContent != null && annotContent.ResType != 6 && annotContent.ResType != 5 && annot.GetSubType().ToLower() == "image")
                            {
                                if (CommonParamter.Instance.IsTeacher || string.IsNullOrEmpty(annotContent.Yhlx) || annotContent.Yhlx.ToLower() == "a07")
                                {
                                    if (CommonParamter.Instance.ResourceDownload == 1)
                                    {
                                        annot.Opacity = 100;
                                        annot.Hidden = false;
                                    }
                                    else
                                    {
                                        annot.Opacity = 0;
                                        annot.Hidden = true;
                                    }
                                }
                                else
                                {
                                    if (CommonParamter.Instance.ResourceDownload == 1)
                                    {
                                        if (string.IsNullOrEmpty(CommonParamter.Instance.UserRole))
                                        {
                                            annot.Opacity = 0;
                                            annot.Hidden = true;
                                        }
                                        else
                                        {
                                            if (annotContent?.Yhlx?.ToLower().Contains(CommonParamter.Instance.UserRole.ToLower()) ?? false)
                                            {
                                                annot.Opacity = 100;
                                                annot.Hidden = false;
                                            }
                                            else
                                            {
                                                annot.Opacity = 0;
                                                annot.Hidden = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        annot.Opacity = 0;
                                        annot.Hidden = true;
                                    }
                                }
                            }

                            // Type 2001 resources are always hidden, whatever the rules above
                            // decided.
                            if (annotContent != null &&
                                annotContent.ResType == 2001 &&
                                annot.GetSubType().ToLower() == "image")
                            {
                                annot.Opacity = 0;
                                annot.Hidden = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure is logged for that annotation alone, and the remaining
                            // iterations continue.
                            LogHelper.Instance.Error("设置热区开关SetHotZnoeSwitch并发处理失败！" + ex?.ToString());
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("设置热区开关SetHotZnoeSwitch失败！" + ex.ToString());
            }
        }

        /// <summary>
        /// Sets a style-3 border only on topics with AnnotArea 2001 and TopicType 1, 2, 3, 30 or
        /// 34: thickness 1 when on and 0 when off. Null content or a missing topic returns at once,
        /// and errors are logged, not thrown.
        /// </summary>
        private void SetAnswerInputAreaHotZoneSwitch(PDFAnnot annot, AnnotContentModel annotContent, bool isOpen)
        {
            try
            {
                if (annotContent == null || annotContent.Topic == null)
                {
                    return;
                }
                if (annotContent.Topic.AnnotArea == 2001)
                {
                    if (annotContent.Topic.TopicType == 1 ||
                            annotContent.Topic.TopicType == 2 ||
                            annotContent.Topic.TopicType == 3 ||
                            annotContent.Topic.TopicType == 30||
                            annotContent.Topic.TopicType == 34)
                    {
                        if (isOpen)
                        {
                            annot.BorderStyle = 3;
                            annot.Thickness = 1;
                        }
                        else
                        {
                            annot.BorderStyle = 3;
                            annot.Thickness = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"设置页面作答的作答区域热区开关失败：{ex}。");
            }
        }

        /// <summary>
        /// Sets dashed borders on the fill-in text fields of the current view, on a background task
        /// whose Task object is not kept.
        /// </summary>
        private void SetInputAreaHotZoneSwitch(bool isOpen)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Builds the page-to-field-name cache from the textbook's topic records,
                    // keeping only AnnotArea 2002 with TopicType 4. E.g. a topic on printed page
                    // 12 mapped to index 14 adds its AnnotName under key 14. The cache is rebuilt
                    // only while it is empty, so a textbook with no such topics queries the
                    // records again on every call.
                    if (TopicResourceKVs == null || TopicResourceKVs.Count == 0)
                    {
                        TopicResourceDataAccess topicDataAccess = new TopicResourceDataAccess();
                        var lstTopic = topicDataAccess.GetTopicResByTbid(mTextbookId);
                        foreach (var topicRes in lstTopic)
                        {
                            if (topicRes.AnnotArea == 2002 && topicRes.TopicType == 4)
                            {
                                // A topic whose page number has no PDF index is logged and left
                                // out of the cache.
                                if (!DicPageNumByIndex.ContainsKey(topicRes.PageNum))
                                {
                                    LogHelper.Instance.Error($"作答锚点页面错误.{topicRes.TopicId}_{topicRes.AnnotArea}_{topicRes.PageNum}");
                                    continue;
                                }
                                int pagenum = DicPageNumByIndex[topicRes.PageNum];
                                List<string> formNames;
                                // An existing list is reused for a page already seen, so several
                                // fields on one page share one entry.
                                formNames = TopicResourceKVs.ContainsKey(pagenum) ? TopicResourceKVs[pagenum] : new List<string>();
                                formNames.Add(topicRes.AnnotName);
                                if (!TopicResourceKVs.ContainsKey(pagenum))
                                {
                                    TopicResourceKVs.Add(pagenum, formNames);
                                }
                            }
                        }
                    }

                    IEnumerable<KeyValuePair<int, List<string>>> kvs;
                    // Fields are chosen by the raw CurLeftPage, not the cover-adjusted index, plus
                    // the next index in two-page view.
                    if (!ucReader.IsDoubleSheet())
                    {
                        kvs = from r in TopicResourceKVs
                              where r.Key == ucReader.CurLeftPage
                              select r;
                    }
                    else
                    {
                        kvs = from r in TopicResourceKVs
                              where r.Key == ucReader.CurLeftPage || r.Key == ucReader.CurLeftPage + 1
                              select r;
                    }

                    // Remove runs before any field is edited and Add runs in the finally block, so
                    // Add runs whether or not the edits succeed.
                    RemoveOnFormFieldModify?.Invoke();
                    IPDFForm form = ucReader.GetCurrentForm();
                    foreach (var kv in kvs)
                    {
                        foreach (string name in kv.Value)
                        {
                            // Any field that is not a text field is skipped.
                            PDFFormField field = form.GetLTFieldByName(name, 0);
                            if (field?.Type?.ToLower() != "text")
                            {
                                continue;
                            }

                            AnnotContentModel content = null;
                            try
                            {
                                // For form fields the JSON sits in the field ID, not in annotation
                                // contents; a parse failure leaves content null and the field is
                                // skipped.
                                content = mJsHelper.JsonsDeserialize<AnnotContentModel>(field.ID);
                            }
                            catch { }
                            if (content != null && content.Topic != null)
                            {
                                // Only fill-in answers (AnnotArea 2002, TopicType 4) get the
                                // border: width 1 in black when on, width 0 in transparent when
                                // off, dashed either way.
                                if (content?.Topic?.AnnotArea == 2002 && content?.Topic?.TopicType == 4)
                                {
                                    var color = Colors.Black;
                                    if (isOpen)
                                    {
                                        field.BorderStyle = "dashed";
                                        field.BorderWidth = 1;
                                    }
                                    else
                                    {
                                        field.BorderStyle = "dashed";
                                        field.BorderWidth = 0;
                                        color = Colors.Transparent;
                                    }
                                    // The byte channels are divided by 255 in integer arithmetic,
                                    // so each component is 0 or 1: Black passes 0,0,0,1 and
                                    // Transparent passes 1,1,1,0.
                                    field.SetBorderColor("RGB", color.R / 255, color.G / 255, color.B / 255, color.A / 255);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error($"页面作答的填空题文本输入区设置热区开关失败：{ex}。");
                }
                finally
                {
                    AddOnFormFieldModify?.Invoke();
                }
            });
        }

        /// <summary>
        /// Switches to the hand tool and then sets whether annotations are drawn. A tracker event
        /// is recorded both before and after the draw flag changes, with separate IDs for showing
        /// and hiding. Refresh at the end repaints the view with the new setting.
        /// </summary>
        public void ShowOrHideAnnots(bool isShow)
        {
            ucReader.SetHandTool();
            if (isShow)
            {
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200022",
                    Passive = mTextbookId,
                    FromPos = mClassPath + ".ShowOrHideAnnots"
                });
                ucReader.SetBDrawAnnot(true);

                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200023",
                    Passive = mTextbookId,
                    FromPos = mClassPath + ".ShowOrHideAnnots"
                });
            }
            else
            {
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200024",
                    Passive = mTextbookId,
                    FromPos = mClassPath + ".ShowOrHideAnnots"
                });

                ucReader.SetBDrawAnnot(false);

                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200025",
                    Passive = mTextbookId,
                    FromPos = mClassPath + ".ShowOrHideAnnots"
                });
            }

            ucReader.Refresh();
        }

        /// <summary>
        /// 设置标注高亮
        /// </summary>
        public bool SetAnnotHighlight(int pageIndex, string resid, bool highlightFlg)
        {
            // Finds the first annotation whose subtype is exactly "Image" (case-sensitive, unlike
            // the lower-cased check in SetHotZoneSwitch) and whose content Id equals resid.
            // Highlighting sets thickness 1 and a fixed colour, and clearing sets thickness 0.
            // This runs synchronously and returns true at the first match. It returns false when
            // the page has no annotation set or nothing matches, and parse errors are ignored.
            ucReader.SetPDFFocus();
            PDFPageAnnots annots = ucReader.GetPageAnnots(pageIndex);
            if (annots == null)
            {
                return false;
            }

            int nAnnotCount = annots.GetAnnotsCount();
            for (int nIndex = 0; nIndex < nAnnotCount; nIndex++)
            {
                var annot = annots.GetAnnot(nIndex);
                AnnotContentModel annotContent = null;
                try
                {
                    if (annot != null && annot.GetSubType() == "Image")
                    {
                        string strContent = annot?.GetContents();
                        annotContent = mJsHelper.JsonsDeserialize<AnnotContentModel>(strContent);
                    }
                }
                catch { }

                if (annotContent != null && annotContent.Id == resid)
                {
                    if (highlightFlg)
                    {
                        annot.Thickness = 1;
                        annot.Color = 0x000000ff;
                    }
                    else
                    {
                        annot.Thickness = 0;
                    }

                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Passes one page's FDF export straight to the reader; an exception is logged and turned
        /// into false.
        /// </summary>
        public bool ExportFdf(int pageIndex, string filePath)
        {
            try
            {
                return ucReader.ExportAnnotsToFDFFileEx(pageIndex, filePath);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("导出单页fdf信息失败，[ExportFDFbyIndex]。" + ex?.ToString());
                return false;
            }
        }

        /// <summary>
        /// Same error handling as ExportFdf, for importing one page's FDF file.
        /// </summary>
        public bool ImportFdf(int pageIndex, string filePath)
        {
            try
            {
                return ucReader.ImportAnnotsFromFDFFileEx(pageIndex, filePath);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("导入单页fdf信息失败，[ImportFDFbyIndex]。" + ex?.ToString());
                return false;
            }
        }

        /// <summary>
        /// Printed page number of the cover-adjusted left page, or -1 when the map is empty or has
        /// no entry for that index.
        /// </summary>
        public int GetCurPageNum()
        {
            if (DicIndexByPageNum == null || DicIndexByPageNum.Count == 0)
            {
                return -1;
            }

            int pageIndex = GetCurPageIndex();
            if (!DicIndexByPageNum.ContainsKey(pageIndex))
            {
                return -1;
            }

            return DicIndexByPageNum[pageIndex];
        }

        /// <summary>
        /// Left page index moved off the covers: 0 becomes 1 and the last index becomes the one
        /// before it; with 100 pages, 0 → 1, 99 → 98 and 50 → 50.
        /// </summary>
        public int GetCurPageIndex()
        {
            int count = ucReader.GetPDFPageCount();
            int pageIndex2 = ucReader.CurLeftPage;
            if (pageIndex2 == 0)
            {
                pageIndex2++;
            }
            else if (pageIndex2 == count - 1)
            {
                pageIndex2--;
            }

            return pageIndex2;
        }

        /// <summary>
        /// Right page index in two-page view, or -1 in one-page view. At the covers it returns the
        /// same adjusted index as GetCurPageIndex (0 → 1, last → last - 1); elsewhere it is left +
        /// 1, e.g. 50 → 51.
        /// </summary>
        public int GetDoubleRightPageIndex()
        {
            if (!ucReader.IsDoubleSheet())
            {
                return -1;
            }

            int count = ucReader.GetPDFPageCount();
            int pageIndex = ucReader.CurLeftPage;
            if (pageIndex == 0)
            {
                pageIndex++;
            }
            else if (pageIndex == count - 1)
            {
                pageIndex--;
            }
            else
            {
                pageIndex++;
            }

            return pageIndex;
        }

        /// <summary>
        /// -1 when the map is empty, the view is one-page, or the right index has no printed page
        /// number.
        /// </summary>
        public int GetDoubleRightPageNum()
        {
            if (DicIndexByPageNum == null || DicIndexByPageNum.Count == 0 || !ucReader.IsDoubleSheet())
            {
                return -1;
            }

            int pageIndex = GetDoubleRightPageIndex();
            if (!DicIndexByPageNum.ContainsKey(pageIndex))
            {
                return -1;
            }

            return DicIndexByPageNum[pageIndex];
        }

        /// <summary>
        /// Printed page number to PDF index; -1 when the map is null or lacks the page.
        /// </summary>
        public int GetPageIndex(int pageNum)
        {
            if (DicPageNumByIndex == null || !DicPageNumByIndex.ContainsKey(pageNum))
            {
                return -1;
            }

            return DicPageNumByIndex[pageNum];
        }

        /// <summary>
        /// PDF index to printed page number; -1 when the index has no entry.
        /// </summary>
        public int GetPageNum(int pageIndex)
        {
            if (!DicIndexByPageNum.ContainsKey(pageIndex))
            {
                return -1;
            }

            return DicIndexByPageNum[pageIndex];
        }

        /// <summary>
        /// Clears the textbook id and reader and swaps in new empty maps, leaving the caller's
        /// dictionaries untouched. Afterwards map lookups return -1, and reader calls fail with
        /// NullReferenceException, which some methods catch and log.
        /// </summary>
        public void Dispose()
        {
            mTextbookId = string.Empty;
            ucReader = null;
            DicIndexByPageNum = new Dictionary<int, int>();
            DicPageNumByIndex = new Dictionary<int, int>();
        }

        /// <summary>
        /// Throws when the textbook id is blank or the reader is null, which is the state Dispose
        /// leaves behind.
        /// </summary>
        private void EnsureDataInited()
        {
            if (string.IsNullOrWhiteSpace(mTextbookId) || ucReader == null)
            {
                throw new Exception("数据没有初始化。" + this.GetType());
            }
        }
    }
}
