/*
 * Adapts a parameterless action and an optional predicate to ICommand for XAML binding; both
 * CanExecute and Execute ignore the command parameter.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace VirtualWhiteboard.ViewModels.Comands
{
    internal class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action execute) : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            // execute is required; a null canExecute means the command can always run.
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Only a command with a predicate joins CommandManager.RequerySuggested, which WPF
                // raises on input and focus changes so bound controls re-query CanExecute.
                if (_canExecute != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();

        public void Execute(object parameter) => _execute();
    }
}
