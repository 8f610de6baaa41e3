/*
 * Pushes both ends of the target date picker's range, SelectedDateStart and then SelectedDateEnd,
 * into their binding sources when the trigger fires, so the source sees start and end updated
 * together.
 */
using System;
using System.Windows.Data;
using System.Windows.Interactivity;
using lantevan.Brivenex.UserControls;

namespace lantevan.Brivenex.Behaviors
{
    public class ZDatePickerUpdateSourceAction : TargetedTriggerAction<ZDatePicker>
    {
        protected override void Invoke(Object parameter)
        {
            BindingExpression textPropertyBinding = Target.GetBindingExpression(ZDatePicker.SelectedDateStartProperty);
            textPropertyBinding.UpdateSource();
            BindingExpression textPropertyBinding1 = Target.GetBindingExpression(ZDatePicker.SelectedDateEndProperty);
            textPropertyBinding1.UpdateSource();
        }

    }
}
