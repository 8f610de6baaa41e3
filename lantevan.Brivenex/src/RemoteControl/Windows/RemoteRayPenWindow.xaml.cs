/*
 * Plays a received pen stroke as an animation across the screen. Go rescales the stroke's points
 * from the sender's surface to this window's units, builds an open polyline from them and flattens
 * it. It then moves border1 along that path by animating the X and Y of a named
 * TranslateTransform. The transform is created in the constructor and registered in the window's
 * own name scope, which lets the storyboard find it by name. Closing the window clears the points
 * and releases the event and the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace lantevan.Brivenex.RemoteControl.Windows
{
    /// <summary>
    ///     RemoteRayPenWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RemoteRayPenWindow : Window
    {
        private AutoResetEvent _resetEvent = new AutoResetEvent(true);
        private PointCollection _motionPoints;
        private PathFigure _motionFigure;
        private BlockingCollection<Storyboard> _storyboardQueue;
        private Storyboard _story;
        /// <summary>
        /// Last stroke passed to Go. Scale mutates that object and returns it, so this is the
        /// caller's instance.
        /// </summary>
        private Data.RayPenData _data;

        public RemoteRayPenWindow()
        {
            InitializeComponent();
            Closed += RemoteRayPenWindow_Closed;
            _storyboardQueue = new BlockingCollection<Storyboard>();
            _motionPoints = new PointCollection();
            _motionFigure = new PathFigure();
            var translate = new TranslateTransform();
            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(translate);
            border1.RenderTransform = transformGroup;
            // The name scope must exist before RegisterName. Go's SetTargetName("translate") and
            // Begin(this) resolve through it, so without it the storyboard cannot find its target.
            NameScope.SetNameScope(this, new NameScope());
            RegisterName("translate", translate);
        }

        private void RemoteRayPenWindow_Closed(object sender, EventArgs e)
        {
            Closed -= RemoteRayPenWindow_Closed;
            _motionPoints.Clear();
            _storyboardQueue.Dispose();
            _resetEvent.Dispose();
        }

        /// <summary>
        /// Approximates the path's length by sampling points at evenly spaced length fractions and
        /// summing the straight distances between them, always ending at fraction 1. With steps 4
        /// it samples 0, 0.25, 0.5, 0.75 and 1, adding four chords.
        /// </summary>
        public double LengthOfPathGeometry(PathGeometry path, double steps)
        {
            Point s, s2;
            Point temp;
            double totalLength = 0;
            temp = new Point();
            path.GetPointAtFractionLength(0, out temp, out s2);
            for (double fraction = 1f/steps; fraction < 1; fraction += 1f/steps)
            {
                path.GetPointAtFractionLength(fraction, out s, out s2);
                totalLength += Distance(temp, s);
                temp = s;
            }
            path.GetPointAtFractionLength(1, out s, out s2);
            totalLength += Distance(temp, s);
            return totalLength;
        }

        /// <summary>
        /// Estimates the total length from the chord between the first figure's start and the point
        /// at fraction 0.0001, multiplied by 10000. For a 500-unit path that point lies about 0.05
        /// from the start, and 0.05 × 10000 gives 500. If the lookup or First() throws, for example
        /// because there are no figures, -1 is returned.
        /// </summary>
        public static double GetLengthOfGeo(PathGeometry pg)
        {
            try
            {
                Point pt1;
                Point pt2;
                pg.GetPointAtFractionLength(0.0001, out pt1, out pt2);
                var v2 = pg.Figures.First().StartPoint - pt1;

                return v2.Length*10000;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public static double Distance(Point p0, Point p1)
        {
            return Math.Sqrt(Math.Pow((p1.X - p0.X), 2) + Math.Pow((p1.Y - p0.Y), 2));
        }


        public void Go(Data.RayPenData penData)
        {
            // At least two points are needed to form a segment, and an empty list also returns
            // here.
            if (!penData.RayPoints.Any()) return;
            if (penData.RayPoints.Count <= 1) return;
            // Scale rewrites TransPoint on the caller's points in place; only TransPoint values
            // feed the geometry.
            _data = Scale(penData);
            _motionPoints.Clear();
            var geometry = MakeGeometry(_data.RayPoints.Select(p => p.TransPoint).ToList(), out _motionPoints,
                out _motionFigure);
            // Flattening reduces the figure to line segments, which both the length estimate and
            // the path animations then sample.
            var pathGeometry = geometry.GetFlattenedPathGeometry();
            // A failed length estimate stops here, before any layout or storyboard changes.
            if(GetLengthOfGeo(pathGeometry)==-1) return;
            // Offsetting by half its rendered size centres border1 on the canvas origin. The
            // translate values along the path then place its centre on each stroke point.
            Canvas.SetTop(border1, -border1.ActualHeight/2);
            Canvas.SetLeft(border1, -border1.ActualWidth/2);
            border1.RenderTransformOrigin = new Point(0.5, 0.5);
            // X and Y come from the same path and share one duration, so together they move
            // border1 along the stroke. The 10 ms trim makes the run slightly shorter than the
            // interval: an Interval of 100 gives 90 ms.
            var animationUsingPath = new DoubleAnimationUsingPath
            {
                PathGeometry = pathGeometry,
                Source = PathAnimationSource.X,
                Duration = new Duration(TimeSpan.FromMilliseconds(_data.Interval - 10))
            };
            var animationUsingPath2 = new DoubleAnimationUsingPath
            {
                PathGeometry = pathGeometry,
                Source = PathAnimationSource.Y,
                Duration = animationUsingPath.Duration
            };
            var story = new Storyboard();
            story.AutoReverse = false;

            story.Children.Add(animationUsingPath);
            story.Children.Add(animationUsingPath2);
            Storyboard.SetTargetName(animationUsingPath, "translate");
            Storyboard.SetTargetName(animationUsingPath2, "translate");
            Storyboard.SetTargetProperty(animationUsingPath, new PropertyPath(TranslateTransform.XProperty));
            Storyboard.SetTargetProperty(animationUsingPath2, new PropertyPath(TranslateTransform.YProperty));
            // Begin(this) resolves the target names in the name scope set up in the constructor.
            story.Begin(this);
        }

        /// <summary>
        /// Maps stroke coordinates from the sender's Width×Height surface to the full virtual
        /// screen, then applies the inverted DPI scale. For example, data 1920×1080 on a 3840×2160
        /// virtual screen gives ratios of 2. With DPI factors of 2 inverted to 0.5, the point (100,
        /// 50) ends at (100, 50).
        /// </summary>
        private Data.RayPenData Scale(Data.RayPenData data)
        {
            System.Drawing.Rectangle virtualScreen = SystemInformation.VirtualScreen;
            var width = virtualScreen.Width;
            var height = virtualScreen.Height;
            var dpiMatrix = SELMELIO.Utilities.VisualHelper.GetTransformToDevice(this);
            // Only the diagonal scale factors are inverted; the matrix's other entries are kept as
            // returned.
            dpiMatrix.M11 = 1/dpiMatrix.M11;
            dpiMatrix.M22 = 1/dpiMatrix.M22;
            var xRatio = width/(double) data.Width;
            var yRatio = height/(double) data.Height;
            var scaleMatrix = new Matrix(xRatio, 0, 0, yRatio, 0, 0);
            // Both matrices are applied to each point and to the optional end point, while the
            // source Point values stay untouched.
            data.RayPoints.ForEach(p => { p.TransPoint = p.Point*scaleMatrix*dpiMatrix; });
            if (data.RayEndPoint != null)
            {
                data.RayEndPoint.TransPoint = data.RayEndPoint.Point*scaleMatrix*dpiMatrix;
            }
            return data;
        }

        /// <summary>
        /// The stroke as one open polyline from its first point; the points and the figure are
        /// handed back as well.
        /// </summary>
        private static PathGeometry MakeGeometry(List<Vector> points, out PointCollection motionPoints, out PathFigure motionFigure)
        {
            // Indexing [0] needs a non-empty list. Go ensures at least two points, so the polyline
            // has at least one segment.
            motionPoints = new PointCollection(points.Select(p => new Point(p.X, p.Y)));
            motionFigure = new PathFigure { StartPoint = motionPoints[0], IsClosed = false, IsFilled = false };
            motionFigure.Segments.Add(new PolyLineSegment(motionPoints.Skip(1), true));
            var geometry = new PathGeometry();
            geometry.Figures.Add(motionFigure);
            return geometry;
        }

        private void Story_Completed(object sender, EventArgs e)
        {
            // Removing the storyboard from this window stops it and releases its hold on the
            // translate values.
            _story.Remove(this);
            _motionPoints.Clear();
        }

        private void Story_CurrentTimeInvalidated(object sender, EventArgs e)
        {
            var transform = border1.RenderTransform;
            var point = new Point(transform.Value.OffsetX, transform.Value.OffsetY);
            if (Math.Abs(point.X - 0) < double.Epsilon)
            {
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Closing raises Closed, whose handler clears the points and disposes the queue and
            // the event.
            Close();
        }
    }
}
