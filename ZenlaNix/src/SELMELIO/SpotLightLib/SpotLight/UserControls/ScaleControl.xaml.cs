/*
 * A user control whose code only loads its XAML-defined content through InitializeComponent.
 */
using SELMELIO.Enums;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using SELMELIO.SpotLightLib.SpotLight.Enums;

namespace SELMELIO.SpotLightLib.SpotLight.UserControls
{
    /// <summary>
    /// ScaleControl.xaml 的交互逻辑
    /// </summary>
    public partial class ScaleControl : UserControl
    {
        public ScaleControl()
        {
            InitializeComponent();
        }

    }
}
