/*
 * Draws an ellipse by dragging, with live measurement guides: a dashed two-segment path tracing a
 * horizontal and a vertical radius, a dot at the center, and two labels showing the radii. Create
 * builds the ellipse and guides inside a Canvas wrapped by a ContentControl at the press point.
 * Update resizes the ellipse and, for drags up or left, mirrors it and lays the guides out at
 * negative offsets. Finish substitutes a default size for tiny drags, or else moves the container
 * to the ellipse's top-left and lays the guides out at positive offsets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DrawerLib.Helpers;

namespace DrawerLib.Drawers {
    public class XEllipse : XShape, IShape {
        public Ellipse Drawing;
        /// <summary>
        /// A 10×10 dot; every layout offsets it by 5 so that its middle sits on the ellipse center.
        /// </summary>
        private Ellipse centerEllipse;
        /// <summary>
        /// Dashed guide: one figure drawn from SizePathFigures.StartPoint through verticalLine and
        /// then horizontalLine, in that order; all three points are rewritten each time the ellipse
        /// is laid out.
        /// </summary>
        public System.Windows.Shapes.Path SizePath;
        public PathGeometry SizePathGeometry;
        public PathFigure SizePathFigures;
        private LineSegment verticalLine;
        private LineSegment horizontalLine;
        /// <summary>
        /// txt1 shows half the height and txt2 half the width, each passed through
        /// MathHelper.ConvertLength.
        /// </summary>
        private TextBlock txt1;
        private TextBlock txt2;
        /// <summary>
        /// Holds the ellipse and all guides; only the ellipse gets a mirroring transform, so guides
        /// for up or left drags use negative coordinates inside this canvas.
        /// </summary>
        private Canvas grid;

        /// <summary>
        /// Drag direction from the start point: 1 up-left, 2 up-right, 3 down-left, 4 down-right,
        /// with zero offsets counting as down and right. It stays 0 until Update runs, and Finish
        /// reads it to reposition the container.
        /// </summary>
        private int quadrant = 0;

        /// <summary>
        /// The element actually added to the page, also stored as OwnedControl.
        /// </summary>
        public ContentControl contentControl;

        public void Create(Point e) {
            IsDrawing = true;
            StartPoint = e;
            contentControl = new ContentControl();

            // Width and Height are left unset, so they read as NaN until Update or DrawMinor
            // assigns them; Finish tests for that.
            Drawing = new Ellipse();
            Drawing.Fill = StyleHelper.CurrentStyle.Background;
            Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Drawing.Opacity = 0.2;
            Drawing.Tag = this;
            Drawing.Uid = Guid.NewGuid().ToString();
            OwnedShape = Drawing;
            Style = new DrawerStyle(StyleHelper.CurrentStyle);

            Drawing.MouseLeftButtonDown += OnSelect;
            Drawing.StylusDown += OnErase;


            grid = new Canvas();
            grid.Children.Add(Drawing);

            centerEllipse = new Ellipse();
            centerEllipse.Width = 10;
            centerEllipse.Height = 10;
            centerEllipse.Stroke = StyleHelper.CurrentStyle.Foreground;
            centerEllipse.StrokeThickness = 1;
            centerEllipse.Fill = StyleHelper.CurrentStyle.Foreground;
            grid.Children.Add(centerEllipse);

            SizePathFigures = new PathFigure();
            verticalLine = new LineSegment();
            SizePathFigures.Segments.Add(verticalLine);
            horizontalLine = new LineSegment();
            SizePathFigures.Segments.Add(horizontalLine);
            SizePathGeometry = new PathGeometry();
            SizePathGeometry.Figures.Add(SizePathFigures);
            SizePath = new System.Windows.Shapes.Path();
            SizePath.Data = SizePathGeometry;
            SizePath.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            SizePath.Stroke = StyleHelper.CurrentStyle.Foreground;
            SizePath.StrokeDashArray = new DoubleCollection() {5, 3};
            grid.Children.Add(SizePath);

            txt1 = new TextBlock();
            txt1.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt1.Foreground = StyleHelper.CurrentStyle.Foreground;
            txt2 = new TextBlock();
            txt2.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt2.Foreground = StyleHelper.CurrentStyle.Foreground;
            grid.Children.Add(txt1);
            grid.Children.Add(txt2);

            contentControl.Content = grid;
            contentControl.Uid = Id;
            // Drawing.Width is still NaN here, which leaves the container auto-sized until Finish
            // copies the final ellipse size onto it.
            contentControl.Width = Drawing.Width;
            contentControl.Height = Drawing.Height;
            OwnedControl = contentControl;
            contentControl.Tag = this;

            Drawer.Page.Children.Add(contentControl);
            
            // The container's top-left is anchored at the press point; Update never moves it, and
            // only Finish does.
            Canvas.SetLeft(contentControl, e.X);
            Canvas.SetTop(contentControl, e.Y);
            Drawer.IsObjectCreating = true;
        }

        public void Update(Point e) {
            if (!IsDrawing) return;
            // Signed drag offsets: their signs pick the quadrant, their magnitudes the size.
            var x = e.X - StartPoint.X;
            var y = e.Y - StartPoint.Y;

            var inverX = 1;
            var inverY = 1;

            // Guide positions in this block use Drawing.Width and Height as left by the previous
            // call, because the new size is assigned only further down. For an upward drag with
            // W=200, H=100 and border 2, the path runs (198,−50)→(100,−50)→(100,−98) and the dot
            // sits at (95,−55).
            if (y < 0) {
                inverY = -1;

                quadrant = 2;
                SizePathFigures.StartPoint = new Point {
                    X= Drawing.Width - StyleHelper.CurrentStyle.BorderSize,
                    Y = -Drawing.Height/2
                };
                horizontalLine.Point = new Point {
                    X = Drawing.Width/2,
                    Y = -Drawing.Height + StyleHelper.CurrentStyle.BorderSize
                };
                verticalLine.Point = new Point {
                    X = Drawing.Width/2,
                    Y = -Drawing.Height/2
                };

                //ellipse center 
                Canvas.SetTop(centerEllipse, -Drawing.Height/2 - 5);
                Canvas.SetLeft(centerEllipse, Drawing.Width/2 - 5);


                Canvas.SetTop(txt1, -Drawing.Height + Drawing.Height / 4);
                Canvas.SetLeft(txt1, Drawing.Width / 2 + Drawing.Width / 20);

                Canvas.SetTop(txt2, -(Drawing.Height / 2 + Drawing.Height / 10));
                Canvas.SetLeft(txt2, (Drawing.Width / 2 + Drawing.Width / 5));

                // Up-left mirrors both axes, so the x offsets are negated as well, and the guide
                // starts at the left edge instead of the right.
                if (x < 0) {
                    quadrant = 1;
                    inverX = -1;
                    SizePathFigures.StartPoint = new Point {
                        X = -StyleHelper.CurrentStyle.BorderSize,
                        Y = -Drawing.Height/2
                    };
                    horizontalLine.Point = new Point {
                        X = -Drawing.Width/2,
                        Y = -Drawing.Height + StyleHelper.CurrentStyle.BorderSize
                    };
                    verticalLine.Point = new Point {
                        X = -Drawing.Width/2,
                        Y = -Drawing.Height/2
                    };
                    Canvas.SetLeft(centerEllipse, -Drawing.Width / 2 - 5);

                    Canvas.SetTop(txt1, -Drawing.Height + Drawing.Height / 5);
                    Canvas.SetLeft(txt1, -(Drawing.Width / 2 - Drawing.Width / 20));

                    Canvas.SetTop(txt2, -(Drawing.Height / 2 + Drawing.Height / 10));
                    Canvas.SetLeft(txt2, -(Drawing.Width / 2 - Drawing.Width / 5));
                }
            } else {
                // A downward drag gets no mirroring. For example, W=200, H=100 and border 2 give a
                // path (198,50)→(100,50)→(100,2), the dot at (95,45), txt1 at (110,25) and txt2 at
                // (140,40); UpdateByAdorner and DrawMinor reuse this layout.
                quadrant = 4;
                SizePathFigures.StartPoint = new Point {
                    X = Drawing.Width - StyleHelper.CurrentStyle.BorderSize,
                    Y = Drawing.Height/2
                };
                horizontalLine.Point = new Point {
                    X = Drawing.Width/2,
                    Y = 0 + StyleHelper.CurrentStyle.BorderSize

                };
                verticalLine.Point = new Point {
                    X = Drawing.Width/2,
                    Y = Drawing.Height/2
                };

                //ellipse center 
                Canvas.SetTop(centerEllipse, Drawing.Height/2 - 5);
                Canvas.SetLeft(centerEllipse, Drawing.Width/2 - 5);

                Canvas.SetTop(txt1, Drawing.Height / 4);
                Canvas.SetLeft(txt1, Drawing.Width / 2 + Drawing.Width / 20);

                Canvas.SetTop(txt2, Drawing.Height / 2 - Drawing.Height / 10);
                Canvas.SetLeft(txt2, Drawing.Width / 2 + Drawing.Width / 5);

                // Down-left mirrors only x; the extra BorderSize on x moves the guides and the dot
                // one border width further left.
                if (x < 0) {
                    quadrant = 3;
                    inverX = -1;
                    SizePathFigures.StartPoint = new Point {
                        X = -StyleHelper.CurrentStyle.BorderSize,
                        Y = Drawing.Height/2
                    };
                    horizontalLine.Point = new Point {
                        X = -Drawing.Width/2 - StyleHelper.CurrentStyle.BorderSize,
                        Y = StyleHelper.CurrentStyle.BorderSize
                    };
                    verticalLine.Point = new Point {
                        X = -Drawing.Width/2 - StyleHelper.CurrentStyle.BorderSize,
                        Y = Drawing.Height/2
                    };

                    Canvas.SetLeft(centerEllipse, -Drawing.Width/2 - 5 - StyleHelper.CurrentStyle.BorderSize);

                    Canvas.SetTop(txt1, Drawing.Height / 4);
                    Canvas.SetLeft(txt1, -(Drawing.Width / 2 - Drawing.Width / 20));

                    Canvas.SetTop(txt2, Drawing.Height / 2 - Drawing.Height / 10);
                    Canvas.SetLeft(txt2, -(Drawing.Width / 2 - Drawing.Width / 5));
                }
            }
            // A scale of −1 mirrors the ellipse about its origin, the anchor point, so it grows up
            // or left of the press point instead of down or right; the same factors are stored in
            // Inverse.
            Inverse.ScaleX = inverX;
            Inverse.ScaleY = inverY;
            Drawing.RenderTransform = new ScaleTransform(inverX, inverY);



            // EllipsePreserveSize draws a circle whose diameter is the horizontal drag |x|, while
            // y only picks the quadrant. If the circle would cross y = 0 on an upward drag, or the
            // primary screen height on a downward one, the size is left unchanged. For example,
            // start Y 100 and offset (−150, −10) give quadrant 1, and 100 − 150 < 0, so the
            // previous size stays.
            switch (Drawer.DrawTool) {
                case Tool.EllipsePreserveSize:
                    var state = true;
                    switch (quadrant) {
                        case 1:
                            if (StartPoint.Y - Math.Abs(x) < 0) {
                                state = false;
                            }
                            break;
                        case 2:
                            if (StartPoint.Y - Math.Abs(x) < 0) {
                                state = false;
                            }
                            break;
                        case 3:
                            if (StartPoint.Y + Math.Abs(x) > SystemParameters.PrimaryScreenHeight) {
                                state = false;
                            } break;
                        case 4:
                            if (StartPoint.Y + Math.Abs(x) > SystemParameters.PrimaryScreenHeight) {
                                state = false;
                            }
                            break;
                    }
                    if (state) {
                        Drawing.Width = Math.Abs(x);
                        Drawing.Height = Drawing.Width;
                    }
                    break;
                // A free ellipse's bounding box is the absolute drag offsets.
                default:
                        Drawing.Width = Math.Abs(x);
                        Drawing.Height = Math.Abs(y);
                    break;
            }
            // The labels are refreshed after the resize, so unlike the guide positions they
            // reflect this call's size.
            txt1.Text = MathHelper.ConvertLength(Drawing.Height / 2, "0.0").ToString();
            txt2.Text = MathHelper.ConvertLength(Drawing.Width / 2, "0.0").ToString();
        }

        /// <summary>
        /// Applies a handle-driven size to the ellipse registered under Id in Drawer.Objects, then
        /// reads the size back through Drawing to lay the guides out in the unmirrored down-right
        /// form. The container's own Width and Height are not changed here.
        /// </summary>
        public override void UpdateByAdorner(double Hight, double Width) {
            (Drawer.Objects[Id] as XEllipse).Drawing.Width = Width;
            (Drawer.Objects[Id] as XEllipse).Drawing.Height = Hight;

            SizePathFigures.StartPoint = new Point {
                X = Drawing.Width - StyleHelper.CurrentStyle.BorderSize,
                Y = Drawing.Height / 2
            };
            horizontalLine.Point = new Point {
                X = Drawing.Width / 2,
                Y = 0 + StyleHelper.CurrentStyle.BorderSize

            };
            verticalLine.Point = new Point {
                X = Drawing.Width / 2,
                Y = Drawing.Height / 2
            };

            //ellipse center 
            Canvas.SetTop(centerEllipse, Drawing.Height / 2 - 5);
            Canvas.SetLeft(centerEllipse, Drawing.Width / 2 - 5);

            txt1.Text = MathHelper.ConvertLength(Drawing.Height / 2, "0.0").ToString();
            txt2.Text = MathHelper.ConvertLength(Drawing.Width / 2, "0.0").ToString();

            Canvas.SetTop(txt1, Drawing.Height / 4);
            Canvas.SetLeft(txt1, Drawing.Width / 2 + Drawing.Width / 20);

            Canvas.SetTop(txt2, Drawing.Height / 2 - Drawing.Height / 10);
            Canvas.SetLeft(txt2, Drawing.Width / 2 + Drawing.Width / 5);
        }

        /// <summary>
        /// Hidden rather than Collapsed keeps the guides in layout while invisible; IsShowSize is
        /// only read here.
        /// </summary>
        public override void ShowOrHideSize() {
            if (IsShowSize) {
                txt1.Visibility = Visibility.Visible;
                txt2.Visibility = Visibility.Visible;
                centerEllipse.Visibility = Visibility.Visible;
                SizePath.Visibility = Visibility.Visible;
            } else {
                txt1.Visibility = Visibility.Hidden;
                txt2.Visibility = Visibility.Hidden;
                centerEllipse.Visibility = Visibility.Hidden;
                SizePath.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Default size for a click or a too-small drag: 182×182 for the preserve-size tool and
        /// 203×118 otherwise, with the guides in the down-right layout. The container is not moved.
        /// </summary>
        public void DrawMinor() {
            switch (Drawer.DrawTool) {
                case Tool.EllipsePreserveSize:
                    Drawing.Width = 182;
                    Drawing.Height = 182;
                break;
                default:
                    Drawing.Width = 203;
                    Drawing.Height = 118;
                    break;

            }
            SizePathFigures.StartPoint = new Point {
                X = Drawing.Width - StyleHelper.CurrentStyle.BorderSize,
                Y = Drawing.Height / 2
            };
            horizontalLine.Point = new Point {
                X = Drawing.Width / 2,
                Y = 0 + StyleHelper.CurrentStyle.BorderSize

            };
            verticalLine.Point = new Point {
                X = Drawing.Width / 2,
                Y = Drawing.Height / 2
            };

            //ellipse center 
            Canvas.SetTop(centerEllipse, Drawing.Height / 2 - 5);
            Canvas.SetLeft(centerEllipse, Drawing.Width / 2 - 5);

            Canvas.SetTop(txt1, Drawing.Height / 4);
            Canvas.SetLeft(txt1, Drawing.Width / 2 + Drawing.Width / 20);

            Canvas.SetTop(txt2, Drawing.Height / 2 - Drawing.Height / 10);
            Canvas.SetLeft(txt2, Drawing.Width / 2 + Drawing.Width / 5);

            txt1.Text = MathHelper.ConvertLength(Drawing.Height / 2, "0.0").ToString();
            txt2.Text = MathHelper.ConvertLength(Drawing.Width / 2, "0.0").ToString();
        }

        public override void Finish() {
            // NaN means Update never set a size, as on a click without movement; anything under 5
            // units on either axis is treated the same. This branch skips the quadrant
            // repositioning, so the container stays at the press point.
            if (Drawing.Width < 5 || Drawing.Height < 5 || 
                Double.IsNaN(Drawing.Width) || Double.IsNaN(Drawing.Height)) {
                DrawMinor();
                base.Finish();
                contentControl.Width = Drawing.Width;
                contentControl.Height = Drawing.Height;
                IsShowSize = false;
                return;
            }
            // For mirrored quadrants the container is shifted by ActualWidth and/or ActualHeight
            // so its top-left lands where the mirrored ellipse's top-left was. For example, a
            // press at (300, 200) with a 120×80 ellipse drawn up-left moves it to (180, 120).
            base.Finish();
            switch (quadrant) {
                case 1:
                    Canvas.SetLeft(contentControl, Canvas.GetLeft(contentControl) - Drawing.ActualWidth);
                    Canvas.SetTop(contentControl, Canvas.GetTop(contentControl) - Drawing.ActualHeight);

                    // The guides are laid out at positive offsets again, running from the top edge
                    // down to the center and then right to the right edge.
                    SizePathFigures.StartPoint = new Point {
                        X = Drawing.Width/2,
                        Y = StyleHelper.CurrentStyle.BorderSize
                    };
                    horizontalLine.Point = new Point {
                        X = Drawing.Width - StyleHelper.CurrentStyle.BorderSize,
                        Y = Drawing.Height/2
                    };
                    verticalLine.Point = new Point {
                        X = Drawing.Width/2,
                        Y = Drawing.Height/2
                    };

                    Canvas.SetLeft(centerEllipse, Drawing.Width/2 - 5);
                    Canvas.SetTop(centerEllipse, Drawing.Height/2 - 5);

                    Canvas.SetTop(txt1, Drawing.Height / 4);
                    Canvas.SetLeft(txt1, Drawing.Width / 2 + Drawing.Width / 20);

                    Canvas.SetTop(txt2, Drawing.Height / 2 - Drawing.Height / 10);
                    Canvas.SetLeft(txt2, Drawing.Width / 2 + Drawing.Width / 5);
                    break;
                case 2:
                    // Up-right needs only a vertical shift.
                    Canvas.SetTop(contentControl, Canvas.GetTop(contentControl) - Drawing.ActualHeight);

                    SizePathFigures.StartPoint = new Point {
                        X = Drawing.Width / 2,
                        Y = StyleHelper.CurrentStyle.BorderSize
                    };
                    horizontalLine.Point = new Point {
                        X = Drawing.Width - StyleHelper.CurrentStyle.BorderSize,
                        Y = Drawing.Height / 2
                    };
                    verticalLine.Point = new Point {
                        X = Drawing.Width / 2,
                        Y = Drawing.Height / 2
                    };

                    Canvas.SetLeft(centerEllipse, Drawing.Width / 2 - 5);
                    Canvas.SetTop(centerEllipse, Drawing.Height / 2 - 5);

                    Canvas.SetTop(txt1, Drawing.Height / 4);
                    Canvas.SetLeft(txt1, Drawing.Width / 2 + Drawing.Width / 20);

                    Canvas.SetTop(txt2, Drawing.Height / 2 - Drawing.Height / 10);
                    Canvas.SetLeft(txt2, Drawing.Width / 2 + Drawing.Width / 5);
                    break;
                case 3:
                    // Down-left needs only a horizontal shift. The guide x values keep a
                    // one-border offset and the dot sits 2.5 further left, so W=100 puts it at
                    // 42.5.
                    Canvas.SetLeft(contentControl, Canvas.GetLeft(contentControl) - Drawing.ActualWidth);

                    SizePathFigures.StartPoint = new Point {
                        X = Drawing.Width / 2 - StyleHelper.CurrentStyle.BorderSize,
                        Y = StyleHelper.CurrentStyle.BorderSize
                    };
                    horizontalLine.Point = new Point {
                        X = Drawing.Width - StyleHelper.CurrentStyle.BorderSize,
                        Y = Drawing.Height / 2
                    };
                    verticalLine.Point = new Point {
                        X = Drawing.Width / 2 - StyleHelper.CurrentStyle.BorderSize,
                        Y = Drawing.Height / 2
                    };

                    Canvas.SetLeft(centerEllipse, Drawing.Width / 2 - 5.0 / 2 - 5);
                    Canvas.SetTop(centerEllipse, Drawing.Height / 2 - 5);

                    Canvas.SetTop(txt1, Drawing.Height / 4);
                    Canvas.SetLeft(txt1, Drawing.Width / 2 + Drawing.Width / 20);

                    Canvas.SetTop(txt2, Drawing.Height / 2 - Drawing.Height / 10);
                    Canvas.SetLeft(txt2, Drawing.Width / 2 + Drawing.Width / 5);
                    break;
                case 4:
                    // Down-right needs no move, because Update already laid it out at positive
                    // offsets from the anchor.
                    break;
            }
            // The container takes the final ellipse size and IsShowSize is cleared.
            contentControl.Width = Drawing.Width;
            contentControl.Height = Drawing.Height;
            IsShowSize = false;
        }


        public XEllipse(Drawer drawer)
            : base(drawer) {
            Drawer = drawer;
        }

    }
}
