using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.DragHelper
{
    /// <summary>
    /// Base of the drag source event args. The visual feedback settings of one drag are attached
    /// values on its DragSourceDataObject, so every event of that drag reads and writes the same state.
    /// </summary>
    public abstract class DragSourceEventArgsBase : RoutedEventArgs
    {
        /// <summary>
        /// Attached to the DragSourceDataObject, not to the dragged element; this type is only
        /// where they are registered.
        /// </summary>
        internal static readonly DependencyProperty VisualFeedbackProperty = DependencyProperty.RegisterAttached(
            "VisualFeedback", typeof(object), typeof(DragSourceEventArgsBase), new PropertyMetadata(null));

        internal static readonly DependencyProperty VisualFeedbackTemplateProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackTemplate", typeof(DataTemplate), typeof(DragSourceEventArgsBase), new PropertyMetadata(null));

        internal static readonly DependencyProperty VisualFeedbackTemplateSelectorProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackTemplateSelector", typeof(DataTemplateSelector), typeof(DragSourceEventArgsBase), new PropertyMetadata(null));

        internal static readonly DependencyProperty VisualFeedbackDataContextProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackDataContext", typeof(object), typeof(DragSourceEventArgsBase), new PropertyMetadata(null));

        /// <summary>
        /// Defaults: offset (0,0), opacity 1, visible, NaN width and height, min 0, max infinity,
        /// the same defaults FrameworkElement uses for its own sizing.
        /// </summary>
        internal static readonly DependencyProperty VisualFeedbackOffsetProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackOffset", typeof(Point), typeof(DragSourceEventArgsBase), new PropertyMetadata(new Point()));

        internal static readonly DependencyProperty VisualFeedbackOpacityProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackOpacity", typeof(double), typeof(DragSourceEventArgsBase), new PropertyMetadata(1.0));

        internal static readonly DependencyProperty VisualFeedbackVisibilityProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackVisibility", typeof(Visibility), typeof(DragSourceEventArgsBase), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// NaN means no fixed size; keep NaN rather than 0 for unset, since 0 is a real size.
        /// </summary>
        internal static readonly DependencyProperty VisualFeedbackWidthProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackWidth", typeof(double), typeof(DragSourceEventArgsBase), new PropertyMetadata(double.NaN));

        internal static readonly DependencyProperty VisualFeedbackHeightProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackHeight", typeof(double), typeof(DragSourceEventArgsBase), new PropertyMetadata(double.NaN));

        internal static readonly DependencyProperty VisualFeedbackMinWidthProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackMinWidth", typeof(double), typeof(DragSourceEventArgsBase), new PropertyMetadata(0.0));

        internal static readonly DependencyProperty VisualFeedbackMinHeightProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackMinHeight", typeof(double), typeof(DragSourceEventArgsBase), new PropertyMetadata(0.0));

        /// <summary>
        /// PositiveInfinity leaves the size unbounded.
        /// </summary>
        internal static readonly DependencyProperty VisualFeedbackMaxWidthProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackMaxWidth", typeof(double), typeof(DragSourceEventArgsBase), new PropertyMetadata(double.PositiveInfinity));

        internal static readonly DependencyProperty VisualFeedbackMaxHeightProperty = DependencyProperty.RegisterAttached(
            "VisualFeedbackMaxHeight", typeof(double), typeof(DragSourceEventArgsBase), new PropertyMetadata(double.PositiveInfinity));

        /// <summary>
        /// SetValue rejects a value of the wrong type, so the casts in the getters hold for any
        /// value stored through these setters.
        /// </summary>
        protected internal static object GetVisualFeedback(DependencyObject element) => element.GetValue(VisualFeedbackProperty);
        protected internal static void SetVisualFeedback(DependencyObject element, object value) => element.SetValue(VisualFeedbackProperty, value);

        protected internal static DataTemplate GetVisualFeedbackTemplate(DependencyObject element) => (DataTemplate)element.GetValue(VisualFeedbackTemplateProperty);
        protected internal static void SetVisualFeedbackTemplate(DependencyObject element, DataTemplate value) => element.SetValue(VisualFeedbackTemplateProperty, value);

        protected internal static DataTemplateSelector GetVisualFeedbackTemplateSelector(DependencyObject element) => (DataTemplateSelector)element.GetValue(VisualFeedbackTemplateSelectorProperty);
        protected internal static void SetVisualFeedbackTemplateSelector(DependencyObject element, DataTemplateSelector value) => element.SetValue(VisualFeedbackTemplateSelectorProperty, value);

        protected internal static object GetVisualFeedbackDataContext(DependencyObject element) => element.GetValue(VisualFeedbackDataContextProperty);
        protected internal static void SetVisualFeedbackDataContext(DependencyObject element, object value) => element.SetValue(VisualFeedbackDataContextProperty, value);

        protected internal static Point GetVisualFeedbackOffset(DependencyObject element) => (Point)element.GetValue(VisualFeedbackOffsetProperty);
        protected internal static void SetVisualFeedbackOffset(DependencyObject element, Point value) => element.SetValue(VisualFeedbackOffsetProperty, value);

        /// <summary>
        /// No validation callback is registered, so an opacity outside 0 to 1 or a negative size is
        /// stored as given.
        /// </summary>
        protected internal static double GetVisualFeedbackOpacity(DependencyObject element) => (double)element.GetValue(VisualFeedbackOpacityProperty);
        protected internal static void SetVisualFeedbackOpacity(DependencyObject element, double value) => element.SetValue(VisualFeedbackOpacityProperty, value);

        protected internal static Visibility GetVisualFeedbackVisibility(DependencyObject element) => (Visibility)element.GetValue(VisualFeedbackVisibilityProperty);
        protected internal static void SetVisualFeedbackVisibility(DependencyObject element, Visibility value) => element.SetValue(VisualFeedbackVisibilityProperty, value);

        protected internal static double GetVisualFeedbackWidth(DependencyObject element) => (double)element.GetValue(VisualFeedbackWidthProperty);
        protected internal static void SetVisualFeedbackWidth(DependencyObject element, double value) => element.SetValue(VisualFeedbackWidthProperty, value);

        protected internal static double GetVisualFeedbackHeight(DependencyObject element) => (double)element.GetValue(VisualFeedbackHeightProperty);
        protected internal static void SetVisualFeedbackHeight(DependencyObject element, double value) => element.SetValue(VisualFeedbackHeightProperty, value);

        protected internal static double GetVisualFeedbackMinWidth(DependencyObject element) => (double)element.GetValue(VisualFeedbackMinWidthProperty);
        protected internal static void SetVisualFeedbackMinWidth(DependencyObject element, double value) => element.SetValue(VisualFeedbackMinWidthProperty, value);

        protected internal static double GetVisualFeedbackMinHeight(DependencyObject element) => (double)element.GetValue(VisualFeedbackMinHeightProperty);
        protected internal static void SetVisualFeedbackMinHeight(DependencyObject element, double value) => element.SetValue(VisualFeedbackMinHeightProperty, value);

        protected internal static double GetVisualFeedbackMaxWidth(DependencyObject element) => (double)element.GetValue(VisualFeedbackMaxWidthProperty);
        protected internal static void SetVisualFeedbackMaxWidth(DependencyObject element, double value) => element.SetValue(VisualFeedbackMaxWidthProperty, value);

        protected internal static double GetVisualFeedbackMaxHeight(DependencyObject element) => (double)element.GetValue(VisualFeedbackMaxHeightProperty);
        protected internal static void SetVisualFeedbackMaxHeight(DependencyObject element, double value) => element.SetValue(VisualFeedbackMaxHeightProperty, value);

    }
}
