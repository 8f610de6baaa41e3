using System;
using System.Windows.Input;

namespace Rostrum.Controls
{
    /// <summary>
    /// A command that runs a function; its result is not used.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Func<bool> execute;

        public RelayCommand(Func<bool> execute)
        {
            // The bool the function returns is discarded by Execute.
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Hooked to the command manager's requery; CanExecute is always true, so nothing is
            // ever disabled.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}
