/*
 * Copies the target TextBox's current Text to its binding source when the trigger fires, for
 * bindings whose source should update only on that event.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace lantevan.Brivenex.Behaviors
{
    public class TextBoxUpdateSourceAction : TargetedTriggerAction<TextBox>
    {
        protected override void Invoke(Object parameter)
        {
            BindingExpression textPropertyBinding = Target.GetBindingExpression(TextBox.TextProperty);
            textPropertyBinding.UpdateSource();
        }

    }
}
