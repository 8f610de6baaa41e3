/*
 * Draws a dimension line on the drawer's page. It has a visible line from the press point to the
 * pointer, two end ticks that stand 20 pixels out from it, and a text block showing the converted
 * distance between the tick tips. Create must run first, because it builds the five lines and the
 * text block and adds them to Drawer.Page. Update then moves them while IsDrawing holds, and
 * Finish closes the shape, stretching a near-zero drag to a default length through DrawMinor.
 * Update and DrawMinor write the shared angle and tangent fields, and SetBorderSize reads those
 * fields to redraw the ticks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using DrawerLib.Helpers;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// A measuring shape made of one visible line, two invisible hit lines, two tick lines and a
    /// size label, all tagged with the same Uid.
    /// </summary>
    public class XRanging : XShape, IShape
    {
        public Line Drawing;
        public Line Drawing1;
        public Line Drawing2;
        public TextBlock txtSize;
        /// <summary>
        /// Slope of the main line in degrees, between -90 and 90, used only to pick which side the
        /// ticks go to.
        /// </summary>
        private double angle;
        public ContentControl contentControl;

        public Line leftPointLine;
        public Line rightPointLine;

        /// <summary>
        /// Outer tips of the ticks: tangent1 belongs to StartPoint, tangent2 to the moving end,
        /// both 20 pixels away along the perpendicular.
        /// </summary>
        public Point tangent1;
        public Point tangent2;


        /// <summary>
        /// Builds every element at the press point e and adds it to the page; Update and DrawMinor
        /// assume these fields are non-null.
        /// </summary>
        public void Create(Point e)
        {
            IsDrawing = true;

            IsDrawing = true;

            StartPoint = e;

            // Starts as a zero-length line, so Finish can detect a click with no drag.
            Drawing = new Line();
            Drawing.X1 = e.X;
            Drawing.Y1 = e.Y;
            Drawing.X2 = e.X;
            Drawing.Y2 = e.Y;
            Drawing.Stroke = Helpers.StyleHelper.CurrentStyle.Border;
            Drawing.StrokeThickness = Helpers.StyleHelper.CurrentStyle.BorderSize;
            Drawing.Opacity = 1;
            Drawing.Tag = this;
            Drawing.Uid = Id;
            Drawing.Cursor = Cursors.Hand;

            OwnedShape = Drawing;

            Style = new DrawerStyle(Helpers.StyleHelper.CurrentStyle);

            // Clicking the line selects the shape, and a stylus touch erases it.
            Drawing.MouseLeftButtonDown += OnSelect;
            Drawing.StylusDown += OnErase;

            Drawer.Page.Children.Add(Drawing);
            Drawer.IsObjectCreating = true;


            // Opacity 0 keeps this 15-thick line invisible while WPF still hit-tests it, so a
            // click a few pixels off the thin line still reaches OnSelect.
            Drawing1 = new Line();
            Drawing1.X1 = e.X + 3;
            Drawing1.Y1 = e.Y + 3;
            Drawing1.X2 = e.X + 3;
            Drawing1.Y2 = e.Y + 3;
            Drawing1.Stroke = Helpers.StyleHelper.CurrentStyle.Border;
            Drawing1.StrokeThickness = 15;
            Drawing1.Opacity = 0;
            Drawing1.Tag = this;
            Drawing1.Uid = Id;
            Drawing1.Cursor = Cursors.Hand;

            Drawer.Page.Children.Add(Drawing1);

            Drawing1.MouseLeftButtonDown += OnSelect;


            HelpLine1 = Drawing1;


            Drawing2 = new Line();
            Drawing2.X1 = e.X - 3;
            Drawing2.Y1 = e.Y - 3;
            Drawing2.X2 = e.X - 3;
            Drawing2.Y2 = e.Y - 3;
            Drawing2.Stroke = Helpers.StyleHelper.CurrentStyle.Border;
            Drawing2.StrokeThickness = 15;
            Drawing2.Opacity = 0;
            Drawing2.Tag = this;
            Drawing2.Uid = Id;
            Drawing2.Cursor = Cursors.Hand;

            Drawer.Page.Children.Add(Drawing2);

            Drawing2.MouseLeftButtonDown += OnSelect;


            HelpLine2 = Drawing2;

            // Tick lines get their real coordinates only in Update, DrawMinor or SetBorderSize;
            // tangent1 and tangent2 are still unset here.
            leftPointLine = new Line();
            leftPointLine.Fill = Helpers.StyleHelper.CurrentStyle.Border;
            leftPointLine.Stroke = Helpers.StyleHelper.CurrentStyle.Border;
            leftPointLine.StrokeThickness = 3;
            leftPointLine.Cursor = Cursors.Hand;
            leftPointLine.Uid = Id;
            Canvas.SetLeft(leftPointLine, tangent1.X);
            Canvas.SetTop(leftPointLine, tangent1.Y);
            Drawer.Page.Children.Add(leftPointLine);
            rightPointLine = new Line();
            rightPointLine.Fill = Helpers.StyleHelper.CurrentStyle.Border;
            rightPointLine.Stroke = Helpers.StyleHelper.CurrentStyle.Border;
            rightPointLine.StrokeThickness = 3;
            rightPointLine.Cursor = Cursors.Hand;
            rightPointLine.Uid = Id;
            Canvas.SetLeft(rightPointLine, tangent2.X);
            Canvas.SetTop(rightPointLine, tangent2.Y);
            Drawer.Page.Children.Add(rightPointLine);


            // The size label takes its font size and colour from the current style and gets its
            // text and position in Update.
            txtSize = new TextBlock();
            txtSize.Uid = Id;
            txtSize.FontSize = StyleHelper.CurrentStyle.FontSize;
            txtSize.Foreground = StyleHelper.CurrentStyle.Foreground;

            Drawer.Page.Children.Add(txtSize);
        }

        public void Update(Point e)
        {
            // Pointer moves before Create or after Finish are ignored.
            if (!IsDrawing) return;

            Drawing.X2 = e.X;
            Drawing.Y2 = e.Y;

            Drawing1.X2 = e.X + 3;
            Drawing1.Y2 = e.Y + 3;
            Drawing2.X2 = e.X - 3;
            Drawing2.Y2 = e.Y - 3;


            // A stays null for a vertical line, where the slope is undefined; angle is then 90
            // when dragging upward on screen and -90 when dragging downward.
            double? A =null;
            if (StartPoint.X == e.X)
            {
                angle = StartPoint.Y > e.Y ? 90 : -90;
            }
            else
            {
                // For example, start (0,0) and e (100,100) give A = 1 and angle = 45.
                A = (e.Y - StartPoint.Y) / (e.X - StartPoint.X);
                angle = Math.Atan(A.Value) / Math.PI * 180;
            }

            // A flat line would make B = -1/0 infinite, and then d becomes 0 and d * B becomes
            // NaN. A tiny slope keeps the math finite: B ≈ -204, d ≈ 0.098, so each tip sits about
            // 20 pixels above its endpoint.
            if (A == 0)
            {
                A = 0.0049;
                angle = 0.2822;
            }

            // B is the perpendicular slope; lifted nullable arithmetic leaves it null when A is
            // null, which sends vertical lines to the else branch.
            double? B = -1/A;
            double h = 20;
            if (B != null)
            {
                // d is the x step of a 20-pixel move along slope B, signed by angle. With A = 1, B
                // = -1 and d ≈ 14.14, so tangent1 = (14.14, -14.14). With A = -1 the signs flip,
                // so the tips always lie above the line on screen.
                double d = Math.Sqrt(h * h / (1 + B.Value * B.Value)) * (angle > 0 ? 1 : -1);
                tangent1.X = d + StartPoint.X;
                tangent1.Y = StartPoint.Y + d * B.Value;
                tangent2.X = d + e.X;
                tangent2.Y = e.Y + d * B.Value;
            }
            else
            {
                // Vertical lines put the ticks 20 pixels to the right when drawn upward and 20 to
                // the left when drawn downward.
                tangent1.X = StartPoint.X + (angle == 90 ? h : -h);
                tangent1.Y = StartPoint.Y;
                tangent2.X = e.X + (angle == 90 ? h : -h);
                tangent2.Y = e.Y;
            }

            try
            {
                leftPointLine.X1 = tangent1.X;
                leftPointLine.Y1 = tangent1.Y;
                leftPointLine.X2 = StartPoint.X;
                // Each tick ends at its endpoint, moved down by half the current border size.
                leftPointLine.Y2 = StartPoint.Y + StyleHelper.CurrentStyle.BorderSize/2;

            }
            catch (Exception)
            {

            }

            try
            {
                rightPointLine.X1 = tangent2.X;
                rightPointLine.Y1 = tangent2.Y;
                rightPointLine.X2 = e.X;
                rightPointLine.Y2 = e.Y + StyleHelper.CurrentStyle.BorderSize / 2;
            }
            catch (Exception)
            {

            }
            Point p1 = tangent1;
            Point p2 = tangent2;
            // Because the two tips are offset the same way, their distance equals the main line's
            // length; in the 45-degree example, 141.
            int distance = MathHelper.GetDistance(p1, p2);
            txtSize.Text = MathHelper.ConvertLength(distance, "0.0").ToString();
            // distance / 2 is integer division, so 141 gives 70. The label goes to the point
            // FindTwoPoints returns for that length from tangent1, moved 15 pixels left.
            Point p = TriangleHelper.FindTwoPoints(p1, p2, distance / 2);

            Canvas.SetLeft(txtSize, p.X - 15);
            Canvas.SetTop(txtSize, p.Y);
            // The label shows only once the tips are more than 20 pixels apart.
            if (distance > 20)
            {
                txtSize.Visibility = Visibility.Visible;
            }
            else
            {
                txtSize.Visibility = Visibility.Hidden;
            }
        }


        /// <summary>
        /// Applies IsShowSize to the label alone; the lines are unchanged.
        /// </summary>
        public override void ShowOrHideSize()
        {
            if (IsShowSize)
                txtSize.Visibility = Visibility.Visible;
            else
            {
                txtSize.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Same geometry as Update, but it runs whether or not IsDrawing is set, has no zero-slope
        /// substitute, leaves the label's visibility alone, and shows both ticks.
        /// </summary>
        public void DrawMinor(Point e)
        {
            Drawing.X2 = e.X;
            Drawing.Y2 = e.Y;

            Drawing1.X2 = e.X + 3;
            Drawing1.Y2 = e.Y + 3;
            Drawing2.X2 = e.X - 3;
            Drawing2.Y2 = e.Y - 3;


            double? A = null;
            if (StartPoint.X == e.X)
            {
                angle = StartPoint.Y > e.Y ? 90 : -90;
            }
            else
            {
                A = (e.Y - StartPoint.Y) / (e.X - StartPoint.X);
                angle = Math.Atan(A.Value) / Math.PI * 180;
            }

            double? B = -1 / A;
            double h = 20;
            if (B != null)
            {
                double d = Math.Sqrt(h * h / (1 + B.Value * B.Value)) * (angle > 0 ? 1 : -1);
                tangent1.X = d + StartPoint.X;
                tangent1.Y = StartPoint.Y + d * B.Value;
                tangent2.X = d + e.X;
                tangent2.Y = e.Y + d * B.Value;
            }
            else
            {
                tangent1.X = StartPoint.X + (angle == 90 ? h : -h);
                tangent1.Y = StartPoint.Y;
                tangent2.X = e.X + (angle == 90 ? h : -h);
                tangent2.Y = e.Y;
            }

            try
            {
                leftPointLine.X1 = tangent1.X;
                leftPointLine.Y1 = tangent1.Y;
                leftPointLine.X2 = StartPoint.X;
                leftPointLine.Y2 = StartPoint.Y + StyleHelper.CurrentStyle.BorderSize / 2;

            }
            catch (Exception)
            {

            }

            try
            {
                rightPointLine.X1 = tangent2.X;
                rightPointLine.Y1 = tangent2.Y;
                rightPointLine.X2 = e.X;
                rightPointLine.Y2 = e.Y + StyleHelper.CurrentStyle.BorderSize / 2;
            }
            catch (Exception)
            {

            }
            Point p1 = tangent1;
            Point p2 = tangent2;
            int distance = MathHelper.GetDistance(p1, p2);
            txtSize.Text = MathHelper.ConvertLength(distance, "0.0").ToString();
            Point p = TriangleHelper.FindTwoPoints(p1, p2, distance / 2);
            Canvas.SetLeft(txtSize, p.X - 15);
            Canvas.SetTop(txtSize, p.Y);
            leftPointLine.Visibility = Visibility.Visible;
            rightPointLine.Visibility = Visibility.Visible;
        }

        public override void Finish()
        {
            Point p1 = new Point()
            {
                X = Drawing.X1,
                Y = Drawing.Y1
            };
            Point p2 = new Point()
            {
                X = Drawing.X2,
                Y = Drawing.Y2
            };
            // A drag shorter than 5 pixels counts as a click.
            if (MathHelper.GetDistance(p1,p2) < 5)
            {

                // The default end is 150 pixels right and 1 pixel up, so the slope is -1/150 and
                // never zero or vertical in DrawMinor.
                Point e = new Point()
                {
                    X = StartPoint.X + 150,
                    Y = StartPoint.Y - 1

                };

                DrawMinor(e);
            }
            // The base Finish runs after any default extension, so it sees the final coordinates.
            base.Finish();

            IsShowSize = false;

            // A shape whose main line still has zero length is cancelled.
            if(Drawing.X1 == Drawing.X2 && Drawing.Y1 == Drawing.Y2)
                Cancel();

            leftPointLine.Visibility = Visibility.Visible;
            rightPointLine.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Redraws the ticks from the stored tangent points for a new border width. Only 8 and 14
        /// get special tick ends; any other value falls through to the plain layout.
        /// </summary>
        public void SetBorderSize(double value)
        {

            if (value == 8)
            {
                try
                {
                    // For width 8, each tick ends at the point FindTwoPoints returns for its tip,
                    // the matching endpoint of the main line and 24.
                    Point p1 = TriangleHelper.FindTwoPoints(tangent1, new Point { X = Drawing.X1, Y = Drawing.Y1 }, 24);
                    leftPointLine.X1 = tangent1.X;
                    leftPointLine.Y1 = tangent1.Y;
                    leftPointLine.X2 = p1.X;
                    leftPointLine.Y2 = p1.Y;

                }
                catch (Exception)
                {

                }

                try
                {
                    Point p2 = TriangleHelper.FindTwoPoints(tangent2, new Point { X = Drawing.X2, Y = Drawing.Y2 }, 24);
                    rightPointLine.X1 = tangent2.X;
                    rightPointLine.Y1 = tangent2.Y;
                    rightPointLine.X2 = p2.X;
                    rightPointLine.Y2 = p2.Y;
                }
                catch (Exception)
                {

                }
            }
            else if (value == 14)
            {
                try
                {
                    // For width 14 the same construction uses 27 instead of 24.
                    Point p1 = TriangleHelper.FindTwoPoints(tangent1, new Point { X = Drawing.X1, Y = Drawing.Y1 }, 27);
                    leftPointLine.X1 = tangent1.X;
                    leftPointLine.Y1 = tangent1.Y;
                    leftPointLine.X2 = p1.X;
                    leftPointLine.Y2 = p1.Y;

                }
                catch (Exception)
                {

                }

                try
                {
                    Point p2 = TriangleHelper.FindTwoPoints(tangent2, new Point { X = Drawing.X2, Y = Drawing.Y2 }, 27);
                    rightPointLine.X1 = tangent2.X;
                    rightPointLine.Y1 = tangent2.Y;
                    rightPointLine.X2 = p2.X;
                    rightPointLine.Y2 = p2.Y;
                }
                catch (Exception)
                {

                }
            }
            else
            {
                try
                {
                    // Other widths reuse the Update layout, but they read the end points from the
                    // main line and take the offset from CurrentStyle.BorderSize, not from value.
                    leftPointLine.X1 = tangent1.X;
                    leftPointLine.Y1 = tangent1.Y;
                    leftPointLine.X2 = Drawing.X1;
                    leftPointLine.Y2 = Drawing.Y1 + StyleHelper.CurrentStyle.BorderSize / 2;

                }
                catch (Exception)
                {

                }

                try
                {
                    rightPointLine.X1 = tangent2.X;
                    rightPointLine.Y1 = tangent2.Y;
                    rightPointLine.X2 = Drawing.X2;
                    rightPointLine.Y2 = Drawing.Y2 + StyleHelper.CurrentStyle.BorderSize / 2;
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Passes the drawer to the base constructor and sets Drawer again, which Create needs to
        /// reach Drawer.Page.
        /// </summary>
        public XRanging(Drawer drawer) : base(drawer)
        {
            Drawer = drawer;
        }
    }
}
