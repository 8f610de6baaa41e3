namespace SELMELIO.Windows.MsgBox
{
    /// <summary>
    /// What a message box asks or reports.
    /// </summary>
    public enum MsgBoxContentType
    {
        Error,
        Question
    }
}
