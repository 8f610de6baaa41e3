// Stand-in for System.Windows.Interactivity (the WPF behaviours library, not served by any registry here):
// a trigger attached to an element that runs its actions when it fires.
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    [ContentProperty("Actions")]
    public abstract class TriggerBase : DependencyObject
    {
        protected TriggerBase()
        {
            Actions = new TriggerActionCollection(this);
        }

        public DependencyObject AssociatedObject { get; private set; }

        public Collection<TriggerAction> Actions { get; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            foreach (var action in Actions)
                action.Attach(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            foreach (var action in Actions)
                action.Detach();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        /// <summary>
        /// Runs every action with the parameter, in order.
        /// </summary>
        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
                action.CallInvoke(parameter);
        }

        private sealed class TriggerActionCollection : Collection<TriggerAction>
        {
            private readonly TriggerBase _trigger;

            public TriggerActionCollection(TriggerBase trigger)
            {
                _trigger = trigger;
            }

            protected override void InsertItem(int index, TriggerAction item)
            {
                base.InsertItem(index, item);
                if (_trigger.AssociatedObject != null)
                    item.Attach(_trigger.AssociatedObject);
            }

            protected override void RemoveItem(int index)
            {
                this[index].Detach();
                base.RemoveItem(index);
            }
        }
    }
}
