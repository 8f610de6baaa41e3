#pragma warning disable 1591

namespace lantevan.sdk.reader.XCard.YateRichEditor.Controls {
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;

    using System.Windows.Input;

    using SELMELIO.LantevanUtility;

    /// <summary>
    /// RowSpinButton
    /// </summary>
    public partial class RowSpinButton : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        public static RoutedUICommand SelectRowCommand = new RoutedUICommand("SelectRowCommand", "SelectRowCommand", typeof(RowSpinButton));


        #region 

        public OperationTable CurrentOperation{ get; set; }
        private void SelectRowCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CurrentOperation = (OperationTable)e.Parameter;
            this.LeftBtn.Content = UtilityHelper.GetEnumDescription(CurrentOperation);
            this.popup.IsOpen = false;
            TableChange_Click(this, e);
        }

        public event System.Windows.RoutedEventHandler TableChange;

        #endregion

        public RowSpinButton() : base() {
            this.InitializeComponent();
            this.CommandBindings.Add(new CommandBinding(SelectRowCommand, new ExecutedRoutedEventHandler(SelectRowCommandExecute)));
        }
        void TableChange_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TableChange?.Invoke(sender, e);
        }
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            TableChange_Click(this, e);
        }
    }
}
