using SELMELIO.Models;

namespace lantevan.sdk.reader.Common
{
    /// <summary>Marks an imported user resource as present on this machine.</summary>
    public delegate void SetUserResLocalInfo(UserResourceModel userRes, bool isSetLocalIco);
}
