/*
 * Trigger action that pushes the target TextBox's current Text through its binding to the source
 * when invoked.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace lantevan.sdk.reader.Lesson.Prepare.Views
{
    public class TextBoxUpdateSourceAction : TargetedTriggerAction<TextBox>
    {
        protected override void Invoke(object parameter)
        {
            Target.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }
    }
}
