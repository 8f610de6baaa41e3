/*
 * Handles touch dragging of image annotations on reader pages, a popup bubble for editing text
 * notes, and opening annotation resources by type. A drag is tracked in three shared fields:
 * mAnnotDragInstance, mAnnotContentDragInstance and mAnnotDragSPage, where -1 means no source
 * page. Touch-move keeps the dragged annotation inside the page, moving it on the same page or
 * recreating it on another page. Touch-up stores the final rectangle in the tooltip list and the
 * user resource record, then clears the drag fields. For notes, OpenNoteBunnle must run first,
 * because it loads the text, stores the id and path in notePopup.Tag and keeps the original text;
 * notePopup_Closed writes the text back only when it differs from that original.
 */
namespace SELMELIO.ZalreMex
{
    using IxlaNia;
    using SELMELIO.Attributes;
    using SELMELIO.Cef;
    using SELMELIO.Controls;
    using SELMELIO.DataAnalytics.Bootstrap;
    using SELMELIO.Enums;
    using SELMELIO.HttpProxy;
    using SELMELIO.LocalDB;
    using SELMELIO.Logs;
    using SELMELIO.Models;
    using SELMELIO.Networks;
    using SELMELIO.OsInfo;
    using SELMELIO.DataAnalytics.Activity;
    using SELMELIO.CalveNix;
    using SELMELIO.ZalreMex;
    using SELMELIO.ZalreMex.Common;
    using SELMELIO.ZalreMex.Paramter;
    using SELMELIO.ZalreMex.ViewModel;
    using SELMELIO.Reader.View.UserControls;
    using SELMELIO.Reader.Wrapper;
    using SELMELIO.Threading;
    using SELMELIO.Utilities;
    using SELMELIO.WmTouchDevice;
    using System;
    using System.IO;
    using System.Media;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Forms;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using SELMELIO.ZaldeNix;
    using SELMELIO.ZalreMex.Enums;

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// 手指滑动移动注释
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcReader_OnReaderTouchMove(object sender, FoxitTouchEventArgs e)
        {
            // The three annotation handlers stay detached while the dragged annotation is changed
            // here. The finally block re-attaches them on every path, including the early return.
            try
            {
                // 临时解除联动注册
                ucTBReader.ucReader.OnAnnotModified -= UcTBReader_OnAnnotModified;
                ucTBReader.ucReader.OnAnnotCreated -= UcTBReader_OnAnnotCreated;
                ucTBReader.ucReader.OnAnnotDeleted -= UcTBReader_OnAnnotDeleted;

                // This returns early when no drag is in progress, for example after a failed move
                // or after touch-up has cleared the fields.
                if (this.mAnnotDragInstance == null || mAnnotContentDragInstance == null || this.mAnnotDragSPage == -1)
                {
                    return;
                }
                // The event is marked handled only once a drag is active, so ordinary touches pass
                // through to the reader.
                e.IsHandled = true;
                var isNote = this.mAnnotContentDragInstance.ResType == (int)ResType.Note;
                // The rectangle is centred on the touch point and its top is the larger Y value.
                // Integer halving makes a note's offsets 7, not 7.5. At X=100, Y=200 a non-note
                // gets left 90, right 110, top 210, bottom 190.
                var nWidth = isNote ? 15 : 20;
                var nHeight = isNote ? 15 : 20;
                var pageRectangle = this.ucTBReader.ucReader.GetPageRectangle(e.PageIndex);
                float fLeft = e.PagePos.X - nWidth / 2;
                float fTop = e.PagePos.Y + nHeight / 2;
                float fRigthx = e.PagePos.X + nWidth / 2;
                float fButtom = e.PagePos.Y - nHeight / 2;

                // Clamping one edge moves the other edge with it, so the width stays the same.
                // With page X=0 and touch X=5, width 20 gives left -5, which becomes left 0 and
                // right 20.
                if (fLeft < pageRectangle.X)
                {
                    fLeft = pageRectangle.X;
                    fRigthx = fLeft + nWidth;
                }
                else if (fRigthx > pageRectangle.X + pageRectangle.Width)
                {
                    fRigthx = pageRectangle.X + pageRectangle.Width;
                    fLeft = fRigthx - nWidth;
                }

                // The top edge may come no closer than 20 units to the page's upper bound. With
                // page Y=0, height 800 and touch Y=795, width 20 gives top 805, which is clamped
                // to 780, with bottom 760.
                if (fButtom < pageRectangle.Y)
                {
                    fButtom = pageRectangle.Y;
                    fTop = fButtom + nHeight;
                }
                else if (fTop > pageRectangle.Y + pageRectangle.Height - 20)
                {
                    fTop = pageRectangle.Y + pageRectangle.Height - 20;
                    fButtom = fTop - nHeight;
                }

                // On the same page the existing annotation is only resized. Moving to another page
                // requires deleting it there and recreating it on the page under the finger.
                if (this.mAnnotDragSPage == e.PageIndex)
                {
                    this.mAnnotDragInstance.SetRect(fLeft, fTop, fRigthx, fButtom);
                }
                else
                {
                    // 先移除注释，再添加注释
                    this.ucTBReader.ucReader.DelAnnot(this.mAnnotDragSPage, this.mAnnotDragInstance);

                    // When IsCloudRes reports true, GetImagePath gets false as its third argument;
                    // otherwise it gets true. Notes ignore this and always use the note image
                    // path.
                    var useCloudPath = true;
                    if (this.IsCloudRes(mAnnotContentDragInstance.Id))
                    {
                        useCloudPath = false;
                    }
                    var _imagePath = LantevanLocalPath.GetImagePath(Path.GetExtension(mAnnotContentDragInstance.FilePath), false, useCloudPath);

                    if (isNote)
                    {
                        _imagePath = LantevanLocalPath.GetNoteImagePath();
                    }
                    // The same content model is serialized into the new annotation. The drag
                    // fields are then updated, so later moves target the new annotation and page.
                    var annotContent = mJsonOper.SerializeString(this.mAnnotContentDragInstance);
                    var newAnnot = ucTBReader.ucReader.AddImageAnnot(_imagePath, fLeft, fTop, fRigthx, fButtom, annotContent, e.PageIndex);
                    this.mAnnotDragInstance = newAnnot;
                    this.mAnnotDragSPage = e.PageIndex;
                }
            }
            catch (Exception ex)
            {
                // Clearing the drag state after a failure makes further move events return early
                // until a new drag starts.
                this.mAnnotDragInstance = null;
                this.mAnnotDragSPage = -1;
                this.mAnnotContentDragInstance = null;
                LogHelper.Instance.Error("手指滑动移动注释:" + ex.ToString());
            }
            finally
            {
                // 恢复联动
                ucTBReader.ucReader.OnAnnotModified -= UcTBReader_OnAnnotModified;
                ucTBReader.ucReader.OnAnnotCreated -= UcTBReader_OnAnnotCreated;
                ucTBReader.ucReader.OnAnnotDeleted -= UcTBReader_OnAnnotDeleted;

                ucTBReader.ucReader.OnAnnotModified += UcTBReader_OnAnnotModified;
                ucTBReader.ucReader.OnAnnotCreated += UcTBReader_OnAnnotCreated;
                ucTBReader.ucReader.OnAnnotDeleted += UcTBReader_OnAnnotDeleted;
            }

        }

        /// <summary>
        /// 手指滑动结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcReader_OnReaderTouchUp(object sender, FoxitTouchEventArgs e)
        {
            // OnAnnotLButtonUp is detached during the save. The finally block restores it and
            // OnAnnotLButtonDown, removing each before adding it so neither is subscribed twice.
            try
            {
                this.ucTBReader.ucReader.OnAnnotLButtonUp -= UcTBReader_OnAnnotLButtonUp;

                if (this.mAnnotDragInstance == null || mAnnotContentDragInstance == null)
                {
                    return;
                }
                e.IsHandled = true;
                // DicIndexByPageNum maps the reader page index to the resource page number saved
                // below. An unmapped page skips the save, but the drag state is still cleared in
                // finally.
                if (DicIndexByPageNum == null || !DicIndexByPageNum.ContainsKey(e.PageIndex))
                {
                    return;
                }
                var ResIndex = DicIndexByPageNum[e.PageIndex];

                //先获取tooltip对象
                var annotTooltipModel = this.ucTBReader.DeleteAnnotTooltip(mAnnotContentDragInstance.Id);
                if (annotTooltipModel != null)
                {
                    annotTooltipModel.Left = this.mAnnotDragInstance.GetRectLeft();
                    annotTooltipModel.Top = this.mAnnotDragInstance.GetRectTop();
                    annotTooltipModel.Right = this.mAnnotDragInstance.GetRectRight();
                    annotTooltipModel.Bottom = this.mAnnotDragInstance.GetRectBottom();
                    annotTooltipModel.PageIndex = e.PageIndex;

                    this.ucTBReader.AddAnnotTooltip(annotTooltipModel);
                }

                //更新userres.xml中坐标等信息
                mMainVM.SaveUserResInfo(mAnnotContentDragInstance.Id, this.TextbookID, ResIndex, this.mAnnotDragInstance.GetRectLeft(), this.mAnnotDragInstance.GetRectTop(), this.mAnnotDragInstance.GetRectRight(), this.mAnnotDragInstance.GetRectBottom());

                //行为埋点统计
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "M_003492",
                    Passive = mAnnotContentDragInstance?.Id,
                    FromPos = "左侧资源栏拖动保存",
                    Params = string.Format("{{\"moveInfo\":{0}}}", mJsonOper.SerializeString(mAnnotContentDragInstance))
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("手指滑动结束:" + ex.ToString());
            }
            finally
            {
                // These fields are reset on every path, including both early returns, so the next
                // touch-move returns immediately.
                this.mAnnotDragInstance = null;
                this.mAnnotDragSPage = -1;
                this.mAnnotContentDragInstance = null;
                // If the hand tool is current, SetHandTool is applied again.
                if (this.ucTBReader.ucReader.GetCurTool() == CommonConst.HandTool)
                {
                    this.ucTBReader.ucReader.SetHandTool();
                }

                this.ucTBReader.ucReader.OnAnnotLButtonUp -= UcTBReader_OnAnnotLButtonUp;
                this.ucTBReader.ucReader.OnAnnotLButtonUp += UcTBReader_OnAnnotLButtonUp;
                this.ucTBReader.ucReader.OnAnnotLButtonDown -= UcTBReader_OnAnnotLButtonDown;
                this.ucTBReader.ucReader.OnAnnotLButtonDown += UcTBReader_OnAnnotLButtonDown;
            }
        }

        /// <summary>
        /// 判断资源是否是云端资源
        /// </summary>
        /// <param name="resId">资源ID</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCloudRes(string resId)
        {
            // A resource with no stored record counts as cloud, just like one whose PosType is
            // Cloud.
            var resInfo = mUserResourceDA.GetUserResourcesById(resId);
            if (resInfo == null || (resInfo != null && (resInfo.PosType == (int)ResourcePosType.Cloud)))
            {
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txtContent_LostFocus(object sender, RoutedEventArgs e)
        {
            // Closing the popup raises notePopup_Closed, and that handler saves any edit.
            notePopup.IsOpen = false;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void notePopup_Closed(object sender, EventArgs e)
        {
            // mCurNoteContent is the text loaded by OpenNoteBunnle. Unchanged text skips the
            // write, but the tracking event and ResWin_Closed still run.
            try
            {
                string newText = this.txtContent.Text;
                if (this.mCurNoteContent != newText)
                {
                    // Tag holds { resource id, full file path } as set by OpenNoteBunnle. A
                    // missing or incomplete Tag ends the method, and finally still clears the text
                    // box.
                    string[] tagInfo = this.notePopup.Tag as string[];
                    if (tagInfo == null || tagInfo.Length < 2 || String.IsNullOrEmpty(tagInfo[0]) || string.IsNullOrEmpty(tagInfo[1]))
                    {
                        return;
                    }
                    string resId = tagInfo[0];
                    string filepath = tagInfo[1];
                    string filedir = Path.GetDirectoryName(filepath);
                    if (!Directory.Exists(filedir))
                    {
                        Directory.CreateDirectory(filedir);
                    }
                    // The note file is overwritten rather than appended, as UTF-8.
                    using (StreamWriter sw = new StreamWriter(filepath, false, Encoding.UTF8))
                    {
                        sw.Write(newText);
                    }

                    //获取更新后的udt文件的信息
                    string title;
                    // A note of 12 characters becomes its first 10 characters plus "...". A note
                    // of exactly 10 characters or fewer is used whole.
                    if (newText.Length > 10)
                    {
                        title = newText.Substring(0, 10) + "...";
                    }
                    else
                    {
                        title = newText;
                    }
                    string date_modified = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
                    // The hash and size are read after the writer's using block has closed the
                    // file, so they reflect the new content.
                    string MD5 = new Md5Helper().GetFileMd5Value(filepath);
                    long filesize = UtilityHelper.GetFileSize(filepath);

                    mUserResourceDA.UpdateResNoteInfo(resId, title, date_modified, MD5, filesize);
                }

                //行为埋点统计
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "M_003506",
                    Passive = this.TextbookID,
                    FromPos = "修改资源便签",
                });

                // 同步更新
                this.ResWin_Closed(sender, e);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("修改资源便签:" + ex.ToString());
            }
            finally
            {
                // Clearing the text and Tag keeps a later popup from reusing this note's id or
                // path.
                this.txtContent.Text = string.Empty;
                this.notePopup.Tag = null;
            }
        }

        /// <summary>
        /// 创建新的记事便签
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateNewNote(int pageIndex, float left, float top, float right, float bottom)
        {
            // A null result means the page index has no page-number mapping, so no note is
            // created. Otherwise an empty .udt file already exists on disk.
            var noteResInfo = SetNoteResInfo(pageIndex, left, top, right, bottom);
            if (noteResInfo == null)
            {
                return;
            }

            AnnotContentModel annotContent = new AnnotContentModel
            {
                Id = noteResInfo.ID,
                ResType = (int)ResType.Note,
                FilePath = string.Format("resource/{0}", Path.GetFileName(noteResInfo.FilePath)),
                Title = noteResInfo.Title,
                TurnPageInfo = "",
                GotoPageIndex = -1
            };

            var strJson = mJsonOper.ScriptSerialize(annotContent);

            // The resource record is inserted only if the reader returned an annotation. The popup
            // opens in either case.
            var newAnnot = ucTBReader.ucReader.AddImageAnnot(LantevanLocalPath.GetNoteImagePath(), left, top, right, bottom, strJson, pageIndex);
            if (newAnnot != null)
            {
                UserResourceDataAccess userRes = new UserResourceDataAccess();
                userRes.InsertUserResurce(noteResInfo);
            }

            //udt文件路径
            string strResFolder = UtilityHelper.GetResUserFolder(CommonParamter.Instance.CurrentUserId);
            OpenNoteBunnle(annotContent.Id, Path.Combine(strResFolder, annotContent.FilePath));
        }

        /// <summary>
        /// 设置Note信息
        /// </summary>
        /// <param name="pageIndex"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private UserResourceModel SetNoteResInfo(int pageIndex, float left, float top, float right, float bottom)
        {
            UserResourceModel newNoteModel = new UserResourceModel();

            var loginUserId = CommonParamter.Instance.LoginUserId;
            var showName = CommonParamter.Instance.UserShowName;
            var currentDateTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
            newNoteModel.Tbid = TextbookID;
            newNoteModel.TbName = TextbookName;

            // The page number comes from the page index. The chapter lookup may return null, which
            // leaves OriTreeCode and OriTreeName null.
            if (DicIndexByPageNum.ContainsKey(pageIndex))
            {
                var iPageNum = DicIndexByPageNum[pageIndex];
                var chapterInfo = mMainVM.GetChapterInfo(TextbookID, iPageNum);
                newNoteModel.OriTreeCode = chapterInfo?.Item1;
                newNoteModel.OriTreeName = chapterInfo?.Item2;
                newNoteModel.PageNum = iPageNum;
                // OriTreePos is a small JSON object in which the page number is left-padded to
                // three digits. Page 7 with rect (10,20,30,40) gives {"pi":"007", "x":10,"y":20,
                // "rx":30, "ry":40}.
                newNoteModel.OriTreePos = string.Format("{{\"pi\":\"{0}\", \"x\":{1},\"y\":{2}, \"rx\":{3}, \"ry\":{4}}}", iPageNum.ToString().PadLeft(3, '0'), left, top, right, bottom);
            }
            else
            {
                return null;
            }

            newNoteModel.Title = "新建记事本";

            //udt存放路径
            var strResFolder = UtilityHelper.GetResUserFolder(loginUserId);

            if (!Directory.Exists(strResFolder))
            {
                Directory.CreateDirectory(strResFolder);
            }

            //udb文件名
            var udtName = newNoteModel.OriTreeCode + DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE1) + ".udt";
            //udt文件path
            string udtPath = Path.Combine(strResFolder, udtName);

            //udb文件路径
            newNoteModel.FileFormat = ".udt";
            // FilePath is an org-relative path with forward slashes, while FullPath below is the
            // local file location. The size starts at 0 because the file is created empty.
            newNoteModel.FilePath = string.Format(@"{0}/{1}/resource/{2}", CommonParamter.Instance.OrgsPath, loginUserId, udtName);
            newNoteModel.FileSize = 0;
            newNoteModel.State = 100;
            newNoteModel.RangeType = "person";

            // Only a 13-character Tbid is sliced. Rkxd is character 1, Zxxkc characters 2–3, Nj is
            // Rkxd plus character 7, and Fascicule characters 8–9. Other lengths leave these
            // fields unset.
            if (newNoteModel.Tbid.Length == 13)
            {
                newNoteModel.Rkxd = newNoteModel.Tbid.Substring(1, 1);
                newNoteModel.Zxxkc = newNoteModel.Tbid.Substring(2, 2);
                newNoteModel.Nj = newNoteModel.Rkxd + newNoteModel.Tbid.Substring(7, 1);
                newNoteModel.Fascicule = newNoteModel.Tbid.Substring(8, 2);
            }

            newNoteModel.Creator = newNoteModel.Modifier = loginUserId;
            newNoteModel.CreatorName = newNoteModel.ModifierName = showName;
            newNoteModel.CreateTime = newNoteModel.ModifyTime = currentDateTime;
            newNoteModel.FullPath = Path.Combine(strResFolder, udtName);

            // The ID joins the chapter code with the current time converted to an integer. With a
            // null chapter code it is only that number.
            newNoteModel.ID = newNoteModel.OriTreeCode + ApplicationConsts.ConvertDateTimeToInt(DateTime.Now);
            newNoteModel.PosType = (int)ResourcePosType.Local;
            newNoteModel.PvtbizType = PvtbizType.PRIVATE_NOTE;

            // CreateNewNote opens the empty file the record points to. FileMode.CreateNew throws
            // if a file with the generated name already exists, and that exception is not caught
            // here.
            using (FileStream fsc = new FileStream(newNoteModel.FullPath, FileMode.CreateNew, FileAccess.ReadWrite))
            {
            }
            return newNoteModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenNoteBunnle(string id, string strFilePath, bool isReagOnly = false)
        {
            // A missing or unset path opens the popup with empty text rather than failing.
            string strText = string.Empty;
            if (!string.IsNullOrEmpty(strFilePath) && File.Exists(strFilePath))
            {
                using (StreamReader sr = new StreamReader(strFilePath, Encoding.UTF8))
                {
                    strText = sr.ReadToEnd();
                }
            }
            // The bubble is shaped and offset for the mouse position before the popup opens.
            SetBunnle();
            this.notePopup.Tag = new string[] { id, strFilePath };
            this.txtContent.Text = strText;
            this.txtContent.IsReadOnly = isReagOnly;
            // mCurNoteContent is the baseline that notePopup_Closed compares against to decide
            // whether to save.
            this.mCurNoteContent = strText;
            this.notePopup.IsOpen = true;
            this.txtContent.Focus();
        }

        /// <summary>
        /// 调整气泡
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBunnle()
        {
            // There are four layouts, chosen by whether 120 px fit below and 160 px fit to the
            // right of the mouse on the primary screen. Each branch sets its own bubble path,
            // popup offsets and text margin; the 10-unit margin sits on the side the offset points
            // to. A position exactly 120 px above the bottom fails both strict Y tests and falls
            // to the last branch.
            var pos = MouseMonitorHelper.GetMousePoint();
            var bounds = Screen.PrimaryScreen.Bounds;
            if (pos.Y + 120 < bounds.Bottom && pos.X + 160 < bounds.Right)
            {
                this.notePopup.VerticalOffset = 10;
                this.notePopup.HorizontalOffset = -30;
                this.bubblePath.Data = Geometry.Parse(@"m 0.96875 0.15625 C 0.434028 0.15625 -0.00012207 0.590278 -0.00012207 1.125 L -0.00012207 12.90625 C -0.00012207 13.440972 0.434028 13.90625 0.96875 13.90625 L 2.6978395 13.90625 L 4.6562205 19.125 L 6.4166395 13.90625 L 29.03137 13.90625 C 29.56609 13.90625 30.00012 13.440972 30.00012 12.90625 L 30.00012 1.125 C 30.00012 0.590278 29.56609 0.15625 29.03137 0.15625 L 0.96875 0.15625 z");
                this.txtContent.Margin = new Thickness(2, 10, 2, 2);
            }
            else if (pos.Y + 120 > bounds.Bottom && pos.X + 160 < bounds.Right)
            {
                this.bubblePath.Data = Geometry.Parse(@" m 0.968750 20.000000 C 0.434028 20.000000 -0.000123 19.565972 -0.000123 19.031250 L -0.000123 7.250000 C -0.000123 6.715278 0.434028 6.156250 0.968750 6.156250 L 2.697702 6.156250 L 4.656083 0.937500 L 6.416502 6.156250 L 29.031374 6.156250 C 29.566097 6.156250 30.000151 6.715278 30.000151 7.250000 L 30.000151 19.031250 C 30.000151 19.565972 29.566097 20.000000 29.031374 20.000000 L 0.968750 20.000000 z");
                this.notePopup.VerticalOffset = -10;
                this.notePopup.HorizontalOffset = -30;
                this.txtContent.Margin = new Thickness(2, 2, 2, 10);
            }
            else if (pos.Y + 120 > bounds.Bottom && pos.X + 160 > bounds.Right)
            {
                this.bubblePath.Data = Geometry.Parse(@"m 29.98889 20.000000 C 30.42361 20.000000 30.79687 19.565972 30.79687 19.031250 L 30.79687 7.250000 C 30.79687 6.715278 30.42361 6.156250 29.88889 6.156250 L 27.96098 6.156250 L 26.00260 0.937500 L 24.24218 6.156250 L 1.62603 6.156250 C 1.09131 6.156250 0.79687 6.715278 0.79687 7.250000 L 0.79687 19.031250 C 0.79687 19.565972 1.09131 20.000000 1.62603 20.000000 L 29.98889 20.000000 z");
                this.notePopup.VerticalOffset = -10;
                this.notePopup.HorizontalOffset = 30;
                this.txtContent.Margin = new Thickness(2, 2, 2, 10);
            }
            else 
            {
                this.bubblePath.Data = Geometry.Parse(@"m 29.98889 0.15625 C 30.42361 0.15625 30.79687 0.590278 30.79687 1.125 L 30.79687 12.90625 C 30.79687 13.440972 30.42361 13.90625 29.88889 13.90625 L 27.96098 13.90625 L 26.00260 19.125 L 24.24218 13.90625 L 1.62604 13.90625 C 1.09132 13.90625 0.79688 13.440972 0.79688 12.90625 L 0.79688 1.125 C 0.79688 0.590278 1.09132 0.15625 1.62604 0.15625 L 29.98889 0.15625 z");
                this.notePopup.VerticalOffset = 10;
                this.notePopup.HorizontalOffset = 30;
                this.txtContent.Margin = new Thickness(2, 10, 2, 2);
            }
        }

        /// <summary>
        /// 打开便签
        /// </summary>
        /// <param name="nPageNum"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenNote(int nPageNum, float left, float top)
        {
            // DicPageNumByIndex maps a page number back to the reader page index, the reverse of
            // DicIndexByPageNum. An unknown page does nothing.
            if (DicPageNumByIndex == null || !DicPageNumByIndex.ContainsKey(nPageNum))
            {
                return;
            }
            var iLoc = DicPageNumByIndex[nPageNum];

            OpenNotebyPoint(iLoc, left, top);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenNotebyPoint(int nPageIndex, float left, float top)
        {
            try
            {
                // There are up to three attempts. An exception in one attempt moves on to the
                // next, and after the third failure the method returns silently. If no annotation
                // matches, the loop also runs again.
                int countTry = 0;
                while (countTry < 3)
                {
                    countTry += 1;

                    try
                    {
                        this.Dispatcher.BeginInvoke(new Action(() => { }));
                        var curPageAnnots = ucTBReader.ucReader.GetPageAnnots(nPageIndex);
                        if (curPageAnnots == null)
                        {
                            return;
                        }
                        for (int i = 0; i < curPageAnnots.GetAnnotsCount(); i++)
                        {
                            var pdfAnnot = curPageAnnots.GetAnnot(i);
                            // Coordinates are compared after truncation to int, so a stored top of
                            // 100.7 matches a requested 100.2.
                            if (pdfAnnot != null && (int)pdfAnnot.GetRectTop() == (int)top && (int)pdfAnnot.GetRectLeft() == (int)left)
                            {
                                var annotModel = mJsonOper.JsonsDeserialize<AnnotContentModel>(pdfAnnot.GetContents());
                                if (annotModel == null)
                                {
                                    return;
                                }
                                var strResFolder = UtilityHelper.GetResUserFolder(CommonParamter.Instance.CurrentUserId);
                                OpenNoteBunnle(annotModel.Id, Path.Combine(strResFolder, annotModel.FilePath));
                                return;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        if (countTry == 3)
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("打开便签:" + ex.ToString());
            }
        }

        /// <summary>
        /// 打开注释资源
        /// </summary>
        /// <param name="annotContent"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenAnnotRes(AnnotContentModel annotContent)
        {
            // Unlisted resource types and Picture fall through without doing anything.
            if (annotContent == null) { return; }
            switch (annotContent.ResType)
            {
                case (int)ResType.Note:
                    //打开记事本
                    var strResFolder = UtilityHelper.GetResUserFolder(CommonParamter.Instance.CurrentUserId);
                    bool isReagOnly = CommonParamter.Instance.IsSeeMyBook;

                    OpenNoteBunnle(annotContent.Id, Path.Combine(strResFolder, annotContent.FilePath), false);

                    //行为埋点统计
                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = "M_003509",
                        Passive = annotContent.Id,
                        FromPos = "打开记事本便签",
                        Params = string.Format("{{\"tbid\":\"{0}\"}}", this.TextbookID)
                    });

                    // mIsNQFlg and mResId are set only after the note popup has opened.
                    mIsNQFlg = false;
                    mResId = annotContent.Id;
                    break;
                case (int)ResType.UserRes://打开个人资源
                    this.OpenUserRes(annotContent.Id);
                    break;
                case (int)ResType.Mark: //打开标记
                    // GotoPageIndex is the jump target. Notes built by CreateNewNote store -1
                    // here, but they take the Note branch instead.
                    this.ucTBReader.ucReader.GoToPage(annotContent.GotoPageIndex);
                    break;
                case (int)ResType.Video://打开视频
                case (int)ResType.Audio: //打开音频
                    // Video and audio share the same opening path.
                    this.OpenNQRes(annotContent);
                    break;
                case (int)ResType.Picture://打开图片
                    break;
            }
        }
    }
}
