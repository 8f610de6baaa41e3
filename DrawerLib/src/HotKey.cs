using System.Windows.Input;

namespace DrawerLib
{
    /// <summary>
    /// Both keys stay Key.None until assigned.
    /// </summary>
    public class HotKey
    {
        /// <summary>
        /// 快捷键1
        /// </summary>
        public Key PrimaryKey { get; set; }

        /// <summary>
        /// 快捷键2
        /// </summary>
        public Key SecondaryKey { get; set; }
    }
}
