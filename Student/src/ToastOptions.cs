using System;
using System.Windows;
using System.Windows.Media;

namespace Student
{
    /// <summary>
    /// Per-toast display settings. Each instance starts from the initializer defaults, so callers
    /// only set what differs. Background is parsed from a hex string for every new instance, so
    /// instances never share that brush. Icon and BorderBrush have no initializer and keep their
    /// type defaults; BorderBrush starts as null. Closed and Click have internal setters, so they
    /// can only be assigned from inside this assembly.
    /// </summary>
    public class ToastOptions
    {
        /// <summary>
        /// Default Width 200
        /// </summary>
        public double Width { get; set; } = 200;

        /// <summary>
        /// Default height 48
        /// </summary>
        public double Height { get; set; } = 48;

        /// <summary>
        /// Default value is 2000 mileseconds.
        /// </summary>
        public int Time { get; set; } = 2000;

        /// <summary>
        /// Default value: Default
        /// </summary>
        public ToastLocation Location { get; set; } = ToastLocation.Default;

        /// <summary>
        /// Default value: White.
        /// </summary>
        public Brush Foreground { get; set; } = Brushes.White;

        /// <summary>
        /// Default value: SystemFonts.MessageFontStyle.
        /// </summary>
        public System.Windows.FontStyle FontStyle { get; set; } = System.Windows.SystemFonts.MessageFontStyle;

        /// <summary>
        /// Default value: Normal.
        /// </summary>
        public FontStretch FontStretch { get; set; } = FontStretches.Normal;

        /// <summary>
        /// Default value: SystemFonts.MessageFontSize.
        /// </summary>
        public double FontSize { get; set; } = System.Windows.SystemFonts.MessageFontSize;

        /// <summary>
        /// Default value: SystemFonts.MessageFontFamily. 
        /// </summary>
        public FontFamily FontFamily { get; set; } = SystemFonts.MessageFontFamily;

        /// <summary>
        /// Default value: SystemFonts.MenuFontWeight.
        /// </summary>
        public FontWeight FontWeight { get; set; } = SystemFonts.MenuFontWeight;

        /// <summary>
        /// Default value: 26.
        /// </summary>
        public double IconSize { get; set; } = 26;

        /// <summary>
        /// Default value: 5.
        /// </summary>
        public CornerRadius CornerRadius { get; set; } = new CornerRadius(5);

        /// <summary>
        /// Default value: 1.
        /// </summary>
        public Thickness BorderThickness { get; set; } = new Thickness(1);

        /// <summary>
        /// Default value: Brush #2E2929.
        /// </summary>
        public Brush Background { get; set; } = (Brush)new BrushConverter().ConvertFromString("#2E2929");

        /// <summary>
        /// Default value: ToastIcons.None.
        /// </summary>
        public ToastIcons Icon { get; set; }

        /// <summary>
        /// Gets or sets a color that describes a border around a Toast.
        /// </summary>
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Default value: VerticalAlignment.Center.
        /// </summary>
        public VerticalAlignment VerticalContentAlignment { get; set; } = VerticalAlignment.Center;

        /// <summary>
        /// No initializer, so this starts as HorizontalAlignment.Left, unlike the vertical default
        /// of Center.
        /// </summary>
        public HorizontalAlignment HorizontalContentAlignment { get; set; }

        /// <summary>
        /// Gets or sets the closed event handler. 
        /// </summary>
        /// <example>
        /// <code>
        /// new ToastOptions
        /// {
        ///     Closed = (object sender, EventArgs e) => MessageBox.Show("Closed"),
        /// };
        /// </code>
        /// </example>
        public EventHandler<EventArgs> Closed { get; internal set; }

        /// <summary>
        /// Gets or sets the click event handler. 
        /// </summary>
        /// <example>
        /// <code>
        /// new ToastOptions
        /// {
        ///     Click = (object sender, EventArgs e) => MessageBox.Show("Toast clicked"),
        /// };
        /// </code>
        /// </example>
        public EventHandler<EventArgs> Click { get; internal set; }
    }
}
