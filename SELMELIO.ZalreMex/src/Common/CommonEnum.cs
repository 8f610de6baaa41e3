namespace SELMELIO.ZalreMex.Common
{
    public static class CommonEnum
    {
        /// <summary>
        /// 资源菜单的切换消息
        /// </summary>
        public enum SwitchResMenuType
        {
            /// <summary>
            /// Implicit values are 0 and 1. Add new members at the end to keep existing values.
            /// </summary>
            LibraryResOpenExc,
            BestIdea
        }
    }
}
