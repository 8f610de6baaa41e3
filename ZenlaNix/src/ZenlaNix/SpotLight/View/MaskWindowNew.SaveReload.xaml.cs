/*
 * Saves the annotations drawn over the selected rectangle into a FillRectDataRoot and rebuilds a
 * temporary image model from saved data. It also handles the toolbar, context-menu and keyboard
 * actions that edit those annotations. Saving hides the live items, stores the ink as Base64,
 * waits, copies the screen area when scaled, and converts each item's canvas position into image
 * coordinates before emptying UserPaintObjects. Loading finds or downloads the cover image on a
 * worker task and builds an image item on the UI thread. A continuation then moves every item to
 * its converted Start point and rewrites the root's rectangle and image size. Playback stepping,
 * line-width changes and arrow or Delete key moves all act on UserPaintObjects, picking the
 * selected or ordered item and usually recording history before changing it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics;
using System.IO;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.Controls.Adorners;
using SELMELIO.Enums;
using SELMELIO.HttpProxy;
using SELMELIO.Models;
using SELMELIO.Utilities;
namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : Window
    {
        /// <summary>
        /// Saves the current mask in two phases: synchronous preparation here (hide items,
        /// serialize ink, clear the canvas), then a delayed block on the UI thread that fills
        /// fillRectDataRoot.DataList. The handler returns before the data is complete.
        /// </summary>
        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            #region 保存

            // isSaveSuccess stays false from here until the last statement of the dispatched
            // block, so any reader that sees true knows DataList, CoverImage and the image size
            // have all been written.
            isSaveSuccess = false;
            // The toolbar and point controls are hidden here, before the delayed screen copy below
            // runs.
            toolBar.Visibility = Visibility.Hidden;
            ShowOrHidePointControl(Visibility.Collapsed);
            // All three drawing toggles are switched off together, so no text, draw or rubber mode
            // stays active while the mask is being saved.
            maskViewModel.IsTextChecked = maskViewModel.IsDrawChecked = maskViewModel.IsRubberChecked = false;
            // The root is created only when missing. An existing root is reused, so any field not
            // written below keeps its earlier value. For example, ImageRealWidth and
            // ImageRealHeight are left as they were when isScaled is false.
            if (fillRectDataRoot == null)
            {
                fillRectDataRoot = new FillRectDataRoot();
            }

            // The matrix is read once, before the delay. The dispatched block uses this same value
            // for CustomClose point normalization and DPIScale, even if it is read again elsewhere
            // later.
            var matrix = VisualHelper.GetTransformFromDevice(rootCanvas);
            // Each item not marked removed is deselected, hidden and has its OrderVisibility
            // collapsed. Removed items are left untouched and are also skipped when DataList is
            // built.
            foreach (var ucItem in UserPaintObjects)
            {
                if (!ucItem.IsRemoved)
                {
                    ucItem.IsUserSelected = false;
                    if (ucItem != null)
                    {
                        ucItem.Visibility = Visibility.Hidden;
                    }
                    ucItem.OrderVisibility = Visibility.Collapsed;
                }
            }

            // StrokeCollection.Save writes the ink in Ink Serialized Format. The bytes are kept as
            // a Base64 string so the whole root can be stored as text.
            if (mainCanvas.Strokes.Count > 0)
            {
                using (var ms = new MemoryStream())
                {
                    mainCanvas.Strokes.Save(ms);
                    // Save leaves the stream at its end, so the position must go back to 0 before
                    // Read; otherwise the byte array would be read from the end and stay empty.
                    ms.Position = 0;
                    var bytes = new byte[ms.Length];
                    ms.Read(bytes, 0, (int)ms.Length);
                    fillRectDataRoot.Strokes = Convert.ToBase64String(bytes);
                }
            }
            else
            {
                // With no strokes, Strokes is set to null rather than left over from a previous
                // save, so an old ink string is never carried forward.
                fillRectDataRoot.Strokes = null;
            }

            // The ink is removed from the canvas only after it has been serialized. The layout and
            // render calls then ask WPF to redraw the canvas without the ink and the hidden items.
            mainCanvas.Strokes.Clear();
            this.UpdateLayout();
            mainCanvas.InvalidateVisual();

            // The worker only sleeps for 500 ms and then queues the rest to the UI thread at
            // Render priority. All reads and writes of fillRectDataRoot, drawRect and
            // UserPaintObjects therefore happen on the UI thread, after the preparation above has
            // had time to render.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);
                mainCanvas.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (isScaled)
                    {
                        #region copy image

                        // When scaled, the drawRect area is copied from the screen. ImageRealWidth
                        // and ImageRealHeight become the bitmap's pixel size, and Scale is bitmap
                        // width over rectangle width, e.g. a 1920-pixel copy of a 960-unit
                        // rectangle gives Scale 2.
                        var image = CopyBitmapFromScreenSnapshot(drawRect.Rect);
                        fillRectDataRoot.ImageRealHeight = image.Height;
                        fillRectDataRoot.ImageRealWidth = image.Width;
                        fillRectDataRoot.Scale = image.Width / drawRect.Rect.Width;
                        // A temp file name gets a .jpg extension, the copy is saved there as JPEG,
                        // the bitmap is disposed, and that path becomes CoverImage.
                        var file = System.IO.Path.GetTempFileName();
                        file = System.IO.Path.ChangeExtension(file, ".jpg");
                        image.Save(file, System.Drawing.Imaging.ImageFormat.Jpeg);
                        image.Dispose();
                        image = null;
                        fillRectDataRoot.CoverImage = file;

                        #endregion
                    }

                    // When no copy was made and the root has no cover image yet, imageFilePath is
                    // used as the cover image. An existing CoverImage is kept as it is.
                    if (string.IsNullOrEmpty(fillRectDataRoot.CoverImage))
                    {
                        fillRectDataRoot.CoverImage = imageFilePath;
                    }

                    // The rectangle corners come from DrawRectStartPoint and DrawRectEndPoint, and
                    // the size from their absolute differences. For example, start (300,200) and
                    // end (100,50) give RectWidth 200 and RectHeight 150, whichever way the
                    // rectangle was dragged.
                    if (isScaled)
                    {
                        fillRectDataRoot.LeftPointX = DrawRectStartPoint.X;
                        fillRectDataRoot.LeftPointY = DrawRectStartPoint.Y;
                        fillRectDataRoot.RightPointX = DrawRectEndPoint.X;
                        fillRectDataRoot.RightPointY = DrawRectEndPoint.Y;
                        fillRectDataRoot.RectWidth = Math.Abs(fillRectDataRoot.LeftPointX - fillRectDataRoot.RightPointX);
                        fillRectDataRoot.RectHeight = Math.Abs(fillRectDataRoot.LeftPointY - fillRectDataRoot.RightPointY);
                    }

                    // These ratios turn canvas units into image pixels. With ImageRealWidth 1920
                    // and a 960-unit wide drawRect, widthScale is 2, so an item at InkCanvas.Left
                    // 100 is stored at X 200.
                    var w = drawRect.Rect.Width;
                    var h = drawRect.Rect.Height;
                    var widthScale = fillRectDataRoot.ImageRealWidth / w;
                    var heightScale = fillRectDataRoot.ImageRealHeight / h;

                    // DataList is rebuilt from scratch on every save, so it reflects only the
                    // items present now.
                    fillRectDataRoot.DataList.Clear();
                    double leftPointX;
                    double leftPointY;

                    foreach (var ucItem in UserPaintObjects)
                    {
                        // Removed items and ink-stroke items are skipped. The ink itself is
                        // already stored in the Strokes string.
                        if (ucItem.IsRemoved || ucItem.IsStroke || ucItem.UserOperate == UserDrawOpreateType.Stroke)
                        {
                            continue;
                        }

                        // The item's InkCanvas Left/Top are scaled into image pixels, and the
                        // bottom-right corner adds ActualWidth and ActualHeight scaled the same
                        // way. This gives a scaled bounding box for the item.
                        leftPointX = (double)ucItem.GetValue(InkCanvas.LeftProperty) * widthScale;
                        leftPointY = (double)ucItem.GetValue(InkCanvas.TopProperty) * heightScale;
                        var ltPoint = new Point(leftPointX, leftPointY);
                        var rbPoint = new Point(leftPointX + ucItem.ActualWidth * widthScale, leftPointY + ucItem.ActualHeight * heightScale);

                        // For these types, which include Mosaic even though the variable name
                        // suggests only lines and rulers, the stored points are the item's own
                        // Start and End scaled. Every other type stores the scaled bounding box.
                        bool isRulerOrLine =
                            ucItem.UserOperate == UserDrawOpreateType.Mosaic
                            || ucItem.UserOperate == UserDrawOpreateType.DirectionLine
                            || ucItem.UserOperate == UserDrawOpreateType.DirectionLineWithInformCircle
                            || ucItem.UserOperate == UserDrawOpreateType.FenceLine
                            || ucItem.UserOperate == UserDrawOpreateType.Direction
                            || ucItem.UserOperate == UserDrawOpreateType.Ruler;

                        FillRectDataModel item = new FillRectDataModel();
                       
                        if (isRulerOrLine)
                        {
                            item.LeftPointX = ucItem.Start.X * widthScale;
                            item.LeftPointY = ucItem.Start.Y * heightScale;
                            item.RightPointX = ucItem.End.X * widthScale;
                            item.RightPointY = ucItem.End.Y * heightScale;
                        }
                        else
                        {
                            item.LeftPointX = leftPointX;
                            item.LeftPointY = leftPointY;
                            item.RightPointX = rbPoint.X;
                            item.RightPointY = rbPoint.Y;
                        }

                        item.IsShowRect = ucItem.IsShowRect;
                        // UserOperate is taken from the item; a shape handled as CustomClose below
                        // overrides it with that value.
                        item.UserOperate = ucItem.UserOperate;

                        // Text items store the bounding box together with the TextBox text and
                        // font, so their Content must be a TextBox. TextSize is divided by
                        // widthScale when scaled and multiplied otherwise. For example, font 20
                        // with widthScale 2 is stored as 10 or 40. The family that ends up stored
                        // is the TextBox's FontFamily.
                        if (ucItem.UserOperate == UserDrawOpreateType.Text)
                        {
                            item.LeftPointX = ltPoint.X;
                            item.LeftPointY = ltPoint.Y;
                            item.RightPointX = rbPoint.X;
                            item.RightPointY = rbPoint.Y;
                            item.TextFamily = ucItem.TextFamily.ToString();
                            var ctl = ucItem.Content as TextBox;
                            item.Text = ctl.Text;
                            item.TextSize = isScaled ? ctl.FontSize / widthScale : ctl.FontSize * widthScale;
                            item.TextFamily = ctl.FontFamily.ToString();
                        }
                        else if (ucItem.UserOperate == UserDrawOpreateType.CustomClose || ucItem.OriUserOperate == UserDrawOpreateType.CustomClose)
                        {
                            // An item counts as a closed custom shape when either its current or
                            // its original operation is CustomClose, and it is stored as
                            // CustomClose in both cases.
                            item.UserOperate = UserDrawOpreateType.CustomClose;
                            var path = ucItem.Content as System.Windows.Shapes.Path;
                            // A CustomClose item without a Path, or with a Path that has no Data,
                            // is left out of DataList entirely by the continue.
                            if (path == null || path.Data == null)
                            {
                                continue;
                            }
                            // mainCanvas.GetPathString converts the path's geometry, which is cast
                            // to PathGeometry, into the stored PathGeometryData value.
                            var writeableBitmap = mainCanvas.GetPathString((PathGeometry)path.Data);
                            item.PathGeometryData = writeableBitmap;

                            // Each page point is offset by the item's scaled left/top, divided by
                            // the matrix, then divided by the rectangle size. For example, PointX
                            // 50, leftPointX 150, M11 1.25 and width 800 give 200 / 1.25 / 800 =
                            // 0.25. The points are rewritten in place on the item's own list,
                            // which the saved model then references.
                            Point a = new Point();
                            foreach (var aiiitem in ucItem.PagePoint)
                            {
                                a = new Point(aiiitem.PointX + leftPointX, aiiitem.PointY + leftPointY);
                                aiiitem.PointX = a.X / matrix.M11 / drawRect.Rect.Width;
                                aiiitem.PointY = a.Y / matrix.M22 / drawRect.Rect.Height;
                            }

                            item.IsPagePointHasValue = true;
                            item.PagePoint = ucItem.PagePoint;
                        }

                        // Every saved item, whatever its type, gets DPIScale from matrix.M11 and
                        // IsPagePointHasValue true, plus its line width, play order and colour.
                        item.DPIScale = matrix.M11;
                        item.IsPagePointHasValue = true;
                        item.LineWidth = ucItem.LineWidth;
                        item.Order = ucItem.Order;
                        var brush = ucItem.Brush as SolidColorBrush;
                        // The colour is stored as the text form of the SolidColorBrush colour,
                        // such as #FFFF0000.
                        item.SelectColor = brush.Color.ToString();
                        fillRectDataRoot.DataList.Add(item);
                    }
                    // Once every item has been stored, the tracking list is emptied and
                    // isSaveSuccess is set, marking the save complete.
                    this.UserPaintObjects.Clear();
                    isSaveSuccess = true;
                }), DispatcherPriority.Render, null);
            });

            #endregion
        }

        /// <summary>
        /// Rebuilds a saved mask from fillRectData. A worker task locates the cover image, then
        /// synchronously runs UI work that sizes the image and adds it as a temporary model item. A
        /// continuation then positions every item in UserPaintObjects and refreshes
        /// fillRectDataRoot.
        /// </summary>
        public void FullScreenData(FillRectDataRoot fillRectData, bool isFullScreen = true)
        {
            // These start as the stored image size and may be replaced on the UI thread below. The
            // continuation finally copies them into fillRectDataRoot.
            imageWTemp = fillRectData.ImageRealWidth;
            imageHTemp = fillRectData.ImageRealHeight;

            var width96 = 0d;
            var height96 = 0d;
            DEBUGOutput("进来了");
            // previou marks the start time used in the elapsed-time debug messages. It is reset
            // before each timed section.
            var previou = DateTime.Now;
            Task.Factory.StartNew(() =>
            {
                #region

                // realImgFileName and isFileOk are written either directly below or from the
                // archive callback, and read later inside Dispatcher.Invoke.
                string realImgFileName = null;
                bool isFileOk = false;
                if (File.Exists(fillRectData.CoverImageNew))
                {
                    realImgFileName = fillRectData.CoverImageNew;
                    isFileOk = true;
                }
                else
                {
                    #region 请求图片HTTPFILE

                    // When CoverImageNew is not a local file, CoverImage is used as an archive id
                    // and the main file is requested through FileHttpHelper.ImaArch. If ImaArch is
                    // null, no request is made and isFileOk stays false.
                    if (FileHttpHelper.ImaArch != null)
                    {
                        var achId = fillRectData.CoverImage;
                        Debug.WriteLine("获取需要更新的图板图片,achId:" + achId);
                        //获取最新的InkImg
                        threadLimitForGettingImg.WaitOne();

                        // threadLimitForGettingImg is waited on just before this request and
                        // released inside the callback on both the success and the failure paths,
                        // which limits how many image requests run at once.
                        var aiO = new ArchInfo { SenderId = ConstDef.CommonUserId, ArchId = achId };
                        FileHttpHelper.ImaArch.GetArchInfo(aiO, (arch, resp) =>
                        {
                            if (resp.Result == RetCode.RET_SUCCESS)
                            {
                                var files = FileHttpHelper.ImaArch.GetFilesFromArch(aiO.ArchId, new[] { arch.MainFile }, new[] { resp.TagData });
                                // The download counts as successful only when exactly one file
                                // comes back and that file reports RET_SUCCESS. Otherwise the
                                // failure is written to the debug output and realImgFileName stays
                                // null.
                                if (files.Count == 1 && files[0].Result == RetCode.RET_SUCCESS)
                                {
                                    realImgFileName = files[0].LocalPathAndFileName;
                                    DEBUGOutput(FormatHelper.Format("遮罩图片刷新(achId:{0},cost:{1})", aiO.ArchId, (DateTime.Now - previou).TotalMilliseconds));
                                    isFileOk = true;
                                }
                                else
                                {
                                    DEBUGOutput(FormatHelper.Format("批量遮罩<{0}>保存后拉取最新图片HTTP失败！", achId));
                                }
                            }
                            else
                            {
                                DEBUGOutput(FormatHelper.Format("批量遮罩<{0}>保存后拉取最新图片HTTP失败！", achId));
                            }
                            threadLimitForGettingImg.Release();
                        });
                    }
                    #endregion
                }


                // Dispatcher.Invoke blocks the worker until this UI block finishes. The
                // continuation therefore starts only after the image item, if any, has been
                // created.
                this.Dispatcher.Invoke((Action)(() =>
                {
                // Without a usable image file, nothing is added to the canvas. The continuation
                // still repositions the existing items and rewrites the root.
                if (isFileOk)
                {
                    // When a scale is stored, a nonzero stored size is kept as the width, and the
                    // height is derived from that width. For example, a width of 719 gives 719 ×
                    // 1019 / 719 − 20 = 999.
                    if (fillRectData.ScaleX != null)
                    {
                        //判断现在是否处于缩放的临时模型中 因为临时模型的图和实际讲义的图不一样，宽高不能用
                        if (fillRectData.ImageRealWidth != 0 && fillRectData.ImageRealHeight != 0)
                        {
                            imageWTemp = fillRectData.ImageRealWidth;
                            imageHTemp = Convert.ToInt32(Convert.ToDouble(imageWTemp) * Convert.ToDouble(1019) / Convert.ToDouble(719)) - 20;
                        }
                        else
                        {
                            // When either stored dimension is 0, the size is read from the image
                            // file itself through CoreHelper.GetImageInfold.
                            DataCalculateHelper cacul = new DataCalculateHelper();
                            cacul.CoordinateScaling(fillRectData.ImageRealWidth, fillRectData.ImageRealHeight);
                            //取图片原始尺寸
                            var imageInfo = CoreHelper.GetImageInfold(realImgFileName);
                            imageWTemp = imageInfo.W;
                            imageHTemp = imageInfo.H;
                        }
                    }
                    else if (fillRectData.ImageRealWidth != 0 && fillRectData.ImageRealHeight != 0)
                    {
                        imageWTemp = fillRectData.ImageRealWidth;
                        imageHTemp = fillRectData.ImageRealHeight;
                    }
                    else
                    {
                        DataCalculateHelper cacul = new DataCalculateHelper();
                        cacul.CoordinateScaling(fillRectData.ImageRealWidth, fillRectData.ImageRealHeight);
                        //取图片原始尺寸
                        var imageInfo = CoreHelper.GetImageInfold(realImgFileName);
                        imageWTemp = imageInfo.W;
                        imageHTemp = imageInfo.H;
                    }

                    // realW and realH start as the chosen image size. The branches below may
                    // recompute them, and they size the item in the no-scale branch.
                    var realW = imageWTemp;
                    var realH = imageHTemp;
                    Point startPoint = new Point();
                    Point endPoint = new Point();
                    // Three layouts follow. The first is used when a scale of 1 is stored on
                    // either axis. The second is used for another stored scale. The last is used
                    // when no scale is stored.
                    if (fillRectData.ScaleX != null)
                    {
                        // Because of the ||, ScaleY is read only when ScaleX is not 1. A stored
                        // ScaleX therefore also needs a ScaleY value whenever ScaleX differs from
                        // 1.
                        if (fillRectData.ScaleX.Value == 1 ||
                            fillRectData.ScaleY.Value == 1)
                        {
                            try
                            {
                                // The bitmap is created only for its pixel size, derived from the
                                // canvas size with the constants shown. For example, a canvas of
                                // 1812.3 by 906.15 gives 1812.3 / 4.53075 = 400 by 906.15 / 3.0205
                                // = 300.
                                var bitmap = new System.Drawing.Bitmap((int)(rootCanvas.ActualWidth / (3.0205 * 1.5)), (int)(rootCanvas.ActualHeight / 3.0205));
                                Image imageMain = new Image();
                                imageMain.Opacity = 1;
                                // The display size counts as matching when it equals the bitmap
                                // size or the bitmap size plus 0.5. If both axes match, the image
                                // keeps the chosen size unscaled. If only the width matches, the
                                // stored display size is used. Otherwise the chosen size is scaled
                                // by bitmap size over display size.
                                var isScaleX = Convert.ToDouble(fillRectData.DisplayImageWidth) == bitmap.Width ||
                                               Convert.ToDouble(fillRectData.DisplayImageWidth) == bitmap.Width + 0.5;
                                var isScaleY = Convert.ToDouble(fillRectData.DisplayImageHeight) == bitmap.Height ||
                                               Convert.ToDouble(fillRectData.DisplayImageHeight) == bitmap.Height + 0.5;
                                if (isScaleX && isScaleY)
                                {
                                    imageMain.Width = imageWTemp;
                                    imageMain.Height = imageHTemp;
                                    imageMain.LayoutTransform = new ScaleTransform(1, 1);
                                }
                                else
                                {
                                    if (isScaleX)
                                    {
                                        imageMain.Width = fillRectData.DisplayImageWidth;
                                        imageMain.Height = fillRectData.DisplayImageHeight;
                                    }
                                    else
                                    {
                                        var scaleXNew = bitmap.Width / fillRectData.DisplayImageWidth;
                                        var scaleYNew = bitmap.Height / fillRectData.DisplayImageHeight;
                                        imageMain.Width = imageWTemp;
                                        imageMain.Height = imageHTemp;
                                        imageMain.LayoutTransform = new ScaleTransform(scaleXNew, scaleYNew);
                                    }
                                }



                                // width96 and height96 are the bitmap size divided by the matrix
                                // scale. They are written to the outer variables declared at the
                                // top of the method.
                                var matrix = VisualHelper.GetTransformFromDevice(rootCanvas);
                                width96 = bitmap.Width / matrix.M11;
                                height96 = bitmap.Height / matrix.M22;

                                imageMain.Margin = new Thickness(0, 0, 0, 0);

                                // The image source is loaded from the downloaded or local file.
                                // When the file was not resolved, realImgFileName is null here and
                                // the exception is caught below.
                                imageMain.Source = CoreHelper.GetBigImage(realImgFileName);

                                var wGetAchInfo = PixelConverter
                                        .PixelToWidth(Convert.ToInt32(fillRectData.ImageRealWidth), 96);
                                var hGetAchInfo = PixelConverter
                                        .PixelToHeight(Convert.ToInt32(fillRectData.ImageRealHeight), 96);
                                previou = DateTime.Now;
                                // The item is first created from the stored real size passed twice
                                // through PixelConverter at 96. Its Width and Height are then
                                // overridden with the image element's size.
                                visualObjectModel = new InkCanvasChildItem(PixelConverter.PixelToWidth(wGetAchInfo, 96), PixelConverter.PixelToHeight(hGetAchInfo, 96), false);

                                visualObjectModel.Content = imageMain;
                                visualObjectModel.UserOperate = UserDrawOpreateType.TempModel;
                                visualObjectModel.Id = fillRectData.AssetId;
                                ((Image)visualObjectModel.Content).Margin =
                                    new Thickness(Math.Abs(fillRectData.TranslateX.Value), Math.Abs(fillRectData.TranslateY.Value), 0, 0);
                                // The margin just set on the content uses the absolute values of
                                // TranslateX and TranslateY. A stored −30 and a stored +30 both
                                // push the image 30 units right or down, and either value must be
                                // present or .Value throws.
                                visualObjectModel.Width = imageMain.Width;
                                visualObjectModel.Height = imageMain.Height;
                                visualObjectModel.IsTempModel = true;
                                // The item goes into both UserPaintObjects and
                                // mainCanvas.Children. It is therefore repositioned by the
                                // continuation like any other item.
                                this.UserPaintObjects.Add(visualObjectModel);
                                mainCanvas.Children.Add(visualObjectModel);
                                DEBUGOutput(FormatHelper.Format("遮罩用时1(cost:{0})", DateTime.Now - previou));

                                previou = DateTime.Now;
                                // Each page point is scaled by the matrix, and its start is offset
                                // by the item's canvas position, converted through PixelConverter,
                                // before being divided back by the matrix.
                                double left = Canvas.GetLeft(visualObjectModel);
                                double top = Canvas.GetTop(visualObjectModel);

                                matrix = VisualHelper.GetTransformFromDevice(rootCanvas);
                                var startPointX = PixelConverter.PixelToWidth(left, matrix.M11);
                                var startPointY = PixelConverter.PixelToHeight(top, matrix.M22);
                                var UcStartPoint = new Point(PixelConverter.WidthToPixel(startPointX, 96),
                                    PixelConverter.HeightToPixel(startPointY, 96));
                                foreach (var aiiitem in visualObjectModel.PagePoint)
                                {
                                    aiiitem.PointX = (aiiitem.PointX) * matrix.M11;
                                    aiiitem.PointY = (aiiitem.PointY) * matrix.M22;
                                    aiiitem.StartPointX = (aiiitem.StartPointX + UcStartPoint.X) / matrix.M11;
                                    aiiitem.StartPointY = (aiiitem.StartPointY + UcStartPoint.Y) / matrix.M22;
                                }
                                // The item's left and top are recorded as TempModelLeft and
                                // TempModelTop before the popup is shown and the single 编辑 menu
                                // entry is attached.
                                visualObjectModel.IsUserSelected = false;
                                visualObjectModel.TempModelLeft = left;
                                visualObjectModel.TempModelTop = top;
                                _popupTempModel.Show(visualObjectModel);
                                AddEditMenu(visualObjectModel);
                                DEBUGOutput(FormatHelper.Format("遮罩用时2(cost:{0})", DateTime.Now - previou));
                            }
                            catch (Exception ex)
                            {
                                // Any failure while building the image item is logged as error
                                // event 201 and swallowed. Steps before the failing line stay
                                // applied, so the item may already be in the list and on the
                                // canvas.
                                Tracing.ZenlaNixTrace.TraceEvent(TraceEventType.Error, 201, "遮罩加载失败 遮罩是临时遮罩，加载图片出错。" + ex.ToString());
                            }
                        }
                        else
                        {
                            // For a stored scale other than 1, a 2×2 rectangle is centred on the
                            // image. For example, realW 1000 and realH 800 give the rectangle
                            // (499, 399, 2, 2), and that rectangle's size is what
                            // RealDataToPageData receives.
                            var rect = new Rect(realW / 2 - 1, realH / 2 - 1, 2, 2);
                            var pointDefault = new InkCanvasChildItem(Convert.ToInt32(rect.Width), Convert.ToInt32(rect.Height), true);
                            AddTempModelRectToDrawRect(fillRectData, new Point(2, 2), pointDefault.ToString());

                            DataCalculateHelper cacul = new DataCalculateHelper();

                            //真实的遮罩数据转换成页面的数据  matrix
                            cacul.RealDataToPageData(Convert.ToInt32(width96), Convert.ToInt32(height96), ref startPoint, ref endPoint, fillRectData.LeftPointX, fillRectData.LeftPointY, fillRectData.RightPointX, fillRectData.RightPointY, rect.Width, rect.Height);


                            // As in the size selection above, a nonzero stored width replaces
                            // realW, and realH is derived from it with the same formula.
                            if (fillRectData.ImageRealWidth != 0 && fillRectData.ImageRealHeight != 0)
                            {
                                realW = fillRectData.ImageRealWidth;
                                realH = Convert.ToInt32(Convert.ToDouble(realW) * Convert.ToDouble(1019) / Convert.ToDouble(719)) - 20;
                            }

                            if (rect.Width == 2)
                            {
                                if (this.drawRect != null && this.rootCanvas != null)
                                {
                                    try
                                    {
                                        // The sizing cases here match the scale-of-1 branch above,
                                        // but the stored ScaleX and ScaleY below replace whichever
                                        // LayoutTransform they chose.
                                        var bitmap = new System.Drawing.Bitmap((int)(rootCanvas.ActualWidth / (3.0205 * 1.5)), (int)(rootCanvas.ActualHeight / 3.0205));
                                        Image imageMain = new Image();
                                        imageMain.Opacity = 1;
                                        var isScaleX = Convert.ToDouble(fillRectData.DisplayImageWidth) == bitmap.Width ||
                                                       Convert.ToDouble(fillRectData.DisplayImageWidth) == bitmap.Width + 0.5;
                                        var isScaleY = Convert.ToDouble(fillRectData.DisplayImageHeight) == bitmap.Height ||
                                                       Convert.ToDouble(fillRectData.DisplayImageHeight) == bitmap.Height + 0.5;
                                        if (isScaleX && isScaleY)
                                        {
                                            imageMain.Width = imageWTemp;
                                            imageMain.Height = imageHTemp;
                                            imageMain.LayoutTransform = new ScaleTransform(1, 1);
                                        }
                                        else
                                        {
                                            if (isScaleX)
                                            {
                                                imageMain.Width = fillRectData.DisplayImageWidth;
                                                imageMain.Height = fillRectData.DisplayImageHeight;
                                            }
                                            else
                                            {
                                                var scaleXNew = bitmap.Width / fillRectData.DisplayImageWidth;
                                                var scaleYNew = bitmap.Height / fillRectData.DisplayImageHeight;
                                                imageMain.Width = imageWTemp;
                                                imageMain.Height = imageHTemp;
                                                imageMain.LayoutTransform = new ScaleTransform(scaleXNew, scaleYNew);
                                            }
                                        }
                                        // Here the device scale comes from the canvas's
                                        // PresentationSource TransformToDevice. For example, a
                                        // 400-pixel bitmap at 1.25 scale gives width96 320.
                                        PresentationSource source = PresentationSource.FromVisual(rootCanvas);
                                        var infoaa = source.CompositionTarget.TransformToDevice;
                                        width96 = bitmap.Width / infoaa.M11;
                                        height96 = bitmap.Height / infoaa.M22;

                                        // The image is scaled by the stored factors and moved by a
                                        // RenderTransform of the absolute translates. The margin
                                        // that finally applies is the one set on the content after
                                        // the item is created.
                                        imageMain.LayoutTransform = new ScaleTransform(fillRectData.ScaleX.Value, fillRectData.ScaleY.Value);
                                        imageMain.RenderTransform = new TranslateTransform(Math.Abs(fillRectData.TranslateX.Value),
                                         Math.Abs(fillRectData.TranslateY.Value));

                                        imageMain.Margin = new Thickness(Math.Abs(-fillRectData.TranslateX.Value),
                                           Math.Abs(-fillRectData.TranslateY.Value), 0, 0);

                                        imageMain.Margin = new Thickness(0, 0, 0, 0);

                                        imageMain.Source = CoreHelper.GetBigImage(realImgFileName);

                                        var wGetAchInfo = PixelConverter
                                                .PixelToWidth(Convert.ToInt32(fillRectData.ImageRealWidth), 96);
                                        var hGetAchInfo = PixelConverter
                                                .PixelToHeight(Convert.ToInt32(fillRectData.ImageRealHeight), 96);
                                        // In this branch the item gets no TempModelLeft or
                                        // TempModelTop, no popup and no edit menu. It is only
                                        // added to the list and the canvas.
                                        visualObjectModel = new InkCanvasChildItem(PixelConverter.PixelToWidth(wGetAchInfo, 96), PixelConverter.PixelToHeight(hGetAchInfo, 96), false);

                                        visualObjectModel.Content = imageMain;
                                        visualObjectModel.UserOperate = UserDrawOpreateType.TempModel;
                                        visualObjectModel.Id = fillRectData.AssetId;
                                        ((Image)visualObjectModel.Content).Margin =
                                            new Thickness(Math.Abs(fillRectData.TranslateX.Value), Math.Abs(fillRectData.TranslateY.Value), 0, 0);
                                        visualObjectModel.Width = imageMain.Width;
                                        visualObjectModel.Height = imageMain.Height;
                                        visualObjectModel.IsTempModel = true;
                                        this.UserPaintObjects.Add(visualObjectModel);
                                        mainCanvas.Children.Add(visualObjectModel);
                                    }
                                    catch (Exception ex)
                                    {
                                        Tracing.ZenlaNixTrace.TraceEvent(TraceEventType.Error, 201, "遮罩加载失败 遮罩是临时遮罩，加载图片出错。" + ex.ToString());
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no stored scale, a nonzero stored width again sets realW and realH
                        // through the same formula. Otherwise the size chosen earlier is used.
                        if (fillRectData.ImageRealWidth != 0 && fillRectData.ImageRealHeight != 0)
                        {
                            realW = fillRectData.ImageRealWidth;
                            realH = Convert.ToInt32(Convert.ToDouble(realW) * Convert.ToDouble(1019) / Convert.ToDouble(719)) - 20;
                        }
                        else
                        {
                            realW = imageWTemp;
                            realH = imageHTemp;
                        }

                        // RealDataToPageData fills startPoint and endPoint from the stored
                        // corners, using the canvas size and realW, realH.
                        DataCalculateHelper cacul = new DataCalculateHelper();


                        //真实的遮罩数据转换成页面的数据
                        cacul.RealDataToPageData(Convert.ToInt32(rootCanvas.ActualWidth), Convert.ToInt32(rootCanvas.ActualHeight), ref startPoint, ref endPoint, fillRectData.LeftPointX, fillRectData.LeftPointY, fillRectData.RightPointX, fillRectData.RightPointY, realW, realH);

                        //计算坐标是否是有效数值
                        var realWidth = Math.Abs(Convert.ToInt16(fillRectData.RightPointX - fillRectData.LeftPointX));
                        var realHeight = Math.Abs(Convert.ToInt16(fillRectData.RightPointY - fillRectData.LeftPointY));

                        // Convert.ToInt16 rounds, so a side shorter than half a unit becomes 0. A
                        // zero side replaces the stored corners with a 4×4 square near the image
                        // centre. For example, realW 1000 and realH 800 give (497,397) to
                        // (501,401), and the page points are recomputed from that square.
                        if (realWidth == 0 || realHeight == 0)
                        {
                            realWidth = 4;
                            realHeight = 4;
                            var widthAvase = realW / 2 - 3;
                            var heightAvase = realH / 2 - 3;
                            fillRectData.LeftPointX = widthAvase;
                            fillRectData.LeftPointY = heightAvase;
                            fillRectData.RightPointX = widthAvase + 4;
                            fillRectData.RightPointY = heightAvase + 4;

                            cacul.RealDataToPageData(Convert.ToInt32(rootCanvas.ActualWidth), Convert.ToInt32(rootCanvas.ActualHeight), ref startPoint, ref endPoint, fillRectData.LeftPointX, fillRectData.LeftPointY, fillRectData.RightPointX, fillRectData.RightPointY, realW, realH);
                        }

                        if (realWidth < 4)
                        {
                            realWidth = 4;
                        }

                        if (realHeight < 4)
                        {
                            realHeight = 4;
                        }

                        // Building the Rect from two points normalizes their order, so its width
                        // and height are not negative. The rounded size becomes the item's initial
                        // size.
                        Rect d = new Rect(startPoint, endPoint);
                        d.Width = Math.Abs(d.Width);
                        d.Height = Math.Abs(d.Height);
                        var pointDefault = new InkCanvasChildItem(Convert.ToInt32(d.Width), Convert.ToInt32(d.Height), true);
                        AddTempModelRectToDrawRect(fillRectData, new Point(realW, realH), pointDefault.ToString());
                        try
                        {
                            // The sizing cases are the same as in the scale branches above, except
                            // that the unscaled size is realW, realH rather than imageWTemp,
                            // imageHTemp.
                            var bitmap = new System.Drawing.Bitmap((int)(rootCanvas.ActualWidth / (3.0205 * 1.5)), (int)(rootCanvas.ActualHeight / 3.0205));
                            Image imageMain = new Image();
                            imageMain.Opacity = 1;
                            var isScaleX = Convert.ToDouble(fillRectData.DisplayImageWidth) == bitmap.Width ||
                                           Convert.ToDouble(fillRectData.DisplayImageWidth) == bitmap.Width + 0.5;
                            var isScaleY = Convert.ToDouble(fillRectData.DisplayImageHeight) == bitmap.Height ||
                                           Convert.ToDouble(fillRectData.DisplayImageHeight) == bitmap.Height + 0.5;
                            if (isScaleX && isScaleY)
                            {
                                imageMain.Width = realW;
                                imageMain.Height = realH;
                                imageMain.LayoutTransform = new ScaleTransform(1, 1);
                            }
                            else
                            {
                                if (isScaleX)
                                {
                                    imageMain.Width = fillRectData.DisplayImageWidth;
                                    imageMain.Height = fillRectData.DisplayImageHeight;
                                }
                                else
                                {
                                    var scaleXNew = bitmap.Width / fillRectData.DisplayImageWidth;
                                    var scaleYNew = bitmap.Height / fillRectData.DisplayImageHeight;
                                    imageMain.Width = realW;
                                    imageMain.Height = realH;
                                    imageMain.LayoutTransform = new ScaleTransform(scaleXNew, scaleYNew);
                                }
                            }

                            var matrix = VisualHelper.GetTransformFromDevice(rootCanvas);
                            width96 = bitmap.Width / matrix.M11;
                            height96 = bitmap.Height / matrix.M22;

                            imageMain.Margin = new Thickness(0, 0, 0, 0);
                            // The item is created at the page-rectangle size here. Its Width and
                            // Height are set to realW and realH after the page points are copied.
                            imageMain.Source = CoreHelper.GetBigImage(realImgFileName);

                            visualObjectModel = new InkCanvasChildItem(Convert.ToInt32(d.Width),
Convert.ToInt32(d.Height), false);

                            visualObjectModel.Content = imageMain;
                            visualObjectModel.UserOperate = UserDrawOpreateType.TempModel;
                            visualObjectModel.Id = fillRectData.AssetId;

                            ((Image)visualObjectModel.Content).Margin = new Thickness(0, 0, 0, 0);
                            visualObjectModel.Width = imageMain.Width;
                            visualObjectModel.Height = imageMain.Height;
                            visualObjectModel.IsTempModel = true;
                            this.UserPaintObjects.Add(visualObjectModel);
                            mainCanvas.Children.Add(visualObjectModel);

                            previou = DateTime.Now;
                            double left = Canvas.GetLeft(visualObjectModel);
                            double top = Canvas.GetTop(visualObjectModel);

                            matrix = VisualHelper.GetTransformFromDevice(rootCanvas);
                            var startPointX = PixelConverter.PixelToWidth(left, matrix.M11);
                            var startPointY = PixelConverter.PixelToHeight(top, matrix.M22);
                            var UcStartPoint = new Point(PixelConverter.WidthToPixel(startPointX, 96),
                                PixelConverter.HeightToPixel(startPointY, 96));

                            // Unlike the scale-of-1 branch, the converted page points are built as
                            // new PolygonPointModel objects. They are assigned as a new list, so
                            // the original point objects are not modified.
                            List<PolygonPointModel> trackPoints = new List<PolygonPointModel>();
                            foreach (var aiiitem in visualObjectModel.PagePoint)
                            {
                                var polygonPointModel =
                                    new PolygonPointModel(aiiitem.PointX, aiiitem.PointY, aiiitem.StartPointX,
                                        aiiitem.StartPointY);
                                polygonPointModel.PointX = (aiiitem.PointX) * matrix.M11;
                                polygonPointModel.PointY = (aiiitem.PointY) * matrix.M22;
                                polygonPointModel.StartPointX = (aiiitem.StartPointX + UcStartPoint.X) / matrix.M11;
                                polygonPointModel.StartPointY = (aiiitem.StartPointY + UcStartPoint.Y) / matrix.M22;
                                trackPoints.Add(polygonPointModel);
                            }
                            visualObjectModel.Width = realW;
                            visualObjectModel.Height = realH;
                            visualObjectModel.IsUserSelected = false;
                            visualObjectModel.TempModelLeft = left;
                            visualObjectModel.TempModelTop = top;
                            // The new list replaces the item's PagePoint before the popup is shown
                            // and the edit menu is attached.
                            visualObjectModel.PagePoint = trackPoints;
                            _popupTempModel.Show(visualObjectModel);
                            AddEditMenu(visualObjectModel);
                            DEBUGOutput(FormatHelper.Format("遮罩用时2(cost:{0})", DateTime.Now - previou));
                        }
                        catch (Exception ex)
                        {
                            Tracing.ZenlaNixTrace.TraceEvent(TraceEventType.Error, 201, "遮罩加载失败 遮罩是临时遮罩，加载图片出错。" + ex.ToString());
                        }
                    }

                    #region 获取rect

                    var widthScale = realW / Convert.ToDouble(rootCanvas.ActualWidth);
                    var heightScale = realH / Convert.ToDouble(rootCanvas.ActualHeight);
                    realW = realW == 0 ? imageWTemp : realW;
                    realH = realH == 0 ? imageHTemp : realH;
                    if (startPoint.X <= realW)
                    {
                        startPoint.X = startPoint.X * widthScale;
                    }
                    else
                    {
                        startPoint.X = startPoint.X - realW;
                    }

                    if (startPoint.Y <= realH)
                    {
                        startPoint.Y = startPoint.Y * heightScale;
                    }
                    else
                    {
                        startPoint.Y = startPoint.Y - realH;
                    }

                    if (endPoint.X <= realW)
                    {
                        endPoint.X = endPoint.X * widthScale;
                    }
                    else
                    {
                        endPoint.X = endPoint.X - realW;
                    }

                    if (endPoint.Y <= realH)
                    {
                        endPoint.Y = endPoint.Y * heightScale;
                    }
                    else
                    {
                        endPoint.Y = endPoint.Y - realH;
                    }

                    #endregion
                }
                }));

                #endregion
            }).ContinueWith(t =>
            {
                #region

                // The continuation runs after the task ends whether or not it faulted. Its work is
                // queued to the UI thread at Background priority, after pending layout and render
                // work.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                {
                    // Every item's Start and End handled below are divided by this matrix. The
                    // item is then placed at Start through InkCanvas Left and Top.
                    var matrix = VisualHelper.GetTransformFromDevice(rootCanvas);
                    foreach (var ucItem in this.UserPaintObjects)
                    {
                        // Underline items are converted and passed to UcNoneTips while the canvas
                        // is briefly in SpotlightWord mode. The "error" form is used when the
                        // width does not exceed the nail width plus right margin; for example, 20
                        // + 4 requires ActualWidth above 24.
                        if (ucItem.UserOperate == UserDrawOpreateType.UnderLineOnAudio
                            || ucItem.UserOperate == UserDrawOpreateType.UnderLineCommon)
                        {
                            mainCanvas.UserDrawOperate = UserDrawOpreateType.SpotlightWord;
                            Point p = new Point(ucItem.Start.X / matrix.M11, ucItem.Start.Y / matrix.M22);
                            Point ep = new Point(ucItem.End.X / matrix.M11, ucItem.End.Y / matrix.M22);
                            ucItem.Start = p;
                            ucItem.End = ep;
                            // When the temporary model item has NoneTipsAwardItem entries, its
                            // first entry and its own width decide the check, and the entries are
                            // copied to the underline item. Otherwise the underline item's own
                            // values decide it.
                            if (visualObjectModel.NoneTipsAwardItem != null && visualObjectModel.NoneTipsAwardItem.Count > 0)
                            {
                                var pluseCount = visualObjectModel.NoneTipsAwardItem[0].NailActualWidth + visualObjectModel.NoneTipsAwardItem[0].RightMargin;
                                if (visualObjectModel.ActualWidth > pluseCount)
                                {
                                    ucItem.NoneTipsAwardItem = visualObjectModel.NoneTipsAwardItem;
                                    mainCanvas.UcNoneTips(ucItem);
                                }
                                else
                                {
                                    mainCanvas.UcNoneTips(ucItem, "error");
                                }
                            }
                            else
                            {
                                var pluseCount = ucItem.NailActualWidth + ucItem.RightMargin;
                                if (ucItem.ActualWidth > pluseCount)
                                {
                                    mainCanvas.UcNoneTips(ucItem);
                                }
                                else
                                {
                                    mainCanvas.UcNoneTips(ucItem, "error");
                                }
                            }
                            // The canvas mode is reset to none right after UcNoneTips, so
                            // SpotlightWord applies only to these calls.
                            mainCanvas.UserDrawOperate = UserDrawOpreateType.none;

                            // Stroke underlines go back into the canvas through AddStrokes with
                            // page points marked unset. Others that have GeometryData get their
                            // path rebuilt by ReSetPathToControl.
                            if (ucItem.IsStroke == true)
                            {
                                ucItem.IsPagePointHasValue = false;
                                mainCanvas.AddStrokes(ucItem, true, false);
                                ucItem.IsUserSelected = false;
                            }
                            else if (!string.IsNullOrEmpty(ucItem.GeometryData))
                            {
                                ReSetPathToControl(ucItem);
                            }
                        }
                        else if (ucItem.UserOperate == UserDrawOpreateType.MosaicC
                       || ucItem.UserOperate == UserDrawOpreateType.Mosaic
                                 || ucItem.UserOperate == UserDrawOpreateType.CustomClose
                                 || ucItem.UserOperate == UserDrawOpreateType.Round
                                 || ucItem.UserOperate == UserDrawOpreateType.FenceLine
                                 || ucItem.UserOperate == UserDrawOpreateType.DirectionLine
                                 || ucItem.UserOperate == UserDrawOpreateType.DirectionLineWithInformCircle
                                 || ucItem.UserOperate == UserDrawOpreateType.UnderLineOnAudio
                                 || ucItem.UserOperate == UserDrawOpreateType.UnderLineCommon
                            || ucItem.UserOperate == UserDrawOpreateType.Text)
                        {
                            // These shape types have Start and End divided by the matrix and are
                            // made visible. Mosaic items also restore their image mask at the new
                            // start.
                            ucItem.Start = new Point(ucItem.Start.X / matrix.M11, ucItem.Start.Y / matrix.M22);
                            ucItem.End = new Point(ucItem.End.X / matrix.M11, ucItem.End.Y / matrix.M22);
                            ucItem.IsVisivile = true;

                            if (ucItem.UserOperate == UserDrawOpreateType.Mosaic || ucItem.UserOperate == UserDrawOpreateType.MosaicC)
                            {
                                Set_ImageMask(ucItem.IsImageMaskImage, ucItem.Start.X, ucItem.Start.Y);
                            }
                        }

                        // Every item, including types not converted above, is placed on the
                        // InkCanvas at its Start.
                        ucItem.SetValue(InkCanvas.LeftProperty, ucItem.Start.X);
                        ucItem.SetValue(InkCanvas.TopProperty, ucItem.Start.Y);
                    }

                    // When a mask image is present, the mouse-move handler runs once with null
                    // arguments.
                    if (imageMask.Source != null)
                        imageMarsk_MouseMove(null, null);
                    //人为创建创建临时模型数据
                    if (fillRectDataRoot == null)
                    {
                        fillRectDataRoot = new FillRectDataRoot();
                    }

                    // The root is then rewritten from the current drawing rectangle and the image
                    // size chosen during loading, creating the root first when none exists.
                    fillRectDataRoot.LeftPointX = DrawRectStartPoint.X;
                    fillRectDataRoot.LeftPointY = DrawRectStartPoint.Y;
                    fillRectDataRoot.RightPointX = DrawRectEndPoint.X;
                    fillRectDataRoot.RightPointY = DrawRectEndPoint.Y;
                    fillRectDataRoot.ImageRealWidth = imageWTemp;
                    fillRectDataRoot.ImageRealHeight = imageHTemp;
                }));
                #endregion
            });
        }

        /// <summary>
        /// In show mode only, scrolls mainCanvas and backgroundGrid vertically so that item comes
        /// into view.
        /// </summary>
        private void RefreshElementPosition(InkCanvasChildItem item)
        {
            if (!maskViewModel.IsShowMode)
            {
                return;
            }
            var matrix = VisualHelper.GetTransformFromDevice(rootCanvas);

            // Both corners are in screen coordinates. The bottom one is measured from the item's
            // height multiplied by M22.
            var topLeft = item.PointToScreen(new Point(0, 0));
            var bottomLeft = item.PointToScreen(new Point(0, item.ActualHeight * matrix.M22));
            // If both the top and bottom lie strictly between 0 and the work-area height, the item
            // is already visible and nothing moves.
            if (0 < topLeft.Y && topLeft.Y < SystemParameters.WorkArea.Height && bottomLeft.Y > 0 && bottomLeft.Y < SystemParameters.WorkArea.Height)
            {
                return;
            }
            if (bottomLeft.Y - topLeft.Y < SystemParameters.WorkArea.Height)
            {
                // An item that fits is centred. For example, a work-area height of 1040 and an
                // item 200 high give a target of 420. With topLeft.Y 1500 and M22 1 the shift is
                // 1080, so a canvas Top of 0 becomes −1080.
                var topValue = (SystemParameters.WorkArea.Height - item.ActualHeight) / 2.0;
                topValue = (topLeft.Y * matrix.M22) - topValue;
                topValue = ((double)mainCanvas.GetValue(Canvas.TopProperty)) - topValue;
                mainCanvas.SetValue(Canvas.TopProperty, topValue);
                backgroundGrid.SetValue(Canvas.TopProperty, topValue);
            }
            else
            {
                // An item taller than the work area is instead aligned so that its Start.Y sits at
                // the top.
                mainCanvas.SetValue(Canvas.TopProperty, -item.Start.Y);
                backgroundGrid.SetValue(Canvas.TopProperty, -item.Start.Y);
            }
        }

        /// <summary>
        /// Steps playback back by one. The item whose Order equals indexPlay is shown, indexPlay is
        /// decremented, and the new position in the sequence is returned. 0 means nothing happened.
        /// </summary>
        private int PlayShowModelBack()
        {
            #region 银幕仿真记录上一张数据

            // Nothing plays back in a temporary model.
            if (maskViewModel.IsTempModel)
            {
                return 0;
            }
            //判断item的数量
            var collectionC = UserPaintObjects.Where(v =>
            {
                return v.IsShowRect && !v.IsRemoved && v.Order != -1 && v != null;
            }).Count();

            // Only items that show a rectangle, are not removed and have an Order other than −1
            // are counted. With none, or with indexPlay already at 0 or below, the method returns
            // 0 without changing anything.
            if (collectionC == 0)
            {
                return 0;
            }
            else
            {
                if (indexPlay <= 0)
                {
                    return 0;
                }
            }

            // Dispatcher.Invoke is synchronous, so the lookup inside still sees indexPlay before
            // the decrement below.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Every running storyboard is stopped, and its matching item is made fully
                // transparent before the dictionary is cleared.
                foreach (var key in storyDic.Keys)
                {
                    storyDic[key]?.Stop();
                    var waitRemoveStoryboard = UserPaintObjects.Where(el =>
                    {
                        return el != null && el.ID == key;
                    }).FirstOrDefault();
                    waitRemoveStoryboard?.SetValue(InkCanvas.OpacityProperty, 0d);
                }

                storyDic.Clear();

                if (!maskViewModel.IsTempModel)
                {
                    //给item赋值
                    var item = UserPaintObjects.FirstOrDefault(x =>
                    {
                        return x != null && x.IsShowRect && !x.IsRemoved && x.Order == indexPlay;
                    });

                    if (item != null)
                    {
                        RefreshElementPosition(item);
                        // The chosen item is brought into view, then made visible with opacity 1
                        // in show mode and 0.7 otherwise.
                        item.SetValue(InkCanvas.OpacityProperty, maskViewModel.IsShowMode ? 1.0 : 0.7);
                        item.Visibility = Visibility.Visible;
                    }
                }
            }));
            indexPlay--;

            // For example, with 5 counted items and indexPlay 3, the item ordered 3 is shown,
            // indexPlay becomes 2, and 3 is returned.
            return collectionC - indexPlay;

            #endregion
        }

        /// <summary>
        /// With a scaled temporary model, the operate toggle is cleared and the play handler runs
        /// instead. Otherwise the blur handler runs and the current operation is reselected.
        /// </summary>
        private void btn_operate_Click(object sender, RoutedEventArgs e)
        {
            if (isScaled && maskViewModel.IsTempModel)
            {
                maskViewModel.IsOperateChecked = false;
                btn_Play_Click(sender, e);
            }
            else
            {
                btn_MoHu_Click(null, null);
                ReSetSelectOperate(UserOperate, null);
            }
        }
        private void slider_LineWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The drawing attributes are updated even when no item is selected. After that, the
            // change applies only to the first selected, not removed item.
            SetDrawingAttributes();
            var user = this.UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
            if (user == null)
            {
                return;
            }
            // Mosaic, text and temporary-model items keep their line width.
            if (user.UserOperate == UserDrawOpreateType.Mosaic ||
                    user.UserOperate == UserDrawOpreateType.Text ||
                user.UserOperate == UserDrawOpreateType.TempModel)
            {
                return;
            }

            // History is recorded only when the content is not a Path. Path items change without a
            // history entry.
            if (user.Content == null || !(user.Content is System.Windows.Shapes.Path))
            {
                user.AddHistory();
            }

            user.LineWidth = maskViewModel.LineWidth;

            // The new width is stored on the item. It is applied to the drawn outline only when
            // the content is a Shape.
            var shp = user.Content as Shape;
            if (shp == null) return;
            shp.StrokeThickness = maskViewModel.LineWidth;
        }
        private void toolBar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Gives the item a context menu with one 编辑 entry. The item is carried in the menu entry's
        /// DataContext so the click handler can find it.
        /// </summary>
        private void AddEditMenu(InkCanvasChildItem visualObjectModel)
        {
            var menu = new ContextMenu();
            var item = new MenuItem();
            item.Header = "编辑";
            item.DataContext = visualObjectModel;
            item.Click += MenuItem_Click;
            menu.Items.Add(item);
            visualObjectModel.ContextMenu = menu;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null || menuItem.DataContext == null)
            {
                return;
            }
            var item = menuItem.DataContext as InkCanvasChildItem;
            // The 编辑 entry acts only on items whose content is a TextBox, and makes that TextBox
            // editable and hit-testable. Other items are ignored.
            if (item == null || item.Content == null || !(item.Content is TextBox))
            {
                return;
            }
            TextBox txt = item.Content as TextBox;
            if (txt == null)
            {
                return;
            }

            txt.IsHitTestVisible = true;
            txt.IsReadOnly = false;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While an editable TextBox has focus, keys pass through untouched so typing and caret
            // movement work.
            TextBox txt = e.OriginalSource as TextBox;
            if (txt != null && !txt.IsReadOnly)
            {
                return;
            }
            // Insert makes a focused read-only TextBox editable. It has no effect on anything
            // else.
            if (e.Key == Key.Insert)
            {
                if (txt != null)
                {
                    txt.IsReadOnly = false;
                }
                return;
            }

            // Arrow keys move the selected item by moveStepLength, negated for Left and Up.
            // moveType 0 to 3 stands for left, up, right and down, and marking the key handled
            // stops WPF from also using it.
            var moveStep = moveStepLength;
            switch (e.Key)
            {
                case Key.Left:
                    e.Handled = true;
                    moveStep = -moveStepLength;
                    AddMoveHistory(moveStep, 0);
                    break;
                case Key.Up:
                    e.Handled = true;
                    moveStep = -moveStepLength;
                    AddMoveHistory(moveStep, 1);
                    break;
                case Key.Right:
                    e.Handled = true;
                    AddMoveHistory(moveStep, 2);
                    break;
                case Key.Down:
                    e.Handled = true;
                    AddMoveHistory(moveStep, 3);
                    break;
                case Key.Delete:
                    e.Handled = true;
                    // Delete acts on the last selected, not removed item. It marks the item
                    // removed, records history with true, hides it and its order display, and
                    // renumbers the order through ResetOrder.
                    var item = UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).LastOrDefault();
                    if (item == null) return;

                    item.IsRemoved = true;
                    item.AddHistory(true);
                    item.IsUserSelected = false;
                    item.Visibility = Visibility.Collapsed;
                    item.OrderVisibility = Visibility.Collapsed;
                    ResetOrder(item.Order, true);
                    break;

            }
        }

        /// <summary>
        /// Moves the last selected, not removed item by moveStep along the axis given by moveType,
        /// after recording history so the move can be undone.
        /// </summary>
        private void AddMoveHistory(int moveStep, int moveType)
        {
            var item = UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).LastOrDefault();
            if (item == null) return;
            // Page points are marked unset because the move changes where they belong.
            item.AddHistory();
            item.IsPagePointHasValue = false;
            switch (moveType)
            {
                // Left and right shift Start and End along X. For example, a moveStep of −5 moves
                // Start.X from 100 to 95.
                case 0:
                case 2:
                    item.Start = new Point(item.Start.X + moveStep, item.Start.Y);
                    item.End = new Point(item.End.X + moveStep, item.End.Y);
                    // A closed custom shape moves its page points the same step.
                    if (item.UserOperate == UserDrawOpreateType.CustomClose || item.OriUserOperate == UserDrawOpreateType.CustomClose)
                    {
                        item.IsVisivile = true;

                        foreach (var ai in item.PagePoint)
                        {
                            ai.PointX += moveStep;
                            ai.IsPagePointHasValue = false;
                        }
                        item.SetValue(InkCanvas.LeftProperty, item.Start.X);
                        item.SetValue(InkCanvas.TopProperty, item.Start.Y);
                        return;
                    }
                    else if (item.UserOperate == UserDrawOpreateType.Mosaic ||
                    item.UserOperate == UserDrawOpreateType.DirectionLine ||
                    item.UserOperate == UserDrawOpreateType.DirectionLineWithInformCircle ||
                    item.UserOperate == UserDrawOpreateType.FenceLine ||
                    item.UserOperate == UserDrawOpreateType.Direction ||
                    item.UserOperate == UserDrawOpreateType.Ruler)
                    {
                        // For these line-like types only the InkCanvas Left is shifted. They are
                        // not re-placed at Start.
                        var left = Convert.ToDouble(item.GetValue(InkCanvas.LeftProperty));
                        item.SetValue(InkCanvas.LeftProperty, left + moveStep);
                        return;
                    }
                    // Any other type falls through to the placement at Start below the switch.
                    break;
                // Up and down mirror the horizontal case on the Y axis. That includes the
                // CustomClose page points and the InkCanvas Top for the line-like types.
                case 1:
                case 3:
                    item.Start = new Point(item.Start.X, item.Start.Y + moveStep);
                    item.End = new Point(item.End.X, item.End.Y + moveStep);
                    if (item.UserOperate == UserDrawOpreateType.CustomClose || item.OriUserOperate == UserDrawOpreateType.CustomClose)
                    {
                        item.IsVisivile = true;

                        foreach (var ai in item.PagePoint)
                        {
                            ai.PointY += moveStep;
                            ai.IsPagePointHasValue = false;
                        }
                        item.SetValue(InkCanvas.LeftProperty, item.Start.X);
                        item.SetValue(InkCanvas.TopProperty, item.Start.Y);
                        return;
                    } else if (item.UserOperate == UserDrawOpreateType.Mosaic ||
                    item.UserOperate == UserDrawOpreateType.DirectionLine ||
                    item.UserOperate == UserDrawOpreateType.DirectionLineWithInformCircle ||
                    item.UserOperate == UserDrawOpreateType.FenceLine ||
                    item.UserOperate == UserDrawOpreateType.Direction ||
                    item.UserOperate == UserDrawOpreateType.Ruler)
                    {
                        var top = Convert.ToDouble(item.GetValue(InkCanvas.TopProperty));
                        item.SetValue(InkCanvas.TopProperty, top + moveStep);
                        return;
                    }
                    break;
            }
            // Types without their own handling above are placed at the moved Start.
            item.SetValue(InkCanvas.LeftProperty, item.Start.X);
            item.SetValue(InkCanvas.TopProperty, item.Start.Y);
        }
    }
}
