/*
 * Arranges its children evenly on a circle centred in the panel, sized from the first child.
 * Measuring lets every child take its natural size, and arranging then uses those sizes to centre
 * each child on its slot.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.sdk.reader.View
{
    public class CircularPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            // 为子元素提供无限大的大小
            foreach (UIElement child in Children)
            {
                // An unbounded size lets each child report its natural DesiredSize, which
                // ArrangeOverride uses for both the radius and the centring.
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (Children.Count > 0)
            {
                UIElement firstChild = Children[0];
                Point center = new Point(finalSize.Width / 2, finalSize.Height / 2);
                // The radius keeps the first child inside the panel. For example, at 400x300 with
                // a 50x50 first child: min(350, 250) / 2 = 125.
                double radius = Math.Min(finalSize.Width - firstChild.DesiredSize.Width, finalSize.Height - firstChild.DesiredSize.Height) / 2;

                // Calculate the angle step for each child
                double angleStep = 2 * Math.PI / 6;
                // The first child starts at the top, because screen Y grows downward. Angles then
                // advance clockwise in sixths of a turn, so a seventh child lands on the first
                // one's slot.
                double angle = -Math.PI / 2;

                foreach (UIElement child in Children)
                {
                    // Subtracting half the child's size centres the child on its point on the
                    // circle, rather than placing its top-left corner there.
                    Point position = new Point(
                        radius * Math.Cos(angle) + center.X - child.DesiredSize.Width / 2,
                        radius * Math.Sin(angle) + center.Y - child.DesiredSize.Height / 2
                    );

                    child.Arrange(new Rect(position, child.DesiredSize));

                    angle += angleStep;
                }
            }

            return finalSize;
        }
    }
}
