// Stand-in for System.Windows.Interactivity (the WPF behaviours library, not served by any registry here):
// runs its actions when the element it is attached to raises the event named EventName.
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    [ContentProperty("Actions")]
    public class EventTrigger : Freezable
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly(
            "Actions", typeof(FreezableCollection<TriggerAction>), typeof(EventTrigger), new PropertyMetadata(null));

        public EventTrigger()
        {
            SetValue(ActionsPropertyKey, new FreezableCollection<TriggerAction>());
        }

        public string EventName { get; set; }

        public FreezableCollection<TriggerAction> Actions => (FreezableCollection<TriggerAction>)GetValue(ActionsPropertyKey.DependencyProperty);

        internal void Attach(DependencyObject element)
        {
            EventInfo eventInfo = element.GetType().GetEvent(EventName);
            eventInfo.AddEventHandler(element, Delegate.CreateDelegate(eventInfo.EventHandlerType, this,
                typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance)));
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            foreach (TriggerAction action in Actions)
                action.CallInvoke(eventArgs);
        }

        protected override Freezable CreateInstanceCore() => new EventTrigger();
    }
}
