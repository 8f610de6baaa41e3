namespace SELMELIO.Enums
{
    /// <summary>
    /// The main menu's entries; the reader hands one back when it closes (NavigateToMenue).
    /// </summary>
    public enum MainMenuEnums
    {
        none,
        MenuTextbook
    }
}
