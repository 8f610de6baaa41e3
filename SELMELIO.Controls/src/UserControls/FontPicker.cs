using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace SELMELIO.Controls.UserControls
{
    /// <summary>
    /// A combo box of the installed font families; SelectedItem is a FontFamily.
    /// </summary>
    public class FontPicker : ComboBox
    {
        public FontPicker()
        {
            ItemsSource = Fonts.SystemFontFamilies.OrderBy(f => f.Source).ToList();
            DisplayMemberPath = nameof(FontFamily.Source);
        }
    }
}
