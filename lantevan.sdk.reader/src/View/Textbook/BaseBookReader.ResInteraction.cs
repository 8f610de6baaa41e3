/*
 * Handles the reader window's interactions with the textbook. It creates user resources anchored
 * to the current page or pages, and it handles zoom, page layout and the chapter popup. It syncs
 * uploaded and downloaded resources, annotations and bookmarks. It also routes remote player
 * commands either to an open card-player window or to the textbook itself. Each user action sends
 * an analytics event whose FromPos starts with mClassPath. Follow-up UI work is queued with
 * Dispatcher.BeginInvoke so it runs after the current dialog or handler returns, and shared fields
 * such as mBookResHelper, win7Helper, _coursePageId and mAuditResourcesWindow tie the steps
 * together.
 */
using SELMELIO.ZalreMex.Paramter;
using lantevan.sdk.models;
using IxlaNia;
using SELMELIO.CaptureLib;
using SELMELIO.CaptureLib;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Magnifier.SpotLight.View;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.View;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.utility.Common;
using Point = System.Windows.Point;
using SELMELIO.Windows;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using lantevan.sdk.reader.Lesson.Prepare.ViewModels;




namespace lantevan.sdk.reader.View.Textbook
{
	public partial class BaseBookReader : System.Windows.Window
	{
		/// <summary>
		/// Full path of this class built from its namespace segments; every tracker event below
		/// uses it as the prefix of FromPos, followed by the method name.
		/// </summary>
		private static readonly string mClassPath = SELMELIO.DataAnalytics.Bootstrap.TrackerUtils.GetClassOrMethodFullPath(new string[]
		{
			"lantevan",
			"sdk",
			"reader",
			"View",
			"Textbook",
			"BaseBookReader"
		});

		#region 资源相关

		/// <summary>
		/// Fills a CreateNewResParamter from the left page and, when a right page exists, the right
		/// page too, then opens the modal CreateNewRes dialog. A resource the dialog creates comes
		/// back through CreatNewRes_CreatedUserResourceEvent. A failure inside the action is logged
		/// and reported in a message box.
		/// </summary>
		protected void Textbook_OnCreateRes(object sender, EventArgs e)
		{
			try
			{
				this.OnAction(delegate
				{
					// Any resource window already open is closed before the creation dialog
					// starts.
					this.mBookResHelper.CloseResWindow(true, true);
					CreateNewResParamter newResParamter = new CreateNewResParamter();
					newResParamter.BookID = this.TextbookID;
					newResParamter.BookName = this.TextbookName;
					Tuple<string, string, string> leftPageChapterInfo = null;
					Tuple<string, string, string> rightPageChapterInfo = null;
					int leftPageNum = this.mTextbookHelper.GetCurPageNum();
					// A page number of zero or less counts as no current page, so the right page
					// is looked at only when the left page is valid.
					if (leftPageNum > 0)
					{
						newResParamter.PageNum = leftPageNum;
						newResParamter.OriTreePos = this.GetOriTreePos(leftPageNum);
						leftPageChapterInfo = this.mTextBookReaderVM.GetChapterInfo(newResParamter.BookID, leftPageNum);

						int rightPageNum = this.mTextbookHelper.GetDoubleRightPageNum();
						if (rightPageNum > 0)
						{
							newResParamter.RightPageNum = rightPageNum;
							newResParamter.RightPageOriTreePos = this.GetOriTreePos(rightPageNum);
							rightPageChapterInfo = this.mTextBookReaderVM.GetChapterInfo(newResParamter.BookID, rightPageNum);
						}
					}

					// Creation is refused with an error toast when neither page maps to a chapter.
					if (leftPageChapterInfo == null && rightPageChapterInfo == null)
					{
						this.ShowToastInfo(new SELMELIO.Windows.ToastInfo
						{
							Content = "抱歉，本页不能创建资源!",
							IconType = SELMELIO.Windows.ToastMessageIconType.Error
						});
						return;
					}
					// When only the right page has a chapter, it becomes the primary page: for
					// left 12 (no chapter) and right 13, PageNum and OriTreePos take 13's values
					// while the RightPage fields still hold 13, so both halves describe the same
					// page.
					if (leftPageChapterInfo == null && rightPageChapterInfo != null)
					{
						leftPageChapterInfo = rightPageChapterInfo;
						newResParamter.PageNum = newResParamter.RightPageNum;
						newResParamter.OriTreePos = newResParamter.RightPageOriTreePos;
					}
					newResParamter.ChapterID = ((leftPageChapterInfo != null) ? leftPageChapterInfo.Item1 : null);
					newResParamter.ChapterName = ((leftPageChapterInfo != null) ? leftPageChapterInfo.Item2 : null);
					newResParamter.Keywords = ((leftPageChapterInfo != null) ? leftPageChapterInfo.Item3 : null);
					newResParamter.RightPageChapterID = ((rightPageChapterInfo != null) ? rightPageChapterInfo.Item1 : null);
					newResParamter.RightPageChapterName = ((rightPageChapterInfo != null) ? rightPageChapterInfo.Item2 : null);
					newResParamter.RightPageKeywords = ((rightPageChapterInfo != null) ? rightPageChapterInfo.Item3 : null);

					SELMELIO.DataAnalytics.Tracker.ITracker tracker = SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker;
					EventActivity eventActivity = new EventActivity();
					eventActivity.ActionId = "jx200045";
					eventActivity.Passive = this.TextbookID;
					eventActivity.FromPos = BaseBookReader.mClassPath + ".Textbook_OnCreateRes";
					// Null chapter values concatenate as empty text, so the params read
					// "章节ID:,关键字:" when no chapter was found.
					eventActivity.Params = string.Format("章节ID:" + ((leftPageChapterInfo != null) ? leftPageChapterInfo.Item1 : null) + ",关键字:" + ((leftPageChapterInfo != null) ? leftPageChapterInfo.Item3 : null), new object[0]);
					tracker.OnEvent(eventActivity);

					CreateNewRes addResWin = new CreateNewRes(newResParamter);
					addResWin.IsOnline = this.IsOnline;
					addResWin.Owner = this;
					addResWin.CreatedUserResourceEvent += this.CreatNewRes_CreatedUserResourceEvent;
					if (this.DataStatistic != null)
					{
						// The upload callback is wired only when a DataStatistic object exists;
						// otherwise the dialog gets none.
						addResWin.UploadDataCallback = new UploadData(this.DataStatistic.UploadCreateResData);
					}
					// ShowDialog blocks until the dialog closes; the mouse-capture correction is
					// queued so it runs after the dialog has torn down.
					addResWin.ShowDialog();
					base.Dispatcher.BeginInvoke(new System.Action(delegate
					{
						VisualHelper.CorrectMouseCapture(this);
					}), new object[0]);
				});
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex.ToString());
				CustomMessageBox.Info("新建资源画面启动失败！", "确定", "", this, WindowStartupLocation.CenterOwner);
			}
			finally
			{
				// Runs after OnAction returns or throws, so the reader is reactivated either way.
				base.Activate();
			}
		}

		/// <summary>
		/// Builds the position string for a new resource icon as "a,NNN,left,top,right,bottom" and
		/// returns an empty string when the page is unknown, when GetAnnotPosition reports no
		/// position, or when anything throws.
		/// </summary>
		protected string GetOriTreePos(int pageNum)
		{
			string oriTreePos = string.Empty;
			try
			{
				// The dictionary is looked up by page number and yields the reader's page index.
				if (!this.mDicPageNumByIndex.ContainsKey(pageNum))
				{
					return oriTreePos;
				}
				int pageIndex = this.mDicPageNumByIndex[pageNum];
				float iconWidth = 20f;
				float iconHeigth = 20f;
				float pageHeigth = 0;
				float pageTop = 0f;
				float pageLeft = 0f;
				float pageRight = 0f;
				// With a CropBox the 20×20 candidate square sits at its Left edge just under its
				// Bottom value; for Left 0 and Bottom 842 that is x 0..20 and y 822..842.
				IxlaNia.BoxRectangle br = this.ucReader.GetPageBoxRectangle(pageIndex, "CropBox");
				// Without a CropBox the reader's page height is used and the square starts at x 0.
				if (br == null)
				{
					pageHeigth = this.ucReader.GetPageHeight(pageIndex);
					pageTop = pageHeigth - iconHeigth;
					pageLeft = 0f;
					pageRight = pageLeft + iconWidth;
				}
				else
				{
					pageHeigth = br.Bottom;
					pageTop = pageHeigth - iconHeigth;
					pageLeft = br.Left;
					pageRight = pageLeft + iconWidth;
				}
				Tuple<bool, PdfAnnotPoint> point = this.GetAnnotPosition(pageLeft, pageHeigth, pageRight, pageTop,
					pageIndex, -1, null);
				// Item1 says whether a position was found; only then is the string built. The page
				// number is zero-padded to three digits (7 becomes "007", 1234 stays "1234").
				if (point.Item1)
				{
					oriTreePos = string.Concat(new string[] {
						"a,",
						pageNum.ToString("000"),
						",",
						point.Item2.Left.ToString(),
						",",
						point.Item2.Top.ToString(),
						",",
						point.Item2.Right.ToString(),
						",",
						point.Item2.Bottom.ToString()
					});
				}
			}
			catch (Exception ex)
			{
				oriTreePos = string.Empty;
				LogHelper.Instance.Error(ex.Message ?? "");
			}
			return oriTreePos;
		}

		/// <summary>
		/// Adds the annotation for the newly created resource and refreshes the reader so it
		/// appears at once.
		/// </summary>
		protected void CreatNewRes_CreatedUserResourceEvent(UserResourceModel newUserResMdl)
		{
			this.AddUserResAnnot(newUserResMdl, false);
			this.ucReader.Refresh();
		}

		#endregion

		#region 缩放

		/// <summary>
		/// Reverts the zoom through the textbook helper and records the event; errors are only
		/// logged.
		/// </summary>
		public void Textbook_OnRestore()
		{

			try
			{
				this.mTextbookHelper.ZoomRevert();
				SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new EventActivity
				{
					ActionId = "jx210036",
					Passive = this.TextbookID,
					FromPos = BaseBookReader.mClassPath + ".Textbook_OnZoomOut"
				});
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error("教材缩放处理失败[imgBtnZoomout_Click]！" + ex.ToString());
			}
		}

		/// <summary>
		/// Zooms out through the helper with the initial zoom level passed in; errors are only
		/// logged.
		/// </summary>
		public void Textbook_OnZoomOut()
		{

			try
			{
				this.mTextbookHelper.ZoomOut(this.InitZoomLevel);
				SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new EventActivity
				{
					ActionId = "jx210036",
					Passive = this.TextbookID,
					FromPos = BaseBookReader.mClassPath + ".Textbook_OnZoomOut"
				});
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error("教材缩放处理失败[imgBtnZoomout_Click]！" + ex.ToString());
			}
		}

		public void Textbook_OnZoomIn()
		{
			try
			{
				// The helper writes its new scale back through ref, so this.scale tracks the
				// current zoom.
				this.mTextbookHelper.ZoomIn(this.InitZoomLevel, ref this.scale);
				SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new EventActivity
				{
					ActionId = "jx200047",
					Passive = this.TextbookID,
					FromPos = BaseBookReader.mClassPath + ".Textbook_OnZoomIn"
				});
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error("教材缩放处理失败[imgBtnZoomin_Click]！" + ex.ToString());
			}
		}

		/// <summary>
		/// Switches to the hand tool, toggles single/double layout and returns the new layout, or
		/// Double if the toggle throws. With OpenBookWithLimit and a single-sheet result, it maps
		/// the reader's current left page index to a page number and jumps back to mInitPageNum
		/// when that number is 1000 or more. Every path returns the same pageLayout value.
		/// </summary>
		protected TextbookPageLayout Textbook_OnChangePageLayout()
		{
			TextbookPageLayout pageLayout = TextbookPageLayout.Double;
			try
			{
				this.ucReader.SetHandTool();
				pageLayout = this.mTextbookHelper.ChangePageLayout();
				int pageNum = this.mTextbookHelper.GetCurPageNum();
				if (this.OpenBookWithLimit)
				{
					if (!ucReader.IsDoubleSheet())
					{
						if (DicIndexByPageNum == null || DicIndexByPageNum.Count == 0)
						{
							return pageLayout;
						}
						int pageCount = ucReader.GetPDFPageCount();
						int rightPageNum = ucReader.CurLeftPage;
						// Moves the index off the first and last sheet: with 10 pages, index 0
						// becomes 1, index 9 becomes 8, others stay unchanged.
						if (rightPageNum == 0)
						{
							rightPageNum += 1;
						}
						else if (rightPageNum == pageCount - 1)
						{
							rightPageNum -= 1;
						}
						if (!DicIndexByPageNum.ContainsKey(rightPageNum))
						{
							return pageLayout;
						}
						pageNum = DicIndexByPageNum[rightPageNum];
						if (pageNum >= 1000)
						{
							GotoPageByPageNum(mInitPageNum);
						}
					}
					if (pageNum >= this.mLimitMaxPageNum || pageNum >= 1000)
					{
						return pageLayout;
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error("单双页切换处理失败[imgBtnDoublePage_Click]！" + ex);
			}
			return pageLayout;
		}

		#endregion



		/// <summary>
		/// Opens the shared sync window with the result tab selected; Passive here is fixed client
		/// text rather than the book ID.
		/// </summary>
		protected void Textbook_OnShowSyncList(object sender, EventArgs e)
		{
			try
			{
				DownloadResourcesWindow.GetInstance().ShowTranslateWindow(this);
				DownloadResourcesWindow.GetInstance().resultrbtn.IsChecked = new bool?(true);
				SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new EventActivity
				{
					ActionId = "jx200221",
					Passive = "客户端",
					FromPos = BaseBookReader.mClassPath + ".Textbook_OnShowSyncList"
				});
			}
			catch (Exception e2)
			{
				LogHelper.Instance.Error(string.Format("显示同步窗口时发生错误.[Reason:{0}]", e2));
			}
		}

		/// <summary>
		/// Toggles the chapter popup. Before that it turns off WPF tablet support and drops the
		/// current helper, so the popup handlers create a fresh one.
		/// </summary>
		protected void Textbook_OnShowChapterList(object sender, RoutedEventArgs e)
		{
			try
			{
				try
				{
					if (this.win7Helper != null)
					{
						this.win7Helper.SetEnableWPFTabletSupportOrNo(false);
						this.win7Helper = null;
					}
				}
				catch (Exception ex)
				{
					LogHelper.Instance.Error(ex.ToString());
				}
				FrameworkElement targetElement = sender as FrameworkElement;
				Point p = new Point(0.0, 0.0);
				p = targetElement.PointToScreen(p);
				this.mTextbookOverlay.popChapter.IsOpen = !this.mTextbookOverlay.popChapter.IsOpen;
				// Removing before adding keeps exactly one subscription of each handler however
				// many times the button is clicked.
				this.mTextbookOverlay.popChapter.Opened -= new EventHandler(this.PopChapter_Opened);
				this.mTextbookOverlay.popChapter.Closed -= new EventHandler(this.PopChapter_Closed);
				this.mTextbookOverlay.popChapter.Opened += new EventHandler(this.PopChapter_Opened);
				this.mTextbookOverlay.popChapter.Closed += new EventHandler(this.PopChapter_Closed);

				SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new EventActivity
				{
					ActionId = "jx200053",
					Passive = this.TextbookID,
					FromPos = BaseBookReader.mClassPath + ".Textbook_OnShowChapterList"
				});
			}
			catch (Exception ex2)
			{
				LogHelper.Instance.Error("目录打开失败!" + ex2);
			}
		}

		/// <summary>
		/// Creates the helper on demand and turns tablet support off while the chapter popup is
		/// open; PopChapter_Closed turns it back on.
		/// </summary>
		private void PopChapter_Opened(object sender, EventArgs e)
		{
			try
			{
				if (this.win7Helper == null)
				{
					this.win7Helper = new Win7Helper(this);
				}
				this.win7Helper.SetEnableWPFTabletSupportOrNo(false);
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex.ToString());
			}
		}

		private void PopChapter_Closed(object sender, EventArgs e)
		{
			try
			{
				if (this.win7Helper == null)
				{
					this.win7Helper = new Win7Helper(this);
				}
				this.win7Helper.SetEnableWPFTabletSupportOrNo(true);
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex.ToString());
			}
		}


		#region Jx 107-108 资源输出、资源互动-2019-3-21 start

		/// <summary>
		/// Item2 holds resources to upload, Item3 resources to download, Item4 annotation data and
		/// Item5 bookmarks; Item1 is not read, and Item2 and Item3 must be non-null because their
		/// Count is read. Exceptions are logged only.
		/// </summary>
		public virtual void SyncUserData(System.Tuple<bool, List<SELMELIO.Models.UserResourceModel>
			, List<SELMELIO.Models.UserResourceModel>, FDFInfoTransferModel, BookmarkTransferModel> syncResult)
		{
			try
			{
				if (syncResult.Item2.Count + syncResult.Item3.Count > 0)
				{
					// Invoke runs synchronously on the UI thread, so the sync window is shown
					// before uploading starts. The upload tab wins when there are uploads; with 0
					// uploads and 3 downloads the download tab is selected.
					base.Dispatcher.Invoke(new System.Action(delegate
					{
						if (syncResult.Item2.Count > 0)
						{
							DownloadResourcesWindow.GetInstance().uploadrbtn.IsChecked = new bool?(true);
						}
						else if (syncResult.Item3.Count > 0)
						{
							DownloadResourcesWindow.GetInstance().downloadrbtn.IsChecked = new bool?(true);
						}
						DownloadResourcesWindow.GetInstance().ShowTranslateWindow(System.Windows.Application.Current.MainWindow);
					}), new object[0]);
					this.SyncUploadUserReses(syncResult.Item2);
					this.SyncDownloadUserReses(syncResult.Item3, false);
				}
				if (syncResult.Item4 != null)
				{
					this.SysFDFData(syncResult.Item4, false);
				}
				if (syncResult.Item5 != null)
				{
					this.SysBookmarkData(syncResult.Item5);
				}
			}
			catch (Exception exception)
			{
				LogHelper.Instance.Error("返回退出阅读页同步失败！" + exception);
			}
		}

		/// <summary>
		/// Pulls annotation and bookmark data for one book from the user's cloud path and applies
		/// whatever comes back. An exception from the annotation fetch propagates to the caller,
		/// while a bookmark fetch failure is logged and skipped.
		/// </summary>
		public virtual void SyncFDFBookmarkData(string bookid)
		{
			TransferListDataAccess transferListDataAccess = new TransferListDataAccess();
			// Trim strips only leading and trailing slashes: OrgsPath "/a/b/", user "u1" and book
			// "B" give "/my_cloud/a/b/u1/sys/annot/B".
			string syncSearchPath = string.Format("/my_cloud/{0}/{1}/sys/annot/{2}", CommonParamter.Instance.OrgsPath.Trim(new char[]
			{
				'/'
			}), CommonParamter.Instance.LoginUserId.Trim(new char[]
			{
				'/'
			}), bookid);
			FDFInfoTransferModel fdfTransferModel = transferListDataAccess.GetSyncFDFData(syncSearchPath,
				bookid, CommonParamter.Instance.LoginUserId);
			if (fdfTransferModel != null)
			{
				this.SysFDFData(fdfTransferModel, false);
			}
			BookmarkTransferModel bookmarkTransferModel = null;
			try
			{
				bookmarkTransferModel = transferListDataAccess.GetSyncBookmarkData(syncSearchPath,
				bookid, CommonParamter.Instance.LoginUserId);
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex);
			}
			if (bookmarkTransferModel != null)
			{
				this.SysBookmarkData(bookmarkTransferModel);
			}
		}

		public void SetMagnifierVisible(bool isVisible)
		{
			// Does nothing when the toolbar has not been created.
			this.mBookToolBar?.SetMagnifierVisible(isVisible);
		}

		/// <summary>
		/// Closes the tracked resource window; everything after that applies only in teaching mode.
		/// The magnifier is shown again unless the lesson overlay is in whiteboard mode.
		/// </summary>
		private void HandleResClosed(BookResAnalyticsData data)
		{
			if (mAddResWin != null)
			{
				mAddResWin?.Close();
				mAddResWin = null;
			}
			if (!CommonParamter.Instance.IsTeaching)
			{
				return;
			}
			if (!mLessonControllerOverlay.isWhiteBoardModel)
			{
				mBookToolBar.SetMagnifierVisible(true);
			}

			// For data with an empty PageId, an open MaskProWindowNew gets the player restored;
			// otherwise, if no resource remains open, the toolbar goes back to Mirror plus
			// Magnifier.
			if (data != null && string.IsNullOrEmpty(data.PageId))
			{
				if (Application.Current.Windows.OfType<MaskProWindowNew>().Any())
				{
					PlayerWinManager.Instance.Restore();
				}
				else if (!mBookResHelper.HasOpenedRes())
				{
					SetToolbarDefaultFeature(true, PlayerFeatures.Mirror | PlayerFeatures.Magnifier);
				}
			}
			if (data != null)
			{
				// The drawing is saved under a key built from page and resource IDs, e.g. PageId
				// "p1" and ResId "r2" give "pIdp1rIdr2", and the draw model is reset afterwards.
				var currentKey = $"pId{data.PageId}rId{data.ResId}";
				SaveDrawData(currentKey);
				ResetDrawModel(true);
			}
		}

		/// <summary>
		/// Teaching mode only. Clears the player's command subscribers, announces the enabled
		/// features under Uid "BaseBookReader", then subscribes HandlePlayerCommand when
		/// needReceiver is true; the subscription comes after the clear.
		/// </summary>
		internal void SetToolbarDefaultFeature(bool needReceiver = true, PlayerFeatures features = PlayerFeatures.Mirror)
		{
			if (!CommonParamter.Instance.IsTeaching)
			{
				return;
			}
			PlayerWinManager.Instance.ClearCommandSubscriber();
			PlayerWinManager.Instance.SendMsg(new PlayerFeatureMsg
			{
				Features = features,
				Uid = "BaseBookReader"
			});
			if (needReceiver)
			{
				PlayerWinManager.Instance.OnCommandMsgReceived += HandlePlayerCommand;
			}
		}

		/// <summary>
		/// SwitchModule closes the open resource, its mask window and all tools, or ends the class
		/// when nothing is open. The other listed commands are forwarded; any unlisted command is
		/// ignored.
		/// </summary>
		private void HandlePlayerCommand(PlayerCommandMsg cmd)
		{
			switch (cmd.Command)
			{
				case PlayerCommand.SwitchModule:
					if (mBookResHelper.HasOpenedRes())
					{
						mBookResHelper.CloseMaskWin("");
						mBookResHelper.CloseResWindow(true, true);
						TextbookBaseToolBar.CloseAllTool();
					}
					else
					{
						ClassOver();
					}
					break;
				case PlayerCommand.NextPage:
					PlayNext();
					break;
				case PlayerCommand.PreviousPage:
					PlayPrevious();
					break;
				case PlayerCommand.ZoomIn:
					ZoomIn();
					break;
				case PlayerCommand.ZoomOut:
					ZoomOut();
					break;
				case PlayerCommand.RotationLeft:
					RotationLeft();
					break;
				case PlayerCommand.RotationRight:
					RotationRight();
					break;
			}
		}

		/// <summary>
		/// Sends the command to the first card-player window whose analytics data has an empty
		/// PageId. With no such player it queues a textbook page turn, but only when no resource is
		/// open; otherwise nothing happens.
		/// </summary>
		private void PlayNext()
		{
			ICardPlayer body = Application
				.Current.Windows.OfType<ICardPlayer>()
				.Where((ICardPlayer win) =>
				{
					BookResAnalyticsData winData = WinStateHelper.GetAData(win as Window);
					return winData != null && string.IsNullOrEmpty(winData.PageId);
				})
				.FirstOrDefault();
			if (body != null)
			{
				body.PlayNext();
			}
			else
			{
				if (mBookResHelper.HasOpenedRes())
				{
					return;
				}
				base.Dispatcher.BeginInvoke(new System.Action(delegate
				{
					TextbookOverlay_OnGotoNextPage(null, null);
				}), new object[0]);
			}
		}

		/// <summary>
		/// Same routing as PlayNext, for the previous page.
		/// </summary>
		private void PlayPrevious()
		{
			ICardPlayer body = Application
				.Current.Windows.OfType<ICardPlayer>()
				.Where((ICardPlayer win) =>
				{
					BookResAnalyticsData winData = WinStateHelper.GetAData(win as Window);
					return winData != null && string.IsNullOrEmpty(winData.PageId);
				})
				.FirstOrDefault();
			if (body != null)
			{
				body.PlayPrevious();
			}
			else
			{
				if (mBookResHelper.HasOpenedRes())
				{
					return;
				}
				base.Dispatcher.BeginInvoke(new System.Action(delegate
				{
					TextbookOverlay_OnGotoPrePage(null, null);
				}), new object[0]);
			}
		}

		/// <summary>
		/// Same routing as PlayNext; the textbook fallback is Textbook_OnZoomIn.
		/// </summary>
		private void ZoomIn()
		{
			ICardPlayer body = Application
				.Current.Windows.OfType<ICardPlayer>()
				.Where((ICardPlayer win) =>
				{
					BookResAnalyticsData winData = WinStateHelper.GetAData(win as Window);
					return winData != null && string.IsNullOrEmpty(winData.PageId);
				})
				.FirstOrDefault();
			if (body != null)
			{
				body.ZoomIn();
			}
			else
			{
				if (mBookResHelper.HasOpenedRes())
				{
					return;
				}
				base.Dispatcher.BeginInvoke(new System.Action(delegate
				{
					Textbook_OnZoomIn();
				}), new object[0]);
			}
		}

		/// <summary>
		/// Same routing as PlayNext; the textbook fallback is Textbook_OnZoomOut.
		/// </summary>
		private void ZoomOut()
		{

			ICardPlayer body = Application
				.Current.Windows.OfType<ICardPlayer>()
				.Where((ICardPlayer win) =>
				{
					BookResAnalyticsData winData = WinStateHelper.GetAData(win as Window);
					return winData != null && string.IsNullOrEmpty(winData.PageId);
				})
				.FirstOrDefault();
			if (body != null)
			{
				body.ZoomOut();
			}
			else
			{
				if (mBookResHelper.HasOpenedRes())
				{
					return;
				}
				base.Dispatcher.BeginInvoke(new System.Action(delegate
				{
					Textbook_OnZoomOut();
				}), new object[0]);
			}
		}

		/// <summary>
		/// Rotation is sent only to a matching card player; there is no textbook fallback, so
		/// without a player the command is ignored.
		/// </summary>
		private void RotationLeft()
		{
			ICardPlayer body = Application
				.Current.Windows.OfType<ICardPlayer>()
				.Where((ICardPlayer win) =>
				{
					BookResAnalyticsData winData = WinStateHelper.GetAData(win as Window);
					return winData != null && string.IsNullOrEmpty(winData.PageId);
				})
				.FirstOrDefault();
			body?.RotationLeft();
		}

		private void RotationRight()
		{
			ICardPlayer body = Application
				.Current.Windows.OfType<ICardPlayer>()
				.Where((ICardPlayer win) =>
				{
					BookResAnalyticsData winData = WinStateHelper.GetAData(win as Window);
					return winData != null && string.IsNullOrEmpty(winData.PageId);
				})
				.FirstOrDefault();
			body?.RotationRight();
		}

		/// <summary>
		/// The overlay's draw tool is hidden first. ClosePdfCommentToolbar is the counterpart and
		/// also closes the comment settings window.
		/// </summary>
		public void ShowPdfCommentToolbar()
		{
			mTextbookOverlay.HideDrawTool();
			textBookControllerControl.PdfCommentToolBar.Show();
		}

		public void ClosePdfCommentToolbar()
		{
			textBookControllerControl.PdfCommentToolBar.Close();
			mBookResHelper.ClosePdfCommentSettingWin();
		}

		#endregion

		/// <summary>
		/// Called before the favorite action runs; the save-as and add-clip paths below hide the
		/// toolbar the same way.
		/// </summary>
		private void HideToolBarBeforeFavorite()
		{
			this.mBookToolBar.HideToolBar();
		}

		private void ShowFavoriteSavedToast()
		{
			this.ShowToastInfo(new SELMELIO.Windows.ToastInfo
			{
				Content = "已保存到收藏夹",
				IconType = SELMELIO.Windows.ToastMessageIconType.Error
			});
		}

		/// <summary>
		/// Outside teaching mode the resource window is also closed and the reader reactivated; the
		/// toolbar is shown again in both modes.
		/// </summary>
		private void RestoreToolBarAfterResClosed()
		{
			if (!CommonParamter.Instance.IsTeaching)
			{
				this.mBookResHelper.CloseResWindow(true, true);
				base.Activate();
			}
			this.mBookToolBar.ShowToolBar();
		}

		private void HideToolBarBeforeSaveAs()
		{
			this.mBookToolBar.HideToolBar();
		}

		/// <summary>
		/// Closes the source window first, adds the clip to a card through the shared lesson view
		/// model, queues overlay activation, then records the event.
		/// </summary>
		private void SaveClipToCard(Window win, FillRectDataRoot data)
		{
			win.Close();
			PrepareLessonMainViewModel.Instance.AddStaticClipToCard(data);
			base.Dispatcher.BeginInvoke(new System.Action(delegate
			{
				this.mTextbookOverlay.Activate();
			}), new object[0]);
			SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new EventActivity
			{
				ActionId = "jx210007",
				Passive = this.TextbookID,
				FromPos = BaseBookReader.mClassPath + ".SaveAsAction"
			});
		}

		private void HideToolBarBeforeAddClip()
		{
			this.mBookToolBar.HideToolBar();
		}

		private void AddStaticClipToCoursePage(FillRectDataRoot data)
		{
			PrepareLessonMainViewModel.Instance.AddStaticClip(data, this._coursePageId, null);
			// The course page ID is used once and then cleared, so a later clip does not reuse it.
			this._coursePageId = string.Empty;
			base.Dispatcher.BeginInvoke(new System.Action(delegate
			{
				this.mTextbookOverlay.Activate();
			}), new object[0]);
		}

		private void StartScreenCapture()
		{
			// The capture dialog blocks inside the queued action. Its callback is cleared once it
			// returns, so ScreenCaputred is not called later, and then mouse capture, overlay and
			// reader activation are restored.
			base.Dispatcher.BeginInvoke(new System.Action(delegate
			{
				CaptureImageTool captureTool = new CaptureImageTool(0)
				{
					GetCaptureImageCallBack = new GetCaptureImage(this.ScreenCaputred),
					Owner = this
				};
				captureTool.Closed += new EventHandler(this.Capture_Closed);
				captureTool.ShowDialog();
				captureTool.GetCaptureImageCallBack = null;
				VisualHelper.CorrectMouseCapture(this);
				this.mTextbookOverlay.Activate();
				base.Activate();
			}), new object[0]);
		}

		private void GotoNextPageByOverlay()
		{
			TextbookOverlay_OnGotoNextPage(null, null);
		}

		private void GotoPrePageByOverlay()
		{
			TextbookOverlay_OnGotoPrePage(null, null);
		}

		private void ShowDownloadList()
		{
			DownloadResourcesWindow.GetInstance().ShowTranslateWindow(this);
			DownloadResourcesWindow.GetInstance().downloadrbtn.IsChecked = new bool?(true);
		}

		/// <summary>
		/// Sleeps 1500 ms on the calling thread, then checks IsLeftMouseDown; a button still held
		/// counts as a long press, and the tool switch is marshalled to the dispatcher.
		/// </summary>
		private void WaitForLongPressSelect()
		{
			Thread.Sleep(1500);
			if (this.IsLeftMouseDown)
			{
				base.Dispatcher.BeginInvoke(new System.Action(this.SwitchToSelectTextTool), new object[0]);
			}
		}

		/// <summary>
		/// Switches to text selection only from the hand tool and flags the touch selection as
		/// started; from any other tool it just clears the pressed flag.
		/// </summary>
		private void SwitchToSelectTextTool()
		{
			if (this.ucReader.GetCurTool() == "Hand Tool")
			{
				LogHelper.Instance.Debug("设置PDF为文本复制模式");
				this.ucReader.SetCurTool("Select Text Tool");
				VisualHelper.CorrectMouseCapture(this.ucReader);
				this.EntryTouch = true;
				this.isStartToSelect = true;
				return;
			}
			this.IsLeftMouseDown = false;
		}

		/// <summary>
		/// Clipboard writes can throw when another process holds the clipboard, so SetText is tried
		/// at most twice, stopping after the first success with a toast. Empty or null selected
		/// text makes both tries fail silently. The hand tool is restored in every case.
		/// </summary>
		private void CopySelectedTextToClipboard()
		{
			try
			{
				int retryCount = 0;
				while (retryCount < 2)
				{
					try
					{
						System.Windows.Forms.Clipboard.SetText(this.ucReader.GetSelectedText());
						this.ShowToastInfo(new SELMELIO.Windows.ToastInfo
						{
							Content = "所选内容已复制到粘贴板",
							IconType = SELMELIO.Windows.ToastMessageIconType.Success
						});
						break;
					}
					catch (Exception)
					{
						retryCount++;
					}
				}
			}
			catch
			{
			}
			this.ucReader.SetCurTool("Hand Tool");
		}

		private void SetReaderPdfFocus()
		{
			this.ucReader.SetPDFFocus();
		}

		private void ActivateReader()
		{
			base.Activate();
			base.Focus();
		}

		/// <summary>
		/// When the audit window is missing or already hidden, the field is cleared and nothing
		/// else happens. Otherwise its hide animation starts, and after 500 ms on a background task
		/// the UI thread detaches its owner and hides it, ignoring errors. The field is checked
		/// again because it may be cleared in the meantime.
		/// </summary>
		private void HideAuditResourcesWindow()
		{
			if (this.mAuditResourcesWindow == null || !this.mAuditResourcesWindow.IsVisible)
			{
				this.mAuditResourcesWindow = null;
				return;
			}
			this.mAuditResourcesWindow.HideStoryStart();
			SELMELIO.Threading.TaskEx.Run(new System.Action(delegate
			{
				Thread.Sleep(500);
				base.Dispatcher.BeginInvoke(new System.Action(delegate
				{
					if (this.mAuditResourcesWindow == null)
					{
						return;
					}
					try
					{
						this.mAuditResourcesWindow.Owner = null;
						this.mAuditResourcesWindow.Hide();
					}
					catch
					{
					}
				}), new object[0]);
			}));
		}
	}
}
