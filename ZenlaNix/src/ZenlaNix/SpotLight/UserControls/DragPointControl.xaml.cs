/*
 * WPF user control whose code-behind only stores drag-point position data as plain
 * auto-properties, without change notification or validation, and loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaNix.SpotLight.UserControls {
    /// <summary>
    /// Interaction logic for DragPointControl.xaml
    /// </summary>
    public partial class DragPointControl : UserControl
    {
        public double PagePointX { get; set; }

        public double PagePointY { get; set; }

        public int CurrentPageIndex { get; set; }

        /// <summary>
        /// Nothing in this class sets this flag when PagePointX or PagePointY change.
        /// </summary>
        public bool IsPagePointHasValue { get; set; }

        public string ID { get; set; }

        public Point ControlPoint { get; set; }

        public DragPointControl()
        {
            // Builds the XAML-defined content.
            InitializeComponent();
        }
    }
}
