namespace Student
{
    /// <summary>
    /// The icon a toast shows (ToastOptions.Icon).
    /// </summary>
    public enum ToastIcons
    {
        None,
        Information,
        Warning,
        Error
    }
}
