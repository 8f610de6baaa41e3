using SELMELIO.Models;
using Newtonsoft.Json;
using lantevan.Brivenex.RemoteControl.Data;
using System;

namespace lantevan.Brivenex.RemoteControl.Data;

/// <summary>
/// 初始遥控数据
/// </summary>
public class InitialRemoteData
{
    /// <summary>
    /// Runs once per process, so every instance shares one classroom id and one device id until
    /// restart.
    /// </summary>
    static InitialRemoteData()
    {
        // Format "N" gives 32 hex digits with no hyphens, so FullTopic is "remote/" followed by 32
        // characters.
        ClassRoomId = Guid.NewGuid().ToString("N");
        DeviceId = Guid.NewGuid().ToString("N");
    }
    /// <summary>
    /// tcp 监听端口
    /// </summary>
    public int Port { get; set; }

    /// <summary>
    /// 发起遥控的程序
    /// </summary>
    public RemoteFrom RemoteFrom { get; set; }

    /// <summary>
    /// 课件数据
    /// </summary>
    [JsonIgnore]
    public PhysicsCoursewareResponse CoursewareInfo { get; set; }

    /// <summary>
    /// 主窗体状态
    /// </summary>
    public string State => JsonConvert.SerializeObject( StateObj);

    /// <summary>
    /// mqtt 连接信息 InstanceId
    /// </summary>
    [JsonIgnore]
    public string InstanceId => "YOUR_MQTT_INSTANCE_ID";

    /// <summary>
    /// mqtt 连接信息,实例接入端点
    /// </summary>
    [JsonIgnore]
    public string BrokerUrl => "mqtt-broker.example";

    /// <summary>
    /// mqtt 连接信息, AccessKey
    /// </summary>
    [JsonIgnore]
    public string AccessKey => "YOUR_ACCESS_KEY";

    /// <summary>
    /// mqtt 连接信息, SecretKey
    /// </summary>
    [JsonIgnore]
    public string SecretKey => "YOUR_SECRET_KEY";

    /// <summary>
    /// mqtt topic 父级
    /// </summary>
    [JsonIgnore]
    public string ParentTopic => "remote";

    /// <summary>
    /// 教室id
    /// </summary>
    [JsonIgnore]
    [JsonProperty("SubTopic")]
    public static string ClassRoomId { get; set; }

    /// <summary>
    /// Feeds ClientId, for example "GID_mpc_remote@@@" followed by 32 hex digits; it is static, so
    /// it is fixed across instances.
    /// </summary>
    [JsonIgnore]
    public static string DeviceId { get; set; }

    /// <summary>
    /// 完整的 Topic
    /// </summary>
    public string FullTopic => ParentTopic + "/" + ClassRoomId;

    /// <summary>
    /// GroupId
    /// </summary>
    [JsonIgnore]
    public string GroupId => "GID_mpc_remote";

    /// <summary>
    /// ClientId = GroupId + "@@@" + DeviceId
    /// </summary>
    [JsonIgnore]
    public string ClientId => GroupId + "@@@" + DeviceId;

    /// <summary>
    /// Not ignored, so it is serialized; InitialInfo empties its PlayerUrl unless the remote was
    /// started from Brivenex.
    /// </summary>
    public BrivenexAuthData NbAuth { get; set; } = new BrivenexAuthData();

    /// <summary>
    /// 课件章节信息
    /// </summary>
    [JsonProperty("ChaptersInfo")]
    public CalbeVanwareInfoResponse ChaptersInfo { get; set; } = new CalbeVanwareInfoResponse();

    /// <summary>
    /// 分组信息
    /// </summary>
    public GroupInfoModel GroupInfo { get; set; } = new GroupInfoModel();

    /// <summary>
    /// 本地IP地址
    /// </summary>
    public string IP { get; set; } = string.Empty;

    /// <summary>
    /// Wifi名称
    /// </summary>
    public string WifiName { get; set; } = string.Empty;


    /// <summary>
    /// Ignored itself; the phone receives it only as the JSON string in State.
    /// </summary>
    [JsonIgnore]
    public SendNbCurrentPageModel StateObj { get; set; } = new SendNbCurrentPageModel();


}
