/*
 * Code-behind for the submenu markup that SystemCommand loads. Its click handler closes the Popup
 * hosting the menu and does nothing when the parent is any other element.
 */
using System.Windows.Controls;
using System.Windows;
using Rostrum.Util.HttpEngine;
using Rostrum.Entity;
using MyMessageHub;
using System.Windows.Controls.Primitives;
using Rostrum.Controls;

namespace SystemPlugin
{
    /// <summary>
    /// SystemSubMenu.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSubMenu : UserControl
    {
        public SystemSubMenu()
        {
            InitializeComponent();
            this.Loaded += SystemSubMenu_Loaded;

        }

        private void SystemSubMenu_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void PCenter_Click(object sender, RoutedEventArgs e)
        {
            // Only a direct Popup parent is closed; a Popup further up the tree is left open.
            if (this.Parent is Popup)
            {
                (this.Parent as Popup).IsOpen = false;
            }
        }


    }
}
