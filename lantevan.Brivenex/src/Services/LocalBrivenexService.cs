using System.Threading.Tasks;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Responses;

namespace lantevan.Brivenex.Services
{
    /// <summary>
    /// 离线课件服务: what the offline (.nbx) package of a courseware is made from.
    /// </summary>
    public class LocalBrivenexService
    {
        /// <summary>
        /// The courseware's offline data from the courseware service, or null when no user is
        /// signed in or the request fails.
        /// </summary>
        public static async Task<OfflineCoursewareResponse> DownLoad(string id)
        {
            if (ConstValues.BrivenexLogin.IsEmpty)
            {
                return null;
            }
            try
            {
                return await HttpHelper.GetAsync<OfflineCoursewareResponse>($"{ConstValues.BrivenexApiUrl}physics-coursewares/fs/files/download-local/{id}?uid={ConstValues.BrivenexLogin.Uid}&access_token={ConstValues.BrivenexLogin.Token}");
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
