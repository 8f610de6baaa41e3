/*
 * Ends the whole process with exit code 0 when executed, and it can always execute.
 */
using System;
using System.Windows.Input;

namespace DesktopTool.Commands
{
    public class ExitCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            System.Environment.Exit(0);
        }
    }
}
