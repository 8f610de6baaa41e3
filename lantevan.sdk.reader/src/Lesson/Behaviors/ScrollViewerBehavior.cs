using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace lantevan.sdk.reader.Lesson.Behaviors
{
    /// <summary>
    /// ScrollViewer滚动行为
    /// </summary>
    public class ScrollViewerBehavior : Behavior<ScrollViewer>
    {
    }
}
