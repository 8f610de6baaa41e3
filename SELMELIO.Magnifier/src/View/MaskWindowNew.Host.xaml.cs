using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SELMELIO.Models;
using SELMELIO.Utilities;
using ZenlaNix.SpotLight.Common;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// What its host (lantevan.sdk.reader) calls: zoom and move from the
    /// host and the card player (as MaskWindow has them), loading a saved document (IniData), and
    /// saving it in the form LoadFillRectData reads (as the spotlight window saves).
    /// </summary>
    public partial class MaskWindowNew
    {
        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void MoveSpotWindow(Point start, Point end, Action<MaskWindowNew, bool> ReSizeAction)
        {
            // Ignored until a region has been drawn; before that there is nothing to move.
            if (!isDrawRectCompleted) return;
            // The host may call from another thread; all work runs on the canvas's dispatcher.
            mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                // start and end are screen points; the region is kept in rootCanvas's coordinates.
                Point startTmp = rootCanvas.PointFromScreen(start);
                Point endTmp = rootCanvas.PointFromScreen(end);
                drawRectStartPoint = startTmp;
                drawRectEndPoint = endTmp;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                // The mask is the whole area minus the region, leaving a hole over it.
                mainPath.Data = Geometry.Combine(oriRectGeometry,
                                       drawRect,
                                       GeometryCombineMode.Exclude,
                                                 null);
                RefreshTooBarPosion(drawRectEndPoint);
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                // Abs keeps the size positive when the end point lies left of or above the start.
                mainCanvas.Width = Math.Abs(drawRectEndPoint.X - drawRectStartPoint.X);
                mainCanvas.Height = Math.Abs(drawRectEndPoint.Y - drawRectStartPoint.Y);
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);

                // In show mode the mask turns dark around a transparent region that lets clicks
                // through.
                if (maskViewModel.IsShowMode)
                {
                    mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;//灰色主色调
                    mainCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;//挖透明
                    rootCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;//挖透明
                    mainCanvas.IsHitTestVisible = false;
                }
                // The host's callback runs only after the new bounds and brushes are set.
                mainCanvas.Dispatcher.Invoke(new Action(() =>
                {
                    ReSizeAction?.Invoke(this, maskViewModel.IsShowMode);

                }), DispatcherPriority.Render);
            }), DispatcherPriority.Render);
        }

        /// <summary>
        /// 缩放遮罩，因为幻灯片
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="startNew"></param>
        /// <param name="endNew"></param>
        /// <param name="ReSizeAction"></param>
        public void ScaleMask(double scale, Point startNew, Point endNew, Action ReSizeAction)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Point startTmp = rootCanvas.PointFromScreen(startNew);
                Point endTmp = rootCanvas.PointFromScreen(endNew);
                // The old size must be read before the points are overwritten below.
                var oldWidth = Math.Abs(drawRectStartPoint.X - drawRectEndPoint.X);
                var oldHeight = Math.Abs(drawRectStartPoint.Y - drawRectEndPoint.Y);
                var newWidth = Math.Abs(startTmp.X - endTmp.X);
                var newHeight = Math.Abs(startTmp.Y - endTmp.Y);
                var wScale = newWidth / oldWidth;
                var hScale = newHeight / oldHeight;
                drawRectStartPoint = startTmp;
                drawRectEndPoint = endTmp;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry,
                                            drawRect,
                                            GeometryCombineMode.Exclude,
                                                      null);
                RefreshTooBarPosion(drawRectEndPoint);
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;
                // Ink moves by each axis's own ratio: a 200×100 region resized to 300×100 gives
                // 1.5 and 1.0.
                ScaleStrokesLocation(wScale, hScale);
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
            }), DispatcherPriority.Render);
        }

        // 加载的遮罩数据：封面图的本地文件、开始时间、显示大小，演示模式和加载完成后的回调
        private string tempFile;
        private DateTime dateTime;
        private double width96;
        private double height96;
        private bool isShowModel;
        private Action loadCompleted;
        // 还原遮罩区域的位置（另一版本的窗口声明在 ZenlaNix 的 MaskWindowNew.xaml.cs）
        private double targetScreenX;
        private double targetScreenY;

        /// <summary>
        /// 填充遮罩区域：封面图放进窗口，再还原保存的墨迹和图形。saveDir 是封面图副本的目录（空则用系统临时目录）。
        /// </summary>
        public void IniData(FillRectDataRoot fillRectData, bool isShowModel = false, Action loadCompleted = null, string saveDir = "")
        {
            // Kept for Davinci_AssetLoaded, which runs when the renderer has read the data.
            this.isShowModel = isShowModel;
            this.loadCompleted = loadCompleted;
            isEmbedResource = fillRectData.IsEmbedResource;
            isLongShoot = fillRectData.IsLongShootImage;
            courseId = fillRectData.CourseId;
            imageWTemp = fillRectData.ImageRealWidth;
            imageHTemp = fillRectData.ImageRealHeight;
            // The copy is named by the MD5 of the cover's path, so the same cover always maps to
            // the same file.
            var md5 = new Md5Helper().GetStringMd5Value(fillRectData.CoverImage);
            var dir = string.IsNullOrEmpty(saveDir) ? System.IO.Path.GetTempPath() : saveDir;
            // The extension comes from the path before any query string: "a/b.png?x=1" gives
            // ".png".
            tempFile = System.IO.Path.Combine(dir, md5 + System.IO.Path.GetExtension(fillRectData.CoverImage.Split('?')[0]));
            dateTime = DateTime.Now;
            // Removing first keeps repeated IniData calls from adding the handler twice and
            // restoring twice.
            mainCanvas.davinci.AssetLoaded -= Davinci_AssetLoaded;
            mainCanvas.davinci.AssetLoaded += Davinci_AssetLoaded;
            LoadFillRectData(fillRectData);
        }

        /// <summary>
        /// 渲染器读出的遮罩数据：在 LoadFillRectData 放好的封面区域上还原墨迹和图形
        /// </summary>
        private void Davinci_AssetLoaded(FillRectDataRoot fillRectData)
        {
            // The region's position is kept before the saved drawings are placed on it.
            targetScreenX = drawRectStartPoint.X;
            targetScreenY = drawRectStartPoint.Y;
            // The data's cover is replaced by localImagePath before the window is positioned from
            // it.
            fillRectData.CoverImage = localImagePath;
            SetMaskWindowNewPosition(fillRectData, true, width96, height96);
            loadCompleted?.Invoke();
        }

        /// <summary>
        /// 保存：墨迹、选区截图（或已打开的封面图）和图形交给宿主（SaveAction），再关闭窗口
        /// </summary>
        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // The toolbar and drag points are hidden so they do not appear in the screen copy.
            toolBar.Visibility = Visibility.Hidden;
            ShowOrHidePointControl(Visibility.Collapsed);
            FillRectDataRoot fillrectDataRoot = new FillRectDataRoot();
            fillrectDataRoot.IsLongShootImage = this.isLongShoot;
            fillrectDataRoot.IsEmbedResource = this.isEmbedResource;
            // Read here on the UI thread; it is used later in the delayed callback.
            var matrix = VisualHelper.GetTransformFromDevice(rootCanvas);
            // The drawings are hidden so that the screen copy holds the page alone.
            foreach (var item in UserPaintObjects.Where(v => !v.IsRemoved))
            {
                item.IsUserSelected = false;
                item.Visibility = Visibility.Hidden;
                item.OrderVisibility = Visibility.Collapsed;
            }
            // Ink is saved as base64 only when there is any; otherwise Strokes stays unset.
            if (mainCanvas.Strokes.Count > 0)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    mainCanvas.Strokes.Save(ms);
                    fillrectDataRoot.Strokes = Convert.ToBase64String(ms.ToArray());
                }
            }
            // Cleared after saving so the screen copy holds the page without ink.
            mainCanvas.Strokes.Clear();
            this.UpdateLayout();
            mainCanvas.InvalidateVisual();
            // The 500 ms wait on a worker thread lets the hidden controls and cleared ink render
            // before the copy; the copy itself runs back on the UI thread.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);
                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // With no opened image, the region is copied from the screen. Scale is bitmap
                    // pixels per unit of region width: 300 px over a width of 200 gives 1.5.
                    if (string.IsNullOrEmpty(imageFilePath))
                    {
                        using (System.Drawing.Bitmap bmp = CopyBitmapFromScreenSnapshot(drawRect.Rect))
                        {
                            fillrectDataRoot.ImageRealHeight = bmp.Height;
                            fillrectDataRoot.ImageRealWidth = bmp.Width;
                            fillrectDataRoot.Scale = bmp.Width / drawRect.Rect.Width;
                            // The JPEG takes the temp file's name with a .jpg extension.
                            string localpic = Path.ChangeExtension(Path.GetTempFileName(), ".jpg");
                            bmp.Save(localpic, System.Drawing.Imaging.ImageFormat.Jpeg);
                            fillrectDataRoot.CoverImage = localpic;
                        }
                    }
                    else
                    {
                        fillrectDataRoot.CoverImage = imageFilePath;
                        fillrectDataRoot.ImageRealHeight = imageHTemp;
                        fillrectDataRoot.ImageRealWidth = imageWTemp;
                    }
                    if (!string.IsNullOrEmpty(backgroundColor))
                    {
                        fillrectDataRoot.BackgroundColor = backgroundColor;
                    }
                    // The corners are kept in rootCanvas coordinates, as MoveSpotWindow sets them.
                    fillrectDataRoot.LeftPointX = DrawRectStartPoint.X;
                    fillrectDataRoot.LeftPointY = DrawRectStartPoint.Y;
                    fillrectDataRoot.RightPointX = DrawRectEndPoint.X;
                    fillrectDataRoot.RightPointY = DrawRectEndPoint.Y;
                    FillRectDataHelper.AddDrawings(fillrectDataRoot, UserPaintObjects, mainCanvas, matrix, drawRect);
                    SaveAction?.Invoke(fillrectDataRoot);
                    // The window closes only after SaveAction has returned.
                    btn_Close_Click(sender, e);
                }), DispatcherPriority.Render);
            });
        }

        #region ICardPlayer

        public bool HasNext()
        {
            // A temporary mask has nothing to play.
            if (maskViewModel.IsTempModel)
            {
                return false;
            }
            // Playable shapes are shown as a rect, not removed and given an order; -1 means none.
            // Next exists until indexPlay reaches their count.
            int allCount = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.Order != -1).Count();
            return allCount != 0 && indexPlay != allCount;
        }

        public void PlayNext()
        {
            PlayShowModel();
        }

        public bool HasPrevious()
        {
            int allCount = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.Order != -1).Count();
            // Previous exists while at least one shape has been played.
            return allCount != 0 && indexPlay > 0;
        }

        public void PlayPrevious()
        {
            PlayShowModelBack();
        }

        public void CloseWin()
        {
            this.Close();
        }

        public void ZoomIn()
        {
        }

        public void ZoomOut()
        {
        }

        public void RotationLeft()
        {
        }

        public void RotationRight()
        {
        }

        #endregion
    }
}
