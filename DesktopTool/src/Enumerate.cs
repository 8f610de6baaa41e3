/*
 * Shared enums and delegate types for menu modules, operation status reports and update or
 * download callbacks.
 */
using System;

namespace DesktopTool
{
    /// <summary>
    /// Menu module IDs. None is -1, so the real modules are numbered from 0.
    /// </summary>
    public enum enumModule
    {
        // 定义菜单ID
        None = -1,    // 未定义                                                                  
        OnClass = 0,    // 上课
        ClassPrepare = 1,    // 备课
        EducationalResearch = 2,    // 教研
        ResourceCenter = 3,    // 资源中心
        PersonalCenter = 4,    // 个人中心
    }

    public delegate bool OnlineMsgNav(string moduleKey, string path = "");
    public delegate void SetWinHeight();
    public enum OperationFlag
    {
        Initiate,
        Downloading,
        Succeed,
        Failed,
        Paused,
        Stoped
    }
    /// <summary>
    /// Reports an operation's current state as an OperationFlag value.
    /// </summary>
    public delegate void StatusReport(OperationFlag flag);
    delegate void dlgBeginUpdate(System.Action<string> actReport);
    delegate bool DlgDownLoad();
}
