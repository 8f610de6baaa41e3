/*
 * Places a Path built from caller-supplied geometry markup on the drawing page and sizes it by
 * dragging. Create(Point, string) builds and styles the path at the press point, then Update
 * stretches it to the drag distance while IsDrawing holds; the one-argument Create does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DrawerLib.Helpers;

namespace DrawerLib.Drawers {
    public class XCustom : XShape, IShape {
        public Path Drawing;

        public void Create(Point e, string data) {
            IsDrawing = true;
            StartPoint = e;

            Drawing = new Path();
            // Geometry.Parse throws on malformed markup, before anything is added to the page.
            Drawing.Data = Geometry.Parse(data);
            Drawing.Fill = StyleHelper.CurrentStyle.Background;
            Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            // Zero size plus Stretch.Fill makes the parsed geometry scale to whatever Width and
            // Height Update sets later, regardless of the markup's own coordinates.
            Drawing.Width = 0;
            Drawing.Height = 0;
            Drawing.Opacity = 0.2;
            Drawing.Stretch = Stretch.Fill;
            Drawing.Tag = this;
            Drawing.Uid = Guid.NewGuid().ToString();
            OwnedShape = Drawing;
            Style = new DrawerStyle(StyleHelper.CurrentStyle);

            Drawing.PreviewMouseLeftButtonDown += OnSelect;
            Drawing.StylusDown += OnErase;

            Canvas.SetLeft(Drawing, e.X);
            Canvas.SetTop(Drawing, e.Y);
            Drawer.Page.Children.Add(Drawing);
            Drawer.IsObjectCreating = true;
        }

        public void Create(Point e) {
            
        }

        public void Update(Point e) {
            if (!IsDrawing) return;
            var x = e.X - StartPoint.X;
            var y = e.Y - StartPoint.Y;

            // With the preserve-size hotkey the height copies the width, so a drag offset of (−60,
            // 20) gives 60×60.
            if (Drawer.HotKeyHelper.IsPreserveSize()) {
                Drawing.Width = Math.Abs(x);
                Drawing.Height = Drawing.Width;
            } else {
                Drawing.Width = Math.Abs(x);
                Drawing.Height = Math.Abs(y);
            }
        }

        public XCustom(Drawer drawer) : base(drawer) {
            Drawer = drawer;
        }
    }
}
