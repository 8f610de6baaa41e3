// Stand-in for System.Windows.Interactivity (the WPF behaviours library, not served by any registry here):
// an action that a trigger runs. A Freezable, so that bindings on it find the element's DataContext and names.
namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : Freezable
    {
        protected abstract void Invoke(object parameter);

        internal void CallInvoke(object parameter) => Invoke(parameter);

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }
}
