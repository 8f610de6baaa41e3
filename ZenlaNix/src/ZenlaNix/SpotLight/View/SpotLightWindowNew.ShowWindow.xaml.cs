/*
 * Prepares and shows a saved capture inside the spotlight window. Work runs in two stages: a
 * background task finds the cover image file, sizes it to fit the screen work area and rescales
 * the saved shapes, then a continuation on the UI dispatcher builds the mask, canvas, background
 * image and scroll bar from those results. The two stages share the captured locals tempFile,
 * width96 and height96, plus window fields such as backgroundColor, imageWTemp and imageFilePath.
 * The UI stage runs only after the background task finishes without a fault.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using SELMELIO.Models;
using SELMELIO.Controls;
using SELMELIO.Enums;
using SELMELIO.Utilities;
using SELMELIO.Windows.BaseConstants;
using SELMELIO.HttpProxy.Files;
using System.Net;
using System.Windows.Threading;
using SELMELIO.Logs;
using System.Threading.Tasks;
using System.Windows.Shell;
using System.Windows.Interactivity;
using System.Windows.Media.Effects;
using SELMELIO.DataAnalytics;
using SELMELIO.Windows.View;

namespace ZenlaNix.SpotLight.View
{
    public partial class SpotLightWindowNew : FrameworkBaseWindow
    {
        public void ShowWindow(FillRectDataRoot fillRectData, bool isShowModel)
        {
            // The field keeps the mode for other members of the window, while the lambdas below
            // use the parameter of the same name.
            this.isShowModel = isShowModel;
            using (ortc = new OperationRecordTimeConsume("继续截图", true, true))
            {
                // The timing record carries the capture's base IDs.
                ortc.BaseIDList = fillRectData.BaseIDList;

                // Starts empty so File.Exists fails below and the non-embedded branch always sets
                // a path.
                var tempFile = "";
                DateTime dateTime = new DateTime();

                // Both flags stay false until the UI stage finishes laying out the capture;
                // isDrawRectCompleted is set back to true there.
                RefreshTooBarPosionWhenMove = false;
                isDrawRectCompleted = false;

                // Written by the background task and read by the continuation; ContinueWith makes
                // sure the writes are done before the reads.
                double width96 = 0;
                double height96 = 0;

                Task.Factory.StartNew(() =>
                {
                    this.baseObjectCount = fillRectData.DataList.Count;

                    if (!isEmbedResource)
                    {
                        if (!File.Exists(tempFile))
                        {
                            // An http or https cover image (any letter case) is downloaded to a
                            // new temp file, and any other value is used as a local path.
                            if (fillRectData.CoverImage.StartsWith("http", StringComparison.CurrentCultureIgnoreCase)) // 网络地址只下载
                            {
                                DEBUGOutput("网络图片");
                                tempFile = Path.GetTempFileName();
                                using (WebClient webClient = new WebClient())
                                {
                                    DEBUGOutput("下载图片");
                                    dateTime = DateTime.Now;
                                    webClient.DownloadFile(fillRectData.CoverImage, tempFile);
                                    DEBUGOutput(string.Format("下载完成,耗时：{0}秒", DateTime.Now.Subtract(dateTime).TotalSeconds));
                                    webClient.Dispose();
                                }
                            } else
                            {
                                tempFile = fillRectData.CoverImage;
                            }
                        }
                    } else
                    {
                        // Embedded resources are looked up in order: an existing path as given,
                        // then the encrypted data folder for names starting with "\21" or "21\",
                        // then the plain data folder.
                        if (File.Exists(fillRectData.CoverImage))
                        {
                            tempFile = fillRectData.CoverImage;
                        } else if (fillRectData.CoverImage.StartsWith(@"\21") || fillRectData.CoverImage.StartsWith(@"21\"))
                        {
                            // Removing the backslash in "\21" keeps Path.Combine from treating the
                            // segment as rooted, which would drop the SDK directory.
                            tempFile = Path.Combine(BaseConstant.SdkDirectory, @"Data\AESENC", fillRectData.CoverImage.Replace(@"\21", "21"));
                        } else
                        {
                            tempFile = Path.Combine(BaseConstant.SdkDirectory, @"Data", fillRectData.CoverImage);
                        }
                    }

                    // Pixel size is read from the file only when the stored size is missing;
                    // encrypted resources are read through a decrypting stream.
                    if (fillRectData.ImageRealHeight <= 0 || fillRectData.ImageRealWidth <= 0)
                    {
                        System.Drawing.Size imgSize = new System.Drawing.Size();
                        if (!isEmbedResource)
                        {
                            imgSize = ImageHelper.GetDimensions(tempFile);
                        } else
                        {
                            using (var fileStream = new FileDecryptedStream(File.OpenRead(tempFile)))
                            {
                                BitmapInfo imgInfo = ImageHelper.GetBitmapInfo(fileStream);
                                imgSize = new System.Drawing.Size(imgInfo.PixelWidth, imgInfo.PixelHeight);
                            }
                        }

                        fillRectData.ImageRealWidth = imgSize.Width;
                        fillRectData.ImageRealHeight = imgSize.Height;

                        imageWTemp = fillRectData.ImageRealWidth;
                        imageHTemp = fillRectData.ImageRealHeight;
                    }

                    // A missing capture size is taken from the distance between the two corner
                    // points.
                    if (fillRectData.RectHeight == 0 || fillRectData.RectWidth == 0)
                    {
                        fillRectData.RectWidth = Math.Abs(fillRectData.LeftPointX - fillRectData.RightPointX);
                        fillRectData.RectHeight = Math.Abs(fillRectData.LeftPointY - fillRectData.RightPointY);
                    }

                    /*计算用于表示截取区域的大小*/
                    double rectWidth96 = 0;
                    double rectHeight96 = 0;

                    double screenWidth = SystemParameters.WorkArea.Width;
                    double screenHeight = SystemParameters.WorkArea.Height;

                    double imageWidth96 = fillRectData.ImageRealWidth;
                    double imageHeight96 = fillRectData.ImageRealHeight;

                    // Long captures in show mode are only limited by width, so their height may go
                    // past the screen and is scrolled later. For example, a 1000x5000 image on a
                    // 1920-wide work area stays at 1000x5000.
                    if (fillRectData.IsLongShootImage && isShowModel)
                    {
                        if (imageWidth96 > screenWidth)
                        {
                            rectWidth96 = screenWidth;
                        }
                        else
                        {
                            rectWidth96 = imageWidth96;
                        }
                        rectHeight96 = rectWidth96 * (imageHeight96 / imageWidth96);
                    }
                    else
                    {
                        // Otherwise the image is fitted inside the work area while keeping its
                        // aspect ratio. For example, a 3000x1000 image on a 1920x1040 area takes
                        // the second branch and becomes 1920x640.
                        if (imageWidth96 <= screenWidth && imageHeight96 <= screenHeight)
                        {
                            rectWidth96 = imageWidth96;
                            rectHeight96 = imageHeight96;
                        }
                        else if (imageWidth96 >= screenWidth && imageHeight96 <= screenHeight)
                        {
                            rectWidth96 = screenWidth;
                            rectHeight96 = rectWidth96 * (imageHeight96 / imageWidth96);
                        }
                        else if (imageWidth96 < screenWidth && imageHeight96 >= screenHeight)
                        {
                            rectHeight96 = screenHeight;
                            rectWidth96 = rectHeight96 * (imageWidth96 / imageHeight96);
                        }
                        else
                        {
                            // When both sides are too large, the side that fills the screen first
                            // wins. For example, 4000x3000 has ratio 1.33 and a 1920x1040 screen
                            // has 1.85, so the height is set to 1040 and the width becomes about
                            // 1387.
                            double oriScale = imageWidth96 / imageHeight96;
                            double screenScale = screenWidth / screenHeight;
                            if (screenScale > oriScale)
                            {
                                rectHeight96 = screenHeight;
                                rectWidth96 = rectHeight96 * (imageWidth96 / imageHeight96);
                            }
                            else
                            {
                                rectWidth96 = screenWidth;
                                rectHeight96 = rectWidth96 * (imageHeight96 / imageWidth96);
                            }
                        }
                    }

                    backgroundColor = fillRectData.BackgroundColor;

                    foreach (var item in fillRectData.DataList)
                    {
                        // The scales are the ratio of the original capture size to the displayed
                        // size. For example, 3000 / 1920 gives 1.5625.
                        item.WidthScale = fillRectData.RectWidth / rectWidth96;
                        item.HeightScale = fillRectData.RectHeight / rectHeight96;

                        // Free-selection shapes store their outline points. These are moved into
                        // the coordinates of the displayed rectangle.
                        if (item.UserOperate == UserDrawOpreateType.自由选取)
                        {
                            List<Point> surroundPointList = new List<Point>(); ;
                            if (!string.IsNullOrEmpty(item.PathGeometryData))
                            {
                                surroundPointList = mainCanvas.GetPointsFromString(item.PathGeometryData);
                                item.PagePoint = new List<PolygonPointModel>();
                                for (int j = 0; j < surroundPointList.Count; j++)
                                {
                                    var tempSurroundPoint = surroundPointList[j];

                                    PolygonPointModel polygonPointModelTemp = new PolygonPointModel();
                                    
                                    // Each path point is shifted by the item's own offset and
                                    // divided by the capture size, which gives a fraction of the
                                    // capture area. For example, (100 + 200) / 3000 = 0.1.
                                    tempSurroundPoint = new Point((tempSurroundPoint.X + item.LeftPointX) / fillRectData.RectWidth, (tempSurroundPoint.Y + item.LeftPointY) / fillRectData.RectHeight);
                                    polygonPointModelTemp.PointX = tempSurroundPoint.X;
                                    polygonPointModelTemp.PointY = tempSurroundPoint.Y;
                                    item.PagePoint.Add(polygonPointModelTemp);
                                }
                            }

                            // Every point in PagePoint, whether just parsed or already stored, is
                            // then multiplied by the displayed size. For example, 0.1 x 1920 =
                            // 192.
                            for (int j = 0; j < item.PagePoint.Count; j++)
                            {
                                var tempSurroundPoint = item.PagePoint[j];
                                tempSurroundPoint.PointX = tempSurroundPoint.PointX * rectWidth96;
                                tempSurroundPoint.PointY = tempSurroundPoint.PointY * rectHeight96;
                            }
                        }
                    }

                    // If no readable file was found, the raw cover image value is used as the
                    // path.
                    if (!File.Exists(tempFile))
                    {
                        tempFile = fillRectData.CoverImage;
                    }

                    width96 = rectWidth96;
                    height96 = rectHeight96;
                    this.imageFilePath = fillRectData.CoverImage;
                }).ContinueWith(t =>
                {
                    // A faulted task is only logged, so the window is left without the capture.
                    if (t.IsFaulted)
                    {
                        DEBUGOutput(t.Exception.ToString());
                        return;
                    }
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Stops the mouse-move handling used while choosing a capture area,
                        // because the area is now fixed.
                        PreviewMouseMove -= new MouseEventHandler(MaskWindow_PreviewMouseMove1);

                        if (isLongShoot && isShowModel)
                        {
                            // The scroll bar runs from 0 to 100, so longImageHeight is the scroll
                            // distance for each unit. For example, a height of 3000 on a
                            // 1080-pixel screen gives 19.2.
                            if (height96 > SystemParameters.WorkArea.Height)
                            {
                                this.longImageHeight = (height96 - SystemParameters.PrimaryScreenHeight) / 100;
                                longImageScrollBar.SetValue(Canvas.LeftProperty, SystemParameters.WorkArea.Width - 10);
                                longImageScrollBar.Width = 10;
                                longImageScrollBar.Height = SystemParameters.PrimaryScreenHeight;
                                longImageScrollBar.Value = 0;
                                longImageScrollBar.Maximum = 100;
                                longImageScrollBar.Visibility = Visibility.Visible;
                            }
                        }

                        DEBUGOutput("继续");
                        // Show mode hides the toolbar and turns off ink editing; edit mode keeps
                        // both.
                        toolBar.Visibility = isShowModel ? Visibility.Hidden : Visibility.Visible;
                        this.isDrawRectCompleted = true;
                        maskViewModel.IsTempModel = false;
                        maskViewModel.IsShowMode = isShowModel;
                        maskViewModel.IsEditModel = !isShowModel;
                        maskViewModel.SaveAsToVisibility = Visibility.Collapsed;
                        if (isShowModel)
                        {
                            mainCanvas.EditingMode = InkCanvasEditingMode.None;
                        }
                        // BackgroundColor is a string that BrushConverter parses, and the same
                        // brush fills the window background.
                        mainPath.Fill = (Brush)new BrushConverter().ConvertFrom(fillRectData.BackgroundColor);
                        rootCanvas.Background = mainPath.Fill;

                        // Centers the capture in the work area. Long captures in show mode start
                        // at the top so they can scroll down.
                        double fillBoundLeft = (SystemParameters.WorkArea.Width - width96) / 2;
                        double fillBoundLetTop = (SystemParameters.WorkArea.Height - height96) / 2;
                        if (fillRectData.IsLongShootImage && isShowModel)
                        {
                            fillBoundLetTop = 0f;
                        }
                        drawRectStartPoint = new Point(fillBoundLeft, fillBoundLetTop);
                        drawRectEndPoint = new Point(drawRectStartPoint.X + width96, drawRectStartPoint.Y + height96);
                        drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                        // Cutting the capture rectangle out of the full-window geometry leaves a
                        // mask with a clear hole over the capture.
                        mainPath.Data = Geometry.Combine(this.oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                        mainCanvas.Width = width96;
                        mainCanvas.Height = height96;
                        // The toolbar is placed from the bottom-right corner of the capture.
                        RefreshTooBarPosion(drawRectEndPoint);
                        mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                        mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                        mainCanvas.Visibility = Visibility.Visible;
                        mainCanvas.SnapsToDevicePixels = true;

                        // The image is decoded through the decrypting stream at the displayed
                        // size. OnLoad caching loads the pixels during EndInit, so the stream can
                        // close when the using block ends. Freeze makes the bitmap read-only.
                        var bgImageSource = new BitmapImage();
                        using (var fileStream = new FileDecryptedStream(new FileStream(tempFile, FileMode.Open, FileAccess.Read, FileShare.Read)))
                        {
                            fileStream.Position = 0;
                            bgImageSource.BeginInit();
                            bgImageSource.StreamSource = fileStream;
                            bgImageSource.CacheOption = BitmapCacheOption.OnLoad;
                            bgImageSource.DecodePixelHeight = (int)height96;
                            bgImageSource.DecodePixelWidth = (int)width96;
                            bgImageSource.EndInit();
                            bgImageSource.Freeze();
                        }
                        // The background grid takes the same size and position as the canvas, so
                        // the image sits right under the shapes drawn on it.
                        backgroundGrid.Visibility = Visibility.Visible;
                        backgroundGrid.Width = mainCanvas.Width;
                        backgroundGrid.Height = mainCanvas.Height;
                        backgroundGrid.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                        backgroundGrid.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                        backgroundGrid.Background = new ImageBrush(bgImageSource);

                        // Layout is brought up to date before the saved strokes and shapes are
                        // restored onto the sized canvas.
                        UpdateLayout();
                        mainCanvas.Background = Resources["ParentMainBackgroundMove"] as SolidColorBrush;

                        bgImageSource = null;
                        // 还原保存的墨迹和图形
                        ShowUserPaintObject(fillRectData);
                        mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                        {
                        }), System.Windows.Threading.DispatcherPriority.Render, null);
                    }));
                });
            }
        }
    }
}
