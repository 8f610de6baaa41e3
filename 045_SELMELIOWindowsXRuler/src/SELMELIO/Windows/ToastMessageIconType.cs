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
        Clear
    }
}
