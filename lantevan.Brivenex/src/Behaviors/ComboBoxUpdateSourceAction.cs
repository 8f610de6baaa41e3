/*
 * Pushes the target selector's current SelectedItem into its binding source when the trigger
 * fires, so the source changes at the trigger's moment rather than the binding's.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace lantevan.Brivenex.Behaviors
{
    public class ComboBoxUpdateSourceAction : TargetedTriggerAction<Selector>
    {
        protected override void Invoke(Object parameter)
        {
            BindingExpression textPropertyBinding = Target.GetBindingExpression(Selector.SelectedItemProperty);
            textPropertyBinding.UpdateSource();
        }

    }
}
