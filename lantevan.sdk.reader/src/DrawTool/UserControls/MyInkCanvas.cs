/*
 * Extends the WPF InkCanvas so that, besides ink strokes, the user can draw shape items as
 * InkCanvasChildItem children: rectangles, ellipses, arrows, plain, dotted and dot-ended lines,
 * and a chosen path geometry. A left press creates the item for the current UserOperate and
 * registers it in Children, UserPaintObjects and HistoryList. Mouse moves stretch it between Start
 * and End while EditingMode is None, and the preview release drops items under 4 square units and
 * hooks hover, click and history handlers onto the rest. Clicking a hooked item selects it and
 * reports its type through SelectPathButtonHandler, after which Delete hides it and the arrow keys
 * nudge it. visualObjectModel carries the item in progress from press through moves to release,
 * while isSelected and isEnterItem block new items. LoadData rebuilds the whole canvas from saved
 * strokes and items.
 */
using SELMELIO.Controls.Adorners;
using SELMELIO.Enums;
using SELMELIO.Extensions;
using SELMELIO.Models;
using SELMELIO.Magnifier;
using SELMELIO.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;
using Path = System.Windows.Shapes.Path;

namespace lantevan.sdk.reader.DrawTool.UserControls
{
    /// <summary>
    /// Shape items live in two places at once: as visual Children of the canvas and as entries in
    /// UserPaintObjects. Deleting only hides an item, so both collections keep it.
    /// </summary>
    public class MyInkCanvas : InkCanvas
    {
        /// <summary>
        /// Canvas-relative position from the latest mouse move. It is stored before the bounds
        /// check in the move handler, so it can lie outside the canvas.
        /// </summary>
        public Point MouseMovePoint { get; set; }
        /// <summary>
        /// Stays at (-1, -1) until the first left press that gets past the early checks in
        /// UserDrawCanvas_MouseLeftButtonDown.
        /// </summary>
        public Point MouseStartMovePoint { get; set; } = new Point(-1, -1);
        public Guid StrokeId = Guid.NewGuid();
        /// <summary>
        /// Set to None when an item is clicked. This is a separate field from the InkCanvas
        /// EditingMode property, which the click handler also sets to None.
        /// </summary>
        public InkCanvasEditingMode canvasEditingMode = InkCanvasEditingMode.Ink;
        private Pen pen = new Pen(new SolidColorBrush(Colors.Green), 2.0);
        /// <summary>
        /// 当前领像颜色
        /// </summary>
        public Brush SelectedColor { get; set; } = new SolidColorBrush(Colors.Black);
        public int FontSize { get; set; } = 12;
        /// <summary>
        /// Used as the stroke thickness for rectangles, ellipses, straight, dotted and dot-ended
        /// lines, and chosen paths. The arrow types ignore it and use a thickness of 1.
        /// </summary>
        public float LineWidth { get; set; } = 5;
        /// <summary>
        /// Chooses which kind of item the next press creates. Clicking an existing item overwrites
        /// it with that item's type, so the next drawing repeats the selected shape.
        /// </summary>
        public UserDrawOpreateType UserOperate { get; set; }
        /// <summary>
        /// True from a preview left press until the matching preview release or a CreateNewGroupId
        /// call.
        /// </summary>
        public bool IsSameGroupOpr { get; private set; }
        /// <summary>
        /// Holds every item created or loaded, including deleted ones that are only hidden.
        /// Selection lookups therefore filter on IsRemoved and take the last match.
        /// </summary>
        public List<InkCanvasChildItem> UserPaintObjects = new List<InkCanvasChildItem>();
        /// <summary>
        /// Item IDs in the order of creation and of later history events. The same ID can appear
        /// more than once, because each item's WhenAddHistoryHandler also appends here.
        /// </summary>
        internal List<string> HistoryList = new List<string>();
        /// <summary>
        /// Raised when an item is clicked, with that item's operate type and its PathDataType.
        /// </summary>
        public EventHandler<UserDrawOpreateType, int> SelectPathButtonHandler;
        /// <summary>
        /// Raised after every press that creates an item. This happens even when UserOperate
        /// matches none of the shape branches.
        /// </summary>
        public Action WhenAddedPathInvoke;
        /// <summary>
        /// When true, the preview press handler marks every left press as handled and returns. No
        /// item is created and no erasing happens.
        /// </summary>
        internal bool isLaserModel = false;
        /// <summary>
        /// Read once from the application resources on the first press and reused after that. It
        /// fills rectangles, ellipses and chosen paths and is the default item Brush.
        /// </summary>
        private SolidColorBrush TransparentBackgroundCanMove;
        /// <summary>
        /// The geometry and data type that a SelectedPath press draws. AddPath sets it, and so does
        /// clicking an item whose content is a Path.
        /// </summary>
        public GeometryDataEntity geometryDataEntity;
        /// <summary>
        /// 画笔ID
        /// </summary>
        public string GroupId { get; private set; } = Guid.NewGuid().ToString("N");
        public Vector vectorStart;
        public Vector vectorDragStart;
        public bool IsUserDrag;
        public bool IsUserDragUpdate;
        private InkCanvasChildItem temModel;
        /// <summary>
        /// Distance, in canvas units, that one arrow-key press moves the selected item.
        /// </summary>
        private int moveStepLength = 3;
        static MyInkCanvas()
        {

        }
        /// <summary>
        /// Removing each handler before adding it keeps these two subscriptions from stacking.
        /// ForceCursor makes the canvas's own Cursor win over the cursors of its children.
        /// </summary>
        public MyInkCanvas()
        {
            this.ForceCursor = true;
            this.MouseLeftButtonDown -= UserDrawCanvas_MouseLeftButtonDown;
            this.MouseLeftButtonDown += UserDrawCanvas_MouseLeftButtonDown;
            this.MouseMove -= UserDrawCanvas_MouseMove;
            this.MouseMove += UserDrawCanvas_MouseMove;
            this.PreviewMouseLeftButtonDown += MyInkCanvas_PreviewMouseLeftButtonDown;
            this.PreviewMouseLeftButtonUp += MyInkCanvas_PreviewMouseLeftButtonUp;
            this.PreviewKeyDown += MyInkCanvas_PreviewKeyDown;
            this.SelectionChanged += MyInkCanvas_SelectionChanged;
        }

        /// <summary>
        /// Clears any selection made by the built-in InkCanvas tool as soon as it happens and turns
        /// editing off. Strokes are never left selected here; item selection is handled by this
        /// class instead.
        /// </summary>
        private void MyInkCanvas_SelectionChanged(object sender, EventArgs e)
        {
            this.Select(null, null);
            this.EditingMode = InkCanvasEditingMode.None;
        }

        /// <summary>
        /// Every key in the switch is marked handled, even when nothing is selected, so these keys
        /// never reach other handlers. Left and Up use a step of -3, and Right and Down use +3.
        /// </summary>
        private void MyInkCanvas_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var moveLength = moveStepLength;
            switch (e.Key)
            {
                case Key.Delete:
                    {
                        e.Handled = true;
                        // Takes the last selected item that is not yet removed. The item is
                        // soft-deleted: it is flagged, recorded in history, deselected and
                        // collapsed, but stays in Children and UserPaintObjects.
                        var selected = this.UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).LastOrDefault();
                        if (selected == null)
                            return;
                        selected.IsRemoved = true;
                        selected.AddHistory(true);
                        selected.IsUserSelected = false;
                        selected.Visibility = Visibility.Collapsed;
                    }
                    break;
                case Key.Left:
                case Key.NumPad4:
                    {
                        e.Handled = true;
                        moveLength = -moveStepLength;
                        AddMoveHistory(moveLength, 0);
                        break;
                    }
                case Key.Up:
                case Key.NumPad8:
                    {
                        e.Handled = true;
                        moveLength = -moveStepLength;
                        AddMoveHistory(moveLength, 1);
                        break;
                    }
                case Key.Right:
                case Key.NumPad6:
                    {
                        e.Handled = true;
                        AddMoveHistory(moveLength, 2);
                        break;
                    }
                case Key.Down:
                case Key.NumPad2:
                    {
                        e.Handled = true;
                        AddMoveHistory(moveLength, 3);
                        break;
                    }
            }
        }
        /// <summary>
        /// moveType 0 and 2 move along X, and 1 and 3 move along Y. The sign comes from moveStep.
        /// For example, Left calls this with (-3, 0), so a Start of (50,20) becomes (47,20) and End
        /// shifts by the same amount.
        /// </summary>
        private void AddMoveHistory(int moveStep, int moveType)
        {
            var selected = this.UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).LastOrDefault();
            // Items without a Brush are not moved.
            if (selected == null || selected.Brush == null)
                return;
            // History is recorded before any coordinate changes, and the cached page position is
            // marked invalid.
            selected.AddHistory(false);
            selected.IsPagePointHasValue = false;
            switch (moveType)
            {
                case 0:
                case 2:
                    {
                        selected.Start = new Point(selected.Start.X + moveStep, selected.Start.Y);
                        selected.End = new Point(selected.End.X + moveStep, selected.End.Y);
                        // Rectangle areas, judged by their current or original operate type, also
                        // carry page points. These points must shift with the item, and each one
                        // loses its cached value.
                        if (selected.UserOperate == UserDrawOpreateType.RectangleArea || selected.OriUserOperate == UserDrawOpreateType.RectangleArea)
                        {
                            selected.IsVisivile = true;
                            foreach (var p in selected.PagePoint)
                            {
                                p.PointX += moveStep;
                                p.IsPagePointHasValue = false;
                            }

                            selected.SetValue(InkCanvas.LeftProperty, selected.Start.X);
                            selected.SetValue(InkCanvas.TopProperty, selected.Start.Y);
                        }
                        break;
                    }
                case 1:
                case 3:
                    {
                        selected.Start = new Point(selected.Start.X, selected.Start.Y + moveStep);
                        selected.End = new Point(selected.End.X, selected.End.Y + moveStep);
                        if (selected.UserOperate == UserDrawOpreateType.RectangleArea || selected.OriUserOperate == UserDrawOpreateType.RectangleArea)
                        {
                            selected.IsVisivile = true;
                            foreach (var p in selected.PagePoint)
                            {
                                p.PointY += moveStep;
                                p.IsPagePointHasValue = false;
                            }
                            selected.SetValue(InkCanvas.LeftProperty, selected.Start.X);
                            selected.SetValue(InkCanvas.TopProperty, selected.Start.Y);
                        }
                        break;
                    }
            }
            // After either axis moves, the element's Left and Top on the canvas are set from
            // Start.
            selected.SetValue(InkCanvas.LeftProperty, selected.Start.X);
            selected.SetValue(InkCanvas.TopProperty, selected.Start.Y);
        }
        /// <summary>
        /// Finishes a drawing gesture. It closes the operation group and decides whether the item
        /// just drawn is kept. In UserDotHighlight mode the release is swallowed and nothing is
        /// finalized.
        /// </summary>
        private void MyInkCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (UserOperate == UserDrawOpreateType.UserDotHighlight)
            {
                e.Handled = true;
                return;
            }
            IsSameGroupOpr = false;
            GroupId = Guid.NewGuid().ToString("N");
            // visualObjectModel is null here if the move handler already cleared it. In that case
            // the item stays on the canvas but gets no hover, click or history handlers.
            if (visualObjectModel != null)
            {
                if (visualObjectModel.RenderTransform == null)
                    visualObjectModel.RenderTransform = new RotateTransform();
                var lastItem = this.UserPaintObjects.LastOrDefault();
                // Only the newest item is finalized, and only if it is the one that this press
                // created.
                if (lastItem != null && lastItem.ID == visualObjectModel.ID)
                {
                    if (lastItem != null && lastItem.UserOperate != UserDrawOpreateType.MovePageContent)
                    {
                        // Items below 4 square units are treated as accidental clicks. They are
                        // taken out of Children and UserPaintObjects. For example, 1x3 (area 3) is
                        // dropped, while a 40x40 chosen path (area 1600) is kept.
                        if (lastItem.ActualWidth * lastItem.ActualHeight < 4)
                        {
                            this.Children.Remove(lastItem);
                            UserPaintObjects.Remove(lastItem);
                        }
                        else
                        {
                            // Only kept items get the handlers that let them be hovered, clicked
                            // and recorded in history later.
                            AddItemHandler(lastItem);
                        }
                    }
                }
                visualObjectModel = null;
            }
        }
        /// <summary>
        /// Lets outside callers start a new operation group, the same way a mouse release does.
        /// </summary>
        internal void CreateNewGroupId()
        {
            IsSameGroupOpr = false;
            GroupId = Guid.NewGuid().ToString("N");
        }
        /// <summary>
        /// Runs before the bubbling MouseLeftButtonDown handler. It opens a new operation group,
        /// clears the selection when empty canvas is clicked, and in UserDraw mode erases the shape
        /// item under the pointer.
        /// </summary>
        private void MyInkCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isLaserModel)
            {
                e.Handled = true;
                return;
            }
            if (UserOperate == UserDrawOpreateType.UserDotHighlight)
            {
                e.Handled = true;
                return;
            }
            GroupId = Guid.NewGuid().ToString("N");
            IsSameGroupOpr = true;
            // A press on a Border of an item that is already selected returns early. This keeps
            // the selection and skips both the deselect step and the erase step.
            if (e.OriginalSource is Border)
            {
                var source = e.OriginalSource as FrameworkElement;
                if (source != null && source.DataContext != null)
                {
                    var data = source.DataContext as InkCanvasChildItem;
                    if (data != null && data.IsUserSelected)
                        return;
                }
            }
            // Converted to screen coordinates so it can be converted back into each child's own
            // space below. That conversion accounts for each child's RenderTransform.
            var p = PointToScreen(e.GetPosition(this));
            // The inner canvas type is internal to WPF, so it is matched by its type name. A hit
            // on it means the click landed on empty canvas rather than on an item.
            if (isSelected && (e.OriginalSource.GetType()).Name == "InkCanvasInnerCanvas")
            {
                foreach (var p2 in this.UserPaintObjects)
                {
                    if (p2.IsUserSelected)
                    {
                        p2.IsUserSelected = false;
                    }
                }
                isSelected = false;
            }
            // In freehand mode a press on a shape item removes it, like the Delete key does. Each
            // child is hit-tested, and the last child in Children order decides which item is
            // chosen.
            if (UserOperate == UserDrawOpreateType.UserDraw)
            {
                InkCanvasChildItem selected = null;
                foreach (var c in this.Children)
                {
                    var result = (c as FrameworkElement).PointFromScreen(p);
                    var el = (c as FrameworkElement).InputHitTest(result) as FrameworkElement;
                    if (el != null && el.DataContext != null)
                    {
                        selected = el.DataContext as InkCanvasChildItem;
                    }
                }
                if (selected == null)
                    return;
                selected.IsUserSelected = false;
                selected.IsRemoved = true;
                selected.Visibility = Visibility.Collapsed;
                selected.AddHistory(true);
            }

        }
        /// <summary>
        /// The item being drawn, from the press that created it until the release or until the move
        /// handler clears it.
        /// </summary>
        InkCanvasChildItem visualObjectModel;
        /// <summary>
        /// Stretches the item in progress between its Start and the pointer. Moves outside the
        /// canvas are ignored without ending the gesture. Any in-bounds move without the left
        /// button pressed, or while EditingMode is not None, ends the gesture.
        /// </summary>
        private void UserDrawCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (visualObjectModel == null)
                return;
            MouseMovePoint = e.GetPosition(this);
            var point = visualObjectModel.Start;
            var point2 = MouseMovePoint;
            if (point2.X < 0 || point2.X > this.ActualWidth || point2.Y < 0 || point2.Y >= this.ActualHeight)
                return;
            if (e.LeftButton == MouseButtonState.Pressed && this.EditingMode == InkCanvasEditingMode.None)
            {
                if (visualObjectModel == null)
                    return;
                visualObjectModel.End = point2;
                if (visualObjectModel != null)
                {
                    // The box spans Start and the pointer in either direction. For example, Start
                    // (100,50) and pointer (60,80) give Width 40, Height 30, Left 60 and Top 50.
                    visualObjectModel.Width = Math.Abs(point.X - point2.X);
                    visualObjectModel.Height = Math.Abs(point.Y - point2.Y);
                    visualObjectModel.SetValue(InkCanvas.TopProperty, point.Y > point2.Y ? point2.Y : point.Y);
                    visualObjectModel.SetValue(InkCanvas.LeftProperty, point.X > point2.X ? point2.X : point.X);
                    if (visualObjectModel.UserOperate == UserDrawOpreateType.StraightLine || visualObjectModel.UserOperate == UserDrawOpreateType.UserDotStraightLine
                        || visualObjectModel.UserOperate == UserDrawOpreateType.WorkTab || visualObjectModel.UserOperate == UserDrawOpreateType.UserDotSpot
                        || visualObjectModel.UserOperate == UserDrawOpreateType.DoubleArrowLine || visualObjectModel.UserOperate == UserDrawOpreateType.DoubleArrowLine2)
                    {
                        // Line-like items get 15 units of padding on each side so arrowheads and
                        // dot ends are not clipped. The example above becomes Width 70, Height 60,
                        // Left 45 and Top 35.
                        visualObjectModel.Width = visualObjectModel.Width + 30;
                        visualObjectModel.Height = visualObjectModel.Height + 30;
                        visualObjectModel.SetValue(InkCanvas.LeftProperty, Math.Min(point.X, point2.X) - 15);
                        visualObjectModel.SetValue(InkCanvas.TopProperty, Math.Min(point.Y, point2.Y) - 15);
                        var rectangle = visualObjectModel.Content as Path;
                        if (rectangle == null)
                            return;
                        switch (visualObjectModel.UserOperate)
                        {
                            case UserDrawOpreateType.WorkTab:
                                // The geometry is rebuilt in the item's own coordinates, so Start
                                // and End are translated from canvas space into the item each
                                // time.
                                rectangle.Data = DrawArrow(this.TranslatePoint(visualObjectModel.Start, visualObjectModel), this.TranslatePoint(visualObjectModel.End, visualObjectModel));
                                break;
                            case UserDrawOpreateType.StraightLine:
                            case UserDrawOpreateType.UserDotStraightLine:
                                rectangle.Data = DrawLine(this.TranslatePoint(visualObjectModel.Start, visualObjectModel), this.TranslatePoint(visualObjectModel.End, visualObjectModel), visualObjectModel.UserOperate == UserDrawOpreateType.UserDotStraightLine);
                                break;
                            case UserDrawOpreateType.DoubleArrowLine2:
                                rectangle.Data = DrawArrow2(this.TranslatePoint(visualObjectModel.Start, visualObjectModel), this.TranslatePoint(visualObjectModel.End, visualObjectModel));
                                break;
                            case UserDrawOpreateType.DoubleArrowLine:
                                rectangle.Data = DrawArrowD2(this.TranslatePoint(visualObjectModel.Start, visualObjectModel), this.TranslatePoint(visualObjectModel.End, visualObjectModel));
                                break;
                            case UserDrawOpreateType.UserDotSpot:
                                rectangle.Data = DrawSpotLine(this.TranslatePoint(visualObjectModel.Start, visualObjectModel), this.TranslatePoint(visualObjectModel.End, visualObjectModel));
                                break;
                        }
                    }
                    else
                    {
                        visualObjectModel.SetValue(InkCanvas.TopProperty, point.Y > point2.Y ? point2.Y : point.Y);
                        visualObjectModel.SetValue(InkCanvas.LeftProperty, point.X > point2.X ? point2.X : point.X);
                    }
                }
            }
            else
            {
                // Ending the gesture here means the release handler will not finalize this item.
                visualObjectModel = null;
            }
        }
        /// <summary>
        /// 单独添加图样
        /// </summary>
        /// <param name="userSelectPathGeometry"></param>
        internal void AddPath(Geometry userSelectPathGeometry, Point start, UserDrawOpreateType opreateType, int dataType)
        {
            foreach (var p in this.UserPaintObjects)
            {
                if (p.IsUserSelected)
                {
                    p.IsUserSelected = false;
                }
            }
            isSelected = false;
            UserOperate = opreateType;
            geometryDataEntity = new GeometryDataEntity();
            geometryDataEntity.DataType = dataType;
            geometryDataEntity.UserSelectPathGeometry = userSelectPathGeometry;
        }
        /// <summary>
        /// Moves and scales the given strokes so that the box previousRect lands on newRect, then
        /// asks any scrolling ancestors to show newRect.
        /// </summary>
        public void MoveSelection(Rect previousRect, Rect newRect, StrokeCollection strokes)
        {
            Matrix matrix = MapRectToRect(newRect, previousRect);
            TransformStrokes(strokes, matrix);
            this.BringIntoView(newRect);
        }
        /// <summary>
        /// Builds a scale-plus-offset matrix that sends source onto target. For example, source
        /// (10,10,10,10) and target (10,10,20,20) give scaleX 2 and transX = 10 - 2*10 = -10, so
        /// x=10 stays 10 and x=20 becomes 30. A source with zero width or height makes the scale
        /// infinite or NaN.
        /// </summary>
        private static Matrix MapRectToRect(Rect target, Rect source)
        {
            // matrix multiplication represents a linear mapping from one coordinate
            // system to another. 
            double scaleX = target.Width / source.Width;
            double transX = target.Left - scaleX * source.Left;

            double scaleY = target.Height / source.Height;
            double transY = target.Top - scaleY * source.Top;

            var result = new Matrix(scaleX, 0, 0, scaleY, transX, transY);

            return result;
        }
        /// <summary>
        /// 对笔画进行平移
        /// </summary>
        /// <param name="strokes"></param>
        /// <param name="matrix"></param>
        internal void TransformStrokes(StrokeCollection strokes, Matrix matrix)
        {
            // Passing false means the stylus tip shape is not transformed, only the stroke points.
            strokes.Transform(matrix, false);
        }
        /// <summary>
        /// Creates a new shape item at the press point for the current UserOperate. No item is
        /// created in highlight mode, while an item is hovered or selected, or when the press is on
        /// or outside the canvas edge.
        /// </summary>
        private void UserDrawCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (UserOperate == UserDrawOpreateType.UserDotHighlight || isEnterItem || isSelected)
            {
                e.Handled = true;
                return;
            }
            MouseStartMovePoint = e.GetPosition(this);
            var point2 = e.GetPosition(this);
            if (point2.X <= 0 || point2.X >= this.ActualWidth || point2.Y <= 0 || point2.Y >= this.ActualHeight)
                return;
            // End starts one unit right of and below Start. The first geometry therefore has a
            // nonzero extent, and the slope division in the arrow builders has a nonzero X
            // difference.
            var point = new Point(point2.X + 1, point2.Y + 1);

            if (isEnterItem || isSelected)
            {
                e.Handled = true;
                return;
            }
            visualObjectModel = new InkCanvasChildItem();
            visualObjectModel.RenderTransform = new RotateTransform();
            visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.Created;
            visualObjectModel.ID = Guid.NewGuid().ToString("N");
            if (TransparentBackgroundCanMove == null)
                TransparentBackgroundCanMove = (SolidColorBrush)Application.Current.Resources["TransparentBackgroundCanMove"];
            visualObjectModel.Start = point2;
            visualObjectModel.End = new Point(point.X, point.Y);
            visualObjectModel.UserOperate = UserOperate;
            var strName = Guid.NewGuid().ToString("N");
            // The GUID's hex form can begin with a digit, and the prefix keeps the element name
            // starting with a letter.
            visualObjectModel.Name = "item_" + strName;
            visualObjectModel.LineWidth = LineWidth;
            visualObjectModel.Brush = TransparentBackgroundCanMove;
            visualObjectModel.StrokeBrush = SelectedColor;
            // Each branch makes its content not hit-testable, so presses go to the item container.
            // The container gets its click handler on release.
            if (UserOperate == UserDrawOpreateType.RectangleGraph)
            {
                var rectangle = new Rectangle();
                rectangle.IsHitTestVisible = false;
                rectangle.Fill = visualObjectModel.Brush;
                rectangle.StrokeThickness = LineWidth;
                rectangle.Stroke = SelectedColor;
                visualObjectModel.Content = rectangle;
                this.Children.Add(visualObjectModel);
                HistoryList.Add(visualObjectModel.ID);
                visualObjectModel.SetValue(TopProperty, Math.Min(point2.Y, point.Y));
                visualObjectModel.SetValue(LeftProperty, Math.Min(point2.X, point.X));
                UserPaintObjects.Add(visualObjectModel);
            }
            else if (UserOperate == UserDrawOpreateType.OvalGraph)
            {
                var ellipse = new Ellipse();
                ellipse.IsHitTestVisible = false;
                ellipse.Fill = visualObjectModel.Brush;
                ellipse.Stroke = SelectedColor;
                ellipse.StrokeThickness = LineWidth;
                visualObjectModel.Content = ellipse;
                this.Children.Add(visualObjectModel);
                HistoryList.Add(visualObjectModel.ID);
                visualObjectModel.SetValue(TopProperty, point2.Y > point.Y ? point.Y : point2.Y);
                visualObjectModel.SetValue(LeftProperty, point2.X > point.X ? point.X : point2.X);
                UserPaintObjects.Add(visualObjectModel);
            }
            else if (UserOperate == UserDrawOpreateType.WorkTab)
            {
                // Arrow types use a thin outline and fill their content with the selected color,
                // which makes the arrowheads solid.
                visualObjectModel.LineWidth = 1;
                visualObjectModel.Brush = SelectedColor;
                var pathContent = new Path();
                pathContent.IsHitTestVisible = false;
                pathContent.Fill = SelectedColor;
                pathContent.Stroke = SelectedColor;
                pathContent.StrokeThickness = visualObjectModel.LineWidth;
                visualObjectModel.Brush = SelectedColor;
                pathContent.Data = DrawArrow(point2, point);
                visualObjectModel.Content = pathContent;
                this.Children.Add(visualObjectModel);
                HistoryList.Add(visualObjectModel.ID);
                UserPaintObjects.Add(visualObjectModel);
            }
            else if (UserOperate == UserDrawOpreateType.DoubleArrowLine2)
            {
                visualObjectModel.LineWidth = 1;
                visualObjectModel.Brush = SelectedColor;
                var pathContent = new Path();
                pathContent.IsHitTestVisible = false;
                pathContent.Fill = SelectedColor;
                pathContent.Stroke = SelectedColor;
                pathContent.StrokeThickness = visualObjectModel.LineWidth;
                visualObjectModel.Brush = SelectedColor;
                pathContent.Data = DrawArrow2(point2, point);
                visualObjectModel.Content = pathContent;
                this.Children.Add(visualObjectModel);
                UserPaintObjects.Add(visualObjectModel);
                HistoryList.Add(visualObjectModel.ID);
            }
            else if (UserOperate == UserDrawOpreateType.DoubleArrowLine)
            {
                visualObjectModel.LineWidth = 1;
                visualObjectModel.Brush = SelectedColor;
                var pathContent = new Path();
                pathContent.IsHitTestVisible = false;
                pathContent.Fill = SelectedColor;
                pathContent.Stroke = SelectedColor;
                pathContent.StrokeThickness = visualObjectModel.LineWidth;
                visualObjectModel.Brush = SelectedColor;
                pathContent.Data = DrawArrowD2(point2, point);
                visualObjectModel.Content = pathContent;
                this.Children.Add(visualObjectModel);
                UserPaintObjects.Add(visualObjectModel);
                HistoryList.Add(visualObjectModel.ID);
            }
            else if (UserOperate == UserDrawOpreateType.StraightLine)
            {
                visualObjectModel.Brush = SelectedColor;
                var path = new Path();
                path.IsHitTestVisible = false;
                path.Fill = SelectedColor;
                path.Stroke = SelectedColor;
                path.StrokeThickness = LineWidth;
                visualObjectModel.Content = path;
                path.Data = DrawLine(point2, point);
                this.Children.Add(visualObjectModel);
                UserPaintObjects.Add(visualObjectModel);
                HistoryList.Add(visualObjectModel.ID);
            }
            else if (UserOperate == UserDrawOpreateType.UserDotStraightLine)
            {
                visualObjectModel.Brush = SelectedColor;
                var path = new Path();
                path.IsHitTestVisible = false;
                path.Fill = SelectedColor;
                path.Stroke = SelectedColor;
                path.StrokeThickness = LineWidth;
                // The dash and gap lengths of 2 and 3 are multiples of the stroke thickness.
                path.StrokeDashArray = new DoubleCollection() { 2, 3 };
                path.StrokeDashCap = PenLineCap.Triangle;
                path.StrokeEndLineCap = PenLineCap.Square;
                path.StrokeStartLineCap = PenLineCap.Round;
                visualObjectModel.Content = path;
                path.Data = DrawLine(point2, point, true);
                this.Children.Add(visualObjectModel);
                UserPaintObjects.Add(visualObjectModel);
                HistoryList.Add(visualObjectModel.ID);
            }
            else if (UserOperate == UserDrawOpreateType.UserDotSpot)
            {
                visualObjectModel.Brush = SelectedColor;
                var path = new Path();
                path.IsHitTestVisible = false;
                path.Fill = SelectedColor;
                path.Stroke = SelectedColor;
                path.StrokeThickness = LineWidth;
                visualObjectModel.Brush = SelectedColor;
                path.Data = DrawSpotLine(point2, point);
                visualObjectModel.Content = path;
                this.Children.Add(visualObjectModel);
                UserPaintObjects.Add(visualObjectModel);
                HistoryList.Add(visualObjectModel.ID);
            }
            else if (UserOperate == UserDrawOpreateType.SelectedPath)
            {
                var content = new Path();
                content.IsHitTestVisible = false;
                content.Fill = TransparentBackgroundCanMove;
                content.Stroke = SelectedColor;
                content.StrokeThickness = LineWidth;
                content.Data = geometryDataEntity.UserSelectPathGeometry;
                content.Stretch = Stretch.Uniform;
                content.Width = 40;
                content.Height = 40;
                visualObjectModel.PathDataType = geometryDataEntity.DataType;
                visualObjectModel.End = new Point(point2.X + 40, point2.Y + 40);
                visualObjectModel.SetValue(InkCanvas.TopProperty, point2.Y);
                visualObjectModel.SetValue(InkCanvas.LeftProperty, point2.X);
                UserPaintObjects.Add(visualObjectModel);
                HistoryList.Add(visualObjectModel.ID);
                visualObjectModel.Content = content;
                this.Children.Add(visualObjectModel);
                // Turning editing off lets the move handler track this item instead of clearing
                // it.
                this.EditingMode = InkCanvasEditingMode.None;
            }
            // Runs for every press that passes the gates. History is recorded only if some branch
            // gave the item content.
            visualObjectModel.IsAdded = true;
            WhenAddedPathInvoke?.Invoke();
            if (visualObjectModel.Content != null)
            {
                visualObjectModel.AddHistory(false);
            }
        }
        /// <summary>
        /// Set when an item is clicked. It is cleared by AddPath or by a click on empty canvas, and
        /// while set no new item can be started.
        /// </summary>
        internal bool isSelected = false;
        /// <summary>
        /// Set by hovering a hooked item and cleared on leave. It keeps a press on an item from
        /// starting a new drawing.
        /// </summary>
        private bool isEnterItem;
        private void VisualObject_MouseLeave(object sender, MouseEventArgs e)
        {
            isEnterItem = false;
        }
        /// <summary>
        /// Not set in freehand or highlight modes, or while the left button is held. A drag that
        /// passes over an existing item therefore does not mark it as hovered.
        /// </summary>
        private void RectangleBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            if (UserOperate == UserDrawOpreateType.UserDraw || UserOperate == UserDrawOpreateType.UserDotHighlight)
                return;
            if (e.LeftButton == MouseButtonState.Pressed)
                return;
            isEnterItem = true;
        }
        /// <summary>
        /// Forwards to the item click handler, which acts only when the sender is an
        /// InkCanvasChildItem.
        /// </summary>
        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            VisualObject_MouseLeftButtonDown(sender, e);
        }
        UserDrawOpreateType tempDrawOperateType = UserDrawOpreateType.None;
        Cursor tempCursor;
        /// <summary>
        /// Makes the clicked item the only selected one and adopts its operate type. If its content
        /// is a Path, the item's geometry is copied into geometryDataEntity so a following
        /// SelectedPath press reproduces the same shape.
        /// </summary>
        private void VisualObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (UserOperate == UserDrawOpreateType.UserDraw || UserOperate == UserDrawOpreateType.UserDotHighlight)
                return;
            if (sender is InkCanvasChildItem)
            {
                var frameworkElement = sender as InkCanvasChildItem;
                if (frameworkElement == null)
                    return;
                // Only items still on this canvas can be selected.
                if (this.Children.Contains(frameworkElement))
                {
                    foreach (var c in this.UserPaintObjects)
                    {
                        c.IsUserSelected = false;
                    }
                    var selected = this.UserPaintObjects.Where(m => m != null && m.ID == frameworkElement.ID).FirstOrDefault();
                    if (selected != null)
                    {
                        selected.IsAdded = true;
                        selected.IsUserSelected = true;
                        tempDrawOperateType = selected.UserOperate;
                        UserOperate = tempDrawOperateType;
                        canvasEditingMode = InkCanvasEditingMode.None;
                        isSelected = true;
                        this.EditingMode = InkCanvasEditingMode.None;
                        if (frameworkElement.Content is Path)
                        {
                            var path = frameworkElement.Content as Path;
                            if (path != null && path.Data != null)
                            {
                                if (geometryDataEntity == null)
                                {
                                    geometryDataEntity = new GeometryDataEntity();
                                }
                                geometryDataEntity.DataType = selected.PathDataType;
                                geometryDataEntity.UserSelectPathGeometry = path.Data;
                            }
                        }
                        SelectPathButtonHandler?.Invoke(selected.UserOperate, selected.PathDataType);
                    }
                }
            }
        }
        /// <summary>
        /// Called for kept items on release and for every loaded item. Calling it twice on the same
        /// item subscribes each handler twice, and RemoveItemHandler undoes one set.
        /// </summary>
        private void AddItemHandler(InkCanvasChildItem model)
        {
            if (model == null)
                return;
            model.MouseEnter += RectangleBlock_MouseEnter;
            model.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
            model.MouseLeave += VisualObject_MouseLeave;
            model.WhenAddHistoryHandler += AddHistory;
        }
        internal void RemoveItemHandler(InkCanvasChildItem model)
        {
            if (model == null)
                return;
            model.MouseEnter -= RectangleBlock_MouseEnter;
            model.MouseLeftButtonDown -= VisualObject_MouseLeftButtonDown;
            model.MouseLeave -= VisualObject_MouseLeave;
            model.WhenAddHistoryHandler -= AddHistory;
        }
        private void AddHistory(string id)
        {
            HistoryList.Add(id);
        }
        /// <summary>
        /// Replaces everything on the canvas. Strokes, children and both lists are cleared, then
        /// strokes are read back from base64 Ink Serialized Format, and each saved item is re-added
        /// with its handlers already hooked.
        /// </summary>
        internal void LoadData(DrawHistoryRoot fillRectDataRoot)
        {
            this.Strokes.Clear();
            this.Children.Clear();
            UserPaintObjects.Clear();
            HistoryList.Clear();
            if (!string.IsNullOrEmpty(fillRectDataRoot.Strokes))
            {
                var stroke = Convert.FromBase64String(fillRectDataRoot.Strokes);
                using (MemoryStream ms = new MemoryStream(stroke))
                {
                    var strokeCollection = new StrokeCollection(ms);
                    Strokes.Add(strokeCollection);
                }
            }
            foreach (var p in fillRectDataRoot.DataList)
            {
                UserPaintObjects.Add(p);
                HistoryList.Add(p.ID);
                this.Children.Add(p);
                p.IsAdded = true;
                AddItemHandler(p);
            }
        }
        /// <summary>
        /// 这个是画箭头
        /// </summary>
        /// <param name="pointStart"></param>
        /// <param name="pointEnd"></param>
        /// <param name="arrowAngle"></param>
        /// <param name="arrowLength"></param>
        /// <returns></returns>
        public StreamGeometry DrawArrow(Point pointStart, Point pointEnd, double arrowAngle = Math.PI / 12, double arrowLength = 20)
        {
            double X1 = pointStart.X,
                   Y1 = pointStart.Y,
                   X2 = pointEnd.X,
                   Y2 = pointEnd.Y,
                   ang = Math.Atan((Y2 - Y1) / (X2 - X1)),
                   ang1 = ang - arrowAngle,
                   ang2 = ang + arrowAngle;
            // Atan only returns angles between -90 and 90 degrees. The sign flips the offsets so
            // the barbs always point back toward the start, and when X values are equal the slope
            // is infinite and the angle is 90 degrees.
            int isSign = X2 > X1 ? -1 : 1;
            // For start (0,0) and end (100,0): ang is 0 and isSign is -1. That gives p3 = (80.68,
            // 5.18), p4 = (80.68, -5.18) and the inner points (87.12, ±3.45).
            double X3 = X2 + isSign * arrowLength * Math.Cos(ang1),
                   Y3 = Y2 + isSign * arrowLength * Math.Sin(ang1),
                   X33 = X2 + isSign * arrowLength / 1.5 * Math.Cos(ang1),
                   Y33 = Y2 + isSign * arrowLength / 1.5 * Math.Sin(ang1),
                   X4 = X2 + isSign * arrowLength * Math.Cos(ang2),
                   Y4 = Y2 + isSign * arrowLength * Math.Sin(ang2),
                   X44 = X2 + isSign * arrowLength / 1.5 * Math.Cos(ang2),
                   Y44 = Y2 + isSign * arrowLength / 1.5 * Math.Sin(ang2);
            Point p3 = new Point(X3, Y3);
            Point p4 = new Point(X4, Y4);
            Point p33 = new Point(X33, Y33);
            Point p44 = new Point(X44, Y44);
            // Traces start, inner barb, outer barb, tip, the other outer and inner barbs, then
            // back to start. The result is a thin shaft that widens into the head.
            var lstPolygons = new Point[] { pointStart, p33, p3, pointEnd, p4, p44, pointStart };
            StreamGeometry aGeomertry = new StreamGeometry();
            using (StreamGeometryContext gc = aGeomertry.Open())
            {
                gc.BeginFigure(pointStart, true, true);
                gc.PolyLineTo(lstPolygons, true, true);
            }
            return aGeomertry;
        }
        /// <summary>
        /// 绘制单箭头2
        /// </summary>
        /// <param name="pointStart"></param>
        /// <param name="pointEnd"></param>
        /// <param name="arrowAngle"></param>
        /// <param name="arrowLength"></param>
        /// <returns></returns>
        public StreamGeometry DrawArrow2(Point pointStart, Point pointEnd, double arrowAngle = Math.PI / 3, double arrowLength = 20)
        {
            double X1 = pointStart.X,
                     Y1 = pointStart.Y,
                     X2 = pointEnd.X,
                     Y2 = pointEnd.Y;
            var arrowAngleLine = arrowLength / 2;
            // The sign is the reverse of DrawArrow because these offsets add pi to the angle
            // instead.
            int isSign = X2 > X1 ? 1 : -1;
            double ang = Math.Atan((Y2 - Y1) / (X2 - X1));
            double X3 = X2 + arrowAngleLine * Math.Cos(ang + Math.PI) * isSign,
             Y3;

            Y3 = Y2 + arrowAngleLine * Math.Sin(ang + Math.PI) * isSign;

            // For start (0,0) and end (100,0): the notch p3 is at (90,0), p35 at (82.68,-10) and
            // p333 at (82.68,10).
            double X35 = X2 + 20 * Math.Cos(Math.PI / 6 + ang + Math.PI) * isSign,
                  Y35 = Y2 + 20 * Math.Sin(Math.PI / 6 + ang + Math.PI) * isSign;

            double X333 = X2 + arrowLength * Math.Cos(ang - Math.PI / 6 + Math.PI) * isSign,
                     Y333 = Y2 + arrowLength * Math.Sin(ang - Math.PI / 6 + Math.PI) * isSign;

            Point p3 = new Point(X3, Y3);
            Point p35 = new Point(X35, Y35);
            Point p333 = new Point(X333, Y333);
            // Runs out to the notch, around the head through the tip, and back along the shaft, so
            // the shaft is drawn as a zero-width outline.
            var lstPolygons2 = new Point[] { pointStart, p3, p35, pointEnd, p333, p3, pointStart };
            StreamGeometry aGeomertry = new StreamGeometry();
            using (StreamGeometryContext gc = aGeomertry.Open())
            {
                gc.BeginFigure(pointStart, true, true);
                gc.PolyLineTo(lstPolygons2, true, true);
            }
            return aGeomertry;
        }
        /// <summary>
        /// 这个是画双向箭头
        /// </summary>
        /// <param name="pointStart"></param>
        /// <param name="pointEnd"></param>
        /// <param name="arrowAngle"></param>
        /// <param name="arrowLength"></param>
        /// <returns></returns>
        public static StreamGeometry DrawArrowD2(Point pointStart, Point pointEnd, double arrowAngle = Math.PI / 3, double arrowLength = 20)
        {
            double X1 = pointStart.X,
                     Y1 = pointStart.Y,
                     X2 = pointEnd.X,
                     Y2 = pointEnd.Y;
            var arrowAngleLine = arrowLength / 2;
            int isSign = X2 > X1 ? 1 : -1;
            double ang = Math.Atan((Y2 - Y1) / (X2 - X1));
            double X3 = X2 + arrowAngleLine * Math.Cos(ang + Math.PI) * isSign,
             Y3;

            Y3 = Y2 + arrowAngleLine * Math.Sin(ang + Math.PI) * isSign;

            double X35 = X2 + 20 * Math.Cos(Math.PI / 6 + ang + Math.PI) * isSign,
                  Y35 = Y2 + 20 * Math.Sin(Math.PI / 6 + ang + Math.PI) * isSign;

            double X333 = X2 + arrowLength * Math.Cos(ang - Math.PI / 6 + Math.PI) * isSign,
                     Y333 = Y2 + arrowLength * Math.Sin(ang - Math.PI / 6 + Math.PI) * isSign;

            // The mirrored head at the start works like the end head. For start (0,0) and end
            // (100,0), the barbs are (17.32,-10) and (17.32,10) and the notch p55 is at (10,0).
            var X33 = X1 + arrowLength * Math.Cos(ang - Math.PI / 6) * isSign;
            var Y33 = Y1 + arrowLength * Math.Sin(ang - Math.PI / 6) * isSign;

            var X44 = X1 + 20 * Math.Cos(Math.PI / 6 + ang) * isSign;
            var Y44 = Y1 + 20 * Math.Sin(Math.PI / 6 + ang) * isSign;

            var X55 = X1 + arrowAngleLine * Math.Cos(ang) * isSign;
            var Y55 = Y1 + arrowAngleLine * Math.Sin(ang) * isSign;


            Point p3 = new Point(X3, Y3);
            Point p35 = new Point(X35, Y35);
            Point p333 = new Point(X333, Y333);
            Point p33 = new Point(X33, Y33);
            Point p44 = new Point(X44, Y44);
            Point p55 = new Point(X55, Y55);
            // Traces around the start head, along the shaft to the end head, around it, and back
            // to the start head. Both notches are visited twice to keep the shaft joined.
            var lstPolygons2 = new Point[] { pointStart, p33, p55, p3, p35, pointEnd, p333, p3,/*三角形交汇点*/p55,p44, pointStart };
            StreamGeometry aGeomertry = new StreamGeometry();
            using (StreamGeometryContext gc = aGeomertry.Open())
            {
                gc.BeginFigure(pointStart, true, true);
                gc.PolyLineTo(lstPolygons2, true, true);
            }
            return aGeomertry;
        }
        /// <summary>
        /// 绘制直线
        /// </summary>
        /// <param name="startPt"></param>
        /// <param name="endPt"></param>
        /// <returns></returns>
        public StreamGeometry DrawLine(Point startPt, Point endPt, bool isSpotLine = false)
        {
            var geometry = new StreamGeometry();
            geometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext gc = geometry.Open())
            {
                gc.BeginFigure(startPt, true, false);
                gc.LineTo(endPt, true, true);
            }
            return geometry;
        }
        /// <summary>
        /// 绘制聚光线
        /// </summary>
        /// <param name="pointStart"></param>
        /// <param name="pointEnd"></param>
        /// <returns></returns>
        public Geometry DrawSpotLine(Point pointStart, Point pointEnd)
        {
            var pathContent = new GeometryGroup();
            pathContent.FillRule = FillRule.EvenOdd;
            var eg = new EllipseGeometry(pointStart, 5, 5);
            pathContent.Children.Add(eg);
            var geometry = new StreamGeometry();
            geometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext gc = geometry.Open())
            {
                gc.BeginFigure(pointStart, true, false);
                gc.LineTo(pointEnd, true, true);
            }
            pathContent.Children.Add(geometry);
            var eg2 = new EllipseGeometry(pointEnd, 5, 5);
            pathContent.Children.Add(eg2);
            return pathContent;
        }
    }
}
