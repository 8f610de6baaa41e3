using System.Windows.Input;

namespace DrawerLib.Helpers
{
    /// <summary>
    /// The keys held down while drawing.
    /// </summary>
    public class HotKeyHelper
    {
        /// <summary>
        /// Held while dragging, it keeps a shape's width and height equal.
        /// </summary>
        public HotKey PreserveSize { get; set; } = new HotKey { PrimaryKey = Key.LeftShift, SecondaryKey = Key.RightShift };

        public bool IsPreserveSize()
        {
            return IsDown(PreserveSize.PrimaryKey) || IsDown(PreserveSize.SecondaryKey);
        }

        private static bool IsDown(Key key)
        {
            return key != Key.None && Keyboard.IsKeyDown(key);
        }
    }
}
