using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using lantevan.Brivenex.Models;

namespace lantevan.Brivenex.UserControls
{
    /// <summary>
    /// 共享对象按钮: picks the school and the groups (SharedObject) the shared list is filtered by;
    /// 确定 runs Command.
    /// </summary>
    public partial class SharedObjectButton : UserControl
    {
        public static readonly DependencyProperty SharedObjectProperty = DependencyProperty.Register(
            "SharedObject", typeof(SharedObjectModel), typeof(SharedObjectButton),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(SharedObjectButton));

        public SharedObjectButton()
        {
            InitializeComponent();
        }

        public SharedObjectModel SharedObject
        {
            get => (SharedObjectModel)GetValue(SharedObjectProperty);
            set => SetValue(SharedObjectProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            btnShow.IsChecked = false;
            if (Command?.CanExecute(null) == true)
            {
                Command.Execute(null);
            }
        }
    }
}
