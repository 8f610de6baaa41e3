namespace SELMELIO.Windows
{
    public enum ToastMessageIconType
    {
        Info,
        Success,
        Warning,
        Error
    }
}
