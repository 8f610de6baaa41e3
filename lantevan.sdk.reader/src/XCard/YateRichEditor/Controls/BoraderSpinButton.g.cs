#pragma warning disable 1591

namespace lantevan.sdk.reader.XCard.YateRichEditor.Controls {
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;

    using System.Windows.Input;

    using SELMELIO.LantevanUtility;


    /// <summary>
    /// BoraderSpinButton
    /// </summary>
    public partial class BoraderSpinButton : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        public static RoutedUICommand SelectBorderCommand = new RoutedUICommand("SelectBorderCommand", "SelectBorderCommand", typeof(BoraderSpinButton));

        #region Others

        public BorderType CurrentBorder { get; set; }
        private void SelectBorderCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CurrentBorder =(BorderType)e.Parameter;
            this.LeftBtn.Content = UtilityHelper.GetEnumDescription(CurrentBorder);
            this.popup.IsOpen = false;
            BorderChange_Click(this, e);

        }

        public event System.Windows.RoutedEventHandler BorderChange;

        #endregion

        public BoraderSpinButton() : base() {
            this.InitializeComponent();
            this.CommandBindings.Add(new CommandBinding(SelectBorderCommand, new ExecutedRoutedEventHandler(SelectBorderCommandExecute)));

        }

        void BorderChange_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BorderChange?.Invoke(sender, e);
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            BorderChange_Click(this,e);
        }
    }
}
