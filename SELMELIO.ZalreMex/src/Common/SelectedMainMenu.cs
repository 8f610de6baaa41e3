using System;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex.Common
{
    public static class SelectedMainMenu
    {
        /// <summary>
        /// The toolbar button a stored name names; null when the name names none.
        /// </summary>
        public static bool TryParse(string name, out ToolbarButtonSelected? selected)
        {
            ToolbarButtonSelected value;
            if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, out value) && Enum.IsDefined(typeof(ToolbarButtonSelected), value))
            {
                selected = value;
                return true;
            }
            selected = null;
            return false;
        }
    }
}
