namespace Student
{
    /// <summary>
    /// The page of "我的" (MainViewModel.CurrentMyCenterPage); the names are the menu's CmdPar.
    /// </summary>
    public enum MyCenterPage
    {
        None,
        MyReport,
        MyInfo,
        ContactUs,
        Help,
        About
    }
}
