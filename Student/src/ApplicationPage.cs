namespace Student
{
    /// <summary>
    /// The page the main window shows (MainViewModel.CurrentPage).
    /// </summary>
    public enum ApplicationPage
    {
        Menu,
        BookShelf,
        OnClass,
        Mission,
        Homework,
        MyCenter
    }
}
