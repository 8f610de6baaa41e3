/*
 * Handles the mask window's save, step-by-step playback, line-width change, context-menu editing
 * and keyboard delete/move actions. UserPaintObjects is the shared list that all of these read. It
 * holds the drawn objects and also grows with copies tagged by UserHistoryOperate whenever an
 * object is changed, deleted or moved. Playback walks objects by their Order through the shared
 * indexPlay counter, which is -1 when idle. The btn_Play_Click, PlayShowModel and
 * PlayShowModelBack paths stop and clear the storyboards held in storyDic when they reset. Saving
 * hides the overlay, serialises ink, then waits before capturing and building a FillRectDataRoot
 * for SaveAction.
 */
using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using SELMELIO.Windows.View;
using System.Linq;
using SELMELIO.Enums;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Utilities;
using System.Windows.Threading;
using SELMELIO.Controls;
using System.Windows.Shapes;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Interop;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// 聚光灯交互界面
    /// </summary>
    public partial class MaskWindow : FrameworkBaseWindow, ICardPlayer
    {
        #region WPF 事件处理

        #region Button 按钮事件

      

        #region 保存模型
        /// <summary>
        /// 保存按钮
        /// </summary>
        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the selection first removes the InkCanvas selection adorner, so it is not
            // in the later screen capture.
            mainCanvas.Select(null, null);//使用当前墨迹集合中当前的选择集合更新选定内容

            // The toolbar and point controls are hidden for the same reason: the snapshot is taken
            // from the live screen, so anything still visible over the draw rectangle would end up
            // in the cover image.
            toolBar.Visibility = Visibility.Hidden;
            ShowOrHidePointControl(Visibility.Collapsed);//展示标记按钮

            FillRectDataRoot model = new FillRectDataRoot();
            model.IsEmbedResource = isEmbedResource;

            // The transform is taken once, before the deferred work. It is used later to turn each
            // shape's start/end distance into a fraction of the draw rectangle.
            var visualTransform = VisualHelper.GetTransformFromDevice(this.rootCanvas);
            //用户绘制的数据（线条和图形）化为对象
            foreach (var o in this.UserPaintObjects)
            {
                // Only the visuals and order labels are hidden here. The model entries stay
                // unchanged, so the later loop can still read their positions, text and geometry.
                if (o.IsVisivile)
                {
                    if (o.VisualObject != null)
                    {
                        o.VisualObject.Visibility = Visibility.Hidden;
                    }
                    if (o.ShowOrder != null)
                    {
                        o.ShowOrder.Visibility = Visibility.Hidden;
                    }
                }
            }

            // Ink strokes are not rasterised into the snapshot. They are kept as data:
            // StrokeCollection.Save writes them in ISF format to the stream, and the bytes are
            // stored as Base64. With no strokes, model.Strokes is left unset.
            if (mainCanvas.Strokes.Count > 0)//线条存储
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    // Save leaves the stream position at the end, so it must be rewound to 0
                    // before the bytes are read back.
                    mainCanvas.Strokes.Save(ms);
                    ms.Position = 0;
                    byte[] buffers = new byte[ms.Length];
                    // The cast to int limits this to streams under 2 GB. That is more than any
                    // stroke collection here would need.
                    ms.Read(buffers, 0, (int) ms.Length);

                    model.Strokes = Convert.ToBase64String(buffers);
                }
            }
            // The strokes are cleared after being serialised so they are not drawn into the screen
            // capture. The window is closed at the end of the save anyway.
            mainCanvas.Strokes.Clear();

            // UpdateLayout and InvalidateVisual ask WPF to apply the hidden visibilities before
            // the capture. The half-second delay below gives the screen time to repaint.
            this.UpdateLayout();
            mainCanvas.InvalidateVisual();

            // The wait runs on a pool thread so the UI thread stays free to render the hidden
            // state. The capture and model building are then sent back through the dispatcher at
            // Render priority.
            Task.Factory.StartNew(() =>
            {
                // The 500 ms is a fixed wait with no check that rendering has finished.
                Thread.Sleep(500);//等待操作项隐藏
                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                   
                   //原始图层
                    if (string.IsNullOrEmpty(imageFilePath))
                    {
                        // With no source image file, the cover is a screen capture of the draw
                        // area. Otherwise the existing file path is reused as the cover and
                        // nothing is captured.
                        var imageS = CopyBitmapFromScreenSnapshot(this.drawRect.Rect);
                        model.ImageRealHeight = imageS.Height;
                        model.ImageRealWidth = imageS.Width;
                        // Scale compares captured pixels with the rectangle's WPF width. For
                        // example, a 400-unit-wide rectangle captured as a 600-pixel bitmap gives
                        // a Scale of 1.5.
                        model.Scale = imageS.Width / this.drawRect.Rect.Width;

                        // GetTempFileName creates a unique .tmp file. ChangeExtension only builds
                        // a new path string, and the JPEG is then written to that .jpg path.
                        var tempPath = System.IO.Path.GetTempFileName();
                        tempPath = System.IO.Path.ChangeExtension(tempPath, ".jpg");
                        imageS.Save(tempPath, System.Drawing.Imaging.ImageFormat.Jpeg);

                        imageS.Dispose();//bitmap
                        imageS = null;
                        model.CoverImage = tempPath;
                    }
                    else
                    {
                        // When an image file was loaded, its path is saved as the cover unchanged,
                        // and ImageRealWidth, ImageRealHeight and Scale stay at their defaults.
                        model.CoverImage = imageFilePath;
                    }

                    if (!string.IsNullOrEmpty(backgroundColor))
                    {
                        model.BackgroundColor = backgroundColor;
                    }

                    // The saved rectangle corners are the two stored draw points in rootCanvas
                    // coordinates, not the screen coordinates used for the capture.
                    model.LeftPointX = this.DrawRectStartPoint.X;
                    model.LeftPointY = this.DrawRectStartPoint.Y;
                    model.RightPointX = this.DrawRectEndPoint.X;
                    model.RightPointY = this.DrawRectEndPoint.Y;
                    Console.WriteLine($"容器大小，w:{drawRect.Rect.Width} H:{drawRect.Rect.Height}");
                    // Only live shape entries are written out. Hidden history copies, deleted
                    // objects and raw ink strokes are excluded, because strokes were already saved
                    // as ISF above.
                    foreach (var o in this.UserPaintObjects)
                    {
                        if (o.IsVisivile && !o.IsRemoved && !o.IsStroke)
                        {
                            // Eraser entries are actions, not shapes, so they produce no data
                            // model.
                            if (o.UserOperate == UserDrawOpreateType.eraser) continue;

                            FillRectDataModel vModel = new FillRectDataModel();
                            vModel.IsShowRect = o.ShowOrder != null;

                            vModel.LeftPointX = o.Start.X;
                            vModel.LeftPointY = o.Start.Y;
                            vModel.RightPointX = o.End.X;
                            vModel.RightPointY = o.End.Y;
                            // Each size fraction is the shape's extent, divided by the transform's
                            // scale on that axis, divided by the rectangle's size. For example, a
                            // 100-unit-tall shape with M22 = 1 in a 400-unit-tall rectangle gives
                            // a HeightScale of 0.25.
                            vModel.HeightScale = Math.Abs(o.End.Y - o.Start.Y) / visualTransform.M22 / drawRect.Rect.Height;
                            vModel.WidthScale = Math.Abs(o.End.X - o.Start.X) / visualTransform.M11 / drawRect.Rect.Width;

                            var left = o.VisualObject.GetValue(InkCanvas.LeftProperty);
                            var top = o.VisualObject.GetValue(InkCanvas.TopProperty);

                            // A copied entry is saved under its original drawing type, so a copy
                            // of a polygon is still stored as a polygon. The path-type branch
                            // below therefore tests vModel.UserOperate rather than o.UserOperate.
                            vModel.UserOperate = o.IsCopyModel ? o.OriUserOperate : o.UserOperate;
                            vModel.TextFamily = o.TextFamily.ToString();
                            // Text entries keep the TextBox's own font size and family. These
                            // override the TextFamily taken from the model just above.
                            if (o.UserOperate == UserDrawOpreateType.text)
                            {
                                var tb = o.VisualObject as TextBox;
                                vModel.Text = tb.Text;
                                //文本存字体
                                vModel.TextSize = tb.FontSize;
                                vModel.TextFamily = tb.FontFamily.ToString();
                            }
                            else if (vModel.UserOperate == UserDrawOpreateType.bora || vModel.UserOperate == UserDrawOpreateType.polygon
                                || vModel.UserOperate == UserDrawOpreateType.whip)  
                            {
                                // Path-based shapes are saved as their geometry's string form. An
                                // entry without a Path, without Data, or whose geometry text
                                // contains the listed marker string is dropped entirely, colour
                                // and order included.
                                var ph = o.VisualObject as Path;

                                if (ph == null || ph.Data == null || ph.Data.ToString().Contains("非数字"))
                                {
                                    continue;
                                }
                                vModel.PathGeometryDatas.Add(ph.Data.ToString());
                            }
                            else if (o.UserOperate == UserDrawOpreateType.cubicbezier || o.OriUserOperate == UserDrawOpreateType.cubicbezier)
                            {
                                // A bezier is written with its type forced to cubicbezier, even
                                // when it is a copy whose current type differs. Its geometry is
                                // serialised through mainCanvas.GetPathString.
                                vModel.UserOperate = UserDrawOpreateType.cubicbezier;
                                vModel.IsPagePointHasValue = false;
                                var ph = o.VisualObject as Path;
                                if (ph == null || ph.Data == null) continue;
                                vModel.PathGeometryData = mainCanvas.GetPathString(ph.Data as PathGeometry);
                            }
                            vModel.LineWidth = o.LineWidth;
                            vModel.Order = o.Order;
                            // The colour is stored as the SolidColorBrush colour's string form,
                            // which in WPF is the #AARRGGBB hex text.
                            var sc = o.Brush as SolidColorBrush;
                            vModel.SelectColor = sc.Color.ToString();

                            model.DataList.Add(vModel);
                        }
                    }

                    // SaveAction receives the finished model on the UI thread, and then the window
                    // closes through the same handler as the close button.
                    this.SaveAction?.Invoke(model);
                    btn_Close_Click(sender, e);
                }), DispatcherPriority.Render, null);
            });
        }
        #endregion

        #region 截取目标矩形
        /// <summary>
        /// 截取目标矩形
        /// </summary>
        /// <returns></returns>
        private System.Drawing.Bitmap CopyBitmapFromScreenSnapshot(Rect region)
        {
            // The region argument is only tested for emptiness. The area actually captured comes
            // from the two stored draw points.
            if (region.IsEmpty)
                return null;

            // PointToScreen converts to physical screen pixels. On a scaled display the bitmap is
            // therefore larger than the rectangle's WPF size, which is why the save computes
            // Scale.
            var startP = this.rootCanvas.PointToScreen(this.drawRectStartPoint);
            var endP = this.rootCanvas.PointToScreen(this.drawRectEndPoint);
            // The rectangle's origin is the start point, and its size is the absolute difference
            // of the corners. This assumes the start point is the top-left corner; otherwise
            // CopyFromScreen reads from the wrong origin.
            System.Drawing.Rectangle refTargetButtonRect = new System.Drawing.Rectangle((int) startP.X, (int) startP.Y, (int) Math.Abs(endP.X - startP.X), (int) Math.Abs(endP.Y - startP.Y));

            // The 32-bit ARGB bitmap is cleared to transparent before the copy. The caller owns
            // the returned bitmap and disposes it after saving.
            var imageS = new System.Drawing.Bitmap(refTargetButtonRect.Width, refTargetButtonRect.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (System.Drawing.Graphics gL = System.Drawing.Graphics.FromImage(imageS))
            {
                gL.Clear(System.Drawing.Color.Transparent);
                gL.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                gL.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // SourceCopy copies the screen pixels as they are into the bitmap's top-left
                // corner. Whatever is on screen at that moment, including other windows, is
                // captured.
                gL.CopyFromScreen((int) startP.X, (int) startP.Y, 0, 0, refTargetButtonRect.Size, System.Drawing.CopyPixelOperation.SourceCopy);
            }
            Console.WriteLine($"截图图片大小：w:{imageS.Width} h:{imageS.Height}");
            return imageS;
        }
        #endregion

        #region 播放
        /// <summary>
        /// 播放
        /// </summary>
        private void btn_Play_Click(object sender, RoutedEventArgs e)
        {
            // In temp mode, each click reveals the next object by Order. A click made after the
            // last object has been shown resets everything instead.
            if (this.maskViewModel.IsTempModel)
            {
                // Only visible, numbered (IsShowRect) objects that are not removed and have a
                // visual are counted, because these are the ones playback can step through.
                int totalCount = this.UserPaintObjects
                   .Where(v => v.IsVisivile && v.IsShowRect && !v.IsRemoved && v.VisualObject != null).Count();

                // For example, with three numbered objects, clicks reveal Orders 1, 2 and 3. The
                // fourth click finds indexPlay 3 ≥ 3, stops all storyboards, restores full
                // opacity, shows the number labels and sets indexPlay back to -1.
                if (indexPlay >= totalCount)
                {
                    // Each storyboard is stopped before the dictionary is cleared, so no animation
                    // keeps running on a visual after the reset.
                    foreach (var key in storyDic.Keys)
                    {
                        storyDic[key]?.Stop();
                    }
                    storyDic.Clear();

                    foreach (var item in this.UserPaintObjects)
                    {
                        if (!item.IsVisivile || item.IsRemoved || item.VisualObject == null || !item.IsShowRect)
                            continue;
                        // The reset sets opacity directly after the storyboards are stopped, so
                        // the objects return to fully visible.
                        item.VisualObject.SetValue(UIElement.OpacityProperty, 1d);
                        if (item.ShowOrder != null)
                        {
                            item.ShowOrder.Visibility = Visibility.Visible;
                        }
                    }
                    // -1 marks that no playback is in progress, and the next click restarts at
                    // Order 1.
                    this.indexPlay = -1;
                    return;
                }

                // From idle (-1) the counter jumps straight to 1, because Orders are numbered from
                // 1. After that it advances by one per call.
                this.indexPlay = this.indexPlay == -1 ? 1 : this.indexPlay + 1;
                // Only the first object whose Order equals the counter is animated. Its number
                // label is hidden so it does not sit over the revealed content.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var item in this.UserPaintObjects)
                    {
                        if (item.IsRemoved || item.VisualObject == null || !item.IsVisivile || !item.IsShowRect)
                            continue;

                        if (item.Order == indexPlay)
                        {
                            ShowStoryStart(item.VisualObject, 1d);
                            if (item.ShowOrder == null)
                            {
                                break;
                            }
                            item.ShowOrder.Visibility = Visibility.Hidden;
                            break;
                        }
                    }
                }));
            }
            else
            {
                // Outside temp mode the click uses the show-mode stepping, and its remaining-count
                // result is ignored here.
                PlayShowModel();
            }
        }
        #endregion

        #region 播放展示模式的数据
        /// <summary>
        /// 播放展示模式的数据
        /// </summary>
        private int PlayShowModel()
        {
            // PlayShowModel returns how many numbered objects are still to be revealed, or 0 when
            // there is nothing to play, when in temp mode, or when it has just reset.
            if (this.maskViewModel.IsTempModel)
            {
                return 0;
            }

            // Unlike the temp-mode count, this also excludes objects whose Order is -1. Such
            // objects have no place in the sequence.
            int totalCount = this.UserPaintObjects
                .Where(v => v.IsShowRect && !v.IsRemoved && v.IsVisivile && v.Order != -1 && v.VisualObject != null).Count();
            if (totalCount == 0)
            {
                return 0;
            }
            // After the last step, the reset brings objects back to full opacity in show mode, or
            // to 0.7 with their number labels visible in edit mode.
            if (indexPlay >= totalCount)
            {
                foreach (var key in storyDic.Keys)
                {
                    storyDic[key]?.Stop();
                }
                storyDic.Clear();
                foreach (var item in this.UserPaintObjects)
                {
                    if (item.IsRemoved || item.VisualObject == null || !item.IsVisivile || !item.IsShowRect)
                        continue;

                    // 0.7 is the edit-mode opacity that marks an object as not yet played.
                    // PlayShowModelBack uses the same value when stepping back.
                    item.VisualObject.SetValue(UIElement.OpacityProperty, this.maskViewModel.IsShowMode ? 1d : 0.7);
                    if (item.IsShowRect && !this.maskViewModel.IsShowMode && item.ShowOrder != null)
                    {
                        item.ShowOrder.Visibility = Visibility.Visible;
                    }
                }
                this.indexPlay = -1;
                return 0;
            }
            // The step counter rises first and is then matched against Order, so the counter
            // equals the Order of the object just revealed.
            this.indexPlay = this.indexPlay == -1 ? 1 : this.indexPlay + 1;
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!this.maskViewModel.IsTempModel)
                {
                    //编辑模式的复原标记
                    foreach (var item in this.UserPaintObjects)
                    {
                        if (!item.IsShowRect || item.IsRemoved || item.VisualObject == null || !item.IsVisivile)
                            continue;

                        if (item.Order == indexPlay)
                        {
                            // Number labels only exist to be hidden in edit mode. In show mode
                            // they are left as they are.
                            if (!this.maskViewModel.IsShowMode && item.IsShowRect && item.ShowOrder != null)
                            {
                                item.ShowOrder.Visibility = Visibility.Hidden;
                            }
                            ShowStoryStart(item.VisualObject, 1d);
                            break;
                        }
                    }
                }

            }));
            // For example, three objects starting from -1: the counter becomes 1 and the method
            // returns 2. The third call returns 0, and a fourth call resets.
            return totalCount - indexPlay;
        }

        /// <summary>
        /// 播放展示模式的数据
        /// </summary>
        private int PlayShowModelBack()
        {
            // PlayShowModelBack undoes the most recent reveal: the object whose Order equals
            // indexPlay goes back to its unplayed look, and the counter drops by one.
            if (this.maskViewModel.IsTempModel)
            {
                return 0;
            }

            int totalCount = this.UserPaintObjects
                .Where(v => v.IsShowRect && !v.IsRemoved && v.IsVisivile && v.Order != -1 && v.VisualObject != null).Count();
            // A counter of 0 or -1 means nothing has been revealed yet, so there is nothing to
            // step back from.
            if (totalCount == 0 || this.indexPlay <= 0)
            {
                return 0;
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Every running storyboard is stopped, and the visual it was keyed to by element
                // Name is set to opacity 0. This also cancels an animation that is still running.
                foreach (var key in storyDic.Keys)
                {
                    storyDic[key]?.Stop();
                    // Storyboards are matched to objects by the visual's Name, so named visuals
                    // must be unique for this lookup to find the right one.
                    var m = this.UserPaintObjects.Where(el => el.VisualObject != null && el.VisualObject.Name == key).FirstOrDefault();
                    if (m != null)
                    {
                        m.VisualObject.Opacity = 0d;
                    }
                }

                storyDic.Clear();
                // This runs synchronously through Dispatcher.Invoke, so the counter below still
                // refers to the object just restored when it is decremented.
                if (!this.maskViewModel.IsTempModel)
                {
                    //编辑模式的复原标记
                    foreach (var item in this.UserPaintObjects)
                    {
                        if (!item.IsShowRect || item.IsRemoved || item.VisualObject == null || !item.IsVisivile)
                            continue;

                        if (item.Order == indexPlay)
                        {
                            // The restored object gets the same unplayed styling as after a full
                            // reset: opacity 1 in show mode or 0.7 in edit mode, plus its number
                            // label.
                            item.VisualObject.SetValue(UIElement.OpacityProperty, this.maskViewModel.IsShowMode ? 1d : 0.7);
                            item.VisualObject.Visibility = Visibility.Visible;
                            if (!item.IsShowRect || item.ShowOrder == null)
                            {
                                break;
                            }
                            item.ShowOrder.Visibility = Visibility.Visible;
                            break;
                        }
                    }
                }

            }));

            // For example, with indexPlay 2 of 3, Order 2 is restored, the counter becomes 1, and
            // the method returns 2.
            this.indexPlay = this.indexPlay - 1;
            // This return value uses the same count-remaining meaning as PlayShowModel's result.
            return totalCount - this.indexPlay;
        }
        #endregion

        #region 传统模式操作
        /// <summary>
        /// 传统模式操作按钮
        /// </summary>
        private void btn_operate_Click(object sender, RoutedEventArgs e)
        {
            // When zoomed in temp mode, the operate button unchecks itself and acts as a play
            // step. Otherwise it runs the btn_MoHu_Click handler and reapplies the current drawing
            // operation.
            if (this.isScaled && this.maskViewModel.IsTempModel)
            {
                this.maskViewModel.IsOperateChecked = false;
                this.btn_Play_Click(sender, e);
            }
            else
            {
                // btn_MoHu_Click is called with null sender and arguments, so it must not rely on
                // either.
                this.btn_MoHu_Click(null, null);
                this.ReSetSelectOperate(UserOperate);
            }
        }
        #endregion

        #region 控制 墨迹条带的弹出，收回(公共)
        /// <summary>
        /// 控制 墨迹条带的弹出，收回(公共)
        /// </summary>
        /// <param name="switchType">弹出的类型（图形，线条，功能等）</param>
        /// <param name="isOpen">是否显示</param>
        private void SwitchControl(int switchType, bool isOpen)
        {
        }
        #endregion

        #region 线条宽度变量
        /// <summary>
        /// 线条宽度变量
        /// </summary>
        private void slider_LineWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The new width is applied first to the canvas drawing attributes, which affect the
            // next shapes drawn, and then to the selected shapes.
            this.SetDrawingAttributes();

            foreach (var f in this.mainCanvas.GetSelectedElements())
            {
                var element = f as FrameworkElement;
                string controlName = element.Name;
                if (string.IsNullOrEmpty(controlName))
                    continue;

                // This takes the first visible entry with the element's name. The delete and move
                // handlers use the last one.
                var model = this.UserPaintObjects.Where(m => m.VisualObject != null && m.VisualObject.Name == controlName && m.IsVisivile).FirstOrDefault();

                // Blur areas (bora), text and images keep their width. Every other matched type
                // gets an attribute history copy carrying the new width.
                if (model != null && model.UserOperate != UserDrawOpreateType.bora && model.UserOperate != UserDrawOpreateType.text 
                    && model.UserOperate != UserDrawOpreateType.image)
                {
                    // The copy gets the brush assigned explicitly along with the new width, and is
                    // then appended to UserPaintObjects as an attribute change.
                    var modelCopy = model.CopyModel();
                    modelCopy.UserHistoryOperate = UserHistoryOperateEnum.attribute;
                    modelCopy.Brush = model.Brush;
                    modelCopy.LineWidth = this.maskViewModel.LineWidth;
                    this.UserPaintObjects.Add(modelCopy);

                    // Only these four types have their on-screen StrokeThickness changed at once.
                    // For other types, only the copy records the new width.
                    if (modelCopy.UserOperate == UserDrawOpreateType.rect || modelCopy.UserOperate == UserDrawOpreateType.eclipse
                        || modelCopy.UserOperate == UserDrawOpreateType.polygon || modelCopy.UserOperate == UserDrawOpreateType.whip)
                    {
                        var shape = modelCopy.VisualObject as System.Windows.Shapes.Shape;
                        if (shape != null)
                        {
                            shape.StrokeThickness = this.maskViewModel.LineWidth;
                        }
                    }
                }
            }
        }
        #endregion

        #region 前置处理事件
        /// <summary>
        /// 前置处理事件（点击工具条判断是否触发墨迹批注）
        /// </summary>
        private void toolBar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing on the toolbar drops the current ink selection before any toolbar action
            // runs.
            this.mainCanvas.Select(null, null);//使用当前墨迹集合中当前的选择集合更新选定内容
        }
        #endregion

        #endregion

        #region 编辑菜单
        /// <summary>
        /// Attaches a one-item context menu to the object's visual. The menu item keeps the model
        /// as its DataContext, so the click handler knows which object to edit.
        /// </summary>
        private void AddEditMenu(VisualObjectModel visualObjectModel)
        {
            ContextMenu mx = new ContextMenu();
            MenuItem divide = new MenuItem();
            divide.Header = "编辑";
            divide.DataContext = visualObjectModel;
            // Each call builds a new menu and handler, and then replaces any context menu the
            // visual already had.
            divide.Click += MenuItem_Click;
            mx.Items.Add(divide);
            visualObjectModel.VisualObject.ContextMenu = mx;
        }
        #endregion

        #region 编辑对象点击方法
        /// <summary>
        /// Choosing the menu item on a text object turns off read-only. After that the window's key
        /// handler passes keys through to the TextBox.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            if (menuItem != null && menuItem.DataContext != null)
            {
                var v = menuItem.DataContext as VisualObjectModel;
                // Only TextBox visuals react. For other object types, the menu item does nothing.
                if (v != null && v.VisualObject != null && v.VisualObject is TextBox)
                {
                    var t = v.VisualObject as TextBox;
                    if (t == null)
                    {
                        return;
                    }
                    t.IsReadOnly = false;
                }
            }
        }
        #endregion

        #region 针对用户的键盘操作(删除，箭头)
        /// <summary>
        /// 针对用户的键盘操作
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While a TextBox is being edited, every key goes to it untouched, so Delete and the
            // arrow keys edit text instead of deleting or moving shapes.
            var txt = e.OriginalSource as TextBox;
            if (txt != null && !txt.IsReadOnly)
            {
                return;
            }

            // Insert turns a focused read-only TextBox into an editable one, in the same way as
            // the context menu's edit item.
            if (e.Key == Key.Insert)//插入键切换编辑模式
            {
                if (txt != null)
                {
                    txt.IsReadOnly = false;
                }
                return;
            }

            // Arrow keys nudge the selection by moveStepLength. Left and Up pass a negative step,
            // and moveType picks the axis: 0 and 2 for X, 1 and 3 for Y.
            int moveStep = this.moveStepLength;
            switch (e.Key)
            {
                // Marking Delete as handled stops InkCanvas from also deleting the selected
                // elements itself. The model then records the deletion instead.
                case Key.Delete:
                    {
                        e.Handled = true;
                        foreach (var item in this.mainCanvas.GetSelectedElements())
                        {
                            FrameworkElement element = item as FrameworkElement;

                            //若不是保存在UserPaintObject 数据集合的图形或线条，后续添加的无需保存顶点核心线条处理
                            var visualModel = this.UserPaintObjects.Where(v => v.VisualObject != null && v.IsVisivile && v.VisualObject.Name == element.Name).LastOrDefault();
                            // The last entry with the element's name is the newest copy for that
                            // visual, so the delete is applied to the object's current state.
                            if (visualModel != null)
                            {
                                visualModel.IsRemoved = true;
                                visualModel.VisualObject.Visibility = Visibility.Collapsed;

                                // A showOrder of -1 means the deleted object had no number, so the
                                // renumbering below is skipped.
                                int showOrder = -1;
                                if (visualModel.IsShowRect && visualModel.ShowOrder != null)
                                {
                                    visualModel.ShowOrder.Visibility = Visibility.Collapsed;
                                    showOrder = visualModel.Order;
                                }
                                // The history copy is invisible and marked removed. It records the
                                // deletion without showing up in lists or being picked up by later
                                // lookups that filter on IsVisivile.
                                VisualObjectModel hModel = visualModel.CopyModel();

                                hModel.IsRemoved = true;
                                hModel.UserHistoryOperate = UserHistoryOperateEnum.delete;
                                hModel.IsVisivile = false;//列表不显示，切换状态不显示
                                this.UserPaintObjects.Add(hModel);

                                // Higher-numbered objects shift down to close the gap. For
                                // example, deleting Order 2 of 1, 2, 3 turns 3 into 2 and relabels
                                // it "2".
                                if (showOrder > 0)
                                {
                                    foreach (var sO in this.UserPaintObjects)
                                    {
                                        if (sO.IsShowRect && !sO.IsRemoved && sO.IsVisivile && sO.Order > showOrder)
                                        {
                                            sO.Order = sO.Order - 1;
                                            if (sO.ShowOrder != null) sO.ShowOrder.Text = $"{sO.Order}";
                                        }
                                    }
                                }
                            }
                        }
                        this.mainCanvas.Select(null, null);//使用当前墨迹集合中当前的选择集合更新选定内容
                    }
                    return;
                // Arrow keys are marked handled so the default focus movement or scrolling does
                // not also run.
                case Key.Left:
                    e.Handled = true;
                    this.AddMoveHistory(-moveStep, 0);
                    return;
                case Key.Up:
                    e.Handled = true;
                    this.AddMoveHistory(-moveStep, 1);
                    return;
                case Key.Right:
                    e.Handled = true;
                    this.AddMoveHistory(moveStep, 2);
                    return;
                case Key.Down:
                    e.Handled = true;
                    this.AddMoveHistory(moveStep, 3);
                    return;
            }
        }
        #endregion

        #region 新增历史
        /// <summary>
        /// 新增历史
        /// </summary>
        /// <param name="moveStep"></param>
        /// <param name="moveType"></param>
        private void AddMoveHistory(int moveStep, int moveType)
        {
            // For each selected named element, the method appends a moved copy as a move history
            // entry. A bezier is handled differently, as the existing comment below describes.
            double left = 0, top = 0;
            foreach (var source in this.mainCanvas.GetSelectedElements())
            {
                FrameworkElement element = source as FrameworkElement;
                // Unnamed elements cannot be matched to a model, so they are skipped.
                if (String.IsNullOrEmpty(element.Name))
                    continue;

                // Entries without a brush are skipped along with unmatched ones. The copy needs
                // the brush assigned to it explicitly.
                var visualModel = this.UserPaintObjects.Where(v => v.IsVisivile && v.VisualObject != null && v.VisualObject.Name == element.Name).LastOrDefault();
                if (visualModel == null || visualModel.Brush == null || visualModel.VisualObject == null) continue;
                // IsPagePointHasValue is cleared on the copy, so its point data is not treated as
                // current after the move.
                var model = visualModel.CopyModel();
                model.Brush = visualModel.Brush;
                model.IsPagePointHasValue = false;
                // Start and End move together, so the object's size stays the same and only its
                // position changes.
                switch (moveType)
                {
                    case 0:
                    case 2:
                        model.Start = new Point(model.Start.X + moveStep, model.Start.Y);
                        model.End = new Point(model.End.X + moveStep, model.End.Y);

                        // A bezier is moved in place on the existing entry and its page points,
                        // with no history entry added, and the loop goes on to the remaining
                        // selected elements.
                        if (visualModel.UserOperate == UserDrawOpreateType.cubicbezier || visualModel.OriUserOperate == UserDrawOpreateType.cubicbezier)
                        {
                            visualModel.IsVisivile = true;
                            visualModel.Start = new Point(visualModel.Start.X + moveStep, visualModel.Start.Y);
                            visualModel.End = new Point(visualModel.End.X + moveStep, visualModel.End.Y);
                            foreach (var p in visualModel.PagePoint)
                            {
                                p.PointX = p.PointX + moveStep;
                                p.IsPagePointHasValue = false;
                            }
                            visualModel.VisualObject.SetValue(InkCanvas.LeftProperty, visualModel.Start.X);
                            visualModel.VisualObject.SetValue(InkCanvas.TopProperty, visualModel.Start.Y);

                            left = (double) visualModel.ShowOrder.GetValue(InkCanvas.LeftProperty);
                            visualModel.ShowOrder.SetValue(InkCanvas.LeftProperty, left + moveStep);
                            continue;
                        }
                        break;
                    case 1:
                    case 3:
                        model.Start = new Point(model.Start.X, model.Start.Y + moveStep);
                        model.End = new Point(model.End.X, model.End.Y + moveStep);
                        if (visualModel.UserOperate == UserDrawOpreateType.cubicbezier || visualModel.OriUserOperate == UserDrawOpreateType.cubicbezier)
                        {
                            visualModel.IsVisivile = true;
                            visualModel.Start = new Point(visualModel.Start.X, visualModel.Start.Y + moveStep);
                            visualModel.End = new Point(visualModel.End.X, visualModel.End.Y + moveStep);

                            foreach (var p in visualModel.PagePoint)
                            {
                                p.PointY = p.PointY + moveStep;
                                p.IsPagePointHasValue = false;
                            }
                            visualModel.VisualObject.SetValue(InkCanvas.LeftProperty, visualModel.Start.X);
                            visualModel.VisualObject.SetValue(InkCanvas.TopProperty, visualModel.Start.Y);

                            top = (double) visualModel.ShowOrder.GetValue(InkCanvas.TopProperty);
                            visualModel.ShowOrder.SetValue(InkCanvas.TopProperty, top + moveStep);
                            continue;
                        }
                        break;
                }

                //路径图形
                if (model.UserOperate == UserDrawOpreateType.bora || model.UserOperate == UserDrawOpreateType.polygon || model.UserOperate == UserDrawOpreateType.whip)
                {
                    // Path shapes are positioned by their InkCanvas Left/Top, not by Start, so the
                    // offset is added to the current position. A non-Path visual here ends the
                    // method, and later selected elements are not processed.
                    var shape = model.VisualObject as Path;
                    if (shape == null) return;
                    left = (double) model.VisualObject.GetValue(InkCanvas.LeftProperty);
                    top = (double) model.VisualObject.GetValue(InkCanvas.TopProperty);

                    //移动
                    switch (moveType)
                    {
                        case 0:
                        case 2:
                            shape.SetValue(InkCanvas.LeftProperty, left + moveStep);
                            break;
                        case 1:
                        case 3:
                            shape.SetValue(InkCanvas.TopProperty, top + moveStep);
                            break;
                    }
                }
                else
                {
                    // Other shapes are placed at the shifted Start, which is their top-left corner
                    // on the canvas.
                    model.VisualObject.SetValue(InkCanvas.LeftProperty, model.Start.X);
                    model.VisualObject.SetValue(InkCanvas.TopProperty, model.Start.Y);
                }
                // The number label follows the shape and sits one unit inside its top-left corner.
                if (model.IsShowRect && model.ShowOrder != null)
                {
                    model.ShowOrder.SetValue(InkCanvas.LeftProperty, model.Start.X + 1);
                    model.ShowOrder.SetValue(InkCanvas.TopProperty, model.Start.Y + 1);
                }
                // The copy is stored as a move entry and appended. It becomes the newest entry for
                // the visual, which the next LastOrDefault lookup finds.
                model.UserHistoryOperate = UserHistoryOperateEnum.move;
                this.UserPaintObjects.Add(model);
            }
        }
        #endregion

        #endregion
    }
}
