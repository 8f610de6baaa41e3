using System;
using System.Windows;
using System.Windows.Input;

namespace Rostrum.Controls
{
    /// <summary>
    /// The command of a toolbar button. The button passes itself as the parameter; a button whose
    /// FunctionModel was just dragged does not run (its CanExecute flag is used up and set again).
    /// </summary>
    public abstract class BaseImageRadioButtonCommand : ICommand
    {
        public virtual event EventHandler CanExecuteChanged;

        public virtual bool CanExecute(object parameter)
        {
            var model = (parameter as FrameworkElement)?.DataContext as FunctionModel;
            if (model != null && !model.CanExecute)
            {
                model.CanExecute = true;
                return false;
            }
            return true;
        }

        public abstract void Execute(object parameter);
    }
}
