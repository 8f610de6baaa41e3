/*
 * Toolbar command that loads the SystemSubMenu markup once in its constructor. Each run builds a
 * fresh SystemFuntionViewModel, sets it as that element's data context and hands the element to
 * the showMenu delegate with true. Whether the command can run combines the base check with an
 * optional predicate.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Rostrum.Base;
using Rostrum.Controls;
using Rostrum.Entity;
using MyMessageHub;
using Rostrum.Util.HttpEngine;

namespace SystemPlugin
{
    public class SystemCommand : BaseImageRadioButtonCommand
    {
        SystemFuntionViewModel CurContext;
        DlgShowSubMenu showMenu;
        FrameworkElement frameworkElement;
        public bool bCanExecute = true;
        private Func<bool> _canAction;

        public SystemCommand(DlgShowSubMenu showMenu, Func<bool> canAction = null)
        {
            this.showMenu = showMenu;
            _canAction = canAction;
            frameworkElement = Application.LoadComponent(new Uri("/SystemPlugin;component/SystemSubMenu.xaml", UriKind.Relative)) as FrameworkElement;
            frameworkElement.DataContext = this.CurContext;
        }

        public override event EventHandler CanExecuteChanged
        {
            // Tying the event to CommandManager.RequerySuggested lets WPF query CanExecute again
            // on its own input and focus changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }

        }
        public override bool CanExecute(object parameter)
        {
            bool defaultRes = base.CanExecute(parameter);
            if (defaultRes)
            {
                // The predicate is consulted only after the base check passes; without a predicate
                // the command stays enabled.
                return _canAction == null ? true : _canAction();
            }
            return defaultRes;
        }
        public override void Execute(object parameter)
        {
            CurContext = new SystemFuntionViewModel();
            frameworkElement.DataContext = this.CurContext;
            showMenu?.Invoke(true, frameworkElement);
        }

    }
}
