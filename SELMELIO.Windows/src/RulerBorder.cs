/*
 * Supplies the ruler controls' shared transforms, stroke points and press-drag-release drawing
 * cycle. BeginDraw subscribes to the background element's mouse-move and left-up events. Moves
 * then call the virtual Drawing, and the release unsubscribes and calls EndDraw, with IsMouseDown
 * gating both. Moves and left releases over the ruler itself are re-raised on the background
 * element, so a stroke continues while the cursor crosses the ruler. RaiseDrawing turns the
 * current stroke into DrawArgs for DrawingEvent subscribers.
 */
using SELMELIO.Windows.XRuler.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SELMELIO.Windows.XRuler
{
    public class RulerBorder : Border
    {
        public static readonly DependencyProperty CloseCommandProperty = DependencyProperty.Register("CloseCommand", typeof(ICommand), typeof(RulerBorder));
        public static readonly DependencyProperty CloseCommandParameterProperty = DependencyProperty.Register("CloseCommandParameter", typeof(object), typeof(RulerBorder), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Chooses what RaiseDrawing sends: Polyline sends the first and last stroke points, Arc
        /// sends Arc, and any other value sends nothing.
        /// </summary>
        public DrawGeometryType GeometryType { get; set; }

        /// <summary>
        /// Point list per triangle edge; subclasses must add a list for every key they draw with.
        /// </summary>
        public Dictionary<DrawTriangleRulerLine, List<Point>> Lines { get; set; } = new Dictionary<DrawTriangleRulerLine, List<Point>>();


        public DrawArc Arc { get; set; } = new DrawArc();

        public Point StarPoint { get; set; }
        public Point EndPoint { get; set; }


        protected bool IsMouseDown { get; private set; }
        public Vector Direction { get; set; }
        public ICommand CloseCommand
        {
            get { return (ICommand)GetValue(CloseCommandProperty); }
            set { SetValue(CloseCommandProperty, value); }
        }
        public object CloseCommandParameter
        {
            get { return GetValue(CloseCommandParameterProperty); }
            set { SetValue(CloseCommandParameterProperty, value); }
        }
        public FrameworkElement BackgroudElement
        {
            get { return (FrameworkElement)GetValue(BackgroudElementProperty); }
            set { SetValue(BackgroudElementProperty, value); }
        }
        public static readonly DependencyProperty BackgroudElementProperty = DependencyProperty.Register("BackgroudElement", typeof(FrameworkElement), typeof(RulerBorder), new PropertyMetadata(null));

        /// <summary>
        /// Origin of the measuring edge in its host's coordinates; RaiseDrawing offsets the
        /// reported points by it.
        /// </summary>
        public Point ZeroPoint { get; set; }
        public event EventHandler<DrawArgs> DrawingEvent;

        protected void SetScaleIcon(bool isScale, ContentControl content)
        {
            content.Content = isScale ? _zoomOutIcon : _zoomIncon;
        }

        private string _zoomOutIcon = "\ue86c";
        private string _zoomIncon = "\ue884";

        protected RotateTransform _rotateTransform;
        protected ScaleTransform _scaleTransform;
        protected TranslateTransform _translateTransform;
        /// <summary>
        /// Selects which Lines entry the current stroke uses; it stays Horizen until a subclass
        /// changes it.
        /// </summary>
        protected DrawTriangleRulerLine _drawGeometryType = DrawTriangleRulerLine.Horizen;
        public RulerBorder()
        {
            Panel.SetZIndex(this, 10);
            // Removing the handlers before adding them keeps each one attached once.
            this.PreviewMouseMove -= RulerBorder_PreviewMouseMove;
            this.PreviewMouseLeftButtonUp -= RulerBorder_PreviewMouseLeftButtonUp;
            this.PreviewMouseMove += RulerBorder_PreviewMouseMove;
            this.PreviewMouseLeftButtonUp += RulerBorder_PreviewMouseLeftButtonUp;
        }

        protected void CloseCommandExecute(object sender, RoutedEventArgs e)
        {
            // Does nothing when no close command is bound.
            CloseCommand?.Execute(CloseCommandParameter);
        }

        private void RulerBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (BackgroudElement == null)
            {
                return;
            }
            // A new event with the ruler as Source is raised on the background, so its handlers
            // see the release, including those added by BeginDraw. Leaving Handled false lets the
            // original event keep routing.
            MouseButtonEventArgs eventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left)
            {
                RoutedEvent = PreviewMouseLeftButtonUpEvent,
                Source = sender

            };
            BackgroudElement.RaiseEvent(eventArgs);
            e.Handled = false;
        }

        private void RulerBorder_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (BackgroudElement == null)
            {
                return;
            }
            // Mouse moves are forwarded in the same way.
            MouseEventArgs eventArgs = new MouseEventArgs(Mouse.PrimaryDevice, Environment.TickCount)
            {
                RoutedEvent = PreviewMouseMoveEvent,
                Source = sender
            };
            BackgroudElement.RaiseEvent(eventArgs);
            e.Handled = false;
        }

        protected void RaiseDrawing(DrawRulerState state)
        {
            if (DrawingEvent == null)
            {
                return;
            }

            if (GeometryType == DrawGeometryType.Polyline)
            {
                // The origin is scaled and rotated by the ruler's transforms, with translation
                // left out, then multiplied by the DPI scale and added to both end points. For
                // example, ZeroPoint (10,0) with scale 1.4, no rotation, centres at the origin and
                // DPI scale 1.5 gives an offset of (21,0).
                var temp = ZeroPoint * _scaleTransform.Value * _rotateTransform.Value;
                var scale = VisualTreeHelper.GetDpi(this);
                temp = new Point(temp.X * scale.DpiScaleX, temp.Y * scale.DpiScaleY);
                // Lines[_drawGeometryType] must exist and hold at least one point for First() and
                // Last(); only the two end points are sent.
                Point tempStar =Point.Add( Lines[_drawGeometryType].First(),(Vector)temp);
                Point tempEnd =Point.Add(Lines[_drawGeometryType].Last(),(Vector)temp);
                var temps = new List<Point>() { tempStar, tempEnd };

                DrawArgs e = new DrawArgs()
                {
                    State = state,
                    ScreenPoints = temps,
                    GeometryType = GeometryType,
                    Direction = Direction
                };

                DrawingEvent?.Invoke(this, e);
            }

            if (GeometryType == DrawGeometryType.Arc)
            {
                DrawArgs e = new DrawArgs()
                {
                    State = state,
                    ScreenArc = Arc,
                    GeometryType = GeometryType
                };

                DrawingEvent?.Invoke(this, e);
            }
        }

        #region BeginDraw EndDraw
        protected virtual bool BeginDraw()
        {
            if (BackgroudElement == null)
            {
                return false;
            }

            // Dropping earlier subscriptions first stops a repeated press from attaching the
            // handlers twice.
            Deactived();

            BackgroudElement.PreviewMouseLeftButtonUp += _backgroundElement_PreviewMouseLeftButtonUp;
            BackgroudElement.PreviewMouseMove += _backgroundElement_PreviewMouseMove;
            IsMouseDown = true;
            return IsMouseDown;
        }

        private void _backgroundElement_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var point = GetBackVisualScreenPoint();
            Drawing(point);
        }

        private void _backgroundElement_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Unsubscribing before EndDraw stops further moves from extending the finished stroke.
            Deactived();

            var point = GetBackVisualScreenPoint();
            EndDraw(point);
        }

        protected virtual bool Drawing(Point sreenPoint)
        {
            // Overrides go on only while a stroke is in progress.
            return IsMouseDown;
        }

        protected virtual bool EndDraw(Point sreenPoint)
        {
            // A release with no stroke in progress returns false, so a second release is ignored.
            if (!IsMouseDown)
            {
                return false;
            }
            IsMouseDown = false;
            return true;
        }
        #endregion BeginDraw EndDraw

        private void Deactived()
        {
            if (BackgroudElement == null)
            {
                return;
            }

            BackgroudElement.PreviewMouseLeftButtonUp -= _backgroundElement_PreviewMouseLeftButtonUp;
            BackgroudElement.PreviewMouseMove -= _backgroundElement_PreviewMouseMove;
        }

        private Point GetBackVisualScreenPoint()
        {
            if (BackgroudElement == null)
            {
                // Without a background element, the position falls back to (0,0).
                return new Point();
            }
            return Mouse.GetPosition(BackgroudElement).ToScreen(BackgroudElement);
        }
    }
}
