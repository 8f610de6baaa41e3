/*
 * Draws a rectangle shape whose size follows the pointer from a fixed start corner, with dimension
 * lines and length labels on all four sides. Create builds the visual tree once: a Canvas holding
 * the rectangle, four labels and four line paths, wrapped in a ContentControl placed at the start
 * point. Update (or DrawMinor) then runs on each pointer move. It picks a quadrant from the drag
 * direction, flips the rectangle with a ScaleTransform and sizes and places the lines and labels
 * for that quadrant. Finish applies a default size if the result is too small, shifts the wrapper
 * so its origin is the visual top-left corner, and lays the annotations out as for quadrant 4.
 */
using DrawerLib.Helpers;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// The quadrant chosen during dragging is kept in a field because Finish needs it after the
    /// last move to move the wrapper to the rectangle's true top-left corner.
    /// </summary>
    public class XRectangle : XShape, IShape
    {

        #region Data Members

        /// <summary>
        /// path1 and path3 are the horizontal dimension lines above and below the rectangle; path2
        /// and path4 are the vertical ones on its left and right. Only their length follows the
        /// rectangle.
        /// </summary>
        private Path path1;
        private Path path2;
        private Path path3;
        private Path path4;
        /// <summary>
        /// Length labels paired with the paths: txt1 and txt3 show the width, txt2 and txt4 show
        /// the height and are rotated to read along the vertical sides.
        /// </summary>
        private TextBlock txt1;
        private TextBlock txt2;
        private TextBlock txt3;
        private TextBlock txt4;
        /// <summary>
        /// Local container whose origin is the drag start point, so the negative offsets used for
        /// quadrants 1 to 3 place children up or left of it.
        /// </summary>
        private Canvas grid;
        /// <summary>
        /// The rectangle itself. Its Width and Height are always the absolute drag extents, and the
        /// drag direction is shown only through its RenderTransform flip.
        /// </summary>
        public Rectangle Drawing;
        /// <summary>
        /// Wrapper added to Drawer.Page. It is positioned at the start point while drawing and
        /// moved by Finish when the drag went up or left.
        /// </summary>
        public ContentControl contentControl;
        /// <summary>
        /// 1 = up-left, 2 = up-right, 3 = down-left, 4 = down-right of the start point. It stays 0
        /// until Update or DrawMinor runs.
        /// </summary>
        private int quadrant;

        #endregion
        #region Ctor

        public XRectangle(Drawer drawer) : base(drawer)
        {
            this.Drawer = drawer;
        }

        #endregion
        #region Functions
      
        /// <summary>
        /// Builds every visual at zero size with the current style and marks the shape and the
        /// drawer as in creation. It must run before Update, DrawMinor or Finish, since they all
        /// use the fields set here.
        /// </summary>
        public void Create(Point e)
        {
            this.IsDrawing = true;
            this.StartPoint = e;
            this.Drawing = new Rectangle();
            this.Drawing.Fill = StyleHelper.CurrentStyle.Background;
            this.Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            this.Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            // The rectangle gets its own new GUID, while the wrapper below takes this.Id as its
            // Uid, so the two Uids differ.
            this.Drawing.Uid = Guid.NewGuid().ToString();
            this.Drawing.Width = 0;
            this.Drawing.Height = 0;
            this.Drawing.Opacity = .2;
            // Tag points back to this object on both the rectangle and the wrapper, so handlers
            // that only see the UI element can reach the shape.
            this.Drawing.Tag = this;
            this.OwnedShape = this.Drawing;
            this.Style = new DrawerStyle(StyleHelper.CurrentStyle);

           
            // Selection and erasing are wired to the rectangle only, so clicks on the labels or
            // dimension lines do not trigger them.
            Drawing.PreviewMouseLeftButtonDown += OnSelect;
            Drawing.PreviewStylusMove += OnErase;

            // The rectangle is added first, so the labels and paths added after it are drawn on
            // top.
            grid = new Canvas();
            grid.Children.Add(Drawing);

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


            // One Geometry converter is reused to parse the path-data strings from the current
            // style for all four lines.
            var converter = TypeDescriptor.GetConverter(typeof(Geometry));

            // The fixed height of 10 with Stretch.Fill gives each line a 10-unit thickness band.
            // Update later changes Width for the horizontal lines and Height for the vertical
            // ones, and the geometry stretches to fit.
            path1 = new Path();
            path1.Stroke = StyleHelper.CurrentStyle.Foreground;
            path1.Height = 10;
            path1.Stretch = Stretch.Fill;
            path1.Data = (Geometry)converter.ConvertFrom(StyleHelper.CurrentStyle.ParallelLineData);
            grid.Children.Add(path1);
            path1.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;

            path3 = new Path();
            path3.Stroke = StyleHelper.CurrentStyle.Foreground;
            path3.Height = 10;
            path3.Stretch = Stretch.Fill;
            path3.Data = (Geometry)converter.ConvertFrom(StyleHelper.CurrentStyle.ParallelLineData);
            grid.Children.Add(path3);
            path3.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;

            // The vertical lines are given the same initial height of 10, but Update replaces it
            // with the rectangle height on the first move.
            path2 = new Path();
            path2.Stroke = StyleHelper.CurrentStyle.Foreground;
            path2.Height = 10;
            path2.Stretch = Stretch.Fill;
            path2.Data = (Geometry)converter.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            grid.Children.Add(path2);
            path2.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;

            path4 = new Path();
            path4.Stroke = StyleHelper.CurrentStyle.Foreground;
            path4.Height = 10;
            path4.Stretch = Stretch.Fill;
            path4.Data = (Geometry)converter.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            grid.Children.Add(path4);
            path4.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;


            // The wrapper carries the shape's Id and is registered as OwnedControl, so the base
            // class can treat it as the shape's top-level element.
            contentControl = new ContentControl();
            contentControl.Content = grid;
            contentControl.Uid = this.Id;
            this.OwnedControl = contentControl;
            contentControl.Tag = this;
            Drawer.Page.Children.Add(contentControl);
            // The wrapper's origin is the start point. Every later offset is relative to it until
            // Finish shifts it.
            Canvas.SetLeft(contentControl, e.X);
            Canvas.SetTop(contentControl, e.Y);
            Drawer.IsObjectCreating = true;
        }

        /// <summary>
        /// Resizes the rectangle on a pointer move. It does nothing unless Create has set
        /// IsDrawing. It then lays out the lines and labels for the current quadrant.
        /// </summary>
        public void Update(Point e)
        {
            if (!this.IsDrawing)
            {
                return;
            }
            // Signed extents: a negative value means the pointer is left of or above the start
            // point.
            double width = e.X - this.StartPoint.X;
            double height = e.Y - this.StartPoint.Y;


    

            // Example: start (100,100) and pointer (40,70) give width −60 and height −30. That
            // makes quadrant 1 with scale (−1,−1), so the 60×30 rectangle is mirrored to cover x
            // −60..0 and y −30..0 around the wrapper origin.
            double scaleX = 1;
            double scaleY = 1;
            if(height < 0)
            {
                quadrant = 2;
                scaleY = -1;
                if (width < 0)
                {
                    quadrant = 1;
                    scaleX = -1;
                }
            }
            else
            {
                quadrant = 4;
                if (width < 0)
                {
                    scaleX = -1;
                    quadrant = 3;
                }
            }

            // Inverse is given the same flip factors, so it matches the rectangle's mirroring.
            Inverse.ScaleX = scaleX;
            Inverse.ScaleY = scaleY;
            
            // The flip turns around the rectangle's own origin, which is the start point. Its
            // positive Width and Height therefore extend toward the pointer.
            Drawing.RenderTransform = new ScaleTransform(scaleX, scaleY);

            // draw preserve form square
            if (Drawer.DrawTool == Tool.RectanglePreserveSize)
            {
                // In square mode the side equals the horizontal extent. The square is applied only
                // if it stays between 0 and the primary screen height vertically. Otherwise the
                // previous size is kept, so the square stops growing at the edge. Example:
                // StartPoint.Y 50 dragged upward with |width| 80 gives 50 − 80 < 0, so the square
                // is not resized.
                bool isNormal = true;
                switch (quadrant)
                {
                    case 1:
                        if(StartPoint.Y - Math.Abs(width) < 0)
                        {
                            isNormal = false;
                        }
                        break;
                    case 2:
                        if (StartPoint.Y - Math.Abs(width) < 0)
                        {
                            isNormal = false;
                        }
                        break;
                    case 3:
                        if (StartPoint.Y + Math.Abs(width) > SystemParameters.PrimaryScreenHeight)
                        {
                            isNormal = false;
                        }
                        break;
                    case 4:
                        if (StartPoint.Y + Math.Abs(width) > SystemParameters.PrimaryScreenHeight)
                        {
                            isNormal = false;
                        }
                        break;
                }

                if (isNormal)
                {
                    Drawing.Width = Math.Abs(width);
                    Drawing.Height = Drawing.Width;
                }
            }
            else 
            {
                // Free mode uses both absolute extents independently.
                Drawing.Width = Math.Abs(width);
                Drawing.Height = Math.Abs(height);
            }

            // Only the length of each line follows the rectangle. Its 10-unit thickness stays
            // fixed.
            path1.Width = Drawing.Width;
            path3.Width = Drawing.Width;
            path2.Height =Drawing.Height;
            path4.Height =Drawing.Height;

            // Labels show the on-screen sizes after conversion by MathHelper.ConvertLength with
            // one decimal place. Finish later parses txt1 and txt2 back as numbers.
            txt1.Text = MathHelper.ConvertLength(Drawing.Width, "0.0").ToString();
            txt3.Text = MathHelper.ConvertLength(Drawing.Width, "0.0").ToString();
            txt2.Text = MathHelper.ConvertLength(Drawing.Height, "0.0").ToString();
            txt4.Text = MathHelper.ConvertLength(Drawing.Height, "0.0").ToString();

            // The paths and labels are not flipped with the rectangle, so each quadrant positions
            // them explicitly. Horizontal lines sit 10 above the top edge and at the bottom edge.
            // Vertical lines sit 10 left of the left edge and at the right edge. The label offsets
            // (−17, −20, −23, −25, +2, +5, 7) are fixed nudges that place the text beside its
            // line.
            switch (quadrant)
            {
                case 1:

                    // Quadrant 1: the rectangle spans −Width..0 and −Height..0, so every
                    // coordinate is negative. With the 60×30 example, path1 goes to top −40, left
                    // −60.
                    Canvas.SetTop(path1, -Drawing.Height-10);
                    Canvas.SetLeft(path1, -Drawing.Width);
                    Canvas.SetTop(path3, 0);
                    Canvas.SetLeft(path3, -Drawing.Width);
                    Canvas.SetLeft(path2, -Drawing.Width-10);
                    Canvas.SetTop(path2, -Drawing.Height);
                    Canvas.SetTop(path4, -Drawing.Height);
                    Canvas.SetLeft(path4, 0);

                    Canvas.SetTop(txt1, -Drawing.Height-25);
                    Canvas.SetLeft(txt1, -Drawing.Width/2-17);
                    Canvas.SetTop(txt3, 7);
                    Canvas.SetLeft(txt3, -Drawing.Width/2-23);
                    Canvas.SetTop(txt2, -Drawing.Height / 2-20);
                    Canvas.SetLeft(txt2, -Drawing.Width-25);
                    // Rotating by 270 makes the left height label read bottom-to-top. The right
                    // label below is rotated 90 to read top-to-bottom.
                    txt2.LayoutTransform = new RotateTransform() { Angle= 270, CenterX = .5, CenterY = 1 };
                    Canvas.SetTop(txt4, -Drawing.Height / 2 -20);
                    Canvas.SetLeft(txt4, 2);
                    txt4.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = .5, CenterY = 1 };
                    break;
                // Quadrant 2: the rectangle spans 0..Width horizontally and −Height..0 vertically.
                case 2:
                    Canvas.SetTop(path1, -Drawing.Height-10);
                    Canvas.SetLeft(path1, 0);
                    Canvas.SetTop(path3, 0);
                    Canvas.SetLeft(path3, 0);
                    Canvas.SetLeft(path2, -10);
                    Canvas.SetTop(path2, -Drawing.Height);
                    Canvas.SetLeft(path4, Drawing.Width);
                    Canvas.SetTop(path4, -Drawing.Height);


                    Canvas.SetTop(txt1, -Drawing.Height-25);
                    Canvas.SetLeft(txt1, Drawing.Width / 2 - 17);
                    Canvas.SetTop(txt3, 7);
                    Canvas.SetLeft(txt3, Drawing.Width / 2 - 20);
                    Canvas.SetTop(txt2, -Drawing.Height / 2 - 20);
                    Canvas.SetLeft(txt2, -25);
                    txt2.LayoutTransform = new RotateTransform() { Angle = 270, CenterX = .5, CenterY = 1 };

                    Canvas.SetTop(txt4, -Drawing.Height / 2 -20);
                    Canvas.SetLeft(txt4, Drawing.Width + 2);
                    txt4.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = .5, CenterY = 1 };

                    break;
                // Quadrant 3: the rectangle spans −Width..0 horizontally and 0..Height vertically.
                // Here the width labels swap: txt1 goes below and txt3 above.
                case 3:
                    Canvas.SetTop(path1, -10);
                    Canvas.SetLeft(path1, -Drawing.Width);
                    Canvas.SetTop(path3, Drawing.Height);
                    Canvas.SetLeft(path3, -Drawing.Width);
                    Canvas.SetLeft(path2, -Drawing.Width-10);
                    Canvas.SetTop(path2, 0);
                    Canvas.SetTop(path4, 0);
                    Canvas.SetLeft(path4, 0);

                    Canvas.SetTop(txt1, Drawing.Height+5);
                    Canvas.SetLeft(txt1, -Drawing.Width/2-17);
                    Canvas.SetTop(txt3, -25);
                    Canvas.SetLeft(txt3, -Drawing.Width/2-20);
                    Canvas.SetTop(txt2,  Drawing.Height / 2-20);
                    Canvas.SetLeft(txt2, -Drawing.Width-25);
                    txt2.LayoutTransform = new RotateTransform() { Angle = 270, CenterX = .5, CenterY = 1 };


                    Canvas.SetTop(txt4, Drawing.Height / 2-20);
                    Canvas.SetLeft(txt4, 2);
                    txt4.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = .5, CenterY = 1 };
                    break;
                // Quadrant 4 is unflipped, with the rectangle at 0..Width and 0..Height. This is
                // the same layout UpdateByAdorner and Finish use once the wrapper sits at the
                // top-left corner.
                case 4:
                    Canvas.SetTop(path1, -10);
                    Canvas.SetLeft(path1, 0);
                    Canvas.SetTop(path3, Drawing.Height);
                    Canvas.SetLeft(path3, 0);
                    Canvas.SetLeft(path2, -10);
                    Canvas.SetTop(path2, 0);
                    Canvas.SetTop(path4, 0);
                    Canvas.SetLeft(path4, Drawing.Width);


                    Canvas.SetTop(txt1, -25);
                    Canvas.SetLeft(txt1, Drawing.Width/2 - 17);
                    Canvas.SetTop(txt3, Drawing.Height+5);
                    Canvas.SetLeft(txt3, Drawing.Width / 2 - 20 );
                    Canvas.SetTop(txt2, Drawing.Height / 2-20);
                    Canvas.SetLeft(txt2, -25);
                    txt2.LayoutTransform = new RotateTransform() { Angle = 270, CenterX = .5, CenterY = 1 };

                    Canvas.SetTop(txt4,  Drawing.Height / 2 -20);
                    Canvas.SetLeft(txt4, Drawing.Width + 2);
                    txt4.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = .5, CenterY =1 };
                    break;
            }
        }
       
        /// <summary>
        /// Sets the rectangle size from an external resize, with height as the first argument. It
        /// looks up the size target in Drawer.Objects by Id, then rebuilds the annotations from
        /// this instance's Drawing.
        /// </summary>
        public override void UpdateByAdorner(double Hight, double Width)
        {

            (Drawer.Objects[Id] as XRectangle).Drawing.Width = Width;
            (Drawer.Objects[Id] as XRectangle).Drawing.Height = Hight;

        
            
             // No quadrant logic here: the annotations always use the quadrant-4 layout, which
             // matches a wrapper already moved to the top-left corner by Finish.
             path1.Width = Drawing.Width;
             path3.Width = Drawing.Width;
             path2.Height = Drawing.Height;
             path4.Height = Drawing.Height;
        
             txt1.Text = MathHelper.ConvertLength(Drawing.Width, "0.0").ToString();
             txt3.Text = MathHelper.ConvertLength(Drawing.Width, "0.0").ToString();
             txt2.Text = MathHelper.ConvertLength(Drawing.Height, "0.0").ToString();
             txt4.Text = MathHelper.ConvertLength(Drawing.Height, "0.0").ToString();
        

             // The offsets match Finish except txt1's left (−17 here, −23 in Finish).
             Canvas.SetTop(path1, -10);
             Canvas.SetLeft(path1, 0);
             Canvas.SetTop(path3, Drawing.Height);
             Canvas.SetLeft(path3, 0);
             Canvas.SetLeft(path2, -10);
             Canvas.SetTop(path2, 0);
             Canvas.SetTop(path4, 0);
             Canvas.SetLeft(path4, Drawing.Width);

             Canvas.SetTop(txt1, -25);
             Canvas.SetLeft(txt1, Drawing.Width / 2 - 17);
             Canvas.SetTop(txt3, Drawing.Height + 5);
             Canvas.SetLeft(txt3, Drawing.Width / 2 - 20);
             Canvas.SetTop(txt2, Drawing.Height / 2 - 20);
             Canvas.SetLeft(txt2, -25);
             txt2.LayoutTransform = new RotateTransform() { Angle = 270, CenterX = .5, CenterY = 1 };

             Canvas.SetTop(txt4, Drawing.Height / 2 - 20);
             Canvas.SetLeft(txt4, Drawing.Width + 2);
             txt4.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = .5, CenterY = 1 };              
        }

        /// <summary>
        /// Applies IsShowSize to all four labels and all four lines at once.
        /// </summary>
        public override void ShowOrHideSize()
        {
            if (IsShowSize)
            {
                txt1.Visibility = txt2.Visibility = txt3.Visibility = txt4.Visibility = Visibility.Visible;
                path1.Visibility = path2.Visibility = path3.Visibility = path4.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden rather than Collapsed, so the hidden elements still take part in layout.
                txt1.Visibility = txt2.Visibility = txt3.Visibility = txt4.Visibility = Visibility.Hidden;
                path1.Visibility = path2.Visibility = path3.Visibility = path4.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Works like Update, but it ignores IsDrawing and skips the screen-height check in square
        /// mode, so it always applies the requested size. Finish calls it to impose a default size.
        /// Its label offsets differ slightly from Update's (for example −20 instead of −25 above,
        /// +7 instead of +2 on the right).
        /// </summary>
        public void DrawMinor(Point e)
        {          

            double width = e.X - this.StartPoint.X;
            double height = e.Y - this.StartPoint.Y;

            double scaleX = 1;
            double scaleY = 1;
            if (height < 0)
            {
                quadrant = 2;
                scaleY = -1;
                if (width < 0)
                {
                    quadrant = 1;
                    scaleX = -1;
                }
            }
            else
            {
                quadrant = 4;
                if (width < 0)
                {
                    scaleX = -1;
                    quadrant = 3;
                }
            }
            Inverse.ScaleX = scaleX;
            Inverse.ScaleY = scaleY;
            Drawing.RenderTransform = new ScaleTransform(scaleX, scaleY);

            // draw preserve form square
            if (Drawer.DrawTool == Tool.RectanglePreserveSize)
            {
                // No bounds check: the square side is |width| even if it leaves the screen.
                Drawing.Width = Math.Abs(width);
                Drawing.Height = Drawing.Width;
            }
            else
            {
                Drawing.Width = Math.Abs(width);
                Drawing.Height = Math.Abs(height);
            }

            path1.Width = Drawing.Width;
            path3.Width = Drawing.Width;
            path2.Height = Drawing.Height;
            path4.Height = Drawing.Height;

            txt1.Text = MathHelper.ConvertLength(Drawing.Width, "0.0").ToString();
            txt3.Text = MathHelper.ConvertLength(Drawing.Width, "0.0").ToString();
            txt2.Text = MathHelper.ConvertLength(Drawing.Height, "0.0").ToString();
            txt4.Text = MathHelper.ConvertLength(Drawing.Height, "0.0").ToString();

            // The same per-quadrant placement as in Update, with slightly different label nudges.
            switch (quadrant)
            {
                case 1:
                    Canvas.SetTop(path1, -Drawing.Height - 10);
                    Canvas.SetLeft(path1, -Drawing.Width);
                    Canvas.SetTop(path3, 0);
                    Canvas.SetLeft(path3, -Drawing.Width);
                    Canvas.SetLeft(path2, -Drawing.Width - 10);
                    Canvas.SetTop(path2, -Drawing.Height);
                    Canvas.SetTop(path4, -Drawing.Height);
                    Canvas.SetLeft(path4, 0);

                    Canvas.SetTop(txt1, -Drawing.Height - 20);
                    Canvas.SetLeft(txt1, -Drawing.Width / 2 - 20);
                    Canvas.SetTop(txt3, 7);
                    Canvas.SetLeft(txt3, -Drawing.Width / 2 - 20);
                    Canvas.SetTop(txt2, -Drawing.Height / 2 - 20);
                    Canvas.SetLeft(txt2, -Drawing.Width - 25);
                    txt2.LayoutTransform = new RotateTransform() { Angle = 270, CenterX = .5, CenterY = 1 };
                    Canvas.SetTop(txt4, -Drawing.Height / 2 - 20);
                    Canvas.SetLeft(txt4, 5);
                    txt4.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = .5, CenterY = 1 };
                    break;
                case 2:
                    Canvas.SetTop(path1, -Drawing.Height-10);
                    Canvas.SetLeft(path1, 0);
                    Canvas.SetTop(path3, 0);
                    Canvas.SetLeft(path3, 0);
                    Canvas.SetLeft(path2, -10);
                    Canvas.SetTop(path2, -Drawing.Height);
                    Canvas.SetLeft(path4, Drawing.Width);
                    Canvas.SetTop(path4, -Drawing.Height);


                    Canvas.SetTop(txt1, -Drawing.Height - 20);
                    Canvas.SetLeft(txt1, Drawing.Width / 2-20);
                    Canvas.SetTop(txt3, 7);
                    Canvas.SetLeft(txt3, Drawing.Width / 2-20);
                    Canvas.SetTop(txt2, -Drawing.Height / 2-20);
                    Canvas.SetLeft(txt2, -25);
                    txt2.LayoutTransform = new RotateTransform() { Angle = 270, CenterX = .5, CenterY = 1 };

                    Canvas.SetTop(txt4, -Drawing.Height / 2 - 20);
                    Canvas.SetLeft(txt4, Drawing.Width + 7);
                    txt4.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = .5, CenterY = 1 };

                    break;
                case 3:
                    Canvas.SetTop(path1, -10);
                    Canvas.SetLeft(path1, -Drawing.Width);
                    Canvas.SetTop(path3, Drawing.Height);
                    Canvas.SetLeft(path3, -Drawing.Width);
                    Canvas.SetLeft(path2, -Drawing.Width - 10);
                    Canvas.SetTop(path2, 0);
                    Canvas.SetTop(path4, 0);
                    Canvas.SetLeft(path4, 0);

                    Canvas.SetTop(txt1, Drawing.Height + 5);
                    Canvas.SetLeft(txt1, -Drawing.Width / 2 - 20);
                    Canvas.SetTop(txt3, -20);
                    Canvas.SetLeft(txt3, -Drawing.Width / 2 - 20);
                    Canvas.SetTop(txt2, Drawing.Height / 2 - 20);
                    Canvas.SetLeft(txt2, -Drawing.Width - 25);
                    txt2.LayoutTransform = new RotateTransform() { Angle = 270, CenterX = .5, CenterY = 1 };

                    Canvas.SetTop(txt4, Drawing.Height / 2 - 20);
                    Canvas.SetLeft(txt4, 5);
                    txt4.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = .5, CenterY = 1 };
                    break;
                case 4:
                    Canvas.SetTop(path1, -10);
                    Canvas.SetLeft(path1, 0);
                    Canvas.SetTop(path3, Drawing.Height);
                    Canvas.SetLeft(path3, 0);
                    Canvas.SetLeft(path2, -10);
                    Canvas.SetTop(path2, 0);
                    Canvas.SetTop(path4, 0);
                    Canvas.SetLeft(path4, Drawing.Width);


                    Canvas.SetTop(txt1, -20);
                    Canvas.SetLeft(txt1, Drawing.Width / 2 - 20);
                    Canvas.SetTop(txt3, Drawing.Height + 5);
                    Canvas.SetLeft(txt3, Drawing.Width / 2 - 20);
                    Canvas.SetTop(txt2, Drawing.Height / 2 - 20);
                    Canvas.SetLeft(txt2, -25);
                    txt2.LayoutTransform = new RotateTransform() { Angle = 270, CenterX = .5, CenterY = 1 };

                    Canvas.SetTop(txt4, Drawing.Height / 2 - 20);
                    Canvas.SetLeft(txt4, Drawing.Width + 7);
                    txt4.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = .5, CenterY = 1 };
                    break;
            }
        }

        /// <summary>
        /// Ends creation. It enforces a minimum size, calls the base Finish, moves the wrapper so
        /// its origin is the rectangle's visual top-left corner, then fixes the annotations in the
        /// quadrant-4 layout and sizes the wrapper to the rectangle.
        /// </summary>
        public override void Finish()
        {
            // A rectangle under 5 units on either side, or one whose label value is below 1,
            // counts as a click rather than a drag. Because || short-circuits, the label texts are
            // parsed only when both sides are at least 5.
            if (Drawing.Width < 5 || Drawing.Height < 5 || double.Parse(txt1.Text) < 1 || double.Parse(txt2.Text) < 1)
            {
                if (Drawer.DrawTool ==Tool.RectanglePreserveSize)
                {

                    // A target point offset down and right gives quadrant 4 with extents 180×180,
                    // so a square tool gets a 180-side default.
                    DrawMinor(new Point(StartPoint.X + 180, StartPoint.Y + 180));
                }
                else 
                {
                    // The free tool gets a 180×130 default, also in quadrant 4, so the shift below
                    // does nothing for it.
                    DrawMinor(new Point(StartPoint.X + 180, StartPoint.Y + 130));
                }
            }
        

            base.Finish();
            // Moves the wrapper by the rectangle's rendered size on each flipped axis. Example:
            // quadrant 1 with a 60×30 rectangle started at (100,100) puts the wrapper at (40,70),
            // the top-left corner it covered on screen.
            switch (quadrant)
            {
                case 1:
                    Canvas.SetLeft(contentControl, Canvas.GetLeft(contentControl) - Drawing.ActualWidth);
                    Canvas.SetTop(contentControl, Canvas.GetTop(contentControl) - Drawing.ActualHeight);
                    break;
                case 2:
                    Canvas.SetTop(contentControl, Canvas.GetTop(contentControl) - Drawing.ActualHeight);
                    break;
                case 3:
                    Canvas.SetLeft(contentControl, Canvas.GetLeft(contentControl) - Drawing.ActualWidth);
                    break;
                case 4:
                    break;
            }
         
            // After the shift, every offset is relative to the top-left corner, so quadrant-4
            // positions apply whatever the drag direction was.
            Canvas.SetTop(path1, -10);
            Canvas.SetLeft(path1, 0);
            Canvas.SetTop(path3, Drawing.Height);
            Canvas.SetLeft(path3, 0);
            Canvas.SetLeft(path2, -10);
            Canvas.SetTop(path2, 0);
            Canvas.SetTop(path4, 0);
            Canvas.SetLeft(path4, Drawing.Width);


            Canvas.SetTop(txt1, -25);
            Canvas.SetLeft(txt1, Drawing.Width / 2 - 23);
            Canvas.SetTop(txt3, Drawing.Height + 5);
            Canvas.SetLeft(txt3, Drawing.Width / 2 - 20);
            Canvas.SetTop(txt2, Drawing.Height / 2 - 20);
            Canvas.SetLeft(txt2, -25);
            txt2.LayoutTransform = new RotateTransform() { Angle = 270, CenterX = .5, CenterY = 1 };

            Canvas.SetTop(txt4, Drawing.Height / 2 - 20);
            Canvas.SetLeft(txt4, Drawing.Width + 2);
            txt4.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = .5, CenterY = 1 };

            // Giving the wrapper the rectangle's size sets its layout bounds to the rectangle
            // itself. The annotations placed outside them (negative offsets) are still drawn by
            // the Canvas.
            contentControl.Width = Drawing.Width;
            contentControl.Height = Drawing.Height;

            // Size annotations are marked as not shown once creation ends.
            IsShowSize = false;
     
        }



        #endregion
    }
}
