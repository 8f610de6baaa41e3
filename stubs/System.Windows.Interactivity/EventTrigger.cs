// Stand-in for System.Windows.Interactivity (the WPF behaviours library, not served by any registry here):
// a trigger that fires on a named event of the element it is attached to.
using System.Reflection;

namespace System.Windows.Interactivity
{
    public class EventTrigger : TriggerBase
    {
        private EventInfo _event;
        private Delegate _handler;

        public EventTrigger()
        {
        }

        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        public string EventName { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            if (AssociatedObject == null || string.IsNullOrEmpty(EventName)) return;
            _event = AssociatedObject.GetType().GetEvent(EventName)
                ?? throw new ArgumentException("No event " + EventName + " on " + AssociatedObject.GetType().Name + ".");
            var invoke = GetType().GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, invoke);
            _event.AddEventHandler(AssociatedObject, _handler);
        }

        protected override void OnDetaching()
        {
            if (_event != null && AssociatedObject != null)
                _event.RemoveEventHandler(AssociatedObject, _handler);
            _event = null;
            _handler = null;
            base.OnDetaching();
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }
}
