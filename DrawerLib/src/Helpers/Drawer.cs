using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DrawerLib.Drawers;
using DrawerLib.Extensions;

namespace DrawerLib.Helpers
{
    /// <summary>
    /// Draws the shapes of the chosen tool on a canvas and keeps them: a press starts a shape, a
    /// drag sizes it and the release finishes it. A polygon takes one click a corner and closes on
    /// its first corner; a cube, cone or column is dragged for its base, then its height follows
    /// the pointer until the next click. Finished shapes are picked with a click while no shape
    /// tool is active.
    /// </summary>
    public class Drawer
    {
        /// <summary>
        /// The shapes that take more than one press while they are drawn.
        /// </summary>
        public XPolygon xPolygon;
        public CubeShape cubeShape;
        public ConeShape coneShape;
        public ColumnShape columnShape;

        /// <summary>
        /// A press shorter than this on a solid gives it its default size.
        /// </summary>
        private const long ClickMilliseconds = 300;

        private Tool drawTool;

        /// <summary>
        /// The one-drag shape under the pointer.
        /// </summary>
        private IShape current;

        /// <summary>
        /// The solid's base is set and its height follows the pointer.
        /// </summary>
        private bool isRaising;

        /// <summary>
        /// The page's elements before the shape in progress began; what is new when it ends is
        /// the shape's.
        /// </summary>
        private HashSet<UIElement> before;

        /// <summary>
        /// Every element each shape put on the page, by shape id.
        /// </summary>
        private readonly Dictionary<string, List<UIElement>> parts = new Dictionary<string, List<UIElement>>();

        public event FinishEventHandler FinishDrawEvent;
        public event SelectedDrawingEventHandler SelectedDrawinfEvent;
        public event SelectedLineEventHandler SelectedLineEvent;
        public event CancelSelectedLineEventHandler CancelSelectedLineEvent;

        public Canvas Page { get; }

        /// <summary>
        /// The shapes on the page by id, from the press that began them.
        /// </summary>
        public Dictionary<string, XShape> Objects { get; } = new Dictionary<string, XShape>();

        public Selector Selector { get; } = new Selector();

        public HotKeyHelper HotKeyHelper { get; } = new HotKeyHelper();

        /// <summary>
        /// True from a shape's first press until it is finished.
        /// </summary>
        public bool IsObjectCreating { get; set; }

        public bool IsStartDrawPolygon { get; set; }

        /// <summary>
        /// Keeps the tool after a shape is finished; otherwise the Drawer goes back to selection.
        /// </summary>
        public bool ContinuousDraw { get; set; }

        /// <summary>
        /// While a shape tool is chosen the whole page takes the pointer and nothing stays picked;
        /// otherwise only the shapes on it do, and the rest passes to what lies below.
        /// </summary>
        public Tool DrawTool
        {
            get { return drawTool; }
            set
            {
                drawTool = value;
                Page.Background = value.IsShapeTool() ? Brushes.Transparent : null;
                if (value.IsShapeTool())
                {
                    CancelSelected();
                    CancelSelectedLine();
                }
            }
        }

        public Drawer(Canvas page)
        {
            Page = page;
            Page.PreviewMouseLeftButtonDown += Page_PreviewMouseLeftButtonDown;
            // Also when a picked shape's move thumb took the press: a shape tool draws over it.
            Page.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(Page_MouseLeftButtonDown), true);
            Page.MouseMove += Page_MouseMove;
            Page.MouseLeftButtonUp += Page_MouseLeftButtonUp;
        }

        private ICubeShape Solid
        {
            get { return (ICubeShape)cubeShape ?? (ICubeShape)coneShape ?? columnShape; }
        }

        /// <summary>
        /// A press on a finished shape picks it, whichever of its elements was hit.
        /// </summary>
        private void Page_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            for (var element = e.OriginalSource as DependencyObject; element != null && element != Page;
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element))
            {
                if ((element as FrameworkElement)?.Tag is XShape shape)
                {
                    Select(shape);
                    return;
                }
            }
        }

        private void Page_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!DrawTool.IsShapeTool())
                return;
            e.Handled = true;
            Point point = e.GetPosition(Page);
            if (xPolygon != null)
            {
                AddCorner(point);
                return;
            }
            if (Solid != null)
            {
                if (isRaising)
                    Solid.timeCycle(this, EventArgs.Empty);
                return;
            }
            if (current != null)
                return;

            CancelSelected();
            CancelSelectedLine();
            XShape shape = NewShape(DrawTool);
            before = new HashSet<UIElement>(Page.Children.Cast<UIElement>());
            Objects[shape.Id] = shape;
            Selector.IsDrawing = true;
            isRaising = false;
            if (shape is XPolygon)
            {
                AddCorner(point);
                return;
            }
            ((IShape)shape).Create(point);
            if (!(shape is ICubeShape))
                current = (IShape)shape;
            Page.CaptureMouse();
        }

        private void Page_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(Page);
            if (xPolygon != null)
            {
                xPolygon.Update(point);
            }
            else if (Solid != null)
            {
                if (isRaising)
                    Solid.UpdateLine(point);
                else if (e.LeftButton == MouseButtonState.Pressed)
                    ((IShape)Solid).Update(point);
            }
            else if (current != null && e.LeftButton == MouseButtonState.Pressed)
            {
                current.Update(point);
            }
        }

        private void Page_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Page.ReleaseMouseCapture();
            ICubeShape solid = Solid;
            if (solid != null && !isRaising)
            {
                var watch = cubeShape?.stopWatch ?? coneShape?.stopWatch ?? columnShape?.stopWatch;
                isRaising = true;
                if (watch != null && watch.ElapsedMilliseconds < ClickMilliseconds)
                    solid.DrawMinor();
                solid.CreateLine();
                return;
            }
            if (current != null)
            {
                IShape shape = current;
                current = null;
                shape.Finish();
                End((XShape)shape);
            }
        }

        /// <summary>
        /// One click of a polygon; the click on its first corner closes it.
        /// </summary>
        private void AddCorner(Point point)
        {
            XPolygon polygon = xPolygon;
            polygon.Create(point);
            if (xPolygon == null)
            {
                polygon.Finish();
                End(polygon);
            }
        }

        private XShape NewShape(Tool tool)
        {
            switch (tool)
            {
                case Tool.Line:
                    return new XLine(this);
                case Tool.Ranging:
                    return new XRanging(this);
                case Tool.Rectangle:
                case Tool.RectanglePreserveSize:
                    return new XRectangle(this);
                case Tool.Ellipse:
                case Tool.EllipsePreserveSize:
                    return new XEllipse(this);
                case Tool.TriangleRegular:
                    return new XTriangleRegular(this);
                case Tool.TriangleIsosceles:
                    return new XTriangleIsosceles(this);
                case Tool.TriangleRightAngled:
                    return new XTriangleRightAngled(this);
                case Tool.Parallelogram:
                    return new XParallelogram(this);
                case Tool.Polygon:
                    return xPolygon = new XPolygon(this);
                case Tool.Cube:
                    return cubeShape = new CubeShape(this);
                case Tool.Cone:
                    return coneShape = new ConeShape(this);
                case Tool.Column:
                    return columnShape = new ColumnShape(this);
                default:
                    throw new ArgumentOutOfRangeException(nameof(tool), tool, null);
            }
        }

        /// <summary>
        /// After a shape is finished: its elements are noted, and the tool goes back to selection
        /// unless drawing is continuous.
        /// </summary>
        private void End(XShape shape)
        {
            Selector.IsDrawing = false;
            IsObjectCreating = false;
            IsStartDrawPolygon = false;
            if (Objects.ContainsKey(shape.Id) && before != null)
                parts[shape.Id] = Page.Children.Cast<UIElement>().Where(p => !before.Contains(p)).ToList();
            before = null;
            if (!ContinuousDraw)
                DrawTool = Tool.Selection;
            FinishDrawEvent?.Invoke();
        }

        /// <summary>
        /// Picks a finished shape, unless a shape tool is active or a shape is being drawn.
        /// </summary>
        public bool Select(XShape shape)
        {
            if (DrawTool.IsShapeTool() || Selector.IsDrawing || IsObjectCreating || shape.IsDrawing || !Objects.ContainsKey(shape.Id))
                return false;
            if (Selector.GetSelectedItem() == shape)
                return true;
            if (shape.OwnedControl != null)
            {
                CancelSelectedLine();
                CancelSelected();
                System.Windows.Controls.Primitives.Selector.SetIsSelected(shape.OwnedControl, true);
                Selector.Select(shape);
                SelectedDrawinfEvent?.Invoke(shape);
                return true;
            }
            if (shape.OwnedShape is Line line)
            {
                CancelSelected();
                Selector.Select(shape);
                SelectedLineEvent?.Invoke(line);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lets go of every picked shape in a container.
        /// </summary>
        public void CancelSelected()
        {
            foreach (var shape in Objects.Values.Where(p => p.OwnedControl != null))
                System.Windows.Controls.Primitives.Selector.SetIsSelected(shape.OwnedControl, false);
            if (Selector.GetSelectedItem()?.OwnedControl != null)
                Selector.Clear();
        }

        /// <summary>
        /// Lets go of the picked line.
        /// </summary>
        public void CancelSelectedLine()
        {
            var shape = Selector.GetSelectedItem();
            if (shape != null && shape.OwnedControl == null)
                Selector.Clear();
            CancelSelectedLineEvent?.Invoke();
        }

        public void DeleteSelected()
        {
            var shape = Selector.GetSelectedItem();
            if (shape != null)
                Delete(shape);
        }

        /// <summary>
        /// Takes a shape and all its elements off the page.
        /// </summary>
        public void Delete(XShape shape)
        {
            bool isLine = shape.OwnedControl == null;
            if (Selector.GetSelectedItem() == shape)
                Selector.Clear();
            foreach (var element in Elements(shape))
                Page.Children.Remove(element);
            Objects.Remove(shape.Id);
            parts.Remove(shape.Id);
            if (isLine)
                CancelSelectedLineEvent?.Invoke();
        }

        /// <summary>
        /// Takes every line and measure off the page.
        /// </summary>
        public void RemoveAllLine()
        {
            foreach (var shape in Objects.Values.Where(p => p.OwnedShape is Line && p.OwnedControl == null).ToList())
                Delete(shape);
        }

        private List<UIElement> Elements(XShape shape)
        {
            List<UIElement> elements;
            if (!parts.TryGetValue(shape.Id, out elements))
                elements = new List<UIElement>();
            elements.AddRange(Page.Children.OfType<FrameworkElement>().Where(p => p.Uid == shape.Id || p.Tag == shape));
            if (shape.OwnedControl != null)
                elements.Add(shape.OwnedControl);
            return elements;
        }

        public void SetBackground(Brush brush)
        {
            var shape = Selector.GetSelectedItem();
            if (shape == null)
                return;
            shape.Style.Background = brush;
            if (shape.OwnedShape != null)
                shape.OwnedShape.Fill = brush;
        }

        public void SetBorder(Brush brush)
        {
            var shape = Selector.GetSelectedItem();
            if (shape == null)
                return;
            shape.Style.Border = brush;
            if (shape.OwnedShape != null)
                shape.OwnedShape.Stroke = brush;
        }

        public void SetBorderSize(double size)
        {
            var shape = Selector.GetSelectedItem();
            if (shape == null)
                return;
            shape.Style.BorderSize = size;
            if (shape.OwnedShape != null)
                shape.OwnedShape.StrokeThickness = size;
            (shape as XRanging)?.SetBorderSize(size);
        }
    }
}
