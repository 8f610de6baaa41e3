/*
 * Writes the target button's current SharedObject value back to its binding source when the
 * trigger fires, letting the source update at a chosen moment.
 */
using lantevan.Brivenex.UserControls;
using System;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace lantevan.Brivenex.Behaviors
{
    public class SharedObjectButtonAction : TargetedTriggerAction<SharedObjectButton>
    {
        protected override void Invoke(Object parameter)
        {

            BindingExpression textPropertyBinding = Target.GetBindingExpression(SharedObjectButton.SharedObjectProperty);
            textPropertyBinding.UpdateSource();
        }

    }
}
