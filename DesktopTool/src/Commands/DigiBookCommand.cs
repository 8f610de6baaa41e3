/*
 * Wraps a caller-supplied action as a radio-button command: Execute only invokes the action given
 * to the constructor, so that action must not be null.
 */
using Rostrum.Controls;
using System;

namespace DesktopTool.Commands
{
    public class DigiBookCommand : BaseImageRadioButtonCommand
    {
        private Action ClassAction;
        public new event EventHandler CanExecuteChanged;
        public DigiBookCommand(Action classAction)
        {
            this.ClassAction = classAction;
        }

        public override void Execute(object parameter)
        {
            ClassAction.Invoke();
        }
    }
}
