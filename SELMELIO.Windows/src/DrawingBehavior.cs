/*
 * Forwards a RulerBorder's DrawingEvent to a bindable ICommand. The handler is added when the
 * behavior attaches and removed when it detaches. Each DrawArgs is passed as the command parameter
 * and runs only when CanExecute accepts it.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;

namespace SELMELIO.Windows.XRuler
{
    public class DrawingBehavior : Behavior<RulerBorder>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(DrawingBehavior));

        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }

        protected override void OnAttached()
        {
            AssociatedObject.DrawingEvent += OnDrawing;
            base.OnAttached();
        }
        protected override void OnDetaching()
        {
            AssociatedObject.DrawingEvent -= OnDrawing;
            base.OnDetaching();
        }

        private void OnDrawing(object sender, DrawArgs e)
        {
            // With no command bound, drawing events are dropped silently.
            if (Command != null && Command.CanExecute(e))
            {
                Command.Execute(e);
            }
        }
    }
}
