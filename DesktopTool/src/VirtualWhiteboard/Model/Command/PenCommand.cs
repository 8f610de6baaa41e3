/*
 * Selects the whiteboard pen and shows a pen colour-and-size panel through the supplied submenu
 * callback. The constructor loads the panel once from XAML and binds it to the shared whiteboard
 * view model, so every execution reuses the same element.
 */
using VirtualWhiteboard.ViewModels;
using System;
using Application = System.Windows.Application;

namespace VirtualWhiteboard.Model.Command
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Rostrum.Base;
    using MyMessageHub;
    using System.Windows.Controls;

    public class PenCommand : ICommand
    {

        public bool bCanExecute = true;
        ViewModel CurContext = new ViewModel();
        private Rostrum.Base.DlgShowSubMenu showMenu;
        private FrameworkElement frameworkElement;

        public PenCommand(DlgShowSubMenu showMenu, Func<bool> canAction = null)
        {
            this.showMenu = showMenu;
            this._canAction = canAction;

            frameworkElement = Application.LoadComponent(new Uri("/VirtualWhiteboard;component/Model/Control/PenColorAndSizeSetControl.xaml", UriKind.Relative)) as FrameworkElement;

            frameworkElement.DataContext = WBDataContext.viewModel;
        }

        /// <summary>
        /// Optional predicate; without it the command can always execute.
        /// </summary>
        private Func<bool> _canAction;
        public bool CanExecute(object parameter)
        {
            return _canAction == null ? true : _canAction();
        }


        public void Execute(object parameter)
        {


            // A null callback skips the panel, but the pen is still selected.
            showMenu?.Invoke(true, frameworkElement);



            WBDataContext.helperMethod.Select_Pen();
            
            MessageHub.Execute("HideBlackboardList");
        }

        /// <summary>
        /// Forwards subscriptions to CommandManager.RequerySuggested, so WPF re-queries CanExecute,
        /// and with it the predicate, whenever it suggests a requery.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

    }

}
