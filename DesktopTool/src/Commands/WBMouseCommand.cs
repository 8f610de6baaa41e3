/*
 * A toolbar command, always enabled, that switches the virtual whiteboard to its mouse selection
 * mode and then hides the blackboard list.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Rostrum.Controls;
using Rostrum.Entity;
using MyMessageHub;
using Rostrum.Util;

namespace DesktopTool.Commands
{
    class WBMouseCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            VirtualWhiteboard.WBDataContext.helperMethod.Selcet_Mouse();
            MessageHub.Execute("HideBlackboardList");
        }
    }
}
