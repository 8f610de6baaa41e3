// Stand-in for System.Windows.Interactivity (the WPF behaviours library, not served by any registry here):
// an action that works on a target element, TargetObject.
namespace System.Windows.Interactivity
{
    public abstract class TargetedTriggerAction<T> : TriggerAction where T : class
    {
        public static readonly DependencyProperty TargetObjectProperty = DependencyProperty.Register(
            "TargetObject", typeof(object), typeof(TargetedTriggerAction<T>), new PropertyMetadata(null));

        public object TargetObject
        {
            get => GetValue(TargetObjectProperty);
            set => SetValue(TargetObjectProperty, value);
        }

        protected T Target => TargetObject as T;
    }
}
