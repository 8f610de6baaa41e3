/*
 * Shows a saved cover image with its fill shapes over the mask window. A background task checks
 * that the image file exists, fills in any missing image and region sizes, fits and centres the
 * region in the work area when full screen, and turns each polygon's points into pixel coordinates
 * for the display size. It passes its results to the continuation through the captured
 * width96/height96 and the fields imageFilePath, targetScreenX/Y and backgroundColor. On the UI
 * thread, the continuation restores the window, positions it and, through a short timer, draws the
 * fill data on mainCanvas. If the task faults, the image is missing or a size is not positive, the
 * window is only restored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SELMELIO.Models;
using SELMELIO.Enums;
using SELMELIO.Windows;
using ZenlaNix.SpotLight.UserControls;
using SELMELIO.Logs;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.Utilities;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// Interaction logic for MaskWindowNew.xaml
    /// </summary>
    public partial class MaskWindowNew : IDisposable
    {
        private static object orderLocker = new object();

        #region 使用自定义方式覆盖文件内容
        /// <summary>
        /// 使用自定义方式覆盖文件内容
        /// </summary>
        /// <param name="fillRectData"></param>
        /// <param name="isFullScreen">是否是全屏，是：居中显示</param>
        /// <returns></returns>
        public void ShowFillMaskData(FillRectDataRoot fillRectData, bool isFullScreen)
        {
            // These stay 0 when the task returns early, which tells the continuation to skip
            // drawing.
            double width96 = 0;
            double height96 = 0;

            Task.Factory.StartNew(() =>
            {
                if (!File.Exists(fillRectData.CoverImage))
                {
                    Console.WriteLine("图片不存在");
                    return;
                }

                // The real image size is read from the file only when it is missing, and only then
                // copied to imageWTemp/imageHTemp.
                if (fillRectData.ImageRealHeight <= 0 || fillRectData.ImageRealWidth <= 0)
                {
                    System.Drawing.Size s = new System.Drawing.Size();
                    s = ImageHelper.GetDimensions(fillRectData.CoverImage);
                    fillRectData.ImageRealWidth = s.Width;
                    fillRectData.ImageRealHeight = s.Height;
                    this.imageWTemp = fillRectData.ImageRealWidth;
                    this.imageHTemp = fillRectData.ImageRealHeight;
                }
                // A missing region size comes from the two corner points: for example, (100,50)
                // and (500,350) give 400 by 300.
                if (fillRectData.RectHeight == 0 || fillRectData.RectWidth == 0)
                {
                    fillRectData.RectWidth = Math.Abs(fillRectData.LeftPointX - fillRectData.RightPointX);
                    fillRectData.RectHeight = Math.Abs(fillRectData.LeftPointY - fillRectData.RightPointY);
                }

                var currentW = Math.Abs(fillRectData.LeftPointX - fillRectData.RightPointX);
                var currentH = Math.Abs(fillRectData.LeftPointY - fillRectData.RightPointY);
                var r = currentW / currentH;//当前图片比例
                System.Windows.Point LeftPoint = new System.Windows.Point(fillRectData.LeftPointX, fillRectData.LeftPointY);

                if (isFullScreen)
                {
                    // The smaller ratio is used so the region fits the work area. For example,
                    // 400x300 on a 1920x1040 area gives s1=4.8 and s2≈3.47, so the result is
                    // 1386.67x1040 at (266.67, 0). Negative offsets are clamped to 0.
                    var s1 = System.Windows.SystemParameters.WorkArea.Width / currentW;
                    var s2 = System.Windows.SystemParameters.WorkArea.Height / currentH;
                    var s = s1 > s2 ? s2 : s1;//如果宽的比例小于高，那么高度填充满屏幕

                    currentH = currentH * s;
                    currentW = r * currentH;
                    var xx = System.Windows.SystemParameters.WorkArea.Width / 2;
                    var yy = System.Windows.SystemParameters.WorkArea.Height / 2;
                    LeftPoint = new System.Windows.Point(xx - currentW / 2 < 0 ? 0 : (xx - currentW / 2), yy - currentH / 2 < 0 ? 0 : (yy - currentH / 2));
                }

                this.backgroundColor = fillRectData.BackgroundColor;
                double tempw = 0;
                double temph = 0;
                // The task runs off the UI thread, so the canvas size is read through the
                // Dispatcher. It is used only for the points that are not full screen.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    tempw = this.mainCanvas.ActualWidth;
                    temph = this.mainCanvas.ActualHeight;
                }));

                foreach (FillRectDataModel item in fillRectData.DataList)
                {
                    // This is the ratio of the stored region to the displayed size. In the
                    // full-screen example above, it is 400/1386.67 ≈ 0.29.
                    item.WidthScale = fillRectData.RectWidth / currentW;
                    item.HeightScale = fillRectData.RectHeight / currentH;

                    if (item.UserOperate == UserDrawOpreateType.DrawPolygon)
                    {
                        List<System.Windows.Point> polygonPoints = new List<System.Windows.Point>();
                        if (!string.IsNullOrEmpty(item.PathGeometryData))
                        {
                            // PagePoint is rebuilt from the path data. Each point is offset by the
                            // item's left point and divided by the region size, giving a fraction
                            // of the region.
                            polygonPoints = this.mainCanvas.GetPointsFromString(item.PathGeometryData);

                            item.PagePoint = new List<PolygonPointModel>();
                            for (int i = 0; i < polygonPoints.Count; i++)
                            {
                                var localPoint = polygonPoints[i];//当前的点的坐标
                                PolygonPointModel model = new PolygonPointModel();//写入的点的坐标

                                if (isFullScreen)//比例计算
                                {
                                    localPoint = new System.Windows.Point((localPoint.X + item.LeftPointX) / fillRectData.RectWidth, (localPoint.Y + item.LeftPointY) / fillRectData.RectHeight);
                                }
                                else
                                {
                                    // The canvas coordinates are first scaled to region size. For
                                    // example, with an 800-wide canvas, a 400-wide region, X=200
                                    // and LeftPointX=10: (200*0.5+10)/400 = 0.275.
                                    localPoint = new System.Windows.Point(((localPoint.X * (fillRectData.RectWidth / tempw)) + item.LeftPointX) / fillRectData.RectWidth, ((localPoint.Y * (fillRectData.RectHeight / temph)) + item.LeftPointY) / fillRectData.RectHeight);
                                }

                                model.PointX = localPoint.X;//保存比例
                                model.PointY = localPoint.Y;
                                item.PagePoint.Add(model);
                            }
                        }

                        // The fractions are multiplied in place into pixels of the displayed size.
                        // When the path data is empty, the values already in PagePoint are
                        // multiplied as they stand.
                        for (int i = 0; i < item.PagePoint.Count; i++)
                        {
                            PolygonPointModel point = item.PagePoint[i];//输出像素计算
                            point.PointX *= currentW;
                            point.PointY *= currentH;
                        }
                    }
                }

                width96 = currentW;
                height96 = currentH;
                // The continuation reads these fields to place the window.
                this.imageFilePath = fillRectData.CoverImage;
                this.targetScreenX = LeftPoint.X;
                this.targetScreenY = LeftPoint.Y;
            }).ContinueWith(task =>
            {
                if (task.IsFaulted || width96 <= 0 || height96 <= 0)
                {
                    if (task.IsFaulted)
                    {
                        Console.WriteLine(task.Exception);
                    }
                    this.Dispatcher.Invoke(new Action(() => this.WindowState = WindowState.Normal));
                    return;
                }

                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Setting Enabled starts the timer. The handler disables it after its first
                    // run, so the drawing happens once. Because the handler calls
                    // Dispatcher.Invoke and the UI thread is busy in this block, the drawing runs
                    // only after the window has been restored and positioned below.
                    System.Timers.Timer t = new System.Timers.Timer();
                    t.Enabled = true;
                    t.Interval = 10;//执行间隔时间,单位为毫秒
                    t.AutoReset = true;//设置是执行一次（false）还是一直执行(true)；  
                    t.Elapsed += new System.Timers.ElapsedEventHandler((sender, args) =>
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.mainCanvas.isDrawOk = false;
                            this.mainCanvas.DrawFillData(fillRectData.CoverImage, width96, height96);
                        }));

                        t.Enabled = false;//设置是否执行System.Timers.Timer.Elapsed事件；  
                        t = null;
                    });//到达时间的时候执行事件；  
                    Thread.Sleep(10);
                    t.Start();

                    this.WindowState = WindowState.Normal;//恢复原状
                    // The region, the cover (full screen) and the saved ink and shapes are laid
                    // out where the task above put them (targetScreenX/Y, width96 by height96).
                    SetMaskWindowNewPosition(fillRectData, isFullScreen, width96, height96);
                }));
            });
        }
        #endregion
    }
}
