/*
 * Shows textbook clips ("static clips") in a mask window laid over the reader, either as a fresh
 * selection made on the page or from an image or saved clip data. SpotlightStatic and the
 * OpenStaticClips/ShowStaticClips entry points create a MaskWindowNew, hide the toolbar, turn off
 * drag-scrolling and wire the window's save, zoom, reopen and close handlers back into this class.
 * CloseStaticMaskWindow undoes that setup when any of these windows closes. The shared tempScale,
 * scale and _coursePageId fields are reset on open and on close. Centring a selection runs in
 * three ordered steps: the isCallMove and isCallMoveStep3 flags on the mask window hand control
 * from one step to the next.
 */
using ZenlaNix.SpotLight.ViewModel;
using lantevan.sdk.models;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using SELMELIO.Controls.Adorners;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.HttpProxy.Files;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Magnifier.SpotLight.View;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using SELMELIO.Windows.BaseConstants;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.Lesson.Prepare.ViewModels;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility.Interfaces;

using ChaptersInfo = lantevan.sdk.reader.Lesson.Prepare.Models.ChaptersInfo;
namespace lantevan.sdk.reader.View.Textbook
{
	public partial class BaseBookReader : Window
	{
		/// <summary>
		/// Builds clip data that fits an image file into the screen work area and centres it there.
		/// Returns null for an empty path, a missing file, an invalid token or any exception. Width
		/// and height come from the decrypted image's bitmap info.
		/// </summary>
		internal FillRectDataRoot GetFillRectData(string imageFilePath)
		{
			FillRectDataRoot fillRectDataRoot;
			if (string.IsNullOrEmpty(imageFilePath))
			{
				fillRectDataRoot = null;
			}
			else
			{
				try
				{
					string filePath = imageFilePath;
					if (File.Exists(filePath))
					{
						// With an invalid token no result is built: control leaves the try block
						// and the method returns null.
						if (!BaseConstant.IsTokenInvalid)
						{
							FillRectDataRoot result = new FillRectDataRoot()
							{
								IsEmbedResource = true
							};
							System.Drawing.Size pixelSize = new System.Drawing.Size();
							using (FileDecryptedStream fileDecryptedStream = new FileDecryptedStream(File.OpenRead(filePath)))
							{
								BitmapInfo bitmapInfo = ImageHelper.GetBitmapInfo(fileDecryptedStream);
								pixelSize = new System.Drawing.Size(bitmapInfo.PixelWidth, bitmapInfo.PixelHeight);
							}
							double imageWidth = pixelSize.Width;
							double imageHeight = pixelSize.Height;
							double displayWidth = 0;
							double displayHeight = 0;
							double screenWidth = SystemParameters.WorkArea.Width;
							double screenHeight = SystemParameters.WorkArea.Height;
							// Case one is when the image fits both ways, so it keeps its own size.
							// Example: on a 1920x1040 work area an 800x600 image stays 800x600,
							// giving corners (560,220) and (1360,820).
							if ((imageWidth > screenWidth ? false : imageHeight <= screenHeight))
							{
								displayWidth = imageWidth;
								displayHeight = imageHeight;
							}
							else if ((imageWidth < screenWidth ? false : imageHeight <= screenHeight))
							{
								displayWidth = screenWidth;
								displayHeight = displayWidth * (imageHeight / imageWidth);
							}
							else if ((imageWidth >= screenWidth ? false : imageHeight >= screenHeight))
							{
								displayHeight = screenHeight;
								displayWidth = displayHeight * (imageWidth / imageHeight);
							}
							else if (screenWidth / screenHeight <= imageWidth / imageHeight)
							{
								displayWidth = screenWidth;
								displayHeight = displayWidth * (imageHeight / imageWidth);
							}
							else
							{
								displayHeight = screenHeight;
								displayWidth = displayHeight * (imageWidth / imageHeight);
							}
							result.CoverImage = imageFilePath;
							// The corner points place the fitted image centred in the work area.
							// The real pixel size is stored separately from the displayed size.
							result.LeftPointX = (screenWidth - displayWidth) / 2;
							result.LeftPointY = (screenHeight - displayHeight) / 2;
							result.RightPointX = result.LeftPointX + displayWidth;
							result.RightPointY = result.LeftPointY + displayHeight;
							result.ImageRealWidth = (int)imageWidth;
							result.ImageRealHeight = (int)imageHeight;
							return result;
						}
					}
					else
					{
						LogHelper.Instance.Error(string.Concat("文件", filePath, "不存在"));
						return null;
					}
				}
				catch (Exception exception)
				{
					LogHelper.Instance.Error(string.Concat("GetFillRectData 失败，详情：", exception.ToString()));
				}
				fillRectDataRoot = null;
			}
			return fillRectDataRoot;
		}

		/// <summary>
		/// 重新定义 - 缩放，放大到全屏即可。
		/// 如果放大一次后超过屏幕，则认定为已经缩放至最大
		/// 如果再放大一次后超过屏幕宽或高1.25倍，则认定已经缩放至最大
		/// </summary>
		public void ScaleSpotlight(MaskWindowNew maskWindow, FullScreenEventArgs e)
		{
			// Acts only on a live window in scale mode whose scaling has not been marked complete.
			// Once IsScalCompleted is set, later zoom clicks do nothing.
			if ((maskWindow == null || !maskWindow.isScaleOperate ? false : !maskWindow.IsScalCompleted))
			{
				try
				{
					Matrix transformFromDevice = VisualHelper.GetTransformFromDevice(this);
					int pageIndex = 0;
					// The selection's corners are turned into page coordinates only on the first
					// zoom. Page coordinates do not move when the view zooms, so each later call
					// converts them back to client pixels. The same -3 X and +5 Y adjustment is
					// applied to every page point this method records.
					if (!maskWindow.IsPagePointHasValue)
					{
						maskWindow.IsPagePointHasValue = true;
						System.Drawing.PointF pagePoint = ucReader.ScreenPointToPagePoint(e.StartPoint.X, e.StartPoint.Y, out pageIndex);
						maskWindow.PageLeftPointX = pagePoint.X - 3f;
						maskWindow.PageLeftPointY = pagePoint.Y + 5f;
						maskWindow.CurrentPageIndex = pageIndex;
						pageIndex = 0;
						pagePoint = ucReader.ScreenPointToPagePoint(e.EndPoint.X, e.EndPoint.Y, out pageIndex);
						maskWindow.PageRightPointX = pagePoint.X - 3f;
						maskWindow.PageRightPointY = pagePoint.Y + 5f;
						maskWindow.RightPageIndex = pageIndex;
					}
					foreach (InkCanvasChildItem userPaintObject in maskWindow.UserPaintObjects)
					{
						// Only drawings not yet converted are handled, and eraser strokes are
						// skipped. The IsPagePointHasValue flag makes every drawing convert just
						// once across repeated zooms.
						if ((userPaintObject.IsPagePointHasValue ? false : userPaintObject.UserOperate != UserDrawOpreateType.Eraser))
						{
							// Polygons keep one page point per vertex, each tagged with its own
							// page index, so a shape can span pages.
							if (userPaintObject.UserOperate == UserDrawOpreateType.Polygon || userPaintObject.OriUserOperate == UserDrawOpreateType.Polygon)
							{
								foreach (PolygonPointModel polygonPointModel in userPaintObject.PagePoint)
								{
									if (userPaintObject.IsPagePointHasValue)
									{
										continue;
									}
									pageIndex = 0;
									System.Drawing.PointF polygonPagePoint = ucReader.ScreenPointToPagePoint(polygonPointModel.PointX, polygonPointModel.PointY, out pageIndex);
									polygonPointModel.CurrentPageIndex = pageIndex;
									polygonPointModel.PagePointX = polygonPagePoint.X - 3f;
									polygonPointModel.PagePointY = polygonPagePoint.Y + 5f;
								}
								userPaintObject.IsPagePointHasValue = true;
							}
							else
							{
								// A text item has no dragged end point, so its box corner is
								// derived from Start plus its width and height before conversion.
								if (userPaintObject.UserOperate == UserDrawOpreateType.Text)
								{
									userPaintObject.End = new Point(userPaintObject.Start.X + userPaintObject.Width, userPaintObject.Start.Y + userPaintObject.Height);
								}
								pageIndex = 0;
								// Drawing positions are canvas-relative, so they go through screen
								// coordinates before page conversion.
								Point startScreenPoint = maskWindow.mainCanvas.PointToScreen(userPaintObject.Start);
								Point endScreenPoint = maskWindow.mainCanvas.PointToScreen(userPaintObject.End);
								System.Drawing.PointF itemPagePoint = ucReader.ScreenPointToPagePoint(startScreenPoint.X, startScreenPoint.Y, out pageIndex);
								userPaintObject.PageLeftPointX = itemPagePoint.X - 3f;
								userPaintObject.PageLeftPointY = itemPagePoint.Y + 5f;
								userPaintObject.CurrentPageIndex = pageIndex;
								pageIndex = 0;
								itemPagePoint = ucReader.ScreenPointToPagePoint(endScreenPoint.X, endScreenPoint.Y, out pageIndex);
								userPaintObject.PageRightPointX = itemPagePoint.X - 3f;
								userPaintObject.PageRightPointY = itemPagePoint.Y + 5f;
								userPaintObject.RightPageIndex = pageIndex;
								userPaintObject.IsPagePointHasValue = true;
							}
						}
					}
					if (maskWindow.IsPagePointHasValue)
					{
						int leftClientX = 0;
						int leftClientY = 0;
						ucReader.ConvertPageCoordToClientCoord(maskWindow.CurrentPageIndex, new System.Drawing.Point((int)maskWindow.PageLeftPointX, (int)maskWindow.PageLeftPointY), ref leftClientX, ref leftClientY);
						int rightClientX = 0;
						int rightClientY = 0;
						ucReader.ConvertPageCoordToClientCoord(maskWindow.RightPageIndex, new System.Drawing.Point((int)maskWindow.PageRightPointX, (int)maskWindow.PageRightPointY), ref rightClientX, ref rightClientY);
						// The selection size is measured in client pixels and scaled to
						// device-independent units with M11 for both axes.
						double clipWidth = Math.Abs(rightClientX - leftClientX) * transformFromDevice.M11;
						double clipHeight = Math.Abs(rightClientY - leftClientY) * transformFromDevice.M11;
						// The zoom stops once the selection already exceeds the work area. It also
						// stops when one more step (taken as 1.25x) would exceed it. Example: with
						// a 1920-wide area, a 1600-wide clip stops (1600x1.25=2000), while a
						// 1500-wide clip zooms again (1875), if its height allows.
						if (clipWidth > SystemParameters.WorkArea.Width || clipHeight > SystemParameters.WorkArea.Height)
						{
							maskWindow.IsScalCompleted = true;
							return;
						}
						if (clipWidth * 1.25 > SystemParameters.WorkArea.Width || clipHeight * 1.25 > SystemParameters.WorkArea.Height)
						{
							maskWindow.IsScalCompleted = true;
							return;
						}
					}
					BaseBookReader.Instance.Textbook_OnZoomIn();
				}
				catch (Exception exception)
				{
					LogHelper.Instance.Error(exception.ToString());
				}
			}
		}

		/// <summary>
		/// Starts a new clip selection over the reader. The save goes to saveAction, or to
		/// SaveStaticClipsDataNew when none is given. fromCardTool hides some of the overlay's
		/// toolbar buttons. Exceptions are logged and the window is not shown.
		/// </summary>
		public void SpotlightStatic(Action<FillRectDataRoot> saveAction = null, bool fromCardTool = false)
		{
			try
			{
				// Both zoom factors start at 1 for each clip session; CloseStaticMaskWindow resets
				// them again.
				this.tempScale = 1;
				this.scale = 1;
				this.ResetDrawModel(false);
				this.ucReader.EnableDragToScroll = false;
				this.mTextbookOverlay.SetPageButtonVisible(false);
				this.ucReader.SetHandTool();
				MaskWindowNew maskWindowNew = new MaskWindowNew(false, false);
				if (fromCardTool)
				{
					this.HideToolbarBtn(maskWindowNew.DataContext as MaskViewModel);
				}
				// The toolbar is hidden synchronously through the dispatcher, before the mask
				// window appears.
				base.Dispatcher.Invoke(new Action(() => 
				{
					this.mBookToolBar.HideToolBar();
				}), new object[0]);
				maskWindowNew.Owner = this.mTextbookOverlay;
				maskWindowNew.Closed += new EventHandler(this.CloseStaticMaskWindow);
				maskWindowNew.WhenUserClickZoomInHandler += (object s, FullScreenEventArgs e) =>
				{
					this.ScaleSpotlight(maskWindowNew, e);
				};
				maskWindowNew.ReOpenMaskWindowHandler += new Action<bool, bool>(this.ReOpenStaticMask);
				maskWindowNew.SaveAction = saveAction ?? new Action<FillRectDataRoot>(this.SaveStaticClipsDataNew);
				// Save-as closes the mask first, which runs CloseStaticMaskWindow, then adds the
				// clip to a lesson card and reactivates the overlay once queued work runs.
				maskWindowNew.SaveAsAction = (Window win, FillRectDataRoot data) => 
				{
					win.Close();
					PrepareLessonMainViewModel.Instance.AddStaticClipToCard(data);
					base.Dispatcher.BeginInvoke(new Action(() => 
					{
						this.mTextbookOverlay.Activate();
					}));
					TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
					{
						ActionId = "jx210007",
						Passive = this.TextbookID,
						FromPos = string.Concat(BaseBookReader.mClassPath, ".SaveAsAction")
					});
				};
				maskWindowNew.MoveCenterHandler += new Action<Point, Point, MaskWindowNew>(this.MoveScaleWindowCenterNew);
				// The PDF's screen corner points are filled in before Show, so the window has its
				// limits from the start.
				this.GetPDFLimitPoints(ref maskWindowNew.PDFLeftScreenCornerPoint, ref maskWindowNew.PDFRightScreenCornerPoint);
				maskWindowNew.Show();
				TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
				{
					ActionId = "jx210001",
					Passive = this.TextbookID,
					FromPos = string.Concat(BaseBookReader.mClassPath, ".SpotlightStatic")
				});
			}
			catch (Exception exception)
			{
				LogHelper.Instance.Error(string.Concat("TextBookOperatorUC_SpotlightMenuClicked失败！", exception.ToString()));
			}
		}

		/// <summary>
		/// Default save for a newly drawn clip. It passes the data with the sidebar chapter info to
		/// SavedStaticClips, adds it to the collection and shows a toast.
		/// </summary>
		private void SaveStaticClipsDataNew(FillRectDataRoot fillRectData)
		{
			// Clearing ClosedStaticClips here means the close that follows a save does not call
			// that callback.
			this.ClosedStaticClips = null;
			ChaptersInfo sidebarChaptersInfo = this.GetSidebarChaptersInfo();
			Action<FillRectDataRoot, ChaptersInfo> savedStaticClips = this.SavedStaticClips;
			if (savedStaticClips != null)
			{
				savedStaticClips(fillRectData, sidebarChaptersInfo);
			}
			base.Dispatcher.BeginInvoke(new Action(() => 
			{
				this.mTextbookOverlay.Activate();
			}));
			MyCollectionViewModel.Instance.AddStaticClip(fillRectData, fillRectData.CourseId, sidebarChaptersInfo);
			base.Dispatcher.BeginInvoke(new Action(() => this.ShowToastInfo(new ToastInfo()
			{
				Content = "\u5DF2\u4FDD\u5B58\u5230\u6536\u85CF\u5939",
				IconType = ToastMessageIconType.Error
			})));
		}

		/// <summary>
		/// Opens a clip from an image file. Its save adds the clip to the lesson being prepared
		/// under _coursePageId, then clears that id. With an invalid token nothing happens. An
		/// empty path or a missing file gets an error toast.
		/// </summary>
		public void OpenStaticClips(string imageFilePath, string resId)
		{
			this.tempScale = 1;
			this.scale = 1;
			if (!BaseConstant.IsTokenInvalid)
			{
				MaskWindowNew.DEBUGOutput(string.Format("\u51C6\u5907\u6253\u5F00 \u8C03\u7528 OpenStaticClips\uFF0C\u5F53\u524D\u5185\u5B58\uFF1A{0}", Environment.WorkingSet));
				if (string.IsNullOrEmpty(imageFilePath))
				{
					this.ShowToastInfo(new ToastInfo()
					{
						Content = "\u56FE\u7247\u8DEF\u5F84\u4E0D\u80FD\u4E3A\u7A7A\u3002",
						IconType = ToastMessageIconType.Error
					});
					return;
				}
				if (File.Exists(imageFilePath))
				{
					try
					{
						// The two-argument overload with the resource id builds the data here. A
						// null result means the conversion failed and shows a toast.
						FillRectDataRoot fillRectData = this.GetFillRectData(imageFilePath, resId);
						if (fillRectData != null)
						{
							this.OpenStaticMaskWindow(fillRectData, (FillRectDataRoot data) => 
							{
								PrepareLessonMainViewModel.Instance.AddStaticClip(data, this._coursePageId, null);
								this._coursePageId = string.Empty;
								base.Dispatcher.BeginInvoke(new Action(() => this.mTextbookOverlay.Activate()));
							}, false, string.Empty, string.Empty, false, null);
						}
						else
						{
							this.ShowToastInfo(new ToastInfo()
							{
								Content = "\u56FE\u7247\u8F6C\u6362\u5931\u8D25\uFF0C\u8BE6\u60C5\u89C1\u65E5\u5FD7\u3002",
								IconType = ToastMessageIconType.Error
							});
						}
					}
					catch (Exception exception)
					{
						LogHelper.Instance.Error(string.Concat("OpenStaticClips 失败，详情：", exception.ToString()));
					}
				}
				else
				{
					this.ShowToastInfo(new ToastInfo()
					{
						Content = "\u56FE\u7247\u6587\u4EF6\u4E0D\u5B58\u5728\u3002",
						IconType = ToastMessageIconType.Error
					});
				}
			}
		}

		/// <summary>
		/// Opens a saved clip (favourites, a course page) in the overlay; its save goes to
		/// SavedStaticClips. chapterId names the lesson folder a web cover is kept in.
		/// </summary>
		public void OpenStaticClips(FillRectDataRoot fillRectData, bool isShowModel = false, string chapterId = "")
		{
			this.OpenStaticMaskWindow(fillRectData, new Action<FillRectDataRoot>(this.SaveStaticClipsData), isShowModel, this.GetClipCoverDir(chapterId), string.Empty, false, null);
		}

		/// <summary>
		/// Plays a course page's clip in show mode (teaching and its preview).
		/// </summary>
		public void ShowStaticClips(FillRectDataRoot fillRectData, string pageId, bool isFromPreviewFun, object obj, string chapterId)
		{
			this.OpenStaticMaskWindow(fillRectData, new Action<FillRectDataRoot>(this.SaveStaticClipsData), true, this.GetClipCoverDir(chapterId), pageId, isFromPreviewFun, obj);
		}

		/// <summary>
		/// Returns an empty string for an empty chapter id. Otherwise it returns that chapter's
		/// folder under the logged-in user's lesson folder for this textbook.
		/// </summary>
		private string GetClipCoverDir(string chapterId)
		{
			return string.IsNullOrEmpty(chapterId) ? string.Empty : Path.Combine(LantevanPathHelper.GetUserLessonFolder(CommonParamter.Instance.LoginUserId, this.TextbookID, false), chapterId);
		}

		/// <summary>
		/// Opens the overlay over loaded clip data and fills it once shown.
		/// </summary>
		private void OpenStaticMaskWindow(FillRectDataRoot fillRectData, Action<FillRectDataRoot> saveAction, bool isShowModel, string saveDir, string pageId, bool isFromPreviewFun, object obj)
		{
			// Every open path resets the zoom factors and the draw mode before a window is made.
			// The token check comes after that reset, so an invalid token still leaves the toolbar
			// hidden and drag-scrolling off.
			this.tempScale = 1;
			this.scale = 1;
			try
			{
				this.ResetDrawModel(false);
				base.Dispatcher.Invoke(new Action(() => 
				{
					this.mBookToolBar.HideToolBar();
				}), new object[0]);
				this.ucReader.EnableDragToScroll = false;
				this.ucReader.SetHandTool();
				if (!BaseConstant.IsTokenInvalid)
				{
					MaskWindowNew maskWindowNew = new MaskWindowNew(false, false)
					{
						SaveAction = saveAction
					};
					// Internal preview runs go through OpenResMethod2 with the caller's object
					// before the window is wired up.
					if (CommonParamter.Instance.IsInternalUse && isFromPreviewFun)
					{
						this.OpenResMethod2(maskWindowNew, obj);
					}
					if (CommonParamter.Instance.IsTeaching)
					{
						// When teaching, the book and page ids are attached to the window.
						// CloseStaticMaskWindow reads them back for ClosedStaticClips.
						WinStateHelper.SetAData(maskWindowNew, new BookResAnalyticsData() { BookId = this.TextbookID, PageId = pageId });
					}
					maskWindowNew.Owner = this.mTextbookOverlay;
					maskWindowNew.Closed += new EventHandler(this.CloseStaticMaskWindow);
					maskWindowNew.ReOpenMaskWindowHandler += new Action<bool, bool>(this.ReOpenStaticMask);
					maskWindowNew.PlayCompleted = new Action(this.WhenPlayCompleted);
					this.GetPDFLimitPoints(ref maskWindowNew.PDFLeftScreenCornerPoint, ref maskWindowNew.PDFRightScreenCornerPoint);
					// The region comes from saved data, not from a drag, so the window is marked
					// as having its rectangle already drawn.
					maskWindowNew.isDrawRectCompleted = true;
					maskWindowNew.Show();
					// IniData is queued to run after Show. The token is checked again there and,
					// if it became invalid in between, the window closes instead of being filled.
					base.Dispatcher.BeginInvoke(new Action(() => 
					{
						if (maskWindowNew == null)
						{
							return;
						}
						MaskWindow.DEBUGOutput(string.Format("\u8C03\u7528\uFF1AIniData\uFF0C\u5F53\u524D\u5185\u5B58\uFF1A{0}", Environment.WorkingSet));
						if (!BaseConstant.IsTokenInvalid)
						{
							// OpenedStaticClips is raised through IniData's callback, not at Show.
							maskWindowNew.IniData(fillRectData, isShowModel, () => this.OpenedStaticClips?.Invoke(), saveDir);
						}
						else
						{
							maskWindowNew.Close();
						}
					}), new object[0]);
				}
			}
			catch (Exception exception)
			{
				LogHelper.Instance.Error(string.Concat("OpenStaticClips 失败，详情：", exception.ToString()));
			}
		}

		/// <summary>
		/// Closes the window kept in the mask window's Tag along with it.
		/// </summary>
		private void MaskWin_Closing(object sender, CancelEventArgs e)
		{
			MaskWindowNew tag = sender as MaskWindowNew;
			if (tag != null)
			{
				Window window = tag.Tag as Window;
				if (window != null)
				{
					window.Close();
				}
			}
		}

		/// <summary>
		/// Both flags are ignored. A new selection session starts with the default save action at
		/// Send priority, so it runs ahead of normal queued work.
		/// </summary>
		private void ReOpenStaticMask(bool isTempModel, bool isShowModel)
		{
			base.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() => this.SpotlightStatic(null, false)));
		}

		/// <summary>
		/// Shared close handler for every mask window opened here. It resets session state, reports
		/// the close, then restores the reader on the dispatcher.
		/// </summary>
		private void CloseStaticMaskWindow(object sender, EventArgs e)
		{
			this.tempScale = 1;
			this.scale = 1;
			this._coursePageId = string.Empty;
			MaskWindowNew maskWindowNew = sender as MaskWindowNew;
			// SavedStaticClips lasts for one window. ClosedStaticClips gets the analytics data
			// attached to the window when teaching, or null if the sender is not a mask window.
			this.SavedStaticClips = null;
			Action<BookResAnalyticsData> closedStaticClips = this.ClosedStaticClips;
			if (closedStaticClips != null)
			{
				closedStaticClips((maskWindowNew == null ? null : WinStateHelper.GetAData(maskWindowNew)));
			}
			IDataStatistic dataStatistic = this.DataStatistic;
			if (dataStatistic != null)
			{
				dataStatistic.CloseUserRes(maskWindowNew.courseId, "StaticClips");
			}
			base.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() => 
			{
				// The default background is put back only when the reader grid does not already
				// show an image brush.
				if (!(this.mTextbookCore.baseGrid.Background is ImageBrush) && this.DefaultReaderCoreBG != null)
				{
					this.mTextbookCore.baseGrid.Background = this.DefaultReaderCoreBG;
				}
				// tempThickness is the reader margin to restore. The centring steps overwrite the
				// margin while a clip is shown.
				this.ucReader.Margin = this.tempThickness;
				this.mTextbookOverlay.SetPageButtonVisible(true);
				if (maskWindowNew != null)
				{
					// Removing the owner and every handler drops the window's references to this
					// reader so the closed window is not kept alive.
					maskWindowNew.Owner = null;
					maskWindowNew.Closed -= new EventHandler(this.CloseStaticMaskWindow);
					maskWindowNew.WhenUserClickZoomInHandler = null;
					maskWindowNew.ReOpenMaskWindowHandler = null;
					maskWindowNew.SaveAction = null;
					maskWindowNew.SaveAsAction = null;
					maskWindowNew.MoveCenterHandler = null;
					// The textbook zoom is restored only when the window asks for it, or when the
					// sender is not a mask window.
					if (maskWindowNew.IsNeedScalPDF)
					{
						this.Textbook_OnRestore();
					}
				}
				else
				{
					this.Textbook_OnRestore();
				}
				this.Dispatcher.Invoke(new Action(() => 
				{
					this.mBookToolBar.ShowToolBar();
				}), new object[0]);
				this.ucReader.EnableDragToScroll = true;
				// During teaching the reader window is not activated after the clip closes.
				if (!CommonParamter.Instance.IsTeaching)
				{
					base.Activate();
				}
			}));
		}

		/// <summary>
		/// This is the first step of centring. It clears the reader margin, scrolls to the
		/// selection's top-left, and sets isCallMove so MoveScaleWindowCenterStep2 runs the next step.
		/// </summary>
		private void MoveScaleWindowCenterNew(Point arg1, Point arg2, MaskWindowNew maskWindow)
		{
			// Step 2 works out a new margin from where the reader sits after this scroll, so the
			// margin starts cleared.
			this.ucReader.Margin = new Thickness(0);
			float pageLeftPointX = (float)maskWindow.PageLeftPointX;
			int clientX = 0;
			int clientY = 0;
			this.ucReader.ConvertPageCoordToClientCoord(maskWindow.CurrentPageIndex, new System.Drawing.Point((int)maskWindow.PageLeftPointX, (int)maskWindow.PageLeftPointY), ref clientX, ref clientY);
			float pageLeftPointY = (float)maskWindow.PageLeftPointY;
			int targetClientX = 0;
			int targetClientY = 0;
			this.ucReader.ConvertPageCoordToClientCoord(maskWindow.CurrentPageIndex, new System.Drawing.Point((int)pageLeftPointX, (int)pageLeftPointY), ref targetClientX, ref targetClientY);
			this.offsetPageX = targetClientX - clientX;
			this.ucReader.GoToPagePos(maskWindow.CurrentPageIndex, pageLeftPointX, pageLeftPointY);
			maskWindow.isCallMove = true;
		}

		/// <summary>
		/// Second centring step. It runs once per isCallMove request and clears the flag first so
		/// repeated calls do nothing. The work is queued at Render priority on the reader's
		/// dispatcher, so higher-priority queued work, such as Normal, runs before it.
		/// </summary>
		private void MoveScaleWindowCenterStep2(MaskWindowNew maskWindow)
		{
			if ((maskWindow == null ? false : maskWindow.isCallMove))
			{
				maskWindow.isCallMove = false;
				this.ucReader.Dispatcher.BeginInvoke(new Action(() => 
				{
					int leftClientX = 0;
					int leftClientY = 0;
					int rightClientX = 0;
					int rightClientY = 0;
					// Both selection corners go from page coordinates through client and screen
					// pixels to device-independent units, using this window's device transform.
					this.ucReader.ConvertPageCoordToClientCoord(maskWindow.CurrentPageIndex, new System.Drawing.Point((int)maskWindow.PageLeftPointX, (int)maskWindow.PageLeftPointY), ref leftClientX, ref leftClientY);
					System.Drawing.Point leftScreenPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(leftClientX, leftClientY));
					Matrix transform = VisualHelper.GetTransformFromDevice(this);
					Point leftTop = transform.Transform(new Point(leftScreenPoint.X, leftScreenPoint.Y));
					Vector leftTopVector = new Vector(leftTop.X, leftTop.Y);
					this.ucReader.ConvertPageCoordToClientCoord(maskWindow.RightPageIndex, new System.Drawing.Point((int)maskWindow.PageRightPointX, (int)maskWindow.PageRightPointY), ref rightClientX, ref rightClientY);
					System.Drawing.Point rightScreenPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(rightClientX, rightClientY));
					Point rightBottom = transform.Transform(new Point(rightScreenPoint.X, rightScreenPoint.Y));
					Console.WriteLine(string.Format("after maskwindow 页面坐标 left:{0} top:{1} right:{2} bottom:{3}", new object[] { maskWindow.PageLeftPointX, maskWindow.PageLeftPointY, maskWindow.PageRightPointX, maskWindow.PageRightPointY }));
					double clipWidth = Math.Abs(leftTop.X - rightBottom.X);
					double clipHeight = Math.Abs(leftTop.Y - rightBottom.Y);
					Console.WriteLine(string.Format("after maskwindow lefttop:{0} rb:{1} width:{2} heght:{3}", new object[] { leftTop, rightBottom, clipWidth, clipHeight }));
					// The reader's screen origin is scaled to device-independent units. Its
					// absolute value is added so the margin is measured from the reader's own
					// position.
					System.Drawing.Point readerOrigin = this.ucReader.PointToScreenEx(new System.Drawing.Point(0, 0));
					readerOrigin.X = (int)(readerOrigin.X * transform.M11);
					readerOrigin.Y = (int)(readerOrigin.Y * transform.M22);
					// The margin moves the selection's top-left to where a centred box of this
					// size would start. Example: a 1920x1040 area and an 800x400 clip at (300,200)
					// give a target of (560,320) and a move of (260,120). With the reader origin
					// at (0,40), the margin becomes (260,160).
					double centerLeft = (SystemParameters.WorkArea.Width - clipWidth) / 2;
					double centerTop = (SystemParameters.WorkArea.Height - clipHeight) / 2;
					Vector moveVector = Vector.Subtract(new Vector(centerLeft, centerTop), leftTopVector);
					double marginLeft = moveVector.X + Math.Abs(readerOrigin.X);
					double marginTop = moveVector.Y + Math.Abs(readerOrigin.Y);
					double screenCenterX = SystemParameters.WorkArea.Width / 2;
					double screenCenterY = SystemParameters.WorkArea.Height / 2;
					double clipCenterX = leftTop.X + clipWidth / 2;
					double clipCenterY = leftTop.Y + clipHeight / 2;
					double offsetX2 = 0;
					double offsetY2 = 0;
					if (clipCenterX <= screenCenterX && clipCenterY < screenCenterY)
					{
						offsetX2 = centerLeft - readerOrigin.X;
						offsetY2 = centerTop - readerOrigin.Y;
					}
					else if (clipCenterX > screenCenterX && clipCenterY < screenCenterY)
					{
						offsetX2 = readerOrigin.X - centerLeft;
						offsetY2 = centerTop - readerOrigin.Y;
					}
					else if (clipCenterX < screenCenterX && clipCenterY > screenCenterY)
					{
						offsetX2 = centerLeft - readerOrigin.X;
						offsetY2 = readerOrigin.Y - centerTop;
					}
					else if (clipCenterX > screenCenterX && clipCenterY > screenCenterY)
					{
						offsetX2 = readerOrigin.X - centerLeft;
						offsetY2 = readerOrigin.Y - centerTop;
					}
					Console.WriteLine(string.Format("offsetX:{0} offsetY:{1} offsetX2:{2} offsetY2:{3}", new object[] { marginLeft, marginTop, offsetX2, offsetY2 }));
					// Only the left and top margins change; the right and bottom keep the restored
					// values from tempThickness.
					this.ucReader.Margin = new Thickness(marginLeft, marginTop, this.tempThickness.Right, this.tempThickness.Bottom);
					// This hands over to MoveScaleWindowCenterStep3 for the final overlay move.
					maskWindow.isCallMoveStep3 = true;
				}), DispatcherPriority.Render, null);
			}
		}

		/// <summary>
		/// Final centring step. It runs once per isCallMoveStep3 request set at the end of step 2,
		/// and clears the flag first. It reads the selection's screen corners after the new margin
		/// has taken effect.
		/// </summary>
		private void MoveScaleWindowCenterStep3(MaskWindowNew maskWindow)
		{
			if ((maskWindow == null ? false : maskWindow.isCallMoveStep3))
			{
				maskWindow.isCallMoveStep3 = false;
				this.ucReader.Dispatcher.BeginInvoke(new Action(() => 
				{
					if (maskWindow == null)
					{
						return;
					}
					int leftClientX = 0;
					int leftClientY = 0;
					int rightClientX = 0;
					int rightClientY = 0;
					this.ucReader.ConvertPageCoordToClientCoord(maskWindow.CurrentPageIndex, new System.Drawing.Point((int)maskWindow.PageLeftPointX, (int)maskWindow.PageLeftPointY), ref leftClientX, ref leftClientY);
					// These corners are the screen points from PointToScreenEx, passed without the
					// device transform used in step 2.
					System.Drawing.Point leftScreenPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(leftClientX, leftClientY));
					Point startPoint = new Point(leftScreenPoint.X, leftScreenPoint.Y);
					this.ucReader.ConvertPageCoordToClientCoord(maskWindow.RightPageIndex, new System.Drawing.Point((int)maskWindow.PageRightPointX, (int)maskWindow.PageRightPointY), ref rightClientX, ref rightClientY);
					System.Drawing.Point rightScreenPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(rightClientX, rightClientY));
					Point endPoint = new Point(rightScreenPoint.X, rightScreenPoint.Y);
					// The overlay move is queued on the mask canvas's dispatcher at Render
					// priority. MoveSpotWindow receives ResizeMaskChildren2 as its callback for
					// resizing the mask's children.
					maskWindow.mainCanvas.Dispatcher.BeginInvoke(new Action(() => 
					{
						if (maskWindow == null)
						{
							return;
						}
						maskWindow.MoveSpotWindow(startPoint, endPoint, new Action<MaskWindowNew, bool>(this.ResizeMaskChildren2));
					}), DispatcherPriority.Render, null);
				}), DispatcherPriority.Render, null);
			}
		}
	}
}
