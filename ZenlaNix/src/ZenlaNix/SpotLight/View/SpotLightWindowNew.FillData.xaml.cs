/*
 * Rebuilds saved annotations on the window's ink canvas from the view model's fill data: first
 * restored ink strokes, then one editable canvas child per saved item. Strokes are scaled from the
 * saved canvas size to the configured screen size. Each item is rescaled, given a new shape or
 * text box by operation type, and registered in UserPaintObjects and HistoryList. The method then
 * calls loadCompleted, marks initialisation done, and re-attaches a mouse-move handler after a
 * short delay. ImageEntity is a small bindable model holding an image path and a maximum width.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using SELMELIO.Controls.Adorners;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.Windows.View;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.ApiClient.Settings;

namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// Interaction logic for SpotLightWindowNew.xaml
    /// </summary>
    public partial class SpotLightWindowNew
    {
        public void SetFillData()
        {
            // Reset before any work. The null-data path below leaves it false, and nothing else in
            // this method sets it back.
            IsLoadComplete = false;

            var fillRectData = maskViewModel.FillRectData;

            // With no fill data, the load is still reported as complete. The return skips setting
            // isIniCompleted and the deferred mouse-move subscription.
            if (fillRectData == null)
            {
                loadCompleted?.Invoke();
                return;
            }                               
            // The configured screen size is the target that saved stroke coordinates are scaled
            // to.
            var width96 = SelmelioSettings.Default.ScreenWidth;
            var height96 = SelmelioSettings.Default.ScreenHeight;

            if (!string.IsNullOrEmpty(fillRectData.Strokes))
            {
                // Strokes are stored as Base64 text of serialized ink. Bad Base64 or bad stroke
                // data throws here, and nothing catches it, so no items are loaded.
                using (var ms = new MemoryStream(Convert.FromBase64String(fillRectData.Strokes)))
                {
                    var strokes = new StrokeCollection(ms);
                    mainCanvas.Strokes.Add(strokes);
                }
                // All strokes are selected so their combined bounds can be measured and moved as
                // one block.
                mainCanvas.Select(mainCanvas.Strokes);
                var bounds = mainCanvas.GetSelectionBounds();
                // Rect.Empty means nothing was selected, for example when the decoded collection
                // holds no strokes, so no rescale is done.
                if (bounds != Rect.Empty)
                {
                    var width = bounds.Width;
                    var height = bounds.Height;
                    var newRect = new Rect();
                    // Each axis is divided by savedSize / screenSize. Example: RectWidth 3840 and
                    // screen width 1920 give a factor of 2, so a bounds X of 200 becomes 100 and a
                    // width of 400 becomes 200.
                    newRect.Location = new Point(bounds.Location.X / (fillRectData.RectWidth / width96), bounds.Location.Y / (fillRectData.RectHeight / height96));
                    newRect.Width = width / (fillRectData.RectWidth / width96);
                    newRect.Height = height / (fillRectData.RectHeight / height96);
                    MoveSelection(bounds, newRect);
                    // After the move, ink editing is turned off so the restored strokes stay fixed
                    // until the user picks a tool.
                    mainCanvas.EditingMode = InkCanvasEditingMode.None;
                    UserOperate = UserDrawOpreateType.None;
                }
            }
            // Declared outside the loop but only written and read by the path branch. They are
            // reset for each path item.
            double xx = 0, yy = 0;
            var gangId = 0;
            foreach (var item in fillRectData.DataList)
            {
                // Saved points are divided by the item's own scale factors. Example: LeftPointX
                // 600 with WidthScale 1.5 gives 400.
                Point startPoint = new Point(item.LeftPointX / item.WidthScale, item.LeftPointY / item.HeightScale);
                Point endPoint = new Point(item.RightPointX / item.WidthScale, item.RightPointY / item.HeightScale);
                // Assigns the window-level field, not a local. It is cleared after the loop, so
                // deferred code must not read it.
                visualObjectModel = new InkCanvasChildItem();
                visualObjectModel.RenderTransform = new RotateTransform();
                visualObjectModel.IsEditable = true;
                // Items saved without a visible rectangle get Order -1, which keeps them out of
                // any positive order numbering.
                visualObjectModel.Order = item.IsShowRect ? item.Order : -1;
                visualObjectModel.UserOperate = item.UserOperate;
                visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.Append;
                visualObjectModel.Start = startPoint;
                visualObjectModel.End = endPoint;
                // Text size and line width start from the view model. LineWidth is replaced below
                // by the item's own width, and the text branch replaces TextSize.
                visualObjectModel.TextSize = maskViewModel.LineWidth;
                visualObjectModel.LineWidth = maskViewModel.LineWidth;
                visualObjectModel.TextFamily = maskViewModel.TextFamily;
                // Format "N" gives 32 hex digits with no hyphens. The same "visual_" + guid string
                // is used as the model ID and as the inner element's Name, so the two match.
                var currentGuid = System.Guid.NewGuid().ToString("N");
                visualObjectModel.ID = "visual_" + currentGuid;
                FrameworkElement element = null;
                // The saved colour string is parsed by WPF's ColorConverter. A string it cannot
                // parse throws, and the remaining items are not loaded.
                var fillBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.SelectColor));
                visualObjectModel.Brush = fillBrush;
                visualObjectModel.StrokeBrush = visualObjectModel.Brush;
                visualObjectModel.LineWidth = item.LineWidth;
                switch (item.UserOperate)
                {
                    case UserDrawOpreateType.Circle:
                        gangId++;
                        var rectangle = new System.Windows.Shapes.Rectangle()
                        {
                            Name = "visual_" + currentGuid
                        };
                        rectangle.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        rectangle.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        // Show mode draws the shape opaque. Otherwise items with a visible
                        // rectangle are drawn at 0.7 and the rest at 0.95.
                        rectangle.Opacity = isShowModel ? 1 : item.IsShowRect ? 0.7 : 0.95;
                        visualObjectModel.Brush = fillBrush;
                        rectangle.Fill = visualObjectModel.Brush;
                        rectangle.StrokeThickness = item.LineWidth;
                        rectangle.Stroke = visualObjectModel.StrokeBrush;
                        element = rectangle;

                        // The order badge shows only outside show mode and only for Order above 0,
                        // so the -1 set above always hides it.
                        visualObjectModel.OrderVisibility = isShowModel ? Visibility.Collapsed : item.Order > 0 ? Visibility.Visible : Visibility.Collapsed;
                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    // This branch builds an Ellipse. It is filled from the window resource, not
                    // the item colour, and the item colour is used only for the outline.
                    case UserDrawOpreateType.MoveRect:
                        visualObjectModel.IsUseFillBrush = false;

                        var ellipse = new System.Windows.Shapes.Ellipse()
                        {
                            Name = "visual_" + currentGuid
                        };
                        ellipse.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        ellipse.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        ellipse.Opacity = 1;
                        // If the resource is missing or is not a SolidColorBrush, the "as" cast
                        // gives null and the ellipse has no fill.
                        ellipse.Fill = (Resources["ParentMainBackgroundMove"] as SolidColorBrush);
                        ellipse.StrokeThickness = item.LineWidth;
                        ellipse.Stroke = visualObjectModel.StrokeBrush;
                        element = ellipse;

                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    case UserDrawOpreateType.MoveRectMask:
                        visualObjectModel.IsUseFillBrush = false;
                        // Sets the same value already assigned above, so the mask keeps the view
                        // model's size rather than anything from the item.
                        visualObjectModel.TextSize = maskViewModel.LineWidth;

                        var maskRectangle = new System.Windows.Shapes.Rectangle()
                        {
                            Name = "visual_" + currentGuid
                        };
                        maskRectangle.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        maskRectangle.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        maskRectangle.Opacity = 1;
                        maskRectangle.Fill = (Resources["ParentMainBackgroundMove"] as SolidColorBrush);
                        maskRectangle.StrokeThickness = visualObjectModel.LineWidth;
                        maskRectangle.Stroke = visualObjectModel.StrokeBrush;
                        element = maskRectangle;

                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    case UserDrawOpreateType.Text:
                        var textBox = new TextBox()
                        {
                            Name = "visual_" + currentGuid,
                            MinWidth = 100.0,
                            MinHeight = 20.0
                        };
                        visualObjectModel.TextFamily = new FontFamily(item.TextFamily);
                        visualObjectModel.Text = item.Text;
                        // Font size is scaled like the X coordinates. Example: saved size 24 with
                        // WidthScale 1.5 gives 16.
                        visualObjectModel.TextSize = item.TextSize / item.WidthScale;
                        textBox.FontFamily = visualObjectModel.TextFamily;
                        textBox.Text = item.Text;
                        textBox.FontSize = visualObjectModel.TextSize;
                        textBox.TextWrapping = TextWrapping.Wrap;
                        textBox.Foreground = fillBrush;
                        textBox.Background = new SolidColorBrush(Colors.Transparent);
                        textBox.BorderBrush = new SolidColorBrush(Colors.SkyBlue);
                        // The sky-blue border is shown only outside show mode, so viewers see bare
                        // text.
                        textBox.BorderThickness = maskViewModel.IsShowMode ? new Thickness(0) : new Thickness(1);
                        textBox.AcceptsReturn = true;
                        textBox.IsReadOnly = true;
                        element = textBox;
                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    // The three line-like types share this branch. It adds, positions and
                    // registers the child itself and then uses continue, so the common block after
                    // the switch is skipped.
                    case UserDrawOpreateType.UserHand:
                    case UserDrawOpreateType.DirectorArrowLine:
                    case UserDrawOpreateType.DottedLine:
                        var objPathGeometry = new System.Windows.Shapes.Path();
                        if (item.UserOperate == UserDrawOpreateType.DottedLine ||
                            item.UserOperate == UserDrawOpreateType.DirectorArrowLine)
                        {
                            objPathGeometry.StrokeThickness = item.LineWidth;
                        }

                        if (item.UserOperate == UserDrawOpreateType.DottedLine)
                        {
                            // Dash pattern of 2 units on and 3 off, in multiples of the stroke
                            // thickness, used only for dotted lines.
                            objPathGeometry.StrokeDashArray = new DoubleCollection()
                            {
                                2,
                                3
                            };
                            objPathGeometry.StrokeDashCap = PenLineCap.Triangle;
                            objPathGeometry.StrokeEndLineCap = PenLineCap.Square;
                            objPathGeometry.StrokeStartLineCap = PenLineCap.Round;
                        }

                        if (item.UserOperate == UserDrawOpreateType.UserHand)
                        {
                            objPathGeometry.ClipToBounds = true;
                        }
                        objPathGeometry.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        objPathGeometry.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        objPathGeometry.Fill = visualObjectModel.Brush;
                        objPathGeometry.Stroke = visualObjectModel.StrokeBrush;
                        objPathGeometry.IsManipulationEnabled = true;
                        objPathGeometry.Name = "visual_" + currentGuid;

                        xx = 0;
                        yy = 0;
                        // xx and yy are the top-left corner of the two points, whichever way the
                        // line was drawn.
                        xx = visualObjectModel.Start.X > visualObjectModel.End.X ? visualObjectModel.End.X : visualObjectModel.Start.X;
                        yy = visualObjectModel.Start.Y > visualObjectModel.End.Y ? visualObjectModel.End.Y : visualObjectModel.Start.Y;

                        // The box grows by 30 and the origin moves back by 15, leaving a 15-unit
                        // margin on each side. Example: Start (100,50) and End (300,200) give
                        // width 230, height 180, Left 85, Top 35.
                        objPathGeometry.Width = objPathGeometry.Width + 30;
                        xx = xx - 15;

                        objPathGeometry.Height = objPathGeometry.Height + 30;
                        visualObjectModel.Width = objPathGeometry.Width;
                        visualObjectModel.Height = objPathGeometry.Height;
                        yy = yy - 15;

                        element = objPathGeometry;

                        visualObjectModel.Content = objPathGeometry;
                        // The child is added before its geometry is set. The deferred
                        // TranslatePoint below needs the child in the canvas's visual tree.
                        mainCanvas.Children.Add(visualObjectModel);
                        objPathGeometry.IsHitTestVisible = false;
                        // Interaction handlers are attached only outside show mode, so shown items
                        // cannot be handled by the user.
                        if (!maskViewModel.IsShowMode)
                        {
                            AddItemHandler(visualObjectModel);
                        }
                        visualObjectModel.SetValue(InkCanvas.TopProperty, yy);
                        visualObjectModel.SetValue(InkCanvas.LeftProperty, xx);



                        if (item.PathGeometryDatas != null && item.PathGeometryDatas.Count > 0)
                        {
                            var sourceString = item.PathGeometryDatas.First();
                            // When the first saved path string contains this marker text, the item
                            // is skipped. It has already been added to the canvas, but it is not
                            // put into UserPaintObjects or HistoryList.
                            if (sourceString.Contains("非数字"))
                            {
                                continue;
                            }
                            // Geometry.Parse reads WPF path markup and returns a StreamGeometry.
                            // Only the first string in the list is used. Markup that cannot be
                            // parsed throws.
                            var myPathGeometry = (StreamGeometry)Geometry.Parse(sourceString);
                            objPathGeometry.Data = myPathGeometry;
                        }
                        else
                        {
                            // The field is copied into a local so the callback keeps this item;
                            // the field is set to null once the loop ends, before the callback
                            // runs.
                            var vmodel = visualObjectModel;
                            // Deferred to Render priority so that layout has placed the child
                            // first. Then TranslatePoint can map the canvas-space points into the
                            // child's own coordinates.
                            vmodel.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                var tempMousePoint = mainCanvas.TranslatePoint(vmodel.Start, vmodel);
                                var endMousePoint = mainCanvas.TranslatePoint(vmodel.End, vmodel);
                                if (vmodel.UserOperate == UserDrawOpreateType.UserHand)
                                {
                                    // UserHand gets an arrow built by DrawArrow, given an angle of
                                    // π/12 radians and a value of 20. The other two types get a
                                    // line, dashed only for DottedLine.
                                    objPathGeometry.Data = DrawArrow(tempMousePoint, endMousePoint, Math.PI / 12, 20);
                                }
                                else
                                {
                                    objPathGeometry.Data = DrawLine(tempMousePoint, endMousePoint, vmodel.UserOperate == UserDrawOpreateType.DottedLine);
                                }
                            }));
                        }
                        UserPaintObjects.Add(visualObjectModel);
                        HistoryList.Add(visualObjectModel.ID);
                        continue;
                    // Polygons take their shape from the item's saved page points, not from the
                    // two corner points alone.
                    case UserDrawOpreateType.Polygon:
                        gangId++;
                        var polygonPath = new System.Windows.Shapes.Path()
                        {
                            Name = "visual_" + currentGuid
                        };
                        // Resize handles are disabled for polygons, and their opacity ignores
                        // IsShowRect.
                        visualObjectModel.IsShowResizeControl = false;
                        visualObjectModel.OrderVisibility = isShowModel ? Visibility.Collapsed : item.Order > 0 ? Visibility.Visible : Visibility.Collapsed;
                        double rleft = visualObjectModel.Start.X;
                        double rTop = visualObjectModel.Start.Y;
                        double rBottom = visualObjectModel.End.Y;
                        double rRight = visualObjectModel.End.X;

                        polygonPath.Name = "visual_" + currentGuid;
                        polygonPath.Opacity = isShowModel ? 1 : 0.7;
                        polygonPath.Fill = visualObjectModel.Brush;
                        polygonPath.StrokeThickness = visualObjectModel.LineWidth;
                        polygonPath.Stroke = visualObjectModel.StrokeBrush;
                        polygonPath.Width = Math.Abs(rRight - rleft);
                        polygonPath.Height = Math.Abs(rBottom - rTop);

                        visualObjectModel.Width = Math.Abs(rRight - rleft);
                        visualObjectModel.Height = Math.Abs(rBottom - rTop);
                        // This position comes from Start. The common block after the switch
                        // replaces it with the smaller of Start and End on each axis.
                        visualObjectModel.SetValue(InkCanvas.TopProperty, visualObjectModel.Start.Y);
                        visualObjectModel.SetValue(InkCanvas.LeftProperty, visualObjectModel.Start.X);

                        var polygonPoint = new List<System.Windows.Point>();
                        visualObjectModel.PagePoint = item.PagePoint;
                        // Page points are made relative to Start so the path draws inside the
                        // child's box. Example: point (350,220) with Start (300,200) becomes
                        // (50,20).
                        foreach (var point in item.PagePoint)
                        {
                            polygonPoint.Add(new Point(point.PointX - rleft, point.PointY - rTop));
                        }
                        polygonPath.Data = mainCanvas.GetPathFromPoints(polygonPoint);
                        // The geometry is also stored as a string on the model, next to the raw
                        // PagePoint list.
                        visualObjectModel.PathGeometryData = mainCanvas.GetPathString(polygonPath.Data as PathGeometry);
                        element = polygonPath;
                        break;
                    default:
                        // Operation types not handled above are skipped with nothing created or
                        // registered.
                        continue;
                }
                if (element != null)
                {
                    // The inner element ignores hit testing, so mouse input goes to the wrapping
                    // child, which carries the handlers.
                    element.IsHitTestVisible = false;
                    if (!maskViewModel.IsShowMode)
                    {
                        AddItemHandler(visualObjectModel);
                    }
                    visualObjectModel.Content = element;
                    mainCanvas.Children.Add(visualObjectModel);

                    // Text boxes get change, double-click and focus-loss handlers in every mode.
                    // The edit menu is added only outside show mode.
                    if (element is TextBox)
                    {
                        (element as TextBox).TextChanged += TextBox_TextChanged;
                        (element as TextBox).MouseDoubleClick += TextBox_MouseDoubleClick;
                        (element as TextBox).LostFocus += TextBox_LostFocus;
                        if (!maskViewModel.IsShowMode)
                        {
                            AddEditMenu(visualObjectModel);
                        }
                        AddTextBinding(visualObjectModel);
                    }

                    // The child is placed at the smaller coordinate on each axis, so an item drawn
                    // right-to-left or bottom-to-top still gets a correct top-left corner.
                    visualObjectModel.SetValue(InkCanvas.TopProperty, Math.Min(visualObjectModel.Start.Y, visualObjectModel.End.Y));
                    visualObjectModel.SetValue(InkCanvas.LeftProperty, Math.Min(visualObjectModel.Start.X, visualObjectModel.End.X));
                    // Registration order is the load order of the data list. HistoryList receives
                    // the same IDs as the created children.
                    UserPaintObjects.Add(visualObjectModel);
                    HistoryList.Add(visualObjectModel.ID);
                }
            }
            // Clears the shared field so later code does not take the last loaded item as the one
            // being drawn.
            visualObjectModel = null;
            // Callers are told the load is done before the delayed handler wiring below runs.
            loadCompleted?.Invoke();

            maskViewModel.IsDrawChecked = false;
            //添加一个延时操作 防止干扰渲染速度
            Task.Factory.StartNew(() =>
            {
                // Runs on a pool thread, so the sleep does not block the UI. The handler change is
                // then sent back to the canvas's dispatcher because events must be changed on the
                // UI thread.
                Thread.Sleep(500);
                Action ac = () =>
                {
                    // Removing before adding keeps exactly one subscription even if this method
                    // runs more than once.
                    PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
                    PreviewMouseMove += MaskWindow_PreviewMouseMove1;
                };
                mainCanvas.Dispatcher.BeginInvoke(ac, null);
            });
            // Set right away, about half a second before the mouse-move handler is attached.
            isIniCompleted = true;
        }
    }
    /// <summary>
    /// Bindable model: each setter stores the value and raises a change notification through
    /// BaseModel, even when the value is unchanged.
    /// </summary>
    public class ImageEntity:BaseModel
    {
        public string ImageLocaPath
        {
            get
            {
                return imageLocaPath;
            }
            set
            {
                imageLocaPath = value;
                OnPropertyChanged(() => ImageLocaPath);
            }
        }

        public double MaxWidth
        {
            get
            {
                return maxWidth;
            }
            set
            {
                maxWidth = value;
                OnPropertyChanged(() => MaxWidth);
            }
        }
        /// <summary>
        /// Starts as an empty string rather than null. MaxWidth defaults to 0.
        /// </summary>
        private string imageLocaPath = string.Empty;
        private double maxWidth;
    }

}
