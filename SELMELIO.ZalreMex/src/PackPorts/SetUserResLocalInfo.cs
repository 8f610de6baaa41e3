using SELMELIO.Models;
namespace SELMELIO.ZalreMex.PackPorts
{
    /// <summary>
    /// 设置UserRes的本地图片和本地显示文件路径
    /// </summary>
    public delegate void SetUserResLocalInfo(UserResourceModel userRes, bool isSetLocalIco);
}
