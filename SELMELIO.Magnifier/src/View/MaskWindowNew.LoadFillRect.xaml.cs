/*
 * Resolves a fill-rect data set's cover image to a readable file, fits the image into the screen
 * work area, and then shows it in the mask window with the drawn shapes rendered on top. A
 * background task finds or downloads the file, measures the image, computes the on-screen size and
 * rescales polygon points, then leaves its results in window fields (tempFile, width96, height96,
 * localImagePath). A continuation marshals to the UI dispatcher to cut the mask hole, place the
 * canvas, background image, scroll bar and toolbar, and set the view model flags. The shapes are
 * loaded last, in a separate Render-priority dispatch, from the serialized and compressed data. A
 * fault in the background task is logged and the UI step is skipped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;


using SELMELIO.Models;


using SELMELIO.Logs;
using Newtonsoft.Json;
using SELMELIO.Utilities;
using Microsoft.Expression.Interactivity.Layout;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using SELMELIO.Enums;
using System.Windows.Interactivity;
using SELMELIO.HttpProxy.Files;
using System.Net.NetworkInformation;
using SELMELIO.Windows.BaseConstants;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : SELMELIO.Windows.View.FrameworkBaseWindow, IDisposable, SELMELIO.Models.Interface.ICardPlayer
    {
        /// <summary>
        /// Returns at once while the work runs asynchronously; the code expects fillRectData, its
        /// DataList and its CoverImage to be non-null because all three are read directly.
        /// </summary>
        public void LoadFillRectData(FillRectDataRoot fillRectData)
        {
            Task.Factory.StartNew(() =>
                {
                    // Excute pre processing tasks
                    baseObjectCount = fillRectData.DataList.Count;
                    // These become the displayed image size in WPF units and are copied into
                    // width96 and height96 at the end of the task.
                    double width;
                    double height;

                    //尝试下载网络图片到本地
                    if (!isEmbedResource)
                    {
                        //只有在本地图片不存在的情况才会下载网络图片
                        if (!File.Exists(tempFile))
                        {

                            //文件是一个url
                            if (fillRectData.CoverImage.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
                            {
                                // Download happens only when the image is not an embedded
                                // resource, tempFile does not exist yet and CoverImage starts with
                                // "http" in any case; otherwise a non-URL cover is used as the
                                // path itself.
                                DEBUGOutput("网络图片");
                                using (WebClient webClient = new WebClient())
                                {
                                    //移除youku图片client_id 里的参数不然下载不了！
                                    string imgaUri = fillRectData.CoverImage.Contains("client_id") ? fillRectData.CoverImage.Split(new string[] { "client_id" }, StringSplitOptions.RemoveEmptyEntries)[0] : fillRectData.CoverImage;
                                    DEBUGOutput("下载图片");
                                    // The dateTime field holds the start time so the elapsed
                                    // seconds of the download can be logged.
                                    dateTime = DateTime.Now;
                                    webClient.DownloadFile(imgaUri, tempFile);
                                    DEBUGOutput(string.Format("下载完成,耗时：{0}秒", DateTime.Now.Subtract(dateTime).TotalSeconds));
                                    webClient.Dispose();
                                }
                            }
                            else
                            {
                                tempFile = fillRectData.CoverImage;
                            }


                        }


                    }
                    else
                    {
                        // An embedded cover that already exists as a file is used unchanged.
                        if (File.Exists(fillRectData.CoverImage))
                        {
                            tempFile = fillRectData.CoverImage;
                        }
                        else
                        {
                            // Covers with these prefixes map under SdkDirectory\Data\AESENC, and
                            // every other name maps under SdkDirectory\Data. A trailing "?" left
                            // by the client_id cut is dropped, and every "\21" becomes "21"
                            // because Path.Combine returns a rooted second argument, such as one
                            // starting with a backslash, in place of the combined path.
                            if (fillRectData.CoverImage.StartsWith("\\21") || fillRectData.CoverImage.StartsWith("21\\"))
                            {
                                string imgaUri = fillRectData.CoverImage.Contains("client_id") ? fillRectData.CoverImage.Split(new string[] { "client_id" }, StringSplitOptions.RemoveEmptyEntries)[0] : fillRectData.CoverImage;
                                if (imgaUri.EndsWith("?"))
                                {
                                    imgaUri = imgaUri.Substring(0, imgaUri.Length - 1);
                                }
                                tempFile = System.IO.Path.Combine(BaseConstant.SdkDirectory, @"Data\AESENC", imgaUri.Replace("\\21", "21"));
                            }
                            else
                                tempFile = System.IO.Path.Combine(BaseConstant.SdkDirectory, @"Data", fillRectData.CoverImage);
                        }
                        // Removes a query string from the local path, e.g. "…\Data\img.png?v=2"
                        // becomes "…\Data\img.png".
                        if (!tempFile.StartsWith("http"))
                        {
                            //去掉url的参数
                            if (tempFile.Contains("?"))
                            {
                                tempFile = tempFile.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)[0];
                            }
                        }

                    }

                    //图片真实像素
                    if (fillRectData.ImageRealHeight <= 0 || fillRectData.ImageRealWidth <= 0)
                    {
                        // A default Size is 0x0, which stays the result only if neither branch
                        // below assigns one.
                        System.Drawing.Size imageSize = new System.Drawing.Size();

                        // Plain files are measured directly, while embedded resources are read
                        // through FileDecryptedStream and measured from their bitmap info.
                        if (!isEmbedResource)
                        {
                            imageSize = SELMELIO.Utilities.ImageHelper.GetDimensions(tempFile);
                        }
                        else
                        {
                            using (FileDecryptedStream fileStream = new FileDecryptedStream(File.OpenRead(tempFile)))
                            {
                                BitmapInfo bitmapInfo = ImageHelper.GetBitmapInfo(fileStream);
                                imageSize = new System.Drawing.Size(bitmapInfo.PixelWidth, bitmapInfo.PixelHeight);

                            }
                        }

                        // Writing the measured size back into fillRectData means it is also
                        // carried in the JSON serialized for rendering later.
                        fillRectData.ImageRealWidth = imageSize.Width;
                        fillRectData.ImageRealHeight = imageSize.Height;

                        imageWTemp = fillRectData.ImageRealWidth;
                        imageHTemp = fillRectData.ImageRealHeight;

                    }

                    // A missing rect size is taken from the two corner points, e.g. (10,20) and
                    // (310,220) give 300x200.
                    if ((fillRectData.RectHeight == 0 || fillRectData.RectWidth == 0))
                    {
                        fillRectData.RectWidth = Math.Abs(fillRectData.LeftPointX - fillRectData.RightPointX);
                        fillRectData.RectHeight = Math.Abs(fillRectData.LeftPointY - fillRectData.RightPointY);
                    }

                    // 客户端电脑工作区的width

                    width = 0;
                    height = 0;
                    // WorkArea is the desktop minus the taskbar, so the image is fitted to the
                    // usable area.
                    double scrrenW = SystemParameters.WorkArea.Width;
                    double screenH = SystemParameters.WorkArea.Height;
                    double imageRealW = fillRectData.ImageRealWidth;

                    //截屏区域的高
                    double imageRealH = fillRectData.ImageRealHeight;

                    //长截图打开
                    if (fillRectData.IsLongShootImage & isShowModel)
                    {
                        // Long screenshots are only width-limited, so the height can exceed the
                        // screen. For example, 2400x6000 on a 1920-wide area gives 1920x4800,
                        // which is what later enables the scroll bar.
                        if (imageRealW > scrrenW)
                        {
                            width = scrrenW;
                        }
                        else
                        {
                            width = imageRealW;
                        }

                        height = width * (imageRealH / imageRealW);
                    }
                    else
                    {
                        //图片的原始像素小于工作屏幕 则工作屏幕的 宽和高比图片大
                        if (imageRealW <= scrrenW && imageRealH <= screenH)
                        {
                            width = imageRealW;
                            height = imageRealH;

                        }
                        //如果工作宽度 < 图片原始 width 并且 工作高度 > 图片原始 height 那么 剪切区域的宽度是screnW
                        else if (imageRealW >= scrrenW && imageRealH <= screenH)
                        {
                            width = scrrenW;
                            height = width * (imageRealH / imageRealW); //按照比例设置控件的高度 
                        }
                        //如果工作宽度 > 图片原始 width 并且 工作高度 < 图片原始 height 那么 剪切区域的高度是screnH
                        else if (imageRealW < scrrenW && imageRealH >= screenH)
                        {
                            height = screenH;
                            width = height * (imageRealW / imageRealH);  //按照比例设置控件的宽度 
                        }
                        //根据工作屏幕和截图的比例设定 较小方
                        else
                        {
                            // When both sides exceed the area, the ratios decide which side is
                            // clamped. For example, 4000x3000 (1.33) against 1920x1040 (1.85)
                            // clamps the height to 1040 and gives a width of about 1386.7.
                            double workPageRate = imageRealW / imageRealH;
                            double maskSize = scrrenW / screenH;
                            if (maskSize > workPageRate)
                            {
                                height = screenH;
                                width = height * (imageRealW / imageRealH);  //按照比例设置控件的宽度 
                            }
                            else
                            {
                                width = scrrenW;
                                height = width * (imageRealH / imageRealW); //按照比例设置控件的高度 
                            }
                        }

                    }

                    // Stored in a field for later use; the brush applied in the UI step is built
                    // from fillRectData.BackgroundColor directly.
                    backgroundColor = fillRectData.BackgroundColor;


                    //重置相对坐标计算
                    foreach (FillRectDataModel model in fillRectData.DataList)
                    {
                        // The scale maps displayed size back to rect size, e.g. a 300-wide rect
                        // shown 1200 wide gives a WidthScale of 0.25.
                        model.WidthScale = fillRectData.RectWidth / width;                  //图片文件在这个展示层 的width
                        model.HeightScale = fillRectData.RectHeight / height;             //图片文件在这个展示层 的height

                        //解析出多边形的点
                        if (model.UserOperate == UserDrawOpreateType.Polygon)
                        {
                            // Each parsed point is shifted by the model's LeftPointX/Y and divided
                            // by the rect size to get a 0..1 fraction. The loop below then
                            // multiplies it by the displayed size. For example, point (50,20),
                            // offset (100,80), rect 300x200 and display 1200x800 give (0.5,0.5)
                            // and then (600,400).
                            List<Point> pointlist = new List<Point>();
                            if (!string.IsNullOrEmpty(model.PathGeometryData))
                            {
                                pointlist = mainCanvas.GetPointsFromString(model.PathGeometryData);
                                model.PagePoint = new List<PolygonPointModel>();
                                for (int i = 0; i < pointlist.Count; i++)
                                {
                                    var iPoint = pointlist[i];
                                    PolygonPointModel iPolygonPointModel = new PolygonPointModel();
                                    //按照截图区域百分比计算
                                    iPoint = new Point((iPoint.X + model.LeftPointX) / fillRectData.RectWidth, (iPoint.Y + model.LeftPointY) / fillRectData.RectHeight);
                                    iPolygonPointModel.PointX = iPoint.X;
                                    iPolygonPointModel.PointY = iPoint.Y;
                                    model.PagePoint.Add(iPolygonPointModel);
                                }
                            }


                            // Runs even when PathGeometryData is empty, so any PagePoint values
                            // already present are scaled as fractions; in that case PagePoint must
                            // be non-null.
                            for (int i = 0; i < model.PagePoint.Count; i++)
                            {
                                PolygonPointModel iPoint = model.PagePoint[i];
                                iPoint.PointX = iPoint.PointX * width;    //按照矩形比例
                                iPoint.PointY = iPoint.PointY * height;

                            }


                        }


                    }

                    // If the resolved path is not a file, CoverImage itself is used as the local
                    // path.
                    if (!File.Exists(tempFile))
                    {
                        tempFile = fillRectData.CoverImage;
                    }
                    // These fields pass the results to the continuation and to other members of
                    // the window.
                    width96 = width;
                    height96 = height;
                    imageFilePath = fillRectData.CoverImage;
                    localImagePath = tempFile;
                }).ContinueWith(t =>
                {
                    // ContinueWith runs whether or not the task faulted; on a fault only the error
                    // is logged and nothing on screen changes.
                    if (t.IsFaulted)
                    {
                        LogHelper.Instance.Error(" View/MaskWindowNew.LoadFillRectData:" + t.Exception);
                        return;
                    }
                    try
                    {
                    // Dispatcher.Invoke blocks this thread until the UI work finishes and rethrows
                    // its exceptions, which the outer catch logs.
                    this.Dispatcher.Invoke(new Action(() =>
                        {
                            // Detaches the mouse-move handler so it no longer reacts while the
                            // loaded image is shown.
                            this.PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
                            if(isLongShoot & isShowModel)
                            {
                                //提示可以滚动
                                if(height96 > SystemParameters.WorkArea.Height)
                                {
                                    // longImageHeight is the pixels scrolled per unit of the
                                    // 0..100 bar; for example, a height of 4800 on a 1080 screen
                                    // gives 37.2. The bar is placed as a 10-unit strip at the
                                    // right edge.
                                    longImageHeight = (height96 - SystemParameters.PrimaryScreenHeight) / 100;
                                    longImageScrollBar.SetValue(Canvas.LeftProperty, SystemParameters.WorkArea.Width - 10);
                                    longImageScrollBar.Width = 10;
                                    longImageScrollBar.Height = SystemParameters.PrimaryScreenHeight;
                                    longImageScrollBar.Value = 0;
                                    longImageScrollBar.Maximum = 100;
                                    longImageScrollBar.Visibility = Visibility.Visible;

                                }
                            }
                            DEBUGOutput("继续");
                            // The toolbar is hidden in show mode and visible in edit mode.
                            toolBar.Visibility = isShowModel ? Visibility.Hidden: Visibility.Visible;
                            //记录是否屏幕绘制成功
                            isDrawRectCompleted = true;

                            // Show mode and edit mode are set as exact opposites, and Save As is
                            // hidden in both.
                            maskViewModel.IsTempModel = false;
                            maskViewModel.IsShowMode = isShowModel;
                            maskViewModel.IsEditModel = !isShowModel;
                            maskViewModel.SaveAsToVisibility = Visibility.Collapsed;



                            //快照模式 不能编辑
                            if (isShowModel)
                            {
                                mainCanvas.EditingMode = InkCanvasEditingMode.None;
                            }

                            // BrushConverter parses the color string; an unparsable value throws
                            // and ends up in the outer catch.
                            mainPath.Fill = (Brush)new BrushConverter().ConvertFrom(fillRectData.BackgroundColor);

                            rootCanvas.Background = mainPath.Fill;

                            // Centers the image in the work area, e.g. (1920 − 1386.7) / 2 gives a
                            // left of about 266.7.
                            double left = (SystemParameters.WorkArea.Width - width96) / 2;
                            double top = (SystemParameters.WorkArea.Height - height96) / 2;

                            //长截图 不居中显示
                            if (fillRectData.IsLongShootImage & isShowModel)
                            {
                                // A long screenshot starts at the top so that scrolling moves down
                                // through it.
                                top = 0;
                            }
                            drawRectStartPoint = new Point(left, top);



                            drawRectEndPoint = new Point(drawRectStartPoint.X + width96, drawRectStartPoint.Y + height96);





                            drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);

                            // Excluding drawRect from oriRectGeometry leaves a hole in the mask
                            // exactly where the image sits.
                            mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                            // The canvas gets the hole's size and position so drawn shapes line up
                            // with the image.
                            mainCanvas.Width = width96;
                            mainCanvas.Height = height96;
                            // The toolbar is positioned from the bottom-right corner of the image
                            // rectangle.
                            RefreshTooBarPosion(drawRectEndPoint);
                            mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                            mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                            mainCanvas.Visibility = Visibility.Visible;

                            mainCanvas.SnapsToDevicePixels = true;



                            //设置boxMaskControl

                            BitmapImage bitmapImage = new BitmapImage();

                            // With OnLoad caching, EndInit reads all pixels, so the stream can be
                            // closed when the using block ends. The image is decoded at the
                            // truncated display size, and Freeze makes the bitmap immutable.
                            using (var fileStream = new FileDecryptedStream(new FileStream(tempFile, FileMode.Open, FileAccess.Read, FileShare.Read)))
                            {
                                fileStream.Position = 0;
                                bitmapImage.BeginInit();
                                bitmapImage.StreamSource = fileStream;
                                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                                //设置图片显示的最大尺寸
                                bitmapImage.DecodePixelHeight = (int)height96;
                                bitmapImage.DecodePixelWidth = (int)width96;
                                bitmapImage.EndInit();
                                bitmapImage.Freeze();

                            }





                            // backgroundGrid shows the image in the same rectangle, behind the
                            // canvas that is made transparent below.
                            backgroundGrid.Visibility = Visibility.Visible;
                            backgroundGrid.Width = mainCanvas.Width;
                            backgroundGrid.Height = mainCanvas.Height;
                            backgroundGrid.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                            backgroundGrid.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                            backgroundGrid.Background = new ImageBrush(bitmapImage);



                            // UpdateLayout forces the new sizes and positions to be measured
                            // before the canvas background changes and the shapes load.
                            UpdateLayout();
                            //设置为透明的背景
                            mainCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;

                            bitmapImage = null;
                            // The queued call runs only after this Invoke callback returns, so its
                            // exceptions are caught and logged inside it rather than by the outer
                            // catch.
                            mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                                {

                                    try
                                    {
                                       
                                        // Rendering is skipped for an empty list. Otherwise the
                                        // whole fillRectData, including the sizes, scales and
                                        // points set above, is serialized, compressed and loaded
                                        // into the canvas's asset loader, which is timed for the
                                        // debug log.
                                        if (fillRectData.DataList.Count > 0)
                                        {
                                            DEBUGOutput(string.Format("渲染开始{0}个数据", fillRectData.DataList.Count));
                                            using (MemoryStream ms = new MemoryStream(JsonApi.JsonStringCompress(JsonConvert.SerializeObject(fillRectData))))
                                            {
                                                Stopwatch sw = new Stopwatch();
                                                sw.Start();
                                                mainCanvas.davinci.LoadDavinciAsset(ms);
                                                sw.Stop();
                                                LogHelper.Instance.Debug(string.Format("渲染完毕:{0}秒", sw.Elapsed.TotalSeconds));
                                            }
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {
                                        LogHelper.Instance.Error(" View/MaskWindowNew.LoadFillRectData:" + ex.Message + ex.StackTrace);

                                    }


                                }), DispatcherPriority.Render, null);


                        }));
                    }
                    catch (System.Exception ex)
                    {
                        // Catches failures in the UI step, such as a bad color string or an
                        // unreadable image file.
                        LogHelper.Instance.Error(" View/MaskWindowNew.LoadFillRectData:" + ex.Message + ex.StackTrace);
                    }



                });



        }
    }
}
