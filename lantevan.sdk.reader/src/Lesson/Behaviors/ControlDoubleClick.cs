/*
 * An attached ICommand property that runs its command when the control is double-clicked.
 * Assigning the property hooks PreviewMouseDoubleClick in the change callback. The handler reads
 * the command back from the control and passes a ContentControl's Content as the parameter, or
 * null for other controls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lantevan.sdk.reader.Lesson.Behaviors
{
    /// <summary>
    /// 自定义控件的双击效果
    /// </summary>
    public class ControlDoubleClick : DependencyObject
    {
        /// <summary>
        /// 双击属性
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command",
            typeof(ICommand), typeof(ControlDoubleClick), new PropertyMetadata(OnChangedCommand));

        /// <summary>
        /// 获取当前命令
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static ICommand GetCommand(Control target) => (ICommand)target.GetValue(CommandProperty);

        /// <summary>
        /// 设置当前命令
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public static void SetCommand(Control target, ICommand value) => target.SetValue(CommandProperty, value);

        private static void OnChangedCommand(DependencyObject d, DependencyPropertyChangedEventArgs e) => (d as Control).PreviewMouseDoubleClick += Element_PreviewMouseDoubleClick;

        private static void Element_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var target = sender as Control;
            ICommand command = GetCommand(target);
            // Nothing runs and the event stays unhandled when no command is set or when
            // CanExecute(null) returns false.
            if (command != null && command.CanExecute(null))
            {
                if (target is ContentControl contentControl)
                    command.Execute(contentControl.Content);
                else
                    command.Execute(null);
                // Marking the event handled keeps it from reaching later handlers on the route
                // that do not ask for handled events.
                e.Handled = true;
            }
        }
    }
}
