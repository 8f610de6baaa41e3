using System;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.Player.Players.UserControls
{
    /// <summary>
    /// One toolbar command shown by several buttons (the docked and the floating bar): they share
    /// their visibility and a click on any raises Click.
    /// </summary>
    public class ToolBarButton
    {
        private readonly Button[] mButtons;

        public ToolBarButton(params Button[] buttons)
        {
            mButtons = buttons;
            foreach (var button in buttons)
            {
                button.Click += (s, e) => Click?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler Click;

        public Visibility Visibility
        {
            get { return mButtons[0].Visibility; }
            set
            {
                foreach (var button in mButtons)
                {
                    button.Visibility = value;
                }
            }
        }
    }
}
