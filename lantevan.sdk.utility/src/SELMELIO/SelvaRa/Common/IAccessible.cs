namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// An access manager the host shares: the web host its services run on.
    /// </summary>
    public interface IAccessible
    {
        string Assembly { get; }
    }
}
