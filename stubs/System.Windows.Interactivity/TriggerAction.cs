// Stand-in for System.Windows.Interactivity (the WPF behaviours library, not served by any registry here):
// an action that a trigger runs, attached to the trigger's element.
namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : DependencyObject
    {
        private readonly Type _associatedType;

        internal TriggerAction(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException("The action cannot be attached to a " + dependencyObject.GetType().Name + ".");
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);
    }
}
