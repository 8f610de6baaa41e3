/*
 * A toolbar radio-button command whose Execute only asks the virtual whiteboard helper to open the
 * whiteboard.
 */
using System;
using DigiBook.DataTrack;
using Rostrum.Controls;
using Rostrum.Entity.DataTrack;

namespace DesktopTool.Commands
{
    class OpenBlakBoardCommand : BaseImageRadioButtonCommand
    {
        public event EventHandler CanExecuteChanged;

        public override void Execute(object parameter)
        {
            VirtualWhiteboard.WBDataContext.helperMethod.OpenWhiteboard();
        }
    }
}
