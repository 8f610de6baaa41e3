// Stand-in for the Xceed Extended WPF Toolkit (not served by any registry here): its XAML namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
