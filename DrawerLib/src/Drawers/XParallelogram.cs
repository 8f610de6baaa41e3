/*
 * Draws a parallelogram by dragging, together with dimension lines, length labels and angle arcs
 * that follow it. Create builds every element once inside a Canvas hosted by a ContentControl.
 * Update reshapes them on each pointer move: it sets the vertices, sets quadrant from the drag
 * direction, calls CalAngle for each corner, then lays out the lengths for that quadrant. Finish
 * measures the result and, when it is too small or flat, redraws a default 250 by 150 shape
 * through DrawMinor. UpdateByAdorner later resizes using the stored quadrant and the angle text
 * CalAngle wrote.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DrawerLib.Helpers;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// Drag-to-draw parallelogram. The polygon, its four angle arcs, four dimension lines and eight
    /// labels all live in one Canvas, which is the content of a ContentControl placed on the
    /// drawing page. All geometry is local to that ContentControl. Its Left/Top are moved when the
    /// drag goes left or up, so local coordinates stay non-negative.
    /// </summary>
    public class XParallelogram : XShape, IShape
    {
        /// <summary>
        /// The polygon itself. Its four points are created once in Create and afterwards only
        /// reassigned by index, and its Tag points back to this drawer.
        /// </summary>
        public Polygon Drawing;
        /// <summary>
        /// Host placed on Drawer.Page. Its Canvas Left and Top carry the shape's page position,
        /// while every child inside uses coordinates local to it.
        /// </summary>
        public ContentControl contentControl;
        /// <summary>
        /// One arc path per corner, and CalAngle replaces its Data on every call. Path 1 marks the
        /// corner at P1, 2 marks P2, 3 marks P3 and 4 marks P0.
        /// </summary>
        private Path AnglePath1;
        private Path AnglePath2;
        private Path AnglePath3;
        private Path AnglePath4;
        /// <summary>
        /// Dimension lines: 1 under the bottom edge, 2 above the top edge, 3 and 4 beside the
        /// slanted sides. Their length is set through Width or Height, because their data is
        /// stretched to fill.
        /// </summary>
        private Path pathSize1;
        private Path pathSize2;
        private Path pathSize3;
        private Path pathSize4;
        /// <summary>
        /// Length labels that go with pathSize1 to 4. Their text comes from
        /// MathHelper.ConvertLength, and ShowOrHideSize parses txt1 and txt3 back as numbers.
        /// </summary>
        private TextBlock txt1;
        private TextBlock txt2;
        private TextBlock txt3;
        private TextBlock txt4;
        /// <summary>
        /// Angle labels for the same corners as AnglePath1 to 4. Their text is a whole number
        /// followed by '°'. Update, UpdateByAdorner, DrawMinor and Finish parse it back, and
        /// txtAngle3 alone drives every label and line rotation.
        /// </summary>
        private TextBlock txtAngle1;
        private TextBlock txtAngle2;
        private TextBlock txtAngle3;
        private TextBlock txtAngle4;
        /// <summary>
        /// Scratch objects for building one arc path. CalAngle replaces all four on each call, so
        /// they only ever hold the last corner that was built.
        /// </summary>
        private LineSegment SizeLine;
        private ArcSegment aArc;
        private PathGeometry AngleGeometry;
        private PathFigure AnglepathFigure;
        /// <summary>
        /// Shared Canvas holding the polygon and all marks. It is the ContentControl's content, and
        /// UpdateByAdorner sizes it together with the control.
        /// </summary>
        private Canvas grid;
        /// <summary>
        /// Drag direction, set by Update and DrawMinor from the sign of the drag vector in screen
        /// coordinates (y grows downward). 1 = left and up, 2 = right and up, 3 = left and down, 4
        /// = right and down. UpdateByAdorner, CalAngle and Finish all branch on it, so it must be
        /// set before any of them run.
        /// </summary>
        private int quadrant;
        /// <summary>
        /// Last size applied by UpdateByAdorner or Finish.
        /// </summary>
        private double nowWidth;
        /// <summary>
        /// Paired with nowWidth. Finish stores the measured or default height here, and
        /// UpdateByAdorner stores the adorner height.
        /// </summary>
        private double nowHeight;

        /// <summary>
        /// Only stores the drawer. Nothing is built or drawn until Create runs.
        /// </summary>
        public XParallelogram(Drawer drawer) : base(drawer)
        {
            // Create adds the ContentControl to Drawer.Page and sets Drawer.IsObjectCreating, so
            // the drawer has to be set before Create is called.
            Drawer = drawer;
        }

        /// <summary>
        /// Starts a new shape at point e. It builds every visual child once; Update and
        /// UpdateByAdorner only move and resize them later. Any exception is swallowed. A failed
        /// Create leaves fields null, and the later Update calls then fail silently inside their
        /// own catch.
        /// </summary>
        public void Create(Point e)
        {
            // Everything below runs in one try. If, for instance, the geometry conversion fails,
            // the later dimension paths and the page insertion are skipped, so nothing appears on
            // the page for this shape.
            try
            {
                // Update returns at once while this is false, so pointer moves cannot reshape
                // anything before Create has run.
                IsDrawing = true;
                // 设置起始位置
                StartPoint = e;
                // 创建绘图对象
                Drawing = new Polygon();
                // The ContentControl wraps the Canvas built below. It is what the page holds, and
                // it is what moves when the drag goes left or up.
                contentControl = new ContentControl();
                // Border brush and thickness come from StyleHelper.CurrentStyle as it stands when
                // Create runs.
                Drawing.Stroke = StyleHelper.CurrentStyle.Border;
                Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                // Four placeholder vertices, so that Update can assign Points[0..3] by index
                // instead of adding them. The order is top-left, bottom-left, bottom-right,
                // top-right, and every later calculation relies on that order.
                Drawing.Points = new PointCollection();
                Drawing.Points.Add(new Point(0, 0));
                Drawing.Points.Add(new Point(0, 0));
                Drawing.Points.Add(new Point(0, 0));
                Drawing.Points.Add(new Point(0, 0));
                // The Tag points back to this drawer, so code holding only the WPF element can
                // reach the XParallelogram.
                Drawing.Tag = this;
                // A fresh GUID for the polygon on each Create. The ContentControl gets the
                // drawer's Id further down instead.
                Drawing.Uid = Guid.NewGuid().ToString();
                // These inherited members receive the polygon here, and the host control further
                // down.
                OwnedShape = Drawing;
                // Style is built from the current style, while the child elements below read
                // StyleHelper.CurrentStyle directly rather than through it.
                Style = new DrawerStyle(StyleHelper.CurrentStyle);
                // The polygon is added first, so in Canvas order every mark added afterwards is
                // drawn on top of it.
                grid = new Canvas();
                grid.Children.Add(Drawing);
                #region 4个角度角标

                // The four arc paths get no Data here. Their first geometry comes from CalAngle
                // during the first Update, and they use the foreground brush at a fixed thickness
                // of 1.
                AnglePath1 = new Path();
                AnglePath1.Stroke = StyleHelper.CurrentStyle.Foreground;
                AnglePath1.StrokeThickness = 1;
                grid.Children.Add(AnglePath1);
                AnglePath2 = new Path();
                AnglePath2.Stroke = StyleHelper.CurrentStyle.Foreground;
                AnglePath2.StrokeThickness = 1;
                grid.Children.Add(AnglePath2);
                AnglePath3 = new Path();
                AnglePath3.Stroke = StyleHelper.CurrentStyle.Foreground;
                AnglePath3.StrokeThickness = 1;
                grid.Children.Add(AnglePath3);
                AnglePath4 = new Path();
                AnglePath4.Stroke = StyleHelper.CurrentStyle.Foreground;
                AnglePath4.StrokeThickness = 1;
                grid.Children.Add(AnglePath4);

                #endregion

                #region 添加length标注

                // The four length labels start empty. ShowOrHideSize relies on txt1 staying empty
                // until the first layout so that it can skip its numeric check.
                txt1 = new TextBlock();
                txt1.FontSize = StyleHelper.CurrentStyle.FontSize;
                txt1.Foreground = StyleHelper.CurrentStyle.Foreground;
                txt2 = new TextBlock();
                txt2.FontSize = StyleHelper.CurrentStyle.FontSize;
                txt2.Foreground = StyleHelper.CurrentStyle.Foreground;
                txt3 = new TextBlock();
                txt3.FontSize = StyleHelper.CurrentStyle.FontSize;
                txt3.Foreground = StyleHelper.CurrentStyle.Foreground;
                txt4 = new TextBlock();
                txt4.FontSize = StyleHelper.CurrentStyle.FontSize;
                txt4.Foreground = StyleHelper.CurrentStyle.Foreground;
                grid.Children.Add(txt1);
                grid.Children.Add(txt2);
                grid.Children.Add(txt3);
                grid.Children.Add(txt4);

                #endregion

                #region 添加角度标注

                // Angle labels also start empty. CalAngle fills them, and the rotations in Update
                // read txtAngle3 back, so CalAngle must run before those rotations.
                txtAngle1 = new TextBlock();
                txtAngle1.FontSize = StyleHelper.CurrentStyle.FontSize;
                txtAngle1.Foreground = StyleHelper.CurrentStyle.Foreground;
                txtAngle2 = new TextBlock();
                txtAngle2.FontSize = StyleHelper.CurrentStyle.FontSize;
                txtAngle2.Foreground = StyleHelper.CurrentStyle.Foreground;
                txtAngle3 = new TextBlock();
                txtAngle3.FontSize = StyleHelper.CurrentStyle.FontSize;
                txtAngle3.Foreground = StyleHelper.CurrentStyle.Foreground;
                txtAngle4 = new TextBlock();
                txtAngle4.FontSize = StyleHelper.CurrentStyle.FontSize;
                txtAngle4.Foreground = StyleHelper.CurrentStyle.Foreground;
                grid.Children.Add(txtAngle1);
                grid.Children.Add(txtAngle2);
                grid.Children.Add(txtAngle3);
                grid.Children.Add(txtAngle4);

                #endregion

                #region 大小尺寸线

                // The Geometry type converter turns the path markup strings from the style into
                // Geometry objects. An invalid string throws, and the catch then ends Create.
                var geometryConverter = TypeDescriptor.GetConverter(typeof(Geometry));
                pathSize1 = new Path();
                // Dimension lines stay hidden until the first Update. This keeps a zero-sized
                // stretched path from showing at the click point.
                pathSize1.Visibility = Visibility.Hidden;
                pathSize1.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
                pathSize1.Stroke = StyleHelper.CurrentStyle.Foreground;
                // With Stretch.Fill the path data is scaled to whatever Width or Height is
                // assigned later, so only the length and rotation need setting per update. 1 and 2
                // use the horizontal shape data for the top and bottom edges; 3 and 4 use the
                // vertical data for the slanted sides.
                pathSize1.Stretch = Stretch.Fill;
                pathSize1.Data =
                    (Geometry) geometryConverter.ConvertFrom(StyleHelper.CurrentStyle.ParallelLineData);
                grid.Children.Add(pathSize1);
                pathSize2 = new Path();
                pathSize2.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
                pathSize2.Visibility = Visibility.Hidden;
                pathSize2.Stroke = StyleHelper.CurrentStyle.Foreground;
                pathSize2.Stretch = Stretch.Fill;
                pathSize2.Data =
                    (Geometry) geometryConverter.ConvertFrom(StyleHelper.CurrentStyle.ParallelLineData);
                grid.Children.Add(pathSize2);
                pathSize3 = new Path();
                pathSize3.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
                pathSize3.Visibility = Visibility.Hidden;
                pathSize3.Stroke = StyleHelper.CurrentStyle.Foreground;
                pathSize3.Stretch = Stretch.Fill;
                // pathSize3 and pathSize4 are sized by Height and then turned by a
                // LayoutTransform, which is why they start from the vertical data.
                pathSize3.Data =
                    (Geometry) geometryConverter.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
                grid.Children.Add(pathSize3);
                pathSize4 = new Path();
                pathSize4.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
                pathSize4.Visibility = Visibility.Hidden;
                pathSize4.Stroke = StyleHelper.CurrentStyle.Foreground;
                pathSize4.Stretch = Stretch.Fill;
                pathSize4.Data =
                    (Geometry) geometryConverter.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
                grid.Children.Add(pathSize4);

                #endregion

                // 设置父容器
                OwnedControl = contentControl;
                OwnedShape = Drawing;
                // The Canvas becomes the control's content, so the polygon and all marks move
                // together whenever the control's Left or Top changes.
                contentControl.Content = grid;
                contentControl.Tag = this;
                // The control carries the drawer's Id, while the polygon keeps its own GUID set
                // above.
                contentControl.Uid = Id;
                // The control's top-left starts at the press point. Update moves it to the pointer
                // when the drag goes left or up, and back to the press point otherwise.
                Canvas.SetLeft(contentControl, e.X);
                Canvas.SetTop(contentControl, e.Y);
                // 添加绘图
                Drawer.Page.Children.Add(contentControl);
                // Set only after the control is on the page, so a failure anywhere above leaves
                // this flag unchanged.
                Drawer.IsObjectCreating = true;
            }
            catch (Exception)
            {
            }
        }

        // 鼠标移动绘图
        public void Update(Point e)
        {
            try
            {
                // A pointer move that arrives while IsDrawing is false changes nothing, not even
                // quadrant.
                if (!IsDrawing)
                    return;
                // Drag vector from the press point. Dragging from (100,100) to (60,40) gives x =
                // -40 and y = -60, which selects quadrant 1.
                var x = e.X - StartPoint.X;
                var y = e.Y - StartPoint.Y;
                //计算直角坐标系落在哪个象限
                if (y < 0)
                {
                    quadrant = 2;
                    if (x < 0)
                    {
                        quadrant = 1;
                    }
                }
                else
                {
                    // A y of exactly 0 lands here, so a purely horizontal drag counts as downward.
                    // In the same way, an x of 0 counts as rightward.
                    quadrant = 4;
                    if (x < 0)
                    {
                        quadrant = 3;
                    }
                }

                // 绘制图形
                double double_x = Math.Abs(x);
                double double_y = Math.Abs(y);
                // Slant to the right, with a 5-unit inset so the stroke is not clipped. For a 250
                // x 150 drag: P0 (50,5), P1 (0,145), P2 (195,145), P3 (245,5). The top and bottom
                // edges are both 195 long and the sides both about 148.7, so opposite sides stay
                // equal.
                Drawing.Points[0] = new Point(double_x / 5, 5);
                Drawing.Points[1] = new Point(0, double_y - 5);
                Drawing.Points[2] = new Point(double_x * 0.8 - 5, double_y - 5);
                Drawing.Points[3] = new Point(double_x - 5, 5);
                // Dragging left mirrors the slant: P0 (5,5), P1 (55,145), P2 (245,145), P3 (195,5)
                // for the same 250 x 150. The control moves to e.X so the box keeps its left edge
                // at the pointer.
                if (x < 0)
                {
                    Drawing.Points[0] = new Point(5, 5);
                    Drawing.Points[1] = new Point(double_x / 5 + 5, double_y - 5);
                    Drawing.Points[2] = new Point(double_x - 5, double_y - 5);
                    Drawing.Points[3] = new Point(double_x * 0.8 - 5, 5);
                    Canvas.SetLeft(contentControl, e.X);
                }
                else
                {
                    // Reset to the press point on every move, because an earlier move may have
                    // shifted Left to the pointer while the drag was left of the start.
                    Canvas.SetLeft(contentControl, StartPoint.X);
                }

                // Dragging up moves the control's top to the pointer. The points do not change
                // because they already use the absolute height.
                if (y < 0)
                {
                    Canvas.SetTop(contentControl, e.Y);
                }
                else
                {
                    // The same reset for Top, for a drag that crosses back below the press point.
                    Canvas.SetTop(contentControl, StartPoint.Y);
                }

                // These undo the Hidden set in Create. ShowOrHideSize at the end of Update then
                // decides the final visibility of every mark.
                pathSize1.Visibility = Visibility.Visible;
                pathSize2.Visibility = Visibility.Visible;
                pathSize3.Visibility = Visibility.Visible;
                pathSize4.Visibility = Visibility.Visible;
                // Each call measures the interior angle at the middle point. Angle 1 is at P1, 2
                // at P2, 3 at P3, 4 at P0. Each call also resets that label's position, so the
                // nudges at the end of each case below apply once per update and do not
                // accumulate.
                CalAngle(Drawing.Points[0], Drawing.Points[1], Drawing.Points[2], txtAngle1, AnglePath1, 1);
                CalAngle(Drawing.Points[1], Drawing.Points[2], Drawing.Points[3], txtAngle2, AnglePath2, 2);
                CalAngle(Drawing.Points[2], Drawing.Points[3], Drawing.Points[0], txtAngle3, AnglePath3, 3);
                CalAngle(Drawing.Points[3], Drawing.Points[0], Drawing.Points[1], txtAngle4, AnglePath4, 4);
                // Cases 1 and 3 share the mirrored layout, and 2 and 4 share the unmirrored one.
                // Within each pair the offsets match, except for small tweaks to label positions.
                switch (quadrant)
                {
                    case 1:
                        // Mirrored layout for a drag left and up. For 250 x 150 the bottom edge
                        // runs from P1 (55,145) to P2 (245,145), which is 190 long, and the P3
                        // angle comes out as 110°.
                        var point_1 = Drawing.Points[1];
                        var point_2 = Drawing.Points[2];
                        // GetDistance returns an int, so lengths are whole units before
                        // conversion. distance_1 / 2 is integer division too: 195 gives 97.
                        int distance_1 = MathHelper.GetDistance(point_1, point_2);
                        // The label shows the converted length in 0.0 format. The raw int distance
                        // is what drives all the positions and widths.
                        txt1.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        // Argument order is reversed from case 2 (point_2 first), to match the
                        // mirrored slant of this layout.
                        Point single_point_1 = TriangleHelper.FindTwoPoints(point_2, point_1, distance_1 / 2);
                        // The -18 and +8 offsets put the bottom label just below the edge, beside
                        // the point FindTwoPoints returned for half the edge length.
                        Canvas.SetLeft(txt1, single_point_1.X - 18);
                        Canvas.SetTop(txt1, single_point_1.Y + 8);
                        // The bottom dimension line sits at the full drag height, just below the
                        // bottom edge at height - 5. It is right-aligned because in the mirrored
                        // layout the bottom edge runs to the right border.
                        Canvas.SetTop(pathSize1, double_y);
                        // Right-aligned start: 250 - 190 - 4 = 56 for the example drag, close to
                        // P1's x of 55.
                        Canvas.SetLeft(pathSize1, double_x - distance_1 - 4);
                        pathSize1.Width = distance_1;
                        //尺寸线2
                        point_1 = Drawing.Points[0];
                        point_2 = Drawing.Points[3];
                        // The top edge reuses the bottom edge's length, since opposite sides of
                        // the parallelogram are equal.
                        txt2.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        // Half the bottom length is passed here too. That works because the top
                        // edge has the same length.
                        Point point_2a = TriangleHelper.FindTwoPoints(point_1, point_2, distance_1 / 2);
                        Canvas.SetLeft(txt2, point_2a.X - 10);
                        Canvas.SetTop(txt2, point_2a.Y - 24);
                        // The top dimension line sits 10 units above the control's top. With a
                        // left of 4 it lines up with P0 at x = 5.
                        Canvas.SetTop(pathSize2, -10);
                        Canvas.SetLeft(pathSize2, 4);
                        pathSize2.Width = distance_1;
                        //尺寸线3
                        point_1 = Drawing.Points[0];
                        point_2 = Drawing.Points[1];
                        // Next comes the slanted side from P0 to P1. For 250 x 150 it is about
                        // 148.7 before the int conversion.
                        distance_1 = MathHelper.GetDistance(point_1, point_2);
                        txt3.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        Point single_point_2 = TriangleHelper.FindTwoPoints(point_1, point_2, distance_1 / 2);
                        // pathSize2.Width was just set to the top-edge length. The right-side
                        // label is therefore pushed that far right, next to the right slanted
                        // side.
                        Canvas.SetLeft(txt3, single_point_2.X + pathSize2.Width);
                        Canvas.SetTop(txt3, single_point_2.Y - 25);
                        // The side label is rotated by the angle shown at P3, read back from
                        // txtAngle3's text. If that text is not an integer followed by "°",
                        // Convert.ToInt32 throws, and the rest of this update is skipped by the
                        // catch below.
                        txt3.LayoutTransform = new RotateTransform
                        {
                            Angle = 180 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize3, 0);
                        // Left is the top length plus 10, which is 200 for the example, beside the
                        // right side running from x = 195 to 245. With the 110° angle the rotation
                        // below is 90 - 110 = -20°.
                        Canvas.SetLeft(pathSize3, pathSize2.Width + 10);
                        pathSize3.Height = distance_1;
                        // The vertical dimension shape is rotated by 90 minus the P3 angle so it
                        // lies parallel to the slanted side. For a 70° corner it tilts 20°.
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1 = Drawing.Points[0];
                        point_2 = Drawing.Points[1];
                        // The second slanted side has the same length as the first (P0 to P1), so
                        // it is measured again from the same two points.
                        distance_1 = MathHelper.GetDistance(point_1, point_2);
                        txt4.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        // This is the same half-length point as for txt3, since both sides are
                        // measured from P0 and P1. Only the offsets differ, and they put txt4
                        // beside the left side.
                        Point single_point_3 = TriangleHelper.FindTwoPoints(point_1, point_2, distance_1 / 2);
                        Canvas.SetLeft(txt4, single_point_3.X - 35);
                        Canvas.SetTop(txt4, single_point_3.Y - 15);
                        // For a 110° P3 angle this is 360 - 110 = 250°, the same turn as -110°.
                        txt4.LayoutTransform = new RotateTransform
                        {
                            Angle = 360 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        // The left-side dimension line sits 10 units left of the control and 5
                        // units down, level with the top edge.
                        Canvas.SetTop(pathSize4, 5);
                        Canvas.SetLeft(pathSize4, -10);
                        pathSize4.Height = distance_1;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        // Fixed pixel nudges so the angle labels clear the arcs and edges in this
                        // layout. They must follow the CalAngle calls, because they offset the
                        // positions those calls set.
                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 7);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4));
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1));
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 15);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2));
                        break;
                    case 2:
                        // Unmirrored layout for a drag right and up: P0 (50,5), P1 (0,145), P2
                        // (195,145) and P3 (245,5) for 250 x 150. This gives a 195-long bottom
                        // edge and a P3 angle of 70°.
                        var point_1d = Drawing.Points[1];
                        var point_2d = Drawing.Points[2];
                        int distance_1d = MathHelper.GetDistance(point_1d, point_2d);
                        txt1.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        // Unmirrored slant: the bottom edge starts at x = 0, so its dimension line
                        // is left-aligned. The top edge ends at width - 5, so that line is
                        // right-aligned below.
                        Point single_point_1d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        Canvas.SetLeft(txt1, single_point_1d.X - 13);
                        Canvas.SetTop(txt1, single_point_1d.Y + 7);
                        // The bottom line's top is the full drag height, 150 in the example, which
                        // is 5 below the bottom edge.
                        Canvas.SetTop(pathSize1, double_y);
                        Canvas.SetLeft(pathSize1, 0);
                        pathSize1.Width = distance_1d;
                        //尺寸线2
                        point_1d = Drawing.Points[0];
                        point_2d = Drawing.Points[3];
                        txt2.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        // The top label uses the same half-length as the bottom, measured from P0
                        // toward P3.
                        Point single_point_2d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        Canvas.SetLeft(txt2, single_point_2d.X - 13);
                        Canvas.SetTop(txt2, single_point_2d.Y - 24);
                        Canvas.SetTop(pathSize2, -10);
                        // Right-aligned: starts at width - length - 4. For a 250-wide drag with a
                        // 195 top edge, that is 51.
                        Canvas.SetLeft(pathSize2, double_x - distance_1d - 4);
                        pathSize2.Width = distance_1d;
                        //尺寸线3
                        point_1d = Drawing.Points[0];
                        point_2d = Drawing.Points[1];
                        // The left slanted side, P0 to P1: from (50,5) to (0,145), about 148.7
                        // before the int conversion.
                        distance_1d = MathHelper.GetDistance(point_1d, point_2d);
                        txt3.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        Point single_point_3d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        Canvas.SetLeft(txt3, single_point_3d.X - 35);
                        Canvas.SetTop(txt3, single_point_3d.Y - 30);
                        // A 70° P3 angle turns this label by -70°, tilting it along the left side.
                        txt3.LayoutTransform = new RotateTransform
                        {
                            Angle = -Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize3, 0);
                        // The left slanted side's dimension line sits 15 units left of the shape.
                        Canvas.SetLeft(pathSize3, -15);
                        pathSize3.Height = distance_1d;
                        // 90 - 70 = 20°, so the vertical dimension shape leans the same way as the
                        // left side.
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1d = Drawing.Points[0];
                        point_2d = Drawing.Points[1];
                        // The right side equals the left, so P0 to P1 is measured again to fill
                        // txt4.
                        distance_1d = MathHelper.GetDistance(point_1d, point_2d);
                        txt4.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        Point single_point_4d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        // The half-length point is shifted right by the top length plus 5 (195 + 5
                        // in the example), which puts txt4 next to the right side.
                        Canvas.SetLeft(txt4, single_point_4d.X + pathSize2.Width + 5);
                        Canvas.SetTop(txt4, single_point_4d.Y - 16);
                        // 180 - 70 = 110° for the example, which turns the right-side label the
                        // opposite way round from txt3.
                        txt4.LayoutTransform = new RotateTransform
                        {
                            Angle = 180 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        // A top of 5 matches the top edge's y. A left of pathSize2.Width + 5 is
                        // 200 for the 195-long edge.
                        Canvas.SetTop(pathSize4, 5);
                        // The right side's dimension line sits just past the top-edge length.
                        Canvas.SetLeft(pathSize4, pathSize2.Width + 5);
                        pathSize4.Height = distance_1d;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        // Nudges for the unmirrored layout, applied after the CalAngle placement:
                        // the P3 label moves 10 left, the P0 label 5 up, the P1 label 5 right, and
                        // the P2 label 25 left and 5 down.
                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 10);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4) - 5);
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1) + 5);
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 25);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2) + 5);
                        break;
                    case 3:
                        // A drag left and down uses the same mirrored points as case 1 and repeats
                        // its layout. The only difference is txt4's offsets and rotation below.
                        var point_1c = Drawing.Points[1];
                        var point_2c = Drawing.Points[2];
                        int distance_1c = MathHelper.GetDistance(point_1c, point_2c);
                        txt1.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        // As in case 1, point_2c is passed first to match the mirrored slant.
                        Point single_point_1c = TriangleHelper.FindTwoPoints(point_2c, point_1c, distance_1c / 2);
                        Canvas.SetLeft(txt1, single_point_1c.X - 18);
                        Canvas.SetTop(txt1, single_point_1c.Y + 8);
                        Canvas.SetTop(pathSize1, double_y);
                        Canvas.SetLeft(pathSize1, double_x - distance_1c - 4);
                        pathSize1.Width = distance_1c;
                        //尺寸线2
                        point_1c = Drawing.Points[0];
                        point_2c = Drawing.Points[3];
                        txt2.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        Point point_2c2 = TriangleHelper.FindTwoPoints(point_1c, point_2c, distance_1c / 2);
                        Canvas.SetLeft(txt2, point_2c2.X - 10);
                        Canvas.SetTop(txt2, point_2c2.Y - 24);
                        Canvas.SetTop(pathSize2, -10);
                        Canvas.SetLeft(pathSize2, 4);
                        pathSize2.Width = distance_1c;
                        //尺寸线3
                        point_1c = Drawing.Points[0];
                        point_2c = Drawing.Points[1];
                        distance_1c = MathHelper.GetDistance(point_1c, point_2c);
                        txt3.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        Point single_point_2c = TriangleHelper.FindTwoPoints(point_1c, point_2c, distance_1c / 2);
                        Canvas.SetLeft(txt3, single_point_2c.X + pathSize2.Width);
                        Canvas.SetTop(txt3, single_point_2c.Y - 25);
                        txt3.LayoutTransform = new RotateTransform
                        {
                            Angle = 180 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize3, 0);
                        Canvas.SetLeft(pathSize3, pathSize2.Width + 10);
                        pathSize3.Height = distance_1c;
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1c = Drawing.Points[0];
                        point_2c = Drawing.Points[1];
                        distance_1c = MathHelper.GetDistance(point_1c, point_2c);
                        txt4.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        Point single_point_3c = TriangleHelper.FindTwoPoints(point_1c, point_2c, distance_1c / 2);
                        // Offsets of -40 and -18 here, against -35 and -15 for the same label in
                        // case 1.
                        Canvas.SetLeft(txt4, single_point_3c.X - 40);
                        Canvas.SetTop(txt4, single_point_3c.Y - 18);
                        // This is minus the P3 angle, -110° in the example, the same turn as the
                        // 360 - angle used in case 1.
                        txt4.LayoutTransform = new RotateTransform
                        {
                            Angle = -Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize4, 5);
                        Canvas.SetLeft(pathSize4, -10);
                        pathSize4.Height = distance_1c;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 7);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4));
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1));
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 15);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2));
                        break;
                    case 4:
                        // A drag right and down repeats case 2's unmirrored layout. Only txt3's
                        // offsets (-34, -32) and txt4's top offset (-22) differ.
                        var point_1b = Drawing.Points[1];
                        var point_2b = Drawing.Points[2];
                        int distance_1b = MathHelper.GetDistance(point_1b, point_2b);
                        txt1.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point single_point_1b = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        Canvas.SetLeft(txt1, single_point_1b.X - 13);
                        Canvas.SetTop(txt1, single_point_1b.Y + 7);
                        Canvas.SetTop(pathSize1, double_y);
                        Canvas.SetLeft(pathSize1, 0);
                        pathSize1.Width = distance_1b;
                        //尺寸线2
                        point_1b = Drawing.Points[0];
                        point_2b = Drawing.Points[3];
                        txt2.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point point_2b2 = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        Canvas.SetLeft(txt2, point_2b2.X - 13);
                        Canvas.SetTop(txt2, point_2b2.Y - 24);
                        Canvas.SetTop(pathSize2, -10);
                        Canvas.SetLeft(pathSize2, double_x - distance_1b - 4);
                        pathSize2.Width = distance_1b;
                        //尺寸线3
                        point_1b = Drawing.Points[0];
                        point_2b = Drawing.Points[1];
                        distance_1b = MathHelper.GetDistance(point_1b, point_2b);
                        txt3.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point single_point_3b = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        Canvas.SetLeft(txt3, single_point_3b.X - 34);
                        Canvas.SetTop(txt3, single_point_3b.Y - 32);
                        txt3.LayoutTransform = new RotateTransform
                        {
                            Angle = -Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize3, 0);
                        Canvas.SetLeft(pathSize3, -15);
                        pathSize3.Height = distance_1b;
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1b = Drawing.Points[0];
                        point_2b = Drawing.Points[1];
                        distance_1b = MathHelper.GetDistance(point_1b, point_2b);
                        txt4.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point single_point_4b = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        // txt4 goes past the right side by the top length plus 5, as in case 2,
                        // but sits 6 units higher.
                        Canvas.SetLeft(txt4, single_point_4b.X + pathSize2.Width + 5);
                        Canvas.SetTop(txt4, single_point_4b.Y - 22);
                        txt4.LayoutTransform = new RotateTransform
                        {
                            Angle = 180 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize4, 5);
                        Canvas.SetLeft(pathSize4, pathSize2.Width + 5);
                        pathSize4.Height = distance_1b;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 10);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4) - 5);
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1) + 5);
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 25);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2) + 5);
                        break;
                }
            }
            catch (Exception)
            {
            }

            // Runs outside the try, so the sizes are turned on even if the layout above failed
            // partway.
            IsShowSize = true;
            // Called on every update, so a hidden state, or the angle-size check inside, takes
            // effect while dragging.
            ShowOrHideSize();
        }

        /// <summary>
        /// Resize from the adorner. It uses the given Width and Height as the box size and keeps
        /// the slant direction stored in quadrant, since no pointer is involved. The angle text is
        /// not recomputed (IsUpdateTxt false), so the label rotations below use the angle shown
        /// before the resize.
        /// </summary>
        public override void UpdateByAdorner(double Height, double Width)
        {
            // Unlike Update, this never moves the control's Left or Top. Only its size and the
            // local layout change.
            try
            {
                // The ContentControl, the inner Canvas and nowWidth/nowHeight all get the same
                // size, so hit area, content and the stored size stay in step.
                contentControl.Width = nowWidth = grid.Width = Width;
                contentControl.Height = nowHeight = grid.Height = Height;
                // Same formulas as Update, with the adorner Width and Height in place of the drag
                // size. For Width 300 and Height 100: P0 (60,5), P1 (0,95), P2 (235,95), P3
                // (295,5).
                Drawing.Points[0] = new Point(Width / 5, 5);
                Drawing.Points[1] = new Point(0, Height - 5);
                Drawing.Points[2] = new Point(Width * 0.8 - 5, Height - 5);
                Drawing.Points[3] = new Point(Width - 5, 5);
                // Quadrants 1 and 3 are exactly the drags with x < 0, so this picks the same
                // mirrored layout Update used.
                if (quadrant == 1 || quadrant == 3)
                {
                    Drawing.Points[0] = new Point(5, 5);
                    Drawing.Points[1] = new Point(Width / 5 + 5, Height - 5);
                    Drawing.Points[2] = new Point(Width - 5, Height - 5);
                    Drawing.Points[3] = new Point(Width * 0.8 - 5, 5);
                }

                // false keeps the angle text, but the arcs and label positions are still rebuilt
                // for the new points.
                CalAngle(Drawing.Points[0], Drawing.Points[1], Drawing.Points[2], txtAngle1, AnglePath1, 1,false);
                CalAngle(Drawing.Points[1], Drawing.Points[2], Drawing.Points[3], txtAngle2, AnglePath2, 2,false);
                CalAngle(Drawing.Points[2], Drawing.Points[3], Drawing.Points[0], txtAngle3, AnglePath3, 3,false);
                CalAngle(Drawing.Points[3], Drawing.Points[0], Drawing.Points[1], txtAngle4, AnglePath4, 4,false);
                // quadrant still holds the value from the last Update or DrawMinor, so the same
                // layout family is used as when the shape was drawn.
                switch (quadrant)
                {
                    // Mirrored layout. For 300 x 100 the points are P0 (5,5), P1 (65,95), P2
                    // (295,95) and P3 (235,5), and the bottom edge is 230 long.
                    case 1:
                        var point_1 = Drawing.Points[1];
                        var point_2 = Drawing.Points[2];
                        int distance_1 = MathHelper.GetDistance(point_1, point_2);
                        txt1.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        Point single_point_1 = TriangleHelper.FindTwoPoints(point_2, point_1, distance_1 / 2);
                        Canvas.SetLeft(txt1, single_point_1.X - 18);
                        Canvas.SetTop(txt1, single_point_1.Y + 8);
                        // The bottom dimension line goes at the new Height, since the adorner size
                        // replaces the drag height.
                        Canvas.SetTop(pathSize1, Height);
                        // Right-aligned by the new width: 300 - 230 - 4 = 66 for the example, next
                        // to P1 at x = 65.
                        Canvas.SetLeft(pathSize1, Width - distance_1 - 4);
                        pathSize1.Width = distance_1;
                        //尺寸线2
                        point_1 = Drawing.Points[0];
                        point_2 = Drawing.Points[3];
                        txt2.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        Point point_2a = TriangleHelper.FindTwoPoints(point_1, point_2, distance_1 / 2);
                        Canvas.SetLeft(txt2, point_2a.X - 10);
                        Canvas.SetTop(txt2, point_2a.Y - 24);
                        Canvas.SetTop(pathSize2, -10);
                        // The top edge starts at x = 5 in the mirrored layout, so its line keeps
                        // the fixed left of 4.
                        Canvas.SetLeft(pathSize2, 4);
                        pathSize2.Width = distance_1;
                        //尺寸线3
                        point_1 = Drawing.Points[0];
                        point_2 = Drawing.Points[1];
                        distance_1 = MathHelper.GetDistance(point_1, point_2);
                        txt3.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        Point single_point_2 = TriangleHelper.FindTwoPoints(point_1, point_2, distance_1 / 2);
                        // The right-side label is shifted by the top length just set, 230 in the
                        // example.
                        Canvas.SetLeft(txt3, single_point_2.X + pathSize2.Width);
                        Canvas.SetTop(txt3, single_point_2.Y - 25);
                        txt3.LayoutTransform = new RotateTransform
                        {
                            Angle = 180 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize3, 0);
                        // Placed beside the right side: 230 + 10 = 240, where that side runs from
                        // x = 235 to 295.
                        Canvas.SetLeft(pathSize3, pathSize2.Width + 10);
                        pathSize3.Height = distance_1;
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1 = Drawing.Points[0];
                        point_2 = Drawing.Points[1];
                        distance_1 = MathHelper.GetDistance(point_1, point_2);
                        txt4.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        Point single_point_3 = TriangleHelper.FindTwoPoints(point_1, point_2, distance_1 / 2);
                        Canvas.SetLeft(txt4, single_point_3.X - 35);
                        Canvas.SetTop(txt4, single_point_3.Y - 15);
                        txt4.LayoutTransform = new RotateTransform
                        {
                            Angle = 360 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize4, 5);
                        // The left-side line stays at a fixed 10 units left of the control,
                        // whatever the new size.
                        Canvas.SetLeft(pathSize4, -10);
                        pathSize4.Height = distance_1;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        // The same nudges as Update's case 1, applied after the CalAngle
                        // placement.
                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 7);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4));
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1));
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 15);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2));
                        break;
                    // Unmirrored layout. For 300 x 100 the bottom edge runs from (0,95) to
                    // (235,95), which is 235 long.
                    case 2:
                        var point_1d = Drawing.Points[1];
                        var point_2d = Drawing.Points[2];
                        int distance_1d = MathHelper.GetDistance(point_1d, point_2d);
                        txt1.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        Point single_point_1d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        Canvas.SetLeft(txt1, single_point_1d.X - 13);
                        Canvas.SetTop(txt1, single_point_1d.Y + 7);
                        Canvas.SetTop(pathSize1, Height);
                        Canvas.SetLeft(pathSize1, 0);
                        pathSize1.Width = distance_1d;
                        //尺寸线2
                        point_1d = Drawing.Points[0];
                        point_2d = Drawing.Points[3];
                        txt2.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        Point single_point_2d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        Canvas.SetLeft(txt2, single_point_2d.X - 13);
                        Canvas.SetTop(txt2, single_point_2d.Y - 24);
                        Canvas.SetTop(pathSize2, -10);
                        // Right-aligned top line: 300 - 235 - 4 = 61, just past P0 at x = 60.
                        Canvas.SetLeft(pathSize2, Width - distance_1d - 4);
                        pathSize2.Width = distance_1d;
                        //尺寸线3
                        point_1d = Drawing.Points[0];
                        point_2d = Drawing.Points[1];
                        distance_1d = MathHelper.GetDistance(point_1d, point_2d);
                        txt3.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        Point single_point_3d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        Canvas.SetLeft(txt3, single_point_3d.X - 35);
                        Canvas.SetTop(txt3, single_point_3d.Y - 30);
                        txt3.LayoutTransform = new RotateTransform
                        {
                            Angle = -Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize3, 0);
                        // The left-side line sits 15 units left of the control. Its rotation still
                        // uses the angle text from before the resize.
                        Canvas.SetLeft(pathSize3, -15);
                        pathSize3.Height = distance_1d;
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1d = Drawing.Points[0];
                        point_2d = Drawing.Points[1];
                        distance_1d = MathHelper.GetDistance(point_1d, point_2d);
                        txt4.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        Point single_point_4d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        Canvas.SetLeft(txt4, single_point_4d.X + pathSize2.Width + 5);
                        Canvas.SetTop(txt4, single_point_4d.Y - 16);
                        txt4.LayoutTransform = new RotateTransform
                        {
                            Angle = 180 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize4, 5);
                        // The right-side line goes just past the top length: 235 + 5 = 240 for the
                        // example.
                        Canvas.SetLeft(pathSize4, pathSize2.Width + 5);
                        pathSize4.Height = distance_1d;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 10);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4) - 5);
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1) + 5);
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 25);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2) + 5);
                        break;
                    // Same as case 1, apart from txt4's offsets and its rotation of minus the P3
                    // angle.
                    case 3:
                        var point_1c = Drawing.Points[1];
                        var point_2c = Drawing.Points[2];
                        int distance_1c = MathHelper.GetDistance(point_1c, point_2c);
                        txt1.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        Point single_point_1c = TriangleHelper.FindTwoPoints(point_2c, point_1c, distance_1c / 2);
                        Canvas.SetLeft(txt1, single_point_1c.X - 18);
                        Canvas.SetTop(txt1, single_point_1c.Y + 8);
                        Canvas.SetTop(pathSize1, Height);
                        // Right-aligned by the new width, as in case 1.
                        Canvas.SetLeft(pathSize1, Width - distance_1c - 4);
                        pathSize1.Width = distance_1c;
                        //尺寸线2
                        point_1c = Drawing.Points[0];
                        point_2c = Drawing.Points[3];
                        txt2.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        Point point_2c2 = TriangleHelper.FindTwoPoints(point_1c, point_2c, distance_1c / 2);
                        Canvas.SetLeft(txt2, point_2c2.X - 10);
                        Canvas.SetTop(txt2, point_2c2.Y - 24);
                        Canvas.SetTop(pathSize2, -10);
                        Canvas.SetLeft(pathSize2, 4);
                        pathSize2.Width = distance_1c;
                        //尺寸线3
                        point_1c = Drawing.Points[0];
                        point_2c = Drawing.Points[1];
                        distance_1c = MathHelper.GetDistance(point_1c, point_2c);
                        txt3.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        Point single_point_2c = TriangleHelper.FindTwoPoints(point_1c, point_2c, distance_1c / 2);
                        Canvas.SetLeft(txt3, single_point_2c.X + pathSize2.Width);
                        Canvas.SetTop(txt3, single_point_2c.Y - 25);
                        txt3.LayoutTransform = new RotateTransform
                        {
                            Angle = 180 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize3, 0);
                        Canvas.SetLeft(pathSize3, pathSize2.Width + 10);
                        pathSize3.Height = distance_1c;
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1c = Drawing.Points[0];
                        point_2c = Drawing.Points[1];
                        distance_1c = MathHelper.GetDistance(point_1c, point_2c);
                        txt4.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        Point single_point_3c = TriangleHelper.FindTwoPoints(point_1c, point_2c, distance_1c / 2);
                        // Offsets of -40 and -18, the same pair Update uses for case 3.
                        Canvas.SetLeft(txt4, single_point_3c.X - 40);
                        Canvas.SetTop(txt4, single_point_3c.Y - 18);
                        txt4.LayoutTransform = new RotateTransform
                        {
                            Angle = -Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize4, 5);
                        Canvas.SetLeft(pathSize4, -10);
                        pathSize4.Height = distance_1c;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 7);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4));
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1));
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 15);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2));
                        break;
                    // Same as case 2, apart from the txt3 and txt4 offsets and the longer
                    // left-side line below.
                    case 4:
                        var point_1b = Drawing.Points[1];
                        var point_2b = Drawing.Points[2];
                        int distance_1b = MathHelper.GetDistance(point_1b, point_2b);
                        txt1.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point single_point_1b = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        Canvas.SetLeft(txt1, single_point_1b.X - 13);
                        Canvas.SetTop(txt1, single_point_1b.Y + 7);
                        Canvas.SetTop(pathSize1, Height);
                        Canvas.SetLeft(pathSize1, 0);
                        pathSize1.Width = distance_1b;
                        //尺寸线2
                        point_1b = Drawing.Points[0];
                        point_2b = Drawing.Points[3];
                        txt2.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point point_2b2 = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        Canvas.SetLeft(txt2, point_2b2.X - 13);
                        Canvas.SetTop(txt2, point_2b2.Y - 24);
                        Canvas.SetTop(pathSize2, -10);
                        // Right-aligned by the new width, as in case 2.
                        Canvas.SetLeft(pathSize2, Width - distance_1b - 4);
                        pathSize2.Width = distance_1b;
                        //尺寸线3
                        point_1b = Drawing.Points[0];
                        point_2b = Drawing.Points[1];
                        distance_1b = MathHelper.GetDistance(point_1b, point_2b);
                        txt3.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point single_point_3b = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        Canvas.SetLeft(txt3, single_point_3b.X - 34);
                        Canvas.SetTop(txt3, single_point_3b.Y - 32);
                        txt3.LayoutTransform = new RotateTransform
                        {
                            Angle = -Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        // In this case only, the left dimension line starts 2 units higher and is
                        // 5 units longer than the side.
                        Canvas.SetTop(pathSize3, -2);
                        Canvas.SetLeft(pathSize3, -15);
                        pathSize3.Height = distance_1b + 5;
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1b = Drawing.Points[0];
                        point_2b = Drawing.Points[1];
                        distance_1b = MathHelper.GetDistance(point_1b, point_2b);
                        txt4.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point single_point_4b = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        Canvas.SetLeft(txt4, single_point_4b.X + pathSize2.Width + 5);
                        Canvas.SetTop(txt4, single_point_4b.Y - 22);
                        txt4.LayoutTransform = new RotateTransform
                        {
                            Angle = 180 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        // The right-side line keeps the fixed top offset of 5, as in every case.
                        Canvas.SetTop(pathSize4, 5);
                        Canvas.SetLeft(pathSize4, pathSize2.Width + 5);
                        pathSize4.Height = distance_1b;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 10);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4) - 5);
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1) + 5);
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 25);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2) + 5);
                        break;
                }
                // Re-applies the current IsShowSize state, so a resize cannot make hidden
                // dimension marks reappear.
                ShowOrHideSize();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows or hides all dimension and angle marks together. When shown, the angle marks and
        /// arcs are still hidden if the bottom length (txt1) is under 3.4 or the side length (txt3)
        /// is under 2.5, in the converted units. These thresholds keep the angle marks off shapes
        /// too small for them to fit.
        /// </summary>
        public override void ShowOrHideSize()
        {
            // In this class Update sets IsShowSize to true and Finish sets it to false. This
            // method only reads it.
            if (IsShowSize)
            {
                // All sixteen marks are shown first. The check below may then hide the eight angle
                // marks again.
                AnglePath1.Visibility = AnglePath2.Visibility = AnglePath3.Visibility = AnglePath4.Visibility =
                    pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = pathSize4.Visibility =
                        txt1.Visibility = txt2.Visibility = txt3.Visibility = txt4.Visibility = txtAngle1.Visibility =
                            txtAngle2.Visibility = txtAngle3.Visibility = txtAngle4.Visibility = Visibility.Visible;
                // The empty check stops the numeric test before any length text has been written,
                // for example before the first Update.
                if (string.IsNullOrEmpty(txt1.Text) == false && (!(Convert.ToDouble(txt1.Text) >= 3.4) ||
                    !(Convert.ToDouble(txt3.Text) >= 2.5)))
                {
                    // For example, a bottom length whose text is 3.0 fails the 3.4 test. The arcs
                    // and angle labels then hide, while the dimension lines and length labels stay
                    // visible.
                    txtAngle4.Visibility = txtAngle3.Visibility = txtAngle2.Visibility = txtAngle1.Visibility =
                        AnglePath4.Visibility = AnglePath3.Visibility = AnglePath2.Visibility =
                            AnglePath1.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // Hides all sixteen marks, including the angle ones, whatever their lengths.
                AnglePath1.Visibility = AnglePath2.Visibility = AnglePath3.Visibility = AnglePath4.Visibility =
                    pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = pathSize4.Visibility =
                        txt1.Visibility = txt2.Visibility = txt3.Visibility = txt4.Visibility = txtAngle1.Visibility =
                            txtAngle2.Visibility = txtAngle3.Visibility = txtAngle4.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Measures the interior angle at bluePoint, between the edges to greenPoint and redPoint.
        /// It draws a small arc there and places txtAngle near it. numb (1 to 4) and quadrant only
        /// choose the label's pixel offset.
        /// </summary>
        private void CalAngle(Point greenPoint, Point bluePoint, Point redPoint, TextBlock txtAngle, Path anglePath,
            int numb,bool IsUpdateTxt=true)
        {
            TriangleHelper.CalculateClockDirection(new List<Point>
            {
                redPoint,
                bluePoint,
                greenPoint
            }, false);
            //比较法求余弦值
            // 求得对边长度
            var a = Math.Sqrt(Math.Abs(redPoint.X - greenPoint.X) * Math.Abs(redPoint.X - greenPoint.X) +
                              Math.Abs(redPoint.Y - greenPoint.Y) * Math.Abs(redPoint.Y - greenPoint.Y));
            var b = Math.Sqrt(Math.Abs(redPoint.X - bluePoint.X) * Math.Abs(redPoint.X - bluePoint.X) +
                              Math.Abs(redPoint.Y - bluePoint.Y) * Math.Abs(redPoint.Y - bluePoint.Y));
            var c = Math.Sqrt(Math.Abs(greenPoint.X - bluePoint.X) * Math.Abs(greenPoint.X - bluePoint.X) +
                              Math.Abs(greenPoint.Y - bluePoint.Y) * Math.Abs(greenPoint.Y - bluePoint.Y));
            // 计算弧度 余弦定理
            var angel3 = Math.Round(Math.Acos((b * b + c * c - a * a) / (2 * b * c)) * 180 / Math.PI);
            //画小圆弧
            Point _2pointLine = TriangleHelper.FindTwoPoints(redPoint, greenPoint, 20);
            Point _2pointLine1 = TriangleHelper.FindTwoPoints(redPoint, bluePoint, 20);
            Point _3pointLine = TriangleHelper.FindTwoPoints(greenPoint, redPoint, 20);
            Point _3pointLine1 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, 20);
            Point _4pointLine = TriangleHelper.FindTwoPoints(bluePoint, redPoint, 20);
            Point _4pointLine1 = TriangleHelper.FindTwoPoints(bluePoint, greenPoint, 20);
            // UpdateByAdorner passes false, so after a resize the text keeps the value from the
            // last Update or DrawMinor.
            if (IsUpdateTxt)
            {
                // The text is a whole number plus '°', the format that the rotations and Finish's
                // checks parse back. A zero-length edge makes the cosine NaN, and the text then
                // reads NaN°.
                txtAngle.Text = Math.Round(angel3) + "°";
            }

            // Midpoint between the two points 20 units along each edge from bluePoint, so it lies
            // inside the angle on its bisector. The label is placed 22 units further from it.
            Point angeloPoint = new Point
            {
                X = (_4pointLine1.X + _4pointLine.X) / 2,
                Y = (_4pointLine1.Y + _4pointLine.Y) / 2
            };
            // Both slope and atan2 are passed. Slope alone loses direction and becomes infinite
            // when the bisector is vertical.
            double slope = (angeloPoint.Y - bluePoint.Y) / (angeloPoint.X - bluePoint.X);
            double angle = Math.Atan2(angeloPoint.Y - bluePoint.Y, angeloPoint.X - bluePoint.X);

            //计算设置角度文本位置
            Point angletxtPoint = TriangleHelper.FindTwoPointsBySlope(angeloPoint, slope, angle, 22);
            // numb picks the corner and quadrant picks the layout, and each pair has its own fixed
            // pixel shift from angletxtPoint. Quadrants 1 and 3 share values throughout, as do 2
            // and 4, matching the two point layouts.
            switch (numb)
            {
                // The P1 label: 5 left in the mirrored layout, 10 left in the unmirrored one, and
                // 10 up in both.
                case 1:
                    switch (quadrant)
                    {
                        case 1:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 5);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                        case 2:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 10);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                        case 3:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 5);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                        case 4:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 10);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                    }

                    break;
                // The P2 label: 5 left in the mirrored layout, 20 left in the unmirrored one.
                case 2:
                    switch (quadrant)
                    {
                        case 1:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 5);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                        case 2:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 20);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                        case 3:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 5);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                        case 4:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 20);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                    }

                    break;
                // The P3 label shifts furthest left, by 35 units, in the mirrored layout, where
                // that corner is obtuse, as in the 110° example.
                case 3:
                    switch (quadrant)
                    {
                        case 1:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 35);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                        case 2:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 20);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                        case 3:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 35);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                        case 4:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 20);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                    }

                    break;
                // The P0 label: in the unmirrored layout it moves 3 units right of angletxtPoint
                // rather than left, and in the mirrored one it moves only 5 up.
                case 4:
                    switch (quadrant)
                    {
                        case 1:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 5);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 5);
                            break;
                        case 2:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X + 3);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                        case 3:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X - 5);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 5);
                            break;
                        case 4:
                            Canvas.SetLeft(txtAngle, angletxtPoint.X + 3);
                            Canvas.SetTop(txtAngle, angletxtPoint.Y - 10);
                            break;
                    }

                    break;
            }


            // A new geometry on each call. The figure starts at redPoint and reaches the arc
            // around bluePoint through unstroked segments. Only the middle ArcSegment is drawn, so
            // the other four segments just move the pen and leave no marks.
            AngleGeometry = new PathGeometry();
            AnglepathFigure = new PathFigure();
            // The first pen move goes from redPoint to 20 units toward greenPoint and is not
            // drawn.
            SizeLine = new LineSegment();
            SizeLine.IsStroked = false;
            AnglepathFigure.StartPoint = redPoint;
            SizeLine.Point = _2pointLine;
            AnglepathFigure.Segments.Add(SizeLine);
            // An unstroked arc near redPoint, ending 20 units from redPoint toward bluePoint.
            aArc = new ArcSegment();
            aArc.IsStroked = false;
            // The radius of 5 is smaller than half the chord between the two 20-unit points. WPF
            // enlarges arc radii that are too small for their endpoints, so the arc still joins
            // both points.
            aArc.Size = new Size(5, 5);
            aArc.Point = _2pointLine1;
            AnglepathFigure.Segments.Add(aArc);
            // 第二批
            SizeLine = new LineSegment();
            // An unstroked move to the point 20 units from bluePoint toward redPoint, where the
            // visible arc starts.
            SizeLine.IsStroked = false;
            SizeLine.Point = _4pointLine;
            AnglepathFigure.Segments.Add(SizeLine);
            // This arc leaves IsStroked at its default of true, so it is the one mark the user
            // sees. It runs from 20 units along one edge to 20 units along the other, around
            // bluePoint.
            aArc = new ArcSegment();
            aArc.Size = new Size(5, 5);
            aArc.Point = _4pointLine1;
            AnglepathFigure.Segments.Add(aArc);
            // 第三批
            SizeLine = new LineSegment();
            // An unstroked move to the point 20 units from greenPoint toward bluePoint.
            SizeLine.IsStroked = false;
            SizeLine.Point = _3pointLine1;
            AnglepathFigure.Segments.Add(SizeLine);
            // The last unstroked arc ends 20 units from greenPoint toward redPoint and only
            // completes the figure.
            aArc = new ArcSegment();
            aArc.IsStroked = false;
            aArc.Size = new Size(5, 5);
            aArc.Point = _3pointLine;
            AnglepathFigure.Segments.Add(aArc);

            AngleGeometry.Figures.Add(AnglepathFigure);
            // Replacing Data swaps out the previous arc, so repeated updates never stack arcs on
            // the same corner.
            anglePath.Data = AngleGeometry;
        }

        /// <summary>
        /// Same layout as Update for an end point e, but without the IsDrawing check and without
        /// switching the size display on. Finish uses it to replace a degenerate shape. In cases 1
        /// to 3 it places the side labels without rotating them.
        /// </summary>
        private void DrawMinor(Point e)
        {
            // All of it runs in one try. An exception ends the redraw quietly, and Finish then
            // measures whatever points were already set.
            try
            {
                // quadrant is recomputed here from e, so Finish's later measurement follows the
                // layout this call chooses.
                var x = e.X - StartPoint.X;
                var y = e.Y - StartPoint.Y;
                //计算直角坐标系落在哪个象限
                if (y < 0)
                {
                    quadrant = 2;
                    if (x < 0)
                    {
                        quadrant = 1;
                    }
                }
                else
                {
                    quadrant = 4;
                    if (x < 0)
                    {
                        quadrant = 3;
                    }
                }

                // 绘制图形
                double double_x = Math.Abs(x);
                double double_y = Math.Abs(y);
                // The vertex formulas match Update exactly, so a redrawn shape looks the same as
                // one dragged to e.
                Drawing.Points[0] = new Point(double_x / 5, 5);
                Drawing.Points[1] = new Point(0, double_y - 5);
                Drawing.Points[2] = new Point(double_x * 0.8 - 5, double_y - 5);
                Drawing.Points[3] = new Point(double_x - 5, 5);
                if (x < 0)
                {
                    Drawing.Points[0] = new Point(5, 5);
                    Drawing.Points[1] = new Point(double_x / 5 + 5, double_y - 5);
                    Drawing.Points[2] = new Point(double_x - 5, double_y - 5);
                    Drawing.Points[3] = new Point(double_x * 0.8 - 5, 5);
                    Canvas.SetLeft(contentControl, e.X);
                }
                else
                {
                    Canvas.SetLeft(contentControl, StartPoint.X);
                }

                if (y < 0)
                {
                    Canvas.SetTop(contentControl, e.Y);
                }
                else
                {
                    Canvas.SetTop(contentControl, StartPoint.Y);
                }

                // Only the dimension lines are made visible here. The other marks keep their
                // current visibility, since ShowOrHideSize is not called.
                pathSize1.Visibility = Visibility.Visible;
                pathSize2.Visibility = Visibility.Visible;
                pathSize3.Visibility = Visibility.Visible;
                pathSize4.Visibility = Visibility.Visible;
                // IsUpdateTxt defaults to true, so the angle labels are recalculated for the
                // redrawn points before the rotations below read txtAngle3.
                CalAngle(Drawing.Points[0], Drawing.Points[1], Drawing.Points[2], txtAngle1, AnglePath1, 1);
                CalAngle(Drawing.Points[1], Drawing.Points[2], Drawing.Points[3], txtAngle2, AnglePath2, 2);
                CalAngle(Drawing.Points[2], Drawing.Points[3], Drawing.Points[0], txtAngle3, AnglePath3, 3);
                CalAngle(Drawing.Points[3], Drawing.Points[0], Drawing.Points[1], txtAngle4, AnglePath4, 4);
                // Finish, the only caller in this class, passes a point 250 right and 150 down, so
                // only case 4 runs from there.
                switch (quadrant)
                {
                    // Mirrored layout like Update's case 1, but no rotation is assigned to txt3 or
                    // txt4 here, so any LayoutTransform they already have stays.
                    case 1:
                        var point_1 = Drawing.Points[1];
                        var point_2 = Drawing.Points[2];
                        int distance_1 = MathHelper.GetDistance(point_1, point_2);
                        txt1.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        Point single_point_1 = TriangleHelper.FindTwoPoints(point_2, point_1, distance_1 / 2);
                        Canvas.SetLeft(txt1, single_point_1.X - 18);
                        Canvas.SetTop(txt1, single_point_1.Y + 8);
                        Canvas.SetTop(pathSize1, double_y);
                        Canvas.SetLeft(pathSize1, double_x - distance_1 - 4);
                        pathSize1.Width = distance_1;
                        //尺寸线2
                        point_1 = Drawing.Points[0];
                        point_2 = Drawing.Points[3];
                        txt2.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        Point point_2a = TriangleHelper.FindTwoPoints(point_1, point_2, distance_1 / 2);
                        Canvas.SetLeft(txt2, point_2a.X - 10);
                        Canvas.SetTop(txt2, point_2a.Y - 24);
                        Canvas.SetTop(pathSize2, -10);
                        Canvas.SetLeft(pathSize2, 4);
                        pathSize2.Width = distance_1;
                        //尺寸线3
                        point_1 = Drawing.Points[0];
                        point_2 = Drawing.Points[1];
                        distance_1 = MathHelper.GetDistance(point_1, point_2);
                        txt3.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        Point single_point_2 = TriangleHelper.FindTwoPoints(point_1, point_2, distance_1 / 2);
                        // Placed for upright text: 10 units further right and 15 lower than in
                        // Update's case 1.
                        Canvas.SetLeft(txt3, single_point_2.X + pathSize2.Width + 10);
                        Canvas.SetTop(txt3, single_point_2.Y - 10);
                        Canvas.SetTop(pathSize3, 0);
                        Canvas.SetLeft(pathSize3, pathSize2.Width + 10);
                        pathSize3.Height = distance_1;
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1 = Drawing.Points[0];
                        point_2 = Drawing.Points[1];
                        distance_1 = MathHelper.GetDistance(point_1, point_2);
                        txt4.Text = MathHelper.ConvertLength(distance_1, "0.0").ToString();
                        Point single_point_3 = TriangleHelper.FindTwoPoints(point_1, point_2, distance_1 / 2);
                        // Wider left offset than Update's case 1, because this label is not
                        // rotated here.
                        Canvas.SetLeft(txt4, single_point_3.X - 50);
                        Canvas.SetTop(txt4, single_point_3.Y - 10);
                        Canvas.SetTop(pathSize4, 5);
                        Canvas.SetLeft(pathSize4, -10);
                        pathSize4.Height = distance_1;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 7);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4));
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1));
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 15);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2));
                        break;
                    // Unmirrored layout like Update's case 2, again without assigning rotations to
                    // txt3 or txt4.
                    case 2:
                        var point_1d = Drawing.Points[1];
                        var point_2d = Drawing.Points[2];
                        int distance_1d = MathHelper.GetDistance(point_1d, point_2d);
                        txt1.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        Point single_point_1d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        Canvas.SetLeft(txt1, single_point_1d.X - 13);
                        Canvas.SetTop(txt1, single_point_1d.Y + 7);
                        Canvas.SetTop(pathSize1, double_y);
                        Canvas.SetLeft(pathSize1, 0);
                        pathSize1.Width = distance_1d;
                        //尺寸线2
                        point_1d = Drawing.Points[0];
                        point_2d = Drawing.Points[3];
                        txt2.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        Point single_point_2d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        Canvas.SetLeft(txt2, single_point_2d.X - 13);
                        Canvas.SetTop(txt2, single_point_2d.Y - 24);
                        Canvas.SetTop(pathSize2, -10);
                        Canvas.SetLeft(pathSize2, double_x - distance_1d - 4);
                        pathSize2.Width = distance_1d;
                        //尺寸线3
                        point_1d = Drawing.Points[0];
                        point_2d = Drawing.Points[1];
                        distance_1d = MathHelper.GetDistance(point_1d, point_2d);
                        txt3.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        Point single_point_3d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        // Offsets of -40 and -18 here, against -35 and -30 in Update's case 2.
                        Canvas.SetLeft(txt3, single_point_3d.X - 40);
                        Canvas.SetTop(txt3, single_point_3d.Y - 18);
                        Canvas.SetTop(pathSize3, 0);
                        Canvas.SetLeft(pathSize3, -15);
                        pathSize3.Height = distance_1d;
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1d = Drawing.Points[0];
                        point_2d = Drawing.Points[1];
                        distance_1d = MathHelper.GetDistance(point_1d, point_2d);
                        txt4.Text = MathHelper.ConvertLength(distance_1d, "0.0").ToString();
                        Point single_point_4d = TriangleHelper.FindTwoPoints(point_1d, point_2d, distance_1d / 2);
                        // 10 past the top length here, against 5 in Update's case 2.
                        Canvas.SetLeft(txt4, single_point_4d.X + pathSize2.Width + 10);
                        Canvas.SetTop(txt4, single_point_4d.Y - 18);
                        Canvas.SetTop(pathSize4, 5);
                        Canvas.SetLeft(pathSize4, pathSize2.Width + 5);
                        pathSize4.Height = distance_1d;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 10);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4) - 5);
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1) + 5);
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 25);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2) + 5);
                        break;
                    // Same points and layout as case 1 of this method.
                    case 3:
                        var point_1c = Drawing.Points[1];
                        var point_2c = Drawing.Points[2];
                        int distance_1c = MathHelper.GetDistance(point_1c, point_2c);
                        txt1.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        Point single_point_1c = TriangleHelper.FindTwoPoints(point_2c, point_1c, distance_1c / 2);
                        Canvas.SetLeft(txt1, single_point_1c.X - 18);
                        Canvas.SetTop(txt1, single_point_1c.Y + 8);
                        Canvas.SetTop(pathSize1, double_y);
                        Canvas.SetLeft(pathSize1, double_x - distance_1c - 4);
                        pathSize1.Width = distance_1c;
                        //尺寸线2
                        point_1c = Drawing.Points[0];
                        point_2c = Drawing.Points[3];
                        txt2.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        Point point_2c2 = TriangleHelper.FindTwoPoints(point_1c, point_2c, distance_1c / 2);
                        Canvas.SetLeft(txt2, point_2c2.X - 10);
                        Canvas.SetTop(txt2, point_2c2.Y - 24);
                        Canvas.SetTop(pathSize2, -10);
                        Canvas.SetLeft(pathSize2, 4);
                        pathSize2.Width = distance_1c;
                        //尺寸线3
                        point_1c = Drawing.Points[0];
                        point_2c = Drawing.Points[1];
                        distance_1c = MathHelper.GetDistance(point_1c, point_2c);
                        txt3.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        Point single_point_2c = TriangleHelper.FindTwoPoints(point_1c, point_2c, distance_1c / 2);
                        Canvas.SetLeft(txt3, single_point_2c.X + pathSize2.Width + 10);
                        Canvas.SetTop(txt3, single_point_2c.Y - 10);
                        Canvas.SetTop(pathSize3, 0);
                        Canvas.SetLeft(pathSize3, pathSize2.Width + 10);
                        pathSize3.Height = distance_1c;
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1c = Drawing.Points[0];
                        point_2c = Drawing.Points[1];
                        distance_1c = MathHelper.GetDistance(point_1c, point_2c);
                        txt4.Text = MathHelper.ConvertLength(distance_1c, "0.0").ToString();
                        Point single_point_3c = TriangleHelper.FindTwoPoints(point_1c, point_2c, distance_1c / 2);
                        // The same -50 and -10 offsets as case 1 of this method.
                        Canvas.SetLeft(txt4, single_point_3c.X - 50);
                        Canvas.SetTop(txt4, single_point_3c.Y - 10);
                        Canvas.SetTop(pathSize4, 5);
                        Canvas.SetLeft(pathSize4, -10);
                        pathSize4.Height = distance_1c;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 7);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4));
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1));
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 15);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2));
                        break;
                    // This is the case Finish reaches. It matches Update's case 4 line for line,
                    // including the rotations of txt3 and txt4.
                    case 4:
                        var point_1b = Drawing.Points[1];
                        var point_2b = Drawing.Points[2];
                        int distance_1b = MathHelper.GetDistance(point_1b, point_2b);
                        txt1.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point single_point_1b = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        Canvas.SetLeft(txt1, single_point_1b.X - 13);
                        Canvas.SetTop(txt1, single_point_1b.Y + 7);
                        Canvas.SetTop(pathSize1, double_y);
                        Canvas.SetLeft(pathSize1, 0);
                        pathSize1.Width = distance_1b;
                        //尺寸线2
                        point_1b = Drawing.Points[0];
                        point_2b = Drawing.Points[3];
                        txt2.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point point_2b2 = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        Canvas.SetLeft(txt2, point_2b2.X - 13);
                        Canvas.SetTop(txt2, point_2b2.Y - 24);
                        Canvas.SetTop(pathSize2, -10);
                        Canvas.SetLeft(pathSize2, double_x - distance_1b - 4);
                        pathSize2.Width = distance_1b;
                        //尺寸线3
                        point_1b = Drawing.Points[0];
                        point_2b = Drawing.Points[1];
                        distance_1b = MathHelper.GetDistance(point_1b, point_2b);
                        txt3.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point single_point_3b = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        Canvas.SetLeft(txt3, single_point_3b.X - 34);
                        Canvas.SetTop(txt3, single_point_3b.Y - 32);
                        // For the default 250 x 150 redraw the P3 angle is 70°, so txt3 turns -70°
                        // and txt4 turns 110°.
                        txt3.LayoutTransform = new RotateTransform
                        {
                            Angle = -Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize3, 0);
                        Canvas.SetLeft(pathSize3, -15);
                        pathSize3.Height = distance_1b;
                        pathSize3.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        //尺寸线4
                        point_1b = Drawing.Points[0];
                        point_2b = Drawing.Points[1];
                        distance_1b = MathHelper.GetDistance(point_1b, point_2b);
                        txt4.Text = MathHelper.ConvertLength(distance_1b, "0.0").ToString();
                        Point single_point_4b = TriangleHelper.FindTwoPoints(point_1b, point_2b, distance_1b / 2);
                        Canvas.SetLeft(txt4, single_point_4b.X + pathSize2.Width + 5);
                        Canvas.SetTop(txt4, single_point_4b.Y - 22);
                        txt4.LayoutTransform = new RotateTransform
                        {
                            Angle = 180 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };
                        Canvas.SetTop(pathSize4, 5);
                        Canvas.SetLeft(pathSize4, pathSize2.Width + 5);
                        pathSize4.Height = distance_1b;
                        pathSize4.LayoutTransform = new RotateTransform
                        {
                            Angle = 90 - Convert.ToInt32(txtAngle3.Text.TrimEnd('°')), CenterX = 0, CenterY = 0
                        };

                        Canvas.SetLeft(txtAngle3, Canvas.GetLeft(txtAngle3) - 10);
                        Canvas.SetTop(txtAngle4, Canvas.GetTop(txtAngle4) - 5);
                        Canvas.SetLeft(txtAngle1, Canvas.GetLeft(txtAngle1) + 5);
                        Canvas.SetLeft(txtAngle2, Canvas.GetLeft(txtAngle2) - 25);
                        Canvas.SetTop(txtAngle2, Canvas.GetTop(txtAngle2) + 5);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        // 重写完成方法
        public override void Finish()
        {
            // Both start at 0. If no Update ran, quadrant is 0 and no case below matches, so the 0
            // size sends the shape to the default redraw before any angle text is parsed.
            var double_x = 0.0;
            var double_y = 0.0;
            switch (quadrant)
            {
                case 1:
                    // Mirrored layout: P0.X + P2.X = 5 + (width - 5) = width. Height is P0.Y +
                    // P1.Y = 5 + (height - 5) = height. For 250 x 150 this gives 250 x 150.
                    double_x = Math.Abs(Drawing.Points[0].X + Drawing.Points[2].X);
                    // P0 sits at y = 5 and P1 at height - 5 in both layouts, so their sum gives
                    // back the drag height.
                    double_y = Math.Abs(Drawing.Points[0].Y + Drawing.Points[1].Y);
                    break;
                case 2:
                    // Unmirrored layout: |P1.X - P3.X| = width - 5, so a 250-wide drag stores 245.
                    double_x = Math.Abs(Drawing.Points[1].X - Drawing.Points[3].X);
                    double_y = Math.Abs(Drawing.Points[0].Y + Drawing.Points[1].Y);
                    break;
                case 3:
                    // Case 3 uses the mirrored points too, so it is measured as in case 1.
                    double_x = Math.Abs(Drawing.Points[0].X + Drawing.Points[2].X);
                    double_y = Math.Abs(Drawing.Points[0].Y + Drawing.Points[1].Y);
                    break;
                case 4:
                    // Case 4 uses the unmirrored points, so it is measured as in case 2.
                    double_x = Math.Abs(Drawing.Points[1].X - Drawing.Points[3].X);
                    double_y = Math.Abs(Drawing.Points[0].Y + Drawing.Points[1].Y);
                    break;
            }

            // Shapes under 5 units in either direction, or with angle 1 or 2 under 10°, count as
            // too small or too flat. int.Parse needs the integer-plus-"°" text written by
            // CalAngle.
            if (double_x < 5 || double_y < 5 || double.IsNaN(double_x) || int.Parse(txtAngle1.Text.TrimEnd('°')) < 10 ||
                int.Parse(txtAngle2.Text.TrimEnd('°')) < 10)
            {
                // Redraws the shape as if dragged 250 right and 150 down from the start. That sets
                // quadrant 4, with vertices (50,5), (0,145), (195,145), (245,5). The size is then
                // taken the unmirrored way: 245 x 150.
                DrawMinor(new Point {X = StartPoint.X + 250, Y = StartPoint.Y + 150});
                // An example that reaches here: a 250 x 15 drag down and right puts P0 at (50,5)
                // and P1 at (0,10), so angle 1 rounds to 6°, under 10. The unmirrored formulas fit
                // because DrawMinor has just set quadrant 4.
                double_x = Math.Abs(Drawing.Points[1].X - Drawing.Points[3].X);
                double_y = Math.Abs(Drawing.Points[0].Y + Drawing.Points[1].Y);
            }

            //父类Finish
            base.Finish();
            // The size is set after base.Finish, so it overrides whatever size the base applies.
            contentControl.Width = nowWidth = double_x;
            // nowWidth and nowHeight take the same values as the control, so the stored size
            // matches what is on the page.
            contentControl.Height = nowHeight = double_y;
            // Setting the flag hides the marks through ShowOrHideSize.
            IsShowSize = false;
        }
    }
}
