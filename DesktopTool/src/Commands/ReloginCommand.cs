/*
 * Asks the user to confirm in a small OK/Cancel dialog, and only on OK sends the Relogin message
 * with true.
 */
using DesktopTool.Controls;
using Rostrum.Base;
using Rostrum.Controls;
using MyMessageHub;

namespace DesktopTool.Commands
{
    public class ReloginCommand : BaseImageRadioButtonCommand
    {
        public new event System.EventHandler CanExecuteChanged;
        /// <summary>
        /// Declared with new, so it applies only when called through this type. When the base
        /// allows execution and the parameter's FunctionModel has CanExecute false, the flag is
        /// reset to true and this call returns false, so only the following check succeeds. A null
        /// parameter always yields true.
        /// </summary>
        public new bool CanExecute(object parameter)
        {
            var canExecute = base.CanExecute(parameter);
            if (canExecute)
            {
                if (parameter != null)
                {
                    var radioButton = parameter as ImageRadioButton;
                    if (!(radioButton.DataContext as FunctionModel).CanExecute)
                    {
                        (radioButton.DataContext as FunctionModel).CanExecute = true;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return canExecute;
        }
        public override void Execute(object parameter)
        {
            var re = new ReloginConfirm();
            var result = MessageBoxWindow.DgShow(re, null, DialogMode.OKCancel, DialogSize.Small, "", "");
            if (result == DialogResultEx.OK)
            {
                MessageHub.Execute("Relogin", true);
            }
        }
    }
}
