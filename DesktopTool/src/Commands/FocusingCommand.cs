/*
 * A toolbar command that leaves focusing mode on the virtual whiteboard when it is active, and
 * then always hides the blackboard list.
 */
using System;
using System.Windows.Input;
using MyMessageHub;

namespace DesktopTool.Commands
{
    class FocusingCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            // Forwarding to RequerySuggested lets WPF re-check CanExecute as input changes, so the
            // button is enabled only while IsFocusing is true.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return VirtualWhiteboard.WBDataContext.IsFocusing;
        }

        public void Execute(object parameter)
        {
            if (VirtualWhiteboard.WBDataContext.IsFocusing)
            {
                VirtualWhiteboard.WBDataContext.IsFocusing = false;
                VirtualWhiteboard.WBDataContext.helperMethod.FocusingMethod();
            }
            MessageHub.Execute("HideBlackboardList");
        }
    }
}
