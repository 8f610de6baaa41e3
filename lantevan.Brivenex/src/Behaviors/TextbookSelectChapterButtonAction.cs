/*
 * Writes the target chapter button's current Info value back to its binding source when the
 * trigger fires, so the source updates at the trigger's moment.
 */
using lantevan.Brivenex.UserControls;
using System;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace lantevan.Brivenex.Behaviors
{
    public class TextbookSelectChapterButtonAction : TargetedTriggerAction<TextbookSelectChapterButton>
    {
        protected override void Invoke(Object parameter)
        {

            BindingExpression textPropertyBinding = Target.GetBindingExpression(TextbookSelectChapterButton.InfoProperty);
            textPropertyBinding.UpdateSource();
        }

    }
}
