using System.Windows;

namespace lantevan.sdk.models.LessonData.Card.Animations
{
    /// <summary>
    /// Layout helpers of the animation model.
    /// </summary>
    internal static class CommonLibrary
    {
        /// <summary>
        /// The size the element asks for when nothing constrains it.
        /// </summary>
        internal static Size GetDesiredSizeOf(FrameworkElement element)
        {
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return element.DesiredSize;
        }
    }
}
