namespace Student
{
    /// <summary>
    /// Where a toast shows (ToastOptions.Location).
    /// </summary>
    public enum ToastLocation
    {
        Default,
        Center,
        Top,
        Bottom
    }
}
