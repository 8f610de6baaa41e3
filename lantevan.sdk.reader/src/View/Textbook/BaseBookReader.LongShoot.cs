/*
 * Runs the long-screenshot tools that sit over the textbook reader. LongShootScreen and
 * LongShootScreen2 open the tool windows and connect their callbacks: page turning, zoom,
 * centering, close and save. A selection is stored as two anchors, each a page index plus a point
 * in page coordinates. The anchors are taken once from screen points and later turned back into
 * screen positions with ConvertPageCoordToClientCoord and PointToScreenEx. Centering runs in three
 * steps, chained by the isCallMove and isCallMoveStep3 flags, while GetPageRectAsPng renders the
 * pages, crops the selection on a background task and passes the image on through
 * SavedStaticClips.
 */
using lantevan.sdk.models;
using SELMELIO.Attributes;
using SELMELIO.Controls;
using SELMELIO.Controls.Adorners;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Magnifier.SpotLight.View;
using SELMELIO.Models;
using ImageEntity = SELMELIO.Magnifier.SpotLight.View.ImageEntity;
using SELMELIO.Reader;
using SELMELIO.Reader.Wrapper;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.View.UserControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Point = System.Windows.Point;
using Matrix = System.Windows.Media.Matrix;
using ChaptersInfo = lantevan.sdk.reader.Lesson.Prepare.Models.ChaptersInfo;
namespace lantevan.sdk.reader.View.Textbook  {
	/// <summary>
	/// 教材基类窗口
	/// </summary>
	public partial class BaseBookReader : Window {
		#region 逻辑处理
		#region 方法

		/// <summary>
		///  退格调整大小(截图工具栏)
		/// </summary>
		/// <param name="maskWindow"></param>
		/// <param name="isShowModel"></param>
		private void ResizeMaskChildren2(MaskWindowNew maskWindow, bool isShowModel) {
			// A missing mask window is ignored and nothing is queued.
			if (maskWindow == null) { return; }

			//调整区域
			maskWindow.mainCanvas.Dispatcher.BeginInvoke(new Action(() => {
				// The whole update is queued on the canvas dispatcher at Render priority, so it
				// runs later rather than inside the caller.
				int px = 0;
				int py = 0;

				// Fill-rectangle and spotlight items keep their current positions; only the other
				// paint objects are moved to follow the page.
				foreach (InkCanvasChildItem item in maskWindow.UserPaintObjects) {

					if (item.UserOperate == UserDrawOpreateType.FillRect || item.UserOperate == UserDrawOpreateType.SpotLight) {

						continue;
					}

					// px and py are cleared for each item because ConvertPageCoordToClientCoord
					// writes its result through these ref arguments.
					px = 0;
					py = 0;
					// Polygon items (current or original operation Zsfw) keep one page point per
					// vertex. Each vertex goes page to client to screen, and the screen result is
					// stored in PointX/PointY.
					if (item.UserOperate == UserDrawOpreateType.Zsfw || item.OriUserOperate == UserDrawOpreateType.Zsfw) {
						foreach (PolygonPointModel pt in item.PagePoint) {
							px = 0;
							py = 0;
							// The PDF offsets are added to the page point before the conversion,
							// and the fractional part is cut off by the int casts.
							this.ucReader.ConvertPageCoordToClientCoord(pt.CurrentPageIndex, new System.Drawing.Point((int)pt.PagePointX + this.pdfOffsetXValue, (int)pt.PagePointY + this.pdfOffsetYValue), ref px, ref py);
							System.Drawing.Point tempPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(px, py));

							pt.PointX = tempPoint.X;
							pt.PointY = tempPoint.Y;

						}

						System.Windows.Shapes.Path path = ((ContentControl)item).Content as System.Windows.Shapes.Path;
						double temp_WidthValue = 0;

						// Start and End are the bounding box of the screen vertices, mapped into
						// canvas space. For example, vertices (100,50), (300,20) and (200,150)
						// give a box from (100,20) to (300,150) before PointFromScreen.
						item.Start = maskWindow.mainCanvas.PointFromScreen(
						 new Point(item.PagePoint.Min(p => p.PointX), item.PagePoint.Min(p => p.PointY)));

						item.End = maskWindow.mainCanvas.PointFromScreen(
								    new Point(item.PagePoint.Max(p => p.PointX), item.PagePoint.Max(p => p.PointY)));

						#region 矩形位置计算

						double temp_Left = item.Start.X;
						double temp_Top = item.Start.Y;
						double temp_Bottom = item.End.Y;
						double temp_Right = item.End.X;

						#endregion

						// Abs keeps the size non-negative, and the path is given the same size as
						// its item.
						item.Width = Math.Abs(temp_Right - temp_Left);//设置矩形宽
						item.Height = Math.Abs(temp_Bottom - temp_Top);//设置矩形高

						((FrameworkElement)path).Width = item.Width;//设置矩形宽
						((FrameworkElement)path).Height = item.Height;//设置矩形高

						// The item is placed on the InkCanvas at the box's top-left corner.
						item.SetValue(InkCanvas.TopProperty, item.Start.Y);
						item.SetValue(InkCanvas.LeftProperty, item.Start.X);

						//重绘路径
						List<Point> points = new List<Point>();
						Point pathP = new Point();
						foreach (PolygonPointModel pt in item.PagePoint) {
							pathP = maskWindow.mainCanvas.PointFromScreen(
													new Point(
															pt.PointX,
															pt.PointY));
							// Vertices are made relative to the box corner so the path draws
							// inside the item. For example, canvas point (150,80) with the box
							// corner at (100,20) becomes (50,60).
							points.Add(new Point(pathP.X - temp_Left, pathP.Y - temp_Top));
						}

						PathGeometry geometry = maskWindow.mainCanvas.GetPathFromPoints(points);
						path.Data = geometry;

						((ContentControl)item).Content = path;

						// The stored path string is rebuilt from the new geometry so that it
						// matches what is now drawn.
						item.PathGeometryData = maskWindow.mainCanvas.GetPathString((PathGeometry)path.Data);

					} else {
						// Two-anchor items map the left anchor (CurrentPageIndex) and the right
						// anchor (RightPageIndex) to screen points. In this branch, Start and End
						// receive the screen values directly, with no PointFromScreen step.
						this.ucReader.ConvertPageCoordToClientCoord(
								item.CurrentPageIndex,
								new System.Drawing.Point((int)item.PageLeftPointX + this.pdfOffsetXValue, (int)item.PageLeftPointY + this.pdfOffsetYValue),
								ref px, ref py);
						System.Drawing.Point tempPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(px, py));

						item.Start = new Point(tempPoint.X, tempPoint.Y);

						// The ref outputs are cleared again before the second conversion.
						px = 0;
						py = 0;
						this.ucReader.ConvertPageCoordToClientCoord(
							item.RightPageIndex,
							new System.Drawing.Point((int)item.PageRightPointX + this.pdfOffsetXValue, (int)item.PageRightPointY + this.pdfOffsetYValue),
							ref px, ref py);
						tempPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(px, py));
						item.End = new Point(tempPoint.X, tempPoint.Y);
					}

				}
				// Resizechildren runs only after every item has new coordinates, and then the
				// reader background is restored from TempReaderCoreBG.
				maskWindow.Resizechildren();
				this.mTextbookCore.baseGrid.Background = this.TempReaderCoreBG;
			}), DispatcherPriority.Render);
		}

		/// <summary>
		/// Third centering step. It runs only when LongShootScreenMoveCenterStep2 has set
		/// isCallMoveStep3. The flag is cleared at once, so repeated calls do nothing until step
		/// two sets it again.
		/// </summary>
		private void LongShootScreenMoveCenterStep3(LongShootWindow proWindow) {
			if (proWindow == null || proWindow.isCallMoveStep3 == false) {
				return;
			}
			proWindow.isCallMoveStep3 = false;
			this.ucReader.Dispatcher.BeginInvoke(new Action(() => {
				if (proWindow == null) {
					return;
				}
				// An index of -1 is only logged; the conversion below still goes ahead with it.
				if (proWindow.CurrentPageIndex == -1) {
					LogHelper.Instance.Error("方法[MoveRectCenterStep3，所在行1290]检测到当前页索引为-1");
				}
				int pagecoordX = 0;
				int pagecoordY = 0;
				int clientX = 0;
				int clientY = 0;

				// The left anchor is mapped page to client to screen. Unlike ResizeMaskChildren2,
				// no PDF offsets are added here.
				this.ucReader.ConvertPageCoordToClientCoord(
					   proWindow.CurrentPageIndex, new System.Drawing.Point((int)proWindow.PageLeftPointX, (int)proWindow.PageLeftPointY),
					   ref pagecoordX,
					   ref pagecoordY);

				var clitPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(pagecoordX, pagecoordY));
				Point ps = new Point(clitPoint.X, clitPoint.Y);

				this.ucReader.ConvertPageCoordToClientCoord(
						proWindow.RightPageIndex, new System.Drawing.Point((int)proWindow.PageRightPointX, (int)proWindow.PageRightPointY),
						ref clientX,
						ref clientY);

				clitPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(clientX, clientY));
				Point pe = new Point(clitPoint.X, clitPoint.Y);
				// Both screen anchors are passed to MoveSpotWindow through a second
				// Render-priority queue on the window's canvas dispatcher.
				proWindow.mainCanvas.Dispatcher.BeginInvoke(new Action(() => {
					proWindow?.MoveSpotWindow(ps, pe, null);
				}), DispatcherPriority.Render);
			}), DispatcherPriority.Render);
		}

		/// <summary>
		/// Handles a zoom-in click from LongShootWindow. It does nothing unless scaling is active
		/// and not yet marked complete.
		/// </summary>
		private void ScaleLongShootScreen(LongShootWindow maskWindow, FullScreenEventArgs e) {
			if (maskWindow == null || maskWindow.isScaleOperate == false || maskWindow.IsScalCompleted) {
				return;
			}

			// The device-to-WPF transform; its M11 value scales client pixel widths further down.
			Matrix matrix = SELMELIO.Utilities.VisualHelper.GetTransformFromDevice(this);

			int pageIndex = 0;

			// The first call only: records the selection width and both anchors (page point plus
			// page index) from the event's start and end points.
			if (maskWindow.IsPagePointHasValue == false) {
				maskWindow.MaxXWidth = Math.Abs(e.StartPoint.X - e.EndPoint.X);

				maskWindow.IsPagePointHasValue = true;
				//记住页面位置和页码
				System.Drawing.PointF pagePoint = this.ucReader.ScreenPointToPagePoint(e.StartPoint.X, e.StartPoint.Y, out pageIndex);

				maskWindow.PageLeftPointX = pagePoint.X;
				maskWindow.PageLeftPointY = pagePoint.Y;
				maskWindow.CurrentPageIndex = pageIndex;

				pageIndex = 0;

				pagePoint = this.ucReader.ScreenPointToPagePoint(e.EndPoint.X, e.EndPoint.Y, out pageIndex);

				maskWindow.PageRightPointX = pagePoint.X;
				maskWindow.PageRightPointY = pagePoint.Y;
				maskWindow.RightPageIndex = pageIndex;

				// MaxRectWidth is in page units. Same page, anchors at X 100 and 350: width 250.
				// Across pages, with the left page's right edge at 600, left anchor 450, right
				// page left edge 0 and right anchor 80: width 150 + 80 = 230.
				if (maskWindow.CurrentPageIndex == maskWindow.RightPageIndex) {
					maskWindow.MaxRectWidth = Math.Abs(maskWindow.PageRightPointX - maskWindow.PageLeftPointX);
					Console.WriteLine($"页面宽度：{maskWindow.MaxRectWidth}");
				} else {
					var pageRect = this.ucReader.GetPageRectangle(maskWindow.CurrentPageIndex);
					var d = Math.Abs(pageRect.Right - maskWindow.PageLeftPointX);
					Console.WriteLine($"页面宽度 左：{d}");

					var pageRect2 = this.ucReader.GetPageRectangle(maskWindow.RightPageIndex);
					var d2 = Math.Abs(maskWindow.PageRightPointX - pageRect2.Left);
					Console.WriteLine($"页面宽度 右：{d2}");

					maskWindow.MaxRectWidth = d + d2;

					Console.WriteLine($"页面宽度：{maskWindow.MaxRectWidth}");
				}
			}

			// Each paint item that has no page anchors yet, except Cjq items, gets them once. Its
			// canvas Start and End go to screen and then to page coordinates, and
			// IsPagePointHasValue stops this from repeating on later zooms.
			foreach (InkCanvasChildItem item in maskWindow.UserPaintObjects) {
				if (item.IsPagePointHasValue || item.UserOperate == UserDrawOpreateType.Cjq) {
					continue;
				}

				pageIndex = 0;

				Point start = maskWindow.mainCanvas.PointToScreen(item.Start);
				Point end = maskWindow.mainCanvas.PointToScreen(item.End);

				var pagePoint = this.ucReader.ScreenPointToPagePoint(start.X, start.Y, out pageIndex);

				item.PageLeftPointX = pagePoint.X;
				item.PageLeftPointY = pagePoint.Y;
				item.CurrentPageIndex = pageIndex;

				Console.WriteLine($"left page point:{pagePoint}");

				pageIndex = 0;
				pagePoint = this.ucReader.ScreenPointToPagePoint(end.X, end.Y, out pageIndex);

				item.PageRightPointX = pagePoint.X;
				item.PageRightPointY = pagePoint.Y;
				item.RightPageIndex = pageIndex;
				item.IsPagePointHasValue = true;

				Console.WriteLine($"right page point:{pagePoint}");
			}

			// This is true at this point, because the block above sets it whenever it was false.
			if (maskWindow.IsPagePointHasValue) {
				int _PagecoordX = 0;
				int _PagecoordY = 0;

				this.ucReader.ConvertPageCoordToClientCoord(
					   maskWindow.CurrentPageIndex, new System.Drawing.Point((int)maskWindow.PageLeftPointX, (int)maskWindow.PageLeftPointY),
					   ref _PagecoordX,
					   ref _PagecoordY);

				int clientX = 0;
				int clientY = 0;

				this.ucReader.ConvertPageCoordToClientCoord(
						maskWindow.RightPageIndex, new System.Drawing.Point((int)maskWindow.PageRightPointX, (int)maskWindow.PageRightPointY),
						ref clientX,
						ref clientY);

				// The anchors' distance in client pixels times M11 gives the selection width in
				// WPF units.
				var dw_w = Math.Abs(clientX - _PagecoordX) * matrix.M11;
				var dw_h = Math.Abs(clientY - _PagecoordY) * matrix.M11;
				var resDw = matrix.M11;
				// Zooming stops, and IsScalCompleted is set, once the width, or the width times
				// 1.25, exceeds the work area. For example, with a work area 1920 wide: 1600 gives
				// 2000, so zooming stops; 1500 gives 1875, so the zoom goes on.
				if (dw_w > SystemParameters.WorkArea.Width) {
					maskWindow.IsScalCompleted = true;
					return;
				}

				if (dw_w * 1.25 > SystemParameters.WorkArea.Width) {
					maskWindow.IsScalCompleted = true;
					return;
				}
			}

			// Otherwise the reader zooms in by one step.
			Instance.Textbook_OnZoomIn();
		}

		/// <summary>
		/// 截图工具栏
		/// </summary>
		/// <param name="maxPageWidth"></param>
		/// <param name="maxWidth"></param>
		/// <param name="imageList"></param>
		public void LongShootScreen2(double maxPageWidth = 0, double maxWidth = 0, ObservableCollection<ImageEntity> imageList = null) {
			// The toolbar is hidden synchronously on the UI dispatcher before the reader is
			// reconfigured.
			this.Dispatcher.Invoke(new Action(() => {
				mBookToolBar.HideToolBar();
			}));
			// Drag scrolling, quick paging and the page buttons are turned off, drawing is reset
			// and the hand tool is selected while the window is open.
			this.ucReader.EnableDragToScroll = false;
			this.EnableQuickPaging = false;

			this.mTextbookOverlay.SetPageButtonVisible(false);
			this.ResetDrawModel(false);
			this.ucReader.SetHandTool();

			LongShootWindow longShootScreen = new LongShootWindow();

			// 获取当页PDF页面的高度和宽度
			longShootScreen.MaxRectWidth = maxPageWidth;
			longShootScreen.MaxXWidth = maxWidth;

			// When the window is reopened, the images captured so far are carried over along with
			// their count.
			if (imageList != null) {
				longShootScreen.ImageList = imageList;
				longShootScreen.ImageCount = imageList.Count;
			}

			// Page turns go to BookTurnPage, zoom clicks to ScaleLongShootScreen, centering to
			// LongShootScreenMoveCenter and saving to SaveToSideBar.
			longShootScreen.TurnPageHandler += new Action<bool>(this.BookTurnPage);
			longShootScreen.WhenUserClickZoomInHandler += (s, e) => {
				ScaleLongShootScreen(longShootScreen, e);
			};
			longShootScreen.Closed += LongShootScreen_Closed;
			longShootScreen.Owner = this.mTextbookOverlay;
			longShootScreen.MoveCenterHandler = LongShootScreenMoveCenter;

			//截图存储并保存至侧边栏
			longShootScreen.SaveAction = SaveToSideBar;

			// The PDF corner screen points are written straight into the window's fields through
			// ref.
			this.GetPDFLimitPoints(ref longShootScreen.PDFLeftScreenCornerPoint, ref longShootScreen.PDFRightScreenCornerPoint);

			longShootScreen.Show();
		}

		/// <summary>
		/// Wraps the saved image path as a non-embedded long-screenshot clip, passes it with the
		/// sidebar chapter info to SavedStaticClips, and then logs a tracker event.
		/// </summary>
		private void SaveToSideBar(LongShootWindow window, string path) {
			var fd = GetFillRectData(path, string.Empty);
			fd.IsEmbedResource = false;
			fd.IsLongShootImage = true;
			var ci = GetSidebarChaptersInfo();
			SavedStaticClips?.Invoke(fd, ci);

			//长截图保存侧边栏
			TrackerManager.Tracker.OnEvent(new EventActivity {
				ActionId = "jx210009",
				Passive = TextbookID,
				FromPos = mClassPath + ".SaveToSideBar"
			});
		}

		/// <summary>
		/// Returns true when the selection's width in page units is at most window.MaxRectWidth; an
		/// equal width is allowed.
		/// </summary>
		private bool CheckUserSelectWidthValue(LongShootWindow window, System.Windows.Point start, System.Windows.Point end) {
			// The points are swapped so that start is the one with the smaller X.
			if (start.X > end.X) {
				Point tempPoint = start;
				start = end;
				end = tempPoint;
			}

			int startPageIndex = 0;
			int endPageIndex = 0;
			int resultPage = 0;
			// startPageIndex receives both out results in turn; resultPage keeps the start point's
			// page.
			var startPoint = this.ucReader.ScreenPointToPagePoint(start.X, start.Y, out startPageIndex);
			resultPage = startPageIndex;
			startPageIndex = 0;
			var endPoint = this.ucReader.ScreenPointToPagePoint(end.X, end.Y, out startPageIndex);
			endPageIndex = startPageIndex;

			var d_width = 0.0;
			// Same width rule as ScaleLongShootScreen: a plain difference on one page, or two
			// partial page widths added together across pages.
			if (resultPage == endPageIndex) {
				d_width = Math.Abs(endPoint.X - startPoint.X);
				Console.WriteLine($"页面宽度：{d_width}");
			} else {
				var pageRect = this.ucReader.GetPageRectangle(resultPage);
				var d = Math.Abs(pageRect.Right - startPoint.X);
				Console.WriteLine($"页面宽度 左：{d}");

				var pageRect2 = this.ucReader.GetPageRectangle(endPageIndex);
				var d2 = Math.Abs(endPoint.X - pageRect2.Left);
				Console.WriteLine($"页面宽度 右：{d2}");

				d_width = d + d2;

				Console.WriteLine($"动态页面宽度：{d_width}");
			}

			if (d_width > window.MaxRectWidth) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// 资源音视频播放后放大镜页面
		/// </summary>
		/// <param name="maxPageWidth"></param>
		/// <param name="maxWidth"></param>
		/// <param name="imageList"></param>
		private void OpenLongShootContinue(double maxPageWidth, double maxWidth, ObservableCollection<ImageEntity> imageList) {
			// Reopens the LongShootWindow with the saved width limits and images.
			this.LongShootScreen2(maxPageWidth, maxWidth, imageList);
		}

		/// <summary>
		/// First centering step. It clears the reader margin, scrolls to the left anchor's page
		/// position, and then sets isCallMove so step two can run.
		/// </summary>
		private void LongShootScreenMoveCenter(LongShootWindow proWindow, System.Windows.Point arg2, System.Windows.Point arg3) {
			// The margin is reset first, because step two sets a new one.
			this.ucReader.Margin = new Thickness(0);
			this.ucReader.Dispatcher.BeginInvoke(new Action(() => {
				//获取目标点的屏幕位置
				float pageNum = (float)proWindow.PageLeftPointX;
				int pagecoordX = 0;
				int pagecoordY = 0;

				if (proWindow.CurrentPageIndex == -1) {
					LogHelper.Instance.Error("方法[MoveRectCenter，所在行1451]检测到当前页索引为-1");
				}

				// Both conversions use the same page index and the same left anchor (pageNum and
				// pageY are PageLeftPointX/Y), and offsetPageX stores the difference of their X
				// results.
				this.ucReader.ConvertPageCoordToClientCoord(
						proWindow.CurrentPageIndex, new System.Drawing.Point((int)proWindow.PageLeftPointX, (int)proWindow.PageLeftPointY),
						ref pagecoordX,
						ref pagecoordY);

				float pageY = (float)proWindow.PageLeftPointY;

				int _PagecoordX = 0;
				int _PagecoordY = 0;

				this.ucReader.ConvertPageCoordToClientCoord(
				   proWindow.CurrentPageIndex, new System.Drawing.Point((int)pageNum, (int)pageY),
				   ref _PagecoordX,
				   ref _PagecoordY);

				this.offsetPageX = _PagecoordX - pagecoordX;

				// Scrolls the reader so the left anchor's page position is shown.
				this.ucReader.GoToPagePos(proWindow.CurrentPageIndex, pageNum, pageY);
				proWindow.isCallMove = true;
			}), DispatcherPriority.Render);
		}

		/// <summary>
		/// Second centering step. It runs only after step one has set isCallMove, and computes a
		/// reader margin that moves the selection toward the middle of the work area.
		/// </summary>
		private void LongShootScreenMoveCenterStep2(LongShootWindow proWindow) {
			if (proWindow == null || proWindow.isCallMove == false) {
				return;
			}

			// The flag is cleared before queuing, so a second call before step one runs again does
			// nothing.
			proWindow.isCallMove = false;
			this.ucReader.Dispatcher.BeginInvoke(new Action(() => {
				if (proWindow.CurrentPageIndex == -1) {
					LogHelper.Instance.Error("方法[MoveRectCenterStep2，所在行1238]检测到当前页索引为-1");
				}
				//计算窗口屏幕坐标
				int pagecoordX = 0;
				int pagecoordY = 0;
				int rightPagecoordX = 0;
				int rightPagecoordY = 0;

				this.ucReader.ConvertPageCoordToClientCoord(
							proWindow.CurrentPageIndex, new System.Drawing.Point((int)proWindow.PageLeftPointX, (int)proWindow.PageLeftPointY),
							ref pagecoordX,
							ref pagecoordY);

				var pagePoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(pagecoordX, pagecoordY));

				// Screen points are converted into WPF units so they can be compared with
				// SystemParameters.WorkArea.
				Matrix m = SELMELIO.Utilities.VisualHelper.GetTransformFromDevice(this);

				Point startPoint = m.Transform(new Point(pagePoint.X, pagePoint.Y));
				Vector ptVec = new Vector(startPoint.X, startPoint.Y);

				this.ucReader.ConvertPageCoordToClientCoord(
							proWindow.RightPageIndex, new System.Drawing.Point((int)proWindow.PageRightPointX, (int)proWindow.PageRightPointY),
							ref rightPagecoordX,
							ref rightPagecoordY);

				var rightPagePoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(rightPagecoordX, rightPagecoordY));
				Point endPoint = m.Transform(new Point(rightPagePoint.X, rightPagePoint.Y));

				// w and h are the selection size between the two anchors in WPF units.
				var w = Math.Abs(startPoint.X - endPoint.X);

				var h = Math.Abs(startPoint.Y - endPoint.Y);

				// The reader's client origin on screen, scaled by M11/M22, is added back to the
				// move below.
				var zeroPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(0, 0));
				zeroPoint.X = (int)(zeroPoint.X * m.M11);
				zeroPoint.Y = (int)(zeroPoint.Y * m.M22);

				// x and y are the top-left corner that would centre the selection. For example, a
				// 1920×1040 work area and an 800×400 selection give (560,320).
				double x = (SystemParameters.WorkArea.Width - w) / 2.0;
				double y = (SystemParameters.WorkArea.Height - h) / 2.0;
				double tWidth = SystemParameters.WorkArea.Width / 2.0;
				double tHeigth = SystemParameters.WorkArea.Height / 2.0;
				double ptX = startPoint.X;
				double wV = w / 2.0;
				double ptY = startPoint.Y;
				double hV = h / 2.0;

				//移动偏移量，让矩形中心框显示中间
				Vector moveVec = Vector.Subtract(new Vector(x, y), ptVec);

				var mX = moveVec.X + Math.Abs(zeroPoint.X);
				var mY = moveVec.Y + Math.Abs(zeroPoint.Y);

				//获取偏移值
				this.ucReader.ScreenPointToPagePoint(x, y, out this.leftTopPageIndex);

				// The same margin goes on opposite sides, and isCallMoveStep3 lets step three move
				// the spot window.
				this.ucReader.Margin = new Thickness(mX, mY, mX, mY);

				proWindow.isCallMoveStep3 = true;
			}), DispatcherPriority.Render);
		}
		#region 截图工具栏 | 2.1

		/// <summary> 长截图 - 2.1 </summary>
		/// <param name="maxPageWidth">矩形宽度（PDF原始尺寸）</param>
		/// <param name="maxWidth">矩形宽度</param>
		/// <param name="imageList">已经截取的图片集合</param>
		public void LongShootScreen(double maxPageWidth = 0, double maxWidth = 0, ObservableCollection<ImageEntity> imageList = null) {
			// Opens the 2.1 long-screenshot window. Rendering and cropping are handed to
			// GetPageRectAsPng through ExportPdfToPng7ClipHandler, and opening is logged to the
			// tracker.
			LongShootWindow2 window = new LongShootWindow2();

			window.MaxRectWidth = maxPageWidth;
			window.MaxXWidth = maxWidth;
			if (imageList != null) {
				window.ImageList = imageList;
			}

			window.TurnPageHandler += new Action<bool>(this.BookTurnPage);
			window.ExportPdfToPng7ClipHandler = GetPageRectAsPng;
			window.Closed += LongShootScreen_Closed2;
			window.Owner = this.mTextbookOverlay;

			// The PDF corner screen points are filled into the window's fields through ref.
			this.GetPDFLimitPoints(ref window.PDFLeftScreenCornerPoint, ref window.PDFRightScreenCornerPoint);

			window.Show();

			TrackerManager.Tracker.OnEvent(new EventActivity {
				ActionId = "jx210000",
				Passive = TextbookID,
				FromPos = mClassPath + ".LongShootScreen"
			});
		}

		private void LongShootScreen_Closed2(object sender, EventArgs e) {
			// The course page id is cleared at once; the rest is queued at Send priority on this
			// window's dispatcher.
			_coursePageId = string.Empty;
			this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() => {
				LongShootWindow2 window = sender as LongShootWindow2;
				int closeState = 0;

				// Width limits and images are read before the handlers and Owner are detached, so
				// a reopened window can take them over.
				if (window != null) {
					closeState = window.CloseState;
					double maxPageWidth = window.MaxRectWidth;
					double maxWidth = window.MaxXWidth;
					ObservableCollection<ImageEntity> imageList = window.ImageList;
					window.Owner = null;
					window.TurnPageHandler -= new Action<bool>(this.BookTurnPage);
					window.Closed -= LongShootScreen_Closed2;
					window.ExportPdfToPng7ClipHandler = null;
					// Close state 2 reopens a new window after a one-second pause on a pool
					// thread, carrying over the widths and images.
					if (window.CloseState == 2) {
						Task.Factory.StartNew(() => {
							Thread.Sleep(1000);
							this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() => {
								this.LongShootScreen(maxPageWidth, maxWidth, imageList: imageList);
							}));
						});
					}
				}

				// The reader window is activated after any close; ClosedStaticClips is raised only
				// when no reopen is scheduled.
				this.Activate();

				if (closeState != 2) {
					ClosedStaticClips?.Invoke(null);
				}
			}));
		}

		// 1.在获得矩形轮廓数据后，下一步需要截图整张PDF页面的数据，然后把截图的部分按矩形框大小截取出来

		internal void GetPageRectAsPng(LongShootWindow2 maskWindow, float factor = 5f) {
			// Renders the selected rectangle from the PDF pages at factor scale, crops it, and
			// passes the image to the sidebar. The first call also records the page anchors.
			bool isSuccess = true;
			try {
				bool isCross2Page = false;

				int closeState = maskWindow.CloseState;
				int tempIndex = 0;
				Point start = maskWindow.DrawRectStartPoint;
				Point end = maskWindow.DrawRectEndPoint;

				//转为dpi百分百
				Matrix matrix = SELMELIO.Utilities.VisualHelper.GetTransformToDevice(maskWindow); //最终DPI后-鼠标定位的坐标位置
				// The window's drawn points are converted to device pixels before the page lookup.
				start = matrix.Transform(start);
				end = matrix.Transform(end);

				// The anchors and widths are derived only once per window; later calls reuse the
				// stored page points.
				if (maskWindow.IsPagePointHasValue == false) {
					maskWindow.IsPagePointHasValue = true;
					var startPoint = this.ucReader.ScreenPointToPagePoint(start.X, start.Y, out tempIndex);

					//记住页面位置和页码
					maskWindow.PageLeftPointX = startPoint.X;
					maskWindow.PageLeftPointY = startPoint.Y;

					maskWindow.CurrentPageIndex = tempIndex;
					tempIndex = 0;

					var endPoint = this.ucReader.ScreenPointToPagePoint(end.X, end.Y, out tempIndex);

					maskWindow.PageRightPointX = endPoint.X;
					maskWindow.PageRightPointY = endPoint.Y;
					maskWindow.RightPageIndex = tempIndex;

					// When both points are on one page, the width is the difference of the anchor
					// X values in page units.
					if (maskWindow.CurrentPageIndex == maskWindow.RightPageIndex) {
						//两个点在同页页面上：
						maskWindow.MaxRectWidth = Math.Abs(maskWindow.PageRightPointX - maskWindow.PageLeftPointX);
					} else {
						//外置全局变量，后续操作判断使用
						maskWindow.IsCross2Page = true;

						//两个点不在同页页面上：
						isCross2Page = true;
						// Across two pages, the width is the left part (anchor to page right edge)
						// plus the right part (right page's left edge to anchor).
						var pageRect = this.ucReader.GetPageRectangle(maskWindow.CurrentPageIndex);
						var d = Math.Abs(pageRect.Right - maskWindow.PageLeftPointX);

						var pageRect2 = this.ucReader.GetPageRectangle(maskWindow.RightPageIndex);
						var d2 = Math.Abs(maskWindow.PageRightPointX - pageRect2.Left);

						maskWindow.MaxRectWidth = d + d2;

						//跨页赋值右侧边距坐标
						maskWindow.PageRightPointX2 = maskWindow.PageLeftPointX + (pageRect.Width - maskWindow.PageLeftPointX);
						// With the line before, the left part's right edge becomes pageRect.Width
						// (for example 450 + (600 − 450) = 600), and the right part starts at X 0
						// of its page. Each part keeps its own side's Y.
						maskWindow.PageRightPointY2 = maskWindow.PageRightPointY;

						maskWindow.PageLeftPointX2 = 0;
						maskWindow.PageLeftPointY2 = maskWindow.PageLeftPointY;
					}
					// MaxXWidth is kept in device pixels, unlike the page-unit MaxRectWidth.
					maskWindow.MaxXWidth = Math.Abs(start.X - end.X);
				}

				#region GDI+方式
				// The window state is copied into locals, and the background task reads these
				// copies rather than the window.
				bool isDrawCompleted = maskWindow.IsDrawRectCompleted;

				double PageLeftPointX = maskWindow.PageLeftPointX;
				double PageLeftPointY = maskWindow.PageLeftPointY;
				double PageLeftPointX2 = maskWindow.PageLeftPointX2;
				double PageLeftPointY2 = maskWindow.PageLeftPointY2;
				double PageRightPointX = maskWindow.PageRightPointX;
				double PageRightPointY = maskWindow.PageRightPointY;
				double PageRightPointX2 = maskWindow.PageRightPointX2;
				double PageRightPointY2 = maskWindow.PageRightPointY2;
				double MaxRectWidth = maskWindow.MaxRectWidth;
				int singlePageWidth = this.ucReader.SinglePageWidth;
				int singlePageHeight = this.ucReader.SinglePageHeight;
				int CurrentPageIndex = maskWindow.CurrentPageIndex;
				int RightPageIndex = maskWindow.RightPageIndex;

				// Page renders go to a "longshoot" folder under the temp path; CreateDirectory has
				// no effect if the folder already exists.
				string exportFolder = Path.Combine(Path.GetTempPath(), "longshoot");
				Directory.CreateDirectory(exportFolder);
				// Page heights are used to turn page Y, which grows upward, into image rows, which
				// grow downward.
				float leftPageHeight = this.ucReader.GetPageHeight(CurrentPageIndex);
				float rightPageHeight = this.ucReader.GetPageHeight(RightPageIndex);

				Task.Factory.StartNew(() => {
					// The task does nothing when the rectangle was already complete at the moment
					// the snapshot was taken.
					if (isDrawCompleted) {
						return;
					}

					#region 截图

					// Each page is rendered at factor scale (SELMELIO.Reader's ExportPdfToPng) and the part
					// inside the rectangle is cut out. Page coordinates grow upwards from the
					// bottom edge, image rows downwards from the top.
					Bitmap bitmap = null;
					if (isCross2Page) {
						//跨页面的发送的是夸页的截图，而不是整页的
						double top = Math.Max(PageLeftPointY, PageRightPointY);
						double bottom = Math.Min(PageLeftPointY, PageRightPointY);
						int height = Math.Max(1, (int)((top - bottom) * factor));
						int leftWidth = Math.Max(1, (int)((PageRightPointX2 - PageLeftPointX) * factor));
						int rightWidth = Math.Max(1, (int)(PageRightPointX * factor));
						bitmap = new Bitmap(leftWidth + rightWidth, height);
						using (Graphics g = Graphics.FromImage(bitmap))
						using (var leftPage = new Bitmap(this.ucReader.ExportPdfToPng(CurrentPageIndex, exportFolder, factor)))
						using (var rightPage = new Bitmap(this.ucReader.ExportPdfToPng(RightPageIndex, exportFolder, factor))) {
							// The source row is (page height − top) × factor. For example, height
							// 800 and top 500 at factor 5 start at row 1500; the right page is
							// read from its column 0.
							g.DrawImage(leftPage, new Rectangle(0, 0, leftWidth, height),
								new Rectangle((int)(PageLeftPointX * factor), (int)((leftPageHeight - top) * factor), leftWidth, height), GraphicsUnit.Pixel);
							g.DrawImage(rightPage, new Rectangle(leftWidth, 0, rightWidth, height),
								new Rectangle(0, (int)((rightPageHeight - top) * factor), rightWidth, height), GraphicsUnit.Pixel);
						}
					} else {
						// On one page, the crop starts at the smaller X and the higher Y, with the
						// size taken from the absolute differences times factor.
						double left = Math.Min(PageLeftPointX, PageRightPointX);
						double top = Math.Max(PageLeftPointY, PageRightPointY);
						int width = Math.Max(1, (int)(Math.Abs(PageRightPointX - PageLeftPointX) * factor));
						int height = Math.Max(1, (int)(Math.Abs(PageRightPointY - PageLeftPointY) * factor));
						bitmap = new Bitmap(width, height);
						using (Graphics g = Graphics.FromImage(bitmap))
						using (var page = new Bitmap(this.ucReader.ExportPdfToPng(CurrentPageIndex, exportFolder, factor))) {
							g.DrawImage(page, new Rectangle(0, 0, width, height),
								new Rectangle((int)(left * factor), (int)((leftPageHeight - top) * factor), width, height), GraphicsUnit.Pixel);
						}
					}

					#endregion

					#region 图片交互

					// The cropped image is written to a new temp path and the bitmap is released
					// before the path is passed on.
					string fileName = Path.GetTempFileName();
					fileName = Path.ChangeExtension(fileName, ".png");
					bitmap.Save(fileName, ImageFormat.Jpeg);
					bitmap.Dispose();

					FillRectDataRoot data = null;
					// The clip is marked as a non-embedded long screenshot and raised through
					// SavedStaticClips from the task's thread, not the dispatcher.
					data = GetFillRectData(fileName, string.Empty);

					data.IsEmbedResource = false;
					data.IsLongShootImage = true;

					ChaptersInfo chaptersInfo = GetSidebarChaptersInfo();

					SavedStaticClips?.Invoke(data, chaptersInfo);
					#endregion

					#region 记录埋点
					// Cross-page and single-page captures log different tracker actions with the
					// left page index.
					if (maskWindow != null) {
						if (maskWindow.IsCross2Page) {
							SELMELIO.DataAnalytics.Bootstrap.TrackerManager.OnEvent(
								ActionType.JX370013,
								maskWindow.CurrentPageIndex);
						} else {
							SELMELIO.DataAnalytics.Bootstrap.TrackerManager.OnEvent(
								ActionType.JX370014,
								maskWindow.CurrentPageIndex);
						}
					}
					#endregion
				}).ContinueWith(t => {
					// Faults inside the task are logged by this continuation; exceptions before
					// the task starts go to the catch below.
					if (t.IsCanceled || t.IsFaulted) {
						isSuccess = false;
						LogHelper.Instance.Error($"合成长截图失败，详细：{t.Exception}");
					}
				});

				#endregion
			} catch (Exception e) {
				isSuccess = false;
				SELMELIO.Logs.LogHelper.Instance.Error($"合成长截图失败，详细：{e}");
			}
		}

		/// <summary>
		/// Copies the pixel rectangle from start to end out of the image at path into a new temp
		/// .jpg and returns its path. Start must be the top-left corner: a width or height of zero
		/// or less makes the Bitmap constructor throw.
		/// </summary>
		private string ClipImage(string path, System.Windows.Point start, System.Windows.Point end) {
			string newImgPath = Path.GetTempFileName();
			newImgPath = Path.ChangeExtension(newImgPath, ".jpg");

			// Sizes are rounded up, so a 10.2 × 5.1 span gives an 11 × 6 output.
			float w = (float)Math.Ceiling(end.X - start.X);

			float h = (float)Math.Ceiling(end.Y - start.Y);

			using (Bitmap bitmap = new Bitmap(path)) {
				//新建一个画板
				using (Bitmap newImg = new Bitmap((int)Math.Ceiling(w), (int)Math.Ceiling(h))) {
					using (Graphics draw = Graphics.FromImage(newImg))
					{
						draw.Clear(System.Drawing.Color.Transparent);
						draw.CompositingQuality = CompositingQuality.HighQuality;
						draw.SmoothingMode = SmoothingMode.AntiAlias;

						// The source rectangle begins at start in the original image's pixels and
						// is drawn at the output's origin.
						var orgSize = new System.Drawing.RectangleF((float)start.X, (float)start.Y, w, h);

						draw.DrawImage(bitmap,
						 new System.Drawing.RectangleF(0f, 0f, w, h),
						  orgSize,
						  GraphicsUnit.Pixel);
					}

					newImg.Save(newImgPath, ImageFormat.Jpeg);
					newImg.Dispose();
				}
				bitmap.Dispose();
			}

			return newImgPath;
		}

		#endregion

		/// <summary>
		/// Whiteboard page turns are forwarded to the lesson controller overlay.
		/// </summary>
		private void OnClickTurnPage(bool isRightTurn) {
			this.mLessonControllerOverlay.WhiteBoardTurnPage(isRightTurn);
		}

		/// <summary>
		/// Background choices are forwarded to the overlay together with their tag.
		/// </summary>
		private void OnClickSelectBg(System.Windows.Media.Brush brush, int tag) {
			this.mLessonControllerOverlay.SetDrawBackground(brush, tag);
		}

		/// <summary>
		/// Closing the whiteboard hides its toolbar, passing the reader's current left page and the
		/// textbook ID.
		/// </summary>
		private void OnWhiteBoardWindowExit() {
			this.mLessonControllerOverlay.HideWhiteBoardToolBar(this.ucReader.CurLeftPage, TextbookID);
		}

		/// <summary>
		/// The current page is the reader's left page index.
		/// </summary>
		public int GetCurrentPageIndex() {
			return this.ucReader.CurLeftPage;
		}
		#endregion
		#endregion

		#region 桌布使用

        private void ResourceAuditing(FoxitMouseEventArgs e) { }
        #endregion
    }
}
