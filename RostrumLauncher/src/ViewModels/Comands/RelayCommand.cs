/*
 * Adapts a parameterless Action, with an optional Func<bool> guard, to WPF's ICommand; the command
 * parameter is ignored by both CanExecute and Execute.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace RostrumLauncher.ViewModels.Comands
{
    public class RelayCommand : ICommand
    {
        readonly Func<bool> _canExecute;
        readonly Action _execute;
        public RelayCommand(Action execute)
            : this(execute, null)
        {

        }

        public RelayCommand(Action execute,Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested only when a predicate exists,
        /// so WPF re-asks CanExecute on its requery passes. Without a predicate nothing is
        /// subscribed and the command always stays enabled.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { if (_canExecute != null) CommandManager.RequerySuggested += value; }
            remove { if (_canExecute != null) CommandManager.RequerySuggested -= value; }
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
