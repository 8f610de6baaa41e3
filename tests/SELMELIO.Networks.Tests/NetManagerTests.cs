using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Helios.Net;
using Helios.Reactor.Tcp;
using selmelio.NetBasis;
using SELMELIO.Networks;
using WindowsFirewallHelper;
using Xunit;

namespace SELMELIO.Networks.Tests
{
    /// <summary>
    /// Everything stays on this machine: the TCP server listens on 127.0.0.1 and the networking uses
    /// the loopback address alone.
    /// </summary>
    public class NetManagerTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);

        public NetManagerTests()
        {
            TcpReactor.DefaultListenAddress = IPAddress.Loopback;
            SocketUtils.Current.IpAddresses = new List<KeyValuePair<string, IPAddress>>
            {
                new KeyValuePair<string, IPAddress>("lo", IPAddress.Loopback)
            };
        }

        [Fact]
        public void TcpClientLogsInReceivesQueuedAndResentPacketsAndDisconnects()
        {
            var net = new NetManager();
            var connected = new TaskCompletionSource<Tuple<IConnection, TcpUdpMessagePacket>>();
            var received = new TaskCompletionSource<TcpUdpMessagePacket>();
            var disconnected = new TaskCompletionSource<string>();
            net.TcpConnected += (sender, e) =>
            {
                e.Item2("user1");
                connected.TrySetResult(Tuple.Create((IConnection)sender, e.Item1));
            };
            net.TcpDataReceived += (sender, e) => received.TrySetResult(e);
            net.TcpDisconnected += (sender, userId) => disconnected.TrySetResult(userId);

            var start = net.StartTcp(0, true);
            try
            {
                Assert.True(start.Item1);
                Assert.True(net.TcpServer.IsActive);
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, start.Item2);
                    var stream = client.GetStream();
                    stream.ReadTimeout = (int)Timeout.TotalMilliseconds;

                    Write(stream, new TcpUdpMessagePacket { JsonData = "{\"UserId\":\"user1\"}" });
                    Assert.True(connected.Task.Wait(Timeout));
                    Assert.Equal("{\"UserId\":\"user1\"}", connected.Task.Result.Item2.JsonData);

                    Assert.True(net.SendTcpData("user1", new TcpUdpMessagePacket { Command = NetCommandType.TcpCommandAckLogIn, JsonData = "welcome" }));
                    var reply = Read(stream);
                    Assert.Equal(NetCommandType.TcpCommandAckLogIn, reply.Command);
                    Assert.Equal("welcome", reply.JsonData);

                    net.EnqueueTcpData(new TcpUdpMessagePacket { Command = NetCommandType.TcpCommandAppClose, RawData = new byte[] { 1, 2 } });
                    var queued = Read(stream);
                    Assert.Equal(NetCommandType.TcpCommandAppClose, queued.Command);
                    Assert.Equal(new byte[] { 1, 2 }, queued.RawData);

                    Assert.True(net.ResendLastTcpData(connected.Task.Result.Item1));
                    Assert.Equal(NetCommandType.TcpCommandAppClose, Read(stream).Command);

                    Write(stream, new TcpUdpMessagePacket { Command = NetCommandType.TcpCommandRotate, JsonData = "90" });
                    Assert.True(received.Task.Wait(Timeout));
                    Assert.Equal(NetCommandType.TcpCommandRotate, received.Task.Result.Command);
                    Assert.Equal("90", received.Task.Result.JsonData);
                }

                Assert.True(disconnected.Task.Wait(Timeout));
                Assert.Equal("user1", disconnected.Task.Result);
                Assert.False(net.SendTcpData("user1", NetCommandType.TcpCommandAppClose));
            }
            finally
            {
                net.StopTcpServer();
                net.StopBroadcastReceiver();
            }
            Assert.Null(net.TcpServer);
        }

        [Fact]
        public void TcpPacketsSplitOrJoinedInReadsAreEachDelivered()
        {
            var net = new NetManager();
            var connected = new TaskCompletionSource<bool>();
            var received = new List<string>();
            var allReceived = new TaskCompletionSource<bool>();
            net.TcpConnected += (sender, e) => { e.Item2("user2"); connected.TrySetResult(true); };
            net.TcpDataReceived += (sender, e) =>
            {
                lock (received)
                {
                    received.Add(e.JsonData);
                    if (received.Count == 2) allReceived.TrySetResult(true);
                }
            };

            var start = net.StartTcp(0, true);
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, start.Item2);
                    var stream = client.GetStream();
                    var login = new TcpUdpMessagePacket { JsonData = "login" }.ComposeMessagePacketWithLength();
                    stream.Write(login, 0, 3);
                    stream.Flush();
                    System.Threading.Thread.Sleep(100);
                    var first = new TcpUdpMessagePacket { JsonData = "first" }.ComposeMessagePacketWithLength();
                    var second = new TcpUdpMessagePacket { JsonData = "second" }.ComposeMessagePacketWithLength();
                    var rest = new byte[login.Length - 3 + first.Length + second.Length];
                    Buffer.BlockCopy(login, 3, rest, 0, login.Length - 3);
                    Buffer.BlockCopy(first, 0, rest, login.Length - 3, first.Length);
                    Buffer.BlockCopy(second, 0, rest, login.Length - 3 + first.Length, second.Length);
                    stream.Write(rest, 0, rest.Length);

                    Assert.True(connected.Task.Wait(Timeout));
                    Assert.True(allReceived.Task.Wait(Timeout));
                    Assert.Equal(new[] { "first", "second" }, received);
                }
            }
            finally
            {
                net.StopTcpServer();
                net.StopBroadcastReceiver();
            }
        }

        [Fact]
        public void StartTcpFailsOnABusyPortUnlessARandomPortIsAllowed()
        {
            var busy = new TcpListener(IPAddress.Any, 0);
            busy.Start();
            try
            {
                var port = ((IPEndPoint)busy.LocalEndpoint).Port;
                Assert.Equal(Tuple.Create(false, port), SocketUtils.Current.InitSocket(port, false, false));
                var other = SocketUtils.Current.InitSocket(port, false, true);
                Assert.True(other.Item1);
                Assert.NotEqual(port, other.Item2);
            }
            finally
            {
                busy.Stop();
            }
        }

        [Fact]
        public void DiscoveryBroadcastIsReceivedOnLoopback()
        {
            var net = new NetManager();
            var received = new TaskCompletionSource<TcpUdpMessagePacket>();
            net.UdpBroadcastDataReceived += (sender, e) =>
            {
                if (e.Command == NetCommandType.Discovery && e.data == "teacher-pc") received.TrySetResult(e);
            };
            try
            {
                Assert.True(net.StartBroadcastReceiver());
                Assert.True(net.StartBroadcastSender());
                // The receivers open in the background: announce until one hears it.
                var deadline = DateTime.Now + Timeout;
                while (!received.Task.IsCompleted && DateTime.Now < deadline)
                {
                    net.EnqueueUdpData(new TcpUdpMessagePacket(NetCommandType.Discovery) { data = "teacher-pc" }, 1);
                    received.Task.Wait(300);
                }
                Assert.True(received.Task.IsCompleted, "no broadcast came back over loopback");
                Assert.Equal("127.0.0.1", received.Task.Result.sender);
            }
            finally
            {
                net.StopBroadcastSender();
                net.StopBroadcastReceiver();
            }
        }

        [Fact]
        public void NamedPipeCarriesMessagesBothWays()
        {
            var server = new NetManager();
            var client = new NetManager();
            var pipeName = "selmelio_test_" + Guid.NewGuid().ToString("N");
            var clientConnected = new TaskCompletionSource<bool>();
            var serverReceived = new TaskCompletionSource<PipeMessagePacket>();
            var clientReceived = new TaskCompletionSource<PipeMessagePacket>();
            server.PipeClientConnected += connection => clientConnected.TrySetResult(true);
            server.PipeServerDataReceived += (sender, connection, message) => serverReceived.TrySetResult(message);
            client.PipeClientDataReceived += (sender, connection, message) => clientReceived.TrySetResult(message);
            try
            {
                server.StartPipeServer(pipeName);
                Assert.True(client.StartPipeClient(pipeName));
                Assert.True(clientConnected.Task.Wait(Timeout));

                client.SendPipeDataToServer(new PipeMessagePacket { Command = "open", ModuleId = "m1", JsonData = "{\"a\":1}" });
                Assert.True(serverReceived.Task.Wait(Timeout));
                Assert.Equal("m1", serverReceived.Task.Result.ModuleId);
                Assert.Equal("{\"a\":1}", serverReceived.Task.Result.JsonData);

                server.SendPipeDataToClient(new PipeMessagePacket { Command = "courseplayerclosed" }, "");
                Assert.True(clientReceived.Task.Wait(Timeout));
                Assert.Equal("courseplayerclosed", clientReceived.Task.Result.Command);
            }
            finally
            {
                client.StopPipeClient();
                server.StopPipeServer();
            }
        }

        [Fact]
        public void PipeClientGivesUpWhenNoServerListens()
        {
            var client = new NetManager();
            Assert.False(client.StartPipeClient("selmelio_test_" + Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public void TheAppRuleLetsThisProgramInOnAnyPort()
        {
            SocketUtils.Current.TryEnableFirewallForSelmelio();
            var rule = FirewallManager.Instance.Rules.Single(r => r.Name == NetConstants.FIREWALL_INOUT_RULE);
            Assert.Equal(FirewallAction.Allow, rule.Action);
            Assert.Equal(FirewallDirection.Inbound, rule.Direction);
            Assert.Null(rule.LocalPorts);
        }

        private static void Write(Stream stream, TcpUdpMessagePacket packet)
        {
            var bytes = packet.ComposeMessagePacketWithLength();
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static TcpUdpMessagePacket Read(Stream stream)
        {
            var length = BitConverter.ToInt32(ReadExactly(stream, 4), 0);
            return new TcpUdpMessagePacket(ReadExactly(stream, length));
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            var offset = 0;
            while (offset < count)
            {
                var read = stream.Read(buffer, offset, count - offset);
                if (read <= 0) throw new EndOfStreamException();
                offset += read;
            }
            return buffer;
        }
    }
}
