/*
 * Shows the toolbox panel as a submenu when executed and records the click. The panel is loaded
 * from XAML once in the constructor and bound to a new ToolBoxViewModel, so every execution hands
 * the same element to the showMenu delegate. CanExecute defers to the optional predicate, and
 * WPF's CommandManager drives re-queries.
 */
using Rostrum.Base;
using System;
using System.Windows;
using System.Windows.Input;

namespace DesktopTool.Commands
{
    public class ToolBoxCommand : ICommand
    {
        internal ToolBoxViewModel CurContext;
        DlgShowSubMenu showMenu;
        FrameworkElement frameworkElement;
        private Func<bool> _canAction;

        public bool bCanExecute = true;
        public ToolBoxCommand(DlgShowSubMenu showMenu,Func<bool> canAction = null)
        {
            this.showMenu = showMenu;
            _canAction = canAction;
            frameworkElement = Application.LoadComponent(new Uri("/DesktopTool;component/ToolBox.xaml", UriKind.Relative)) as FrameworkElement;
            CurContext = new ToolBoxViewModel();
            frameworkElement.DataContext = CurContext;
        }
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// With no predicate the command is always executable.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if (_canAction == null)
                return true;
            else
                return _canAction();
        }

        public void Execute(object parameter)
        {
            showMenu?.Invoke(true, frameworkElement);

            DigiBook.DataTrack.TrackService.SingleTon.TrackDataOnce(new Rostrum.Entity.DataTrack.RecClickToolBox(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
        }
    }
}
