using SELMELIO.Models;

namespace lantevan.sdk.reader.Common
{
    /// <summary>Puts an imported user resource on its page.</summary>
    public delegate void AddUserRes(UserResourceModel userRes, bool checkIsExist);
}
