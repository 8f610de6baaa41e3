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
    }
}
