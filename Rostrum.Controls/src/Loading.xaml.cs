using System.Windows.Controls;

namespace Rostrum.Controls
{
    /// <summary>
    /// A busy overlay; it shows the LoadingMsg of its data context.
    /// </summary>
    public partial class Loading : UserControl
    {
        public Loading()
        {
            InitializeComponent();
        }
    }
}
