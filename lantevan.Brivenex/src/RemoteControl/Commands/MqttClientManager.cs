/*
 * Keeps one process-wide MQTT connection for exchanging remote-control packets over a single
 * topic. Initial replaces any earlier client, signs in with a user name built from the access key
 * and instance ID plus an HMAC-SHA1 password, subscribes to FullTopic, and reports whether the
 * connection came up. Incoming publishes become TcpUdpMessagePacket values raised through
 * MQTTDataReceived, and Send publishes to the same topic. Send does nothing until Initial has run,
 * and again after Close.
 */
using selmelio.NetBasis;
using SELMELIO.Utilities;
using Newtonsoft.Json;
using lantevan.Brivenex.RemoteControl.Data;
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace lantevan.Brivenex.RemoteControl.Commands;

/// <summary>
/// Mqtt 客户端
/// </summary>
internal class MqttClientManager
{
    /// <summary>
    /// MQTT 连接信息
    /// </summary>
    private InitialRemoteData? _connectInfo;

    /// <summary>
    /// QOS
    /// </summary>
    private const byte _level = MqttMsgBase.QOS_LEVEL_AT_MOST_ONCE;

    /// <summary>
    /// Created on the first read of Instance through the parameterless constructor; Lazy's default
    /// mode makes that creation thread-safe.
    /// </summary>
    private static readonly Lazy<MqttClientManager> _singletonRomoteControl = new();

    public static MqttClientManager Instance => _singletonRomoteControl.Value;

    public event SELMELIO.Utilities.EventHandler<TcpUdpMessagePacket>? MQTTDataReceived;

    public MqttClient? Client { get; set; }

    public bool Initial(InitialRemoteData data)
    {
        try
        {
            Client?.Disconnect();
            Client = null;

            _connectInfo = data;
            Client = new MqttClient(data.BrokerUrl);
            //注册消息接收事件
            Client.MqttMsgPublishReceived += Client_MqttMsgPublishReceived;
            //设置用户名，因为实例开启了ACL鉴权，这里使用签名模式进行鉴权。
            //鉴权模式说明：https://help.aliyun.com/document_detail/147242.htm#title-9l6-uy8-v71
            string userName = $"Signature|{data.AccessKey}|{data.InstanceId}";

            //根据SecretKey和客户端ID进行签名
            string userPassword = HMACSHA1(data.SecretKey, data.ClientId);

            //客户端接入
            Client.Connect(data.ClientId, userName, userPassword, true, 60);
            var topics = new string[] { data.FullTopic };

            // A new byte array is all zeros, so the single topic is subscribed at QoS 0 (at most
            // once).
            byte[] qos = new byte[1];

            Client.Subscribe(topics, qos); //订阅消息

            Client.ConnectionClosed += _client_ConnectionClosed;
            return Client.IsConnected;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private void _client_ConnectionClosed(object sender, EventArgs e)
    {

    }

    private void Client_MqttMsgPublishReceived(object sender, MqttMsgPublishEventArgs e)
    {
        // M2Mqtt raises this event on its own receive thread. BeginInvoke queues the work on the
        // UI thread without blocking that receive thread, so MQTTDataReceived subscribers run on
        // the dispatcher.
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            var msg = new TcpUdpMessagePacket(e.Message, 4);
            MQTTDataReceived?.Invoke(sender, msg);
        }));
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    /// <param name="msg"></param>
    public void Send(TcpUdpMessagePacket msg)
    {
        if (_connectInfo is null || Client is null)
        {
            return;
        }
        var msgPacketBytes = msg.ComposeMessagePacketWithLength();
        Client.Publish(_connectInfo.FullTopic, msgPacketBytes, _level, false);
    }

    /// <summary>
    /// 释放
    /// </summary>
    public void Close()
    {
        // Cleared first so that Send returns early from here on.
        _connectInfo = null;
        if (Client is not null)
        {
            // Detached before disconnecting so that no further publishes reach MQTTDataReceived.
            Client.MqttMsgPublishReceived -= Client_MqttMsgPublishReceived;
            Client.Disconnect();
        }
        Client = null;
    }

    /// <summary>
    /// base64编码的SecretKey计算签名
    /// </summary>
    /// <param name="key"></param>
    /// <param name="dataToSign"></param>
    /// <returns></returns>
    private static string HMACSHA1(string key, string dataToSign)
    {
        var hmacsha1 = new HMACSHA1(Encoding.UTF8.GetBytes(key));
        var dataBytes = Encoding.UTF8.GetBytes(dataToSign);
        // HMAC-SHA1 yields 20 bytes, which Base64 turns into a 28-character password.
        return Convert.ToBase64String(hmacsha1.ComputeHash(dataBytes));
    }
}
