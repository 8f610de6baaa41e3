namespace SELMELIO.Enums
{
    /// <summary>
    /// Download/install state of an app (0 none, 1 installed, 2 downloading, 3 downloaded).
    /// </summary>
    public enum AppInstallStateType
    {
        None = 0
    }
}
