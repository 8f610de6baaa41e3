using Newtonsoft.Json;
using System.Net;
using System.Windows.Media.Imaging;

namespace SELMELIO.Models
{
    /// <summary>
    /// Only Host is marked JsonIgnore. The other properties without JsonProperty, including the two
    /// BitmapImage fields, are still mapped by Newtonsoft.Json under their own names when
    /// serialized or deserialized. LocalPhotoPath, LikedCnt and the status flags stay at their
    /// defaults unless the JSON carries fields with those exact names.
    /// </summary>
    public class GroupUserInfoModel : BaseModel
    {
        /// <summary>
        /// 计算机主机号
        /// </summary>
        [JsonIgnore]
        public IPAddress Host { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty(PropertyName = "user_id")]
        public string UserId { get; set; }

        /// <summary>
        /// 用户名称
        /// </summary>
        [JsonProperty(PropertyName = "user_name")]
        public string UserName { get; set; }

        /// <summary>
        /// 用户头像
        /// </summary>
        [JsonProperty(PropertyName = "photo")]
        public string Photo { get; set; }

        /// <summary>
        /// 用户权限
        /// </summary>
        [JsonProperty(PropertyName = "user_power")]
        public string UserPower { get; set; }

        /// <summary>
        /// 本地用户头像路径
        /// </summary>
        public string LocalPhotoPath { get; set; }

        /// <summary>
        /// 点赞数量
        /// </summary>
        public int LikedCnt { get; set; }

        /// <summary>
        /// 是否登陆
        /// </summary>
        public bool IsOnline { get; set; }

        /// <summary>
        /// 是否已加入 班级群
        /// </summary>
        public bool HasJoinedClass { get; set; }

        /// <summary>
        /// 是否处于详细模式
        /// </summary>
        public bool IsInDetailMode { get; set; }

        /// <summary>
        /// 屏幕图像
        /// </summary>
        public BitmapImage ScreenImage { get; set; }

        /// <summary>
        /// 详细屏幕图像
        /// </summary>
        public BitmapImage DetailScreenImage { get; set; }
    }
}
