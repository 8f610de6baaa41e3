// Stand-in for Microsoft.Xaml.Behaviors (the WPF behaviours library, not served by any registry here):
// the behaviour base class, with the members this code base calls. Nothing in the code base attaches
// a behaviour of this library, so nothing sets AssociatedObject or calls OnAttached.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : DependencyObject
    {
        protected DependencyObject AssociatedObject { get; }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
