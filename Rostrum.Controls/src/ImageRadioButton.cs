using System.Windows.Controls;

namespace Rostrum.Controls
{
    /// <summary>
    /// A toolbar button that stays checked; its look comes from the toolbar's item template, bound
    /// to its FunctionModel.
    /// </summary>
    public class ImageRadioButton : RadioButton
    {
    }
}
