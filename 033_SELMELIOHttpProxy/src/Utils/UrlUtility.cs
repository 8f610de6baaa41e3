namespace SELMELIO.HttpProxy.Utils;

/// <summary>
/// Abstract, so it cannot be instantiated; only derived types can be.
/// </summary>
internal abstract class UrlUtility
{
}
