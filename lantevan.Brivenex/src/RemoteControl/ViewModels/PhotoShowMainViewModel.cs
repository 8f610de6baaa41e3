/*
 * Holds the board of photo-show slides and two commands that minimize or maximize the photo shows
 * window. Clear and CreateOrReplace just forward to the board view model, and each window-state
 * change is also sent over the network.
 */
using Microsoft.Practices.Prism.Commands;
using lantevan.Brivenex.RemoteControl.Commands;
using lantevan.Brivenex.RemoteControl.Windows;
using System.Windows;
using System.Windows.Input;
using lantevan.Brivenex.Helpers;
using SELMELIO.Networks;

namespace lantevan.Brivenex.RemoteControl.ViewModels
{
    public class PhotoShowMainViewModel
    {
        public PhotoShowsBoardViewModel BoardViewModel { get; set; } = new PhotoShowsBoardViewModel();

        public PhotoShowMainViewModel()
        {
            MinimizePhotoShowsCommand = new DelegateCommand(() => ChangePhotoShowsState(WindowState.Minimized));
            MaximizePhotoShowsCommand = new DelegateCommand(() => ChangePhotoShowsState(WindowState.Maximized));
            

        }


        public void Clear()
        {
            this.BoardViewModel.Clear();
        }

        public void CreateOrReplace(int index, string fileName)
        {
            this.BoardViewModel.CreateOrReplaceSilder(index, fileName);
        }

        public void ChangePhotoShowsState(WindowState state)
        {
            var window = this.GetCorresponingWindow<PhotoShowsWindow>();

            window.ChangePhotoShowsState(state);
            // Minimized maps to ShowPhotoShowsBoard, and every other state, Normal included, maps
            // to ClosePhotoShowsBoard. The window is found and changed before the command is sent.
            ExecuteRemoteCommand.Send(state == WindowState.Minimized ? NetCommandType.ShowPhotoShowsBoard : NetCommandType.ClosePhotoShowsBoard, null);
        }

        public ICommand MinimizePhotoShowsCommand { get; set; }
        public ICommand MaximizePhotoShowsCommand { get; set; }
            
    }
}
