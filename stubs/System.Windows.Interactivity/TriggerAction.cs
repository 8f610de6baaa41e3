// Stand-in for System.Windows.Interactivity (the WPF behaviours library, not served by any registry here):
// an action that a trigger runs; the code base only derives actions from it.
namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : DependencyObject
    {
        protected abstract void Invoke(object parameter);
    }
}
