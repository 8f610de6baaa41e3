using lantevan.Brivenex.Models;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Services
{
    /// <summary>
    /// 微加资源服务 (the WeiJia branch): shared resources with WeiJia's type codes, whose files are
    /// protected and addressed in full.
    /// </summary>
    public class WeiJiaService
    {
        public static PlayerResourceModel WeiJiaSharedResourcesService(ShareResParam param)
        {
            var data = LantevanService.SharedResourcesService(param);
            return (string.IsNullOrEmpty(data) ? null : JsonConvert.DeserializeObject<PlayerResourceModel>(data)) ?? new PlayerResourceModel();
        }
    }
}
