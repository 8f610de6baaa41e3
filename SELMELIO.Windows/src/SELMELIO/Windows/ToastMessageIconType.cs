namespace SELMELIO.Windows
{
    /// <summary>
    /// 提示的图标类别
    /// </summary>
    public enum ToastMessageIconType
    {
        Info,
        Success,
        Warning,
        Error,
        FAIL = Error,
        Clear,

        // The icons the reader's toasts (lantevan.sdk.reader) name: the same four under other names, and its own
        // PopDotPointed.
        Failed = Error,
        Information = Info,
        Tips = Info,
        OK = Success,
        Ok = Success,
        Succeed = Success,
        Done = Success,
        Do = Success,
        WARNING = Warning,
        Warn = Warning,
        PopDotPointed
    }
}
