/*
 * Switches the virtual whiteboard to the eraser and shows an eraser-size control through a submenu
 * callback given by the creator. The control is loaded from XAML once in the constructor and bound
 * to the whiteboard's shared view model, so each Execute reuses the same element.
 */
using Rostrum.Base;
using MyMessageHub;
using System;
using System.Windows;
using System.Windows.Input;

namespace DesktopTool.Commands
{
    public class EraserCommand : ICommand
    {
        private DlgShowSubMenu showMenu;

        private FrameworkElement frameworkElement;

        private Func<bool> _canAction;

        public bool bCanExecute = true;

        /// <summary>
        /// Forwarding to RequerySuggested lets WPF re-evaluate CanExecute on its own requery
        /// cycles; the command never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        private VirtualWhiteboard.ViewModels.ViewModel CurContext = new VirtualWhiteboard.ViewModels.ViewModel();
        public EraserCommand(DlgShowSubMenu showMenu, Func<bool> canAction = null)
        {
            this.showMenu = showMenu;
            _canAction = canAction;

            frameworkElement = Application.LoadComponent(new Uri("/VirtualWhiteboard;component/Model/Control/EraserSizeControl.xaml", UriKind.Relative)) as FrameworkElement;
            frameworkElement.DataContext = VirtualWhiteboard.WBDataContext.viewModel;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled.
            return _canAction == null || _canAction();
        }

        public void Execute(object parameter)
        {
            // With a null callback no menu is shown, but the eraser is still selected and the
            // blackboard list is still hidden.
            showMenu?.Invoke(true, frameworkElement);
            VirtualWhiteboard.WBDataContext.helperMethod.Select_Eraser();
            MyMessageHub.MessageHub.Execute("HideBlackboardList");
        }
    }
}
