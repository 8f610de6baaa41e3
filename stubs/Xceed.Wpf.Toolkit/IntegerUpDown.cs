// Stand-in for the Xceed Extended WPF Toolkit (not served by any registry here): a small working
// whole-number spinner with the members this code base calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A text box for a whole number kept between Minimum and Maximum, with up and down buttons
    /// (and the arrow keys). Empty text is a null Value; with DisplayDefaultValueOnEmptyText the
    /// box shows DefaultValue then.
    /// </summary>
    public class IntegerUpDown : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((IntegerUpDown)d).ShowValue(), CoerceValue));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(int), typeof(IntegerUpDown), new PropertyMetadata(int.MinValue));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(int), typeof(IntegerUpDown), new PropertyMetadata(int.MaxValue));
        public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register(nameof(DefaultValue), typeof(int?), typeof(IntegerUpDown), new PropertyMetadata(null, (d, e) => ((IntegerUpDown)d).ShowValue()));
        public static readonly DependencyProperty DisplayDefaultValueOnEmptyTextProperty = DependencyProperty.Register(nameof(DisplayDefaultValueOnEmptyText), typeof(bool), typeof(IntegerUpDown), new PropertyMetadata(false, (d, e) => ((IntegerUpDown)d).ShowValue()));

        private readonly TextBox mText = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        public IntegerUpDown()
        {
            var up = new RepeatButton { Content = "▲", FontSize = 7, Padding = new Thickness(2, 0, 2, 0) };
            var down = new RepeatButton { Content = "▼", FontSize = 7, Padding = new Thickness(2, 0, 2, 0) };
            up.Click += (s, e) => Step(1);
            down.Click += (s, e) => Step(-1);
            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(mText);
            mText.LostFocus += (s, e) => ReadText();
            mText.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Up) { Step(1); e.Handled = true; }
                else if (e.Key == System.Windows.Input.Key.Down) { Step(-1); e.Handled = true; }
                else if (e.Key == System.Windows.Input.Key.Enter) ReadText();
            };
            AddVisualChild(panel);
            mPanel = panel;
        }

        private readonly DockPanel mPanel;

        public int? Value { get { return (int?)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }

        public int Minimum { get { return (int)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }

        public int Maximum { get { return (int)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }

        public int? DefaultValue { get { return (int?)GetValue(DefaultValueProperty); } set { SetValue(DefaultValueProperty, value); } }

        public bool DisplayDefaultValueOnEmptyText { get { return (bool)GetValue(DisplayDefaultValueOnEmptyTextProperty); } set { SetValue(DisplayDefaultValueOnEmptyTextProperty, value); } }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => mPanel;

        protected override Size MeasureOverride(Size constraint)
        {
            mPanel.Measure(constraint);
            return mPanel.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            mPanel.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            var box = (IntegerUpDown)d;
            if (value == null)
                return null;
            return Math.Max(box.Minimum, Math.Min(box.Maximum, (int)value));
        }

        private void Step(int delta)
        {
            if (!IsEnabled)
                return;
            Value = (Value ?? DefaultValue ?? Math.Max(Minimum, 0)) + delta;
        }

        private void ReadText()
        {
            int number;
            Value = int.TryParse(mText.Text, out number) ? number : (int?)null;
            ShowValue();
        }

        private void ShowValue()
        {
            int? shown = Value ?? (DisplayDefaultValueOnEmptyText ? DefaultValue : null);
            mText.Text = shown?.ToString() ?? "";
        }
    }
}
