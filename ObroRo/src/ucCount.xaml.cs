using System.Windows;
using System.Windows.Controls;

namespace ObroRo
{
    /// <summary>
    /// ucCount.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ucCount : UserControl
    {

        /// <summary>
        /// Declares the same named buttons as ucCountDown but wires no handlers.
        /// </summary>
        public ucCount()
        {
            InitializeComponent();
        }

    }
}
