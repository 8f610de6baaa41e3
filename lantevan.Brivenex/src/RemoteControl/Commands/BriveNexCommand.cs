using SELMELIO.Networks;

namespace lantevan.Brivenex.RemoteControl.Commands
{
    /// <summary>
    /// 课件遥控命令 that arrive over the internet link (compared by number with the packet's
    /// command).
    /// </summary>
    public enum BriveNexCommand
    {
        /// <summary>
        /// 切换到课件: the phone asks for the session data to enter the courseware.
        /// </summary>
        CMD_NB_TOCOURSEWARE = (int)NetCommandType.CMD_NB_TOCOURSEWARE
    }
}
