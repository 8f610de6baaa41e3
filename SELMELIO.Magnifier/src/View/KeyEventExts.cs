/*
 * Converts WPF keyboard events into WinForms KeyEventArgs, mapping the key to its Win32
 * virtual-key code and adding WinForms modifier flags translated from WPF ModifierKeys.
 */
using System.Windows.Input;
using System.Windows.Forms;
namespace SELMELIO.Magnifier.SpotLight.View
{
    public static class KeyEventExts
    {
        public static System.Windows.Forms.KeyEventArgs ToWinforms(this System.Windows.Input.KeyEventArgs keyEventArgs)
        {
            // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so reading
            // Key alone would lose it.
            var key = keyEventArgs.Key == Key.System ? keyEventArgs.SystemKey : keyEventArgs.Key;
            var modifiers = keyEventArgs.KeyboardDevice.Modifiers.ToWinforms();
            // Virtual-key codes equal the Keys values, so the cast gives the key code and the
            // modifier flags fill the upper bits.
            return new System.Windows.Forms.KeyEventArgs((Keys)KeyInterop.VirtualKeyFromKey(key) | modifiers);
        }

        public static Keys ToWinforms(this ModifierKeys modifier)
        {
            Keys key = Keys.None;
            if (modifier.HasFlag(ModifierKeys.Alt))
            {
                key |= Keys.Alt;
            }
            if (modifier.HasFlag(ModifierKeys.Control))
            {
                key |= Keys.Control;
            }
            if (modifier.HasFlag(ModifierKeys.None))
            {
                key |= Keys.None;
            }
            if (modifier.HasFlag(ModifierKeys.Shift))
            {
                key |= Keys.Shift;
            }
            return key;
        }
    }
}
