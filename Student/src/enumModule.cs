namespace Student
{
    /// <summary>
    /// Which module a web page in the main window belongs to: the page's state parameter carries
    /// the number, and the page sends it back as wParam. None = 0 is no module.
    /// </summary>
    public enum enumModule
    {
        None = 0,
        ClassPrepare = 1
    }
}
