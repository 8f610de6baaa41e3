namespace SELMELIO.Utilities
{
    /// <summary>
    /// String helpers.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// The text with every oldValue replaced by newValue; null stays null.
        /// </summary>
        public static string Replace(string text, string oldValue, string newValue)
        {
            return text?.Replace(oldValue, newValue);
        }

        /// <summary>
        /// Whether the graphics card renders WPF in hardware (rendering tier 2).
        /// </summary>
        public static bool IsSupportHardwareRendering()
        {
            return (System.Windows.Media.RenderCapability.Tier >> 16) >= 2;
        }
    }
}
