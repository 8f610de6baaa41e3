using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DrawerLib.Helpers;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// Base of every drawer shape: what the Drawer, the selector and the board's adorners read
    /// from a shape, whatever its kind.
    /// </summary>
    public class XShape
    {
        public Drawer Drawer { get; set; }

        /// <summary>
        /// Key of the shape in Drawer.Objects; the shapes give it to their elements as Uid.
        /// </summary>
        public string Id { get; } = Guid.NewGuid().ToString();

        public bool IsDrawing { get; set; }
        public Point StartPoint { get; set; }

        /// <summary>
        /// The shape that carries fill, border and border size.
        /// </summary>
        public Shape OwnedShape { get; set; }

        /// <summary>
        /// The finished shape's container, moved, resized and rotated on the board; null for
        /// lines, which are selected as lines.
        /// </summary>
        public ContentControl OwnedControl { get; set; }

        public DrawerStyle Style { get; set; }

        /// <summary>
        /// Mirror of the drawing while it is dragged up or left.
        /// </summary>
        public ScaleTransform Inverse { get; } = new ScaleTransform();

        /// <summary>
        /// The invisible wide lines that make a thin line easy to pick; the board moves them with
        /// the line.
        /// </summary>
        public Line HelpLine1 { get; set; }
        public Line HelpLine2 { get; set; }

        /// <summary>
        /// Size of the bounding box after the last rotation.
        /// </summary>
        public double heightNew { get; set; }
        public double widthNew { get; set; }

        /// <summary>
        /// Collapsed when the measurements can't be trusted (a self-crossing polygon), which hides
        /// the menu's show-size button.
        /// </summary>
        public Visibility IsShowInfoVisibility { get; set; } = Visibility.Visible;

        private bool isShowSize = true;

        /// <summary>
        /// Whether the size labels show; setting it shows or hides them.
        /// </summary>
        public bool IsShowSize
        {
            get { return isShowSize; }
            set
            {
                isShowSize = value;
                ShowOrHideSize();
            }
        }

        public XShape()
        {
        }

        public XShape(Drawer drawer)
        {
            Drawer = drawer;
        }

        /// <summary>
        /// Selects the shape when it is clicked while no shape tool is active.
        /// </summary>
        public void OnSelect(object sender, MouseButtonEventArgs e)
        {
            if (Drawer == null || !Drawer.Select(this))
                return;
            e.Handled = true;
        }

        /// <summary>
        /// The eraser end of a pen removes the shape.
        /// </summary>
        public void OnErase(object sender, StylusEventArgs e)
        {
            if (Drawer == null || !e.Inverted || IsDrawing)
                return;
            Drawer.Delete(this);
            e.Handled = true;
        }

        /// <summary>
        /// Ends drawing: the drawing gets its style's opacity back and the Drawer takes input
        /// again.
        /// </summary>
        public virtual void Finish()
        {
            IsDrawing = false;
            if (OwnedShape != null && Style != null)
                OwnedShape.Opacity = Style.Opacity;
            if (Drawer != null)
                Drawer.IsObjectCreating = false;
        }

        /// <summary>
        /// Drops a shape that came to nothing.
        /// </summary>
        public void Cancel()
        {
            IsDrawing = false;
            Drawer?.Delete(this);
        }

        public virtual void ShowOrHideSize()
        {
        }

        public virtual void UpdateByAdorner(double Height, double Width)
        {
        }
    }
}
