/*
 * Keeps separate player windows laid over a resource's rectangle on a reader page. StartMonitor
 * takes the page under the mouse, reads the rectangle from the resource's OriTreePos string, and
 * collects the open windows whose WinStateHelper data names the same resource id. UpdateElementPos
 * maps the rectangle's corners from page to client to screen points, passes them through a matrix,
 * and queues each open window's new bounds on that window's dispatcher. Reader redraw and resize
 * events and BaseBookReader.Instance location and state events all call UpdateElementPos. It does
 * nothing until StartMonitor stores a rectangle and windows, and EndMonitor clears both, which
 * happens on its own once every tracked window is closed.
 */
using lantevan.sdk.models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.Reader.View.UserControls;
using SELMELIO.Utilities;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.View.Textbook;

namespace lantevan.sdk.reader.TextbookUtils
{
    /// <summary>
    /// 嵌入大小可变的元素功能的辅助方法
    /// </summary>
    public partial class EmbededPlayManager
    {
        ResourcesDataAccess mResDA;

        Reader ucReader;

        /// <summary>
        /// Rectangle in page coordinates; null means nothing is being followed.
        /// </summary>
        AnnotRectF mCurAnnotRect;
        /// <summary>
        /// Page the rectangle belongs to, taken from the mouse position when StartMonitor runs.
        /// </summary>
        int mCurPageIndex;
        List<Window> mCurPlayerWinList;

        /// <summary>
        /// Subscribes to the reader's draw and size events and to BaseBookReader.Instance, so the
        /// windows follow the page whenever any of them fire.
        /// </summary>
        public EmbededPlayManager(Reader reader)
        {
            mResDA = new ResourcesDataAccess();

            mCurPlayerWinList = new List<Window>();

            this.ucReader = reader;
            this.ucReader.OnReaderDraw += UcReader_OnReaderDraw;

            this.ucReader.SizeChanged += UcReader_SizeChanged;

            BaseBookReader.Instance.LocationChanged += Instance_LocationChanged;
            BaseBookReader.Instance.StateChanged += Instance_StateChanged;
        }

        /// <summary>
        /// 开始跟随内嵌播放器
        /// </summary>
        public void StartMonitor(AnnotContentModel annotContent)
        {
            // A null content or empty id leaves any earlier tracking state as it was.
            if (annotContent == null || string.IsNullOrEmpty(annotContent.Id))
            {
                return;
            }
            // Only the page index is kept; the rectangle is later mapped on that page.
            PointF pageMousePoint = default(PointF);
            int pageIndex = 0;
            if (!ucReader.GetPageMousePoint(out pageMousePoint, out pageIndex))
            {
                LogHelper.Instance.Error("[内嵌播放]未找到页码");
                return;
            }
            this.mCurPageIndex = pageIndex;
            var resInfo = mResDA.GetResInfoByResId(annotContent.Id);
            if (resInfo != null && !string.IsNullOrEmpty(resInfo.OriTreePos))
            {
                // Fields 2 to 5 hold left, top, right and bottom; for "a,b,10,20,110,80" the
                // rectangle is Left 10, Top 20, Right 110, Bottom 80. With fewer than six fields
                // or a failed parse the rectangle field keeps its previous value.
                var arrStr = resInfo.OriTreePos.Split(',');
                if (arrStr.Length >= 6)
                {
                    float left, top, right, bottom;
                    if (float.TryParse(arrStr[2], out left)
                        && float.TryParse(arrStr[3], out top)
                        && float.TryParse(arrStr[4], out right)
                        && float.TryParse(arrStr[5], out bottom))
                    {
                        this.mCurAnnotRect = new AnnotRectF
                        {
                            Left = left,
                            Top = top,
                            Right = right,
                            Bottom = bottom
                        };
                    }
                }
            }
            else
            {
                // A missing resource or position string stops here, before any windows are
                // collected.
                LogHelper.Instance.Error("[内嵌播放]未找到坐标位置");
                return;
            }

            // The null-conditional skips windows that have no WinStateHelper data, since null
            // never equals the non-empty id.
            var winList = (from win in Application.Current.Windows.OfType<Window>()
                           where WinStateHelper.GetAData(win)?.ResId == annotContent.Id
                           select win);
            // Replaces the earlier list, so windows from a previous StartMonitor are no longer
            // moved.
            this.mCurPlayerWinList = winList.ToList();
            this.mCurPlayerWinList.ForEach(win =>
            {
                WinStateHelper.WatchClosed(win);
            });

            // Places the windows at once instead of waiting for the next reader event.
            UpdateElementPos();
        }

        /// <summary>
        /// 结束跟随
        /// </summary>
        public void EndMonitor()
        {
            this.mCurAnnotRect = null;
            this.mCurPlayerWinList.Clear();
        }

        /// <summary>
        /// 更新摆放的位置
        /// </summary>
        void UpdateElementPos()
        {
            if (this.mCurAnnotRect == null || mCurPlayerWinList.Count == 0)
            {
                return;
            }
            // A list with only some windows closed keeps updating the open ones.
            if (mCurPlayerWinList.All(win => WinStateHelper.IsClosed(win)))
            {
                EndMonitor();
                return;
            }

            try
            {
                int clientX = 0;
                int clientY = 0;
                // The page's left/bottom corner is mapped first; clientX and clientY are reused by
                // ref for the right/top corner, and if either conversion fails no window moves.
                if (!this.ucReader.ConvertPageCoordToClientCoord(this.mCurPageIndex, mCurAnnotRect.Left, mCurAnnotRect.Bottom, ref clientX, ref clientY))
                {
                    return;
                }

                System.Drawing.Point ptReaderLeft = new System.Drawing.Point(clientX, clientY);
                ptReaderLeft = ucReader.PointToScreenEx(ptReaderLeft);

                if (!this.ucReader.ConvertPageCoordToClientCoord(this.mCurPageIndex, mCurAnnotRect.Right, mCurAnnotRect.Top, ref clientX, ref clientY))
                {
                    return;
                }

                System.Drawing.Point ptReaderRight = new System.Drawing.Point(clientX, clientY);
                ptReaderRight = ucReader.PointToScreenEx(ptReaderRight);

                // Both screen corners go through one matrix taken from
                // Application.Current.MainWindow, not from each player window.
                var transformMatrix = VisualHelper.GetTransformFromDevice(Application.Current.MainWindow);
                var bottomLeft = transformMatrix.Transform(new System.Windows.Point(ptReaderLeft.X, ptReaderLeft.Y));
                var topRight = transformMatrix.Transform(new System.Windows.Point(ptReaderRight.X, ptReaderRight.Y));

                foreach (var win in this.mCurPlayerWinList)
                {
                    if (!WinStateHelper.IsClosed(win))
                    {
                        #region 方式1
                        // Left comes from the bottom-left corner and Top from the top-right one;
                        // corners (100,400) and (300,250) give Left 100, Top 250, Width 200,
                        // Height 150, and Math.Abs keeps sizes positive whatever the corner order.
                        win.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (win.Visibility != Visibility.Visible)
                            {
                                win.Visibility = Visibility.Visible;
                            }
                            win.Left = bottomLeft.X;
                            win.Top = topRight.Y;
                            win.Width = Math.Abs(topRight.X - bottomLeft.X);
                            win.Height = Math.Abs(bottomLeft.Y - topRight.Y);
                        }));
                        #endregion

                        #region 方式2
                        // Sets the same bounds again at Loaded priority, which runs after
                        // Normal-priority work such as the first action, and this one does not
                        // touch Visibility.
                        win.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            win.Left = bottomLeft.X;
                            win.Top = topRight.Y;
                            win.Width = Math.Abs(topRight.X - bottomLeft.X);
                            win.Height = Math.Abs(bottomLeft.Y - topRight.Y);
                        }), DispatcherPriority.Loaded);
                        #endregion
                    }
                }
            }
            catch (Exception x)
            {
                // Errors are logged and not rethrown, so the event handlers that call this never
                // see them.
                LogHelper.Instance.Error(x);
            }
        }

        private void UcReader_OnReaderDraw(object sender, SELMELIO.Reader.Wrapper.FoxitDrawEventArgs e)
        {
            UpdateElementPos();
        }

        private void UcReader_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateElementPos();
        }

        private void Instance_StateChanged(object sender, EventArgs e)
        {
            // Restoring or maximizing repositions the windows; minimizing leaves them where they
            // are.
            if (BaseBookReader.Instance.WindowState != WindowState.Minimized)
            {
                UpdateElementPos();
            }
        }

        private void Instance_LocationChanged(object sender, EventArgs e)
        {
            UpdateElementPos();
        }

        private void Instance_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateElementPos();
        }
    }
}
