namespace SELMELIO.VelmeVel.Common
{
    /// <summary>
    /// Called when a page shown through IModalService.NavigateTo goes back, with the values it
    /// hands back.
    /// </summary>
    public delegate void BackNavigationHandler(params object[] returnVal);
}
