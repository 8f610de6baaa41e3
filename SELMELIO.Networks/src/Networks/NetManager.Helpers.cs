using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Helios.Exceptions;
using Helios.Net;
using Helios.Topology;
using selmelio.NetBasis;
using SELMELIO.Conversion;
using SELMELIO.Log;

namespace SELMELIO.Networks
{
    public sealed partial class NetManager
    {
        private TcpCallbacks mTcpHelper;
        private UdpCallbacks mUdpHelper;

        /// <summary>
        /// Each helper is made on first use and keeps a reference to this manager.
        /// </summary>
        private TcpCallbacks TcpHelper => mTcpHelper ?? (mTcpHelper = new TcpCallbacks(this));
        private UdpCallbacks UdpHelper => mUdpHelper ?? (mUdpHelper = new UdpCallbacks(this));

        /// <summary>
        /// The TCP server's callbacks. A client is kept with an empty user id until its first packet,
        /// its login, arrives: that packet raises TcpConnected with the action that registers the
        /// user id; later packets raise TcpDataReceived.
        /// </summary>
        private sealed class TcpCallbacks
        {
            /// <summary>
            /// The TCP length prefix is 4 bytes, little-endian.
            /// </summary>
            private static readonly EndianBitConverter mEndianBitConverter = new LittleEndianBitConverter();
            private readonly NetManager mOwner;
            /// <summary>
            /// Bytes per connection that do not yet form a whole packet; dropped on disconnect.
            /// </summary>
            private readonly ConcurrentDictionary<IConnection, List<byte>> mPending = new ConcurrentDictionary<IConnection, List<byte>>();

            public TcpCallbacks(NetManager owner)
            {
                mOwner = owner;
            }

            public void TcpConnectCallback(INode remoteAddress, IConnection responseChannel)
            {
                Logger.Info($"[TCP] Client {remoteAddress} connected.");
                // An empty user id marks a client that has not logged in.
                mOwner.mConnectedTcpClients[responseChannel] = string.Empty;
            }

            /// <summary>
            /// Reads may split or join packets: bytes are kept per client until a whole
            /// length-prefixed packet is there.
            /// </summary>
            public void DataReceivedCallback(NetworkData incomingData, IConnection responseChannel)
            {
                var pending = mPending.GetOrAdd(responseChannel, _ => new List<byte>());
                var packets = new List<TcpUdpMessagePacket>();
                // The lock keeps reads on one connection from interleaving; packets are raised
                // after it is released, so handlers never run while holding it.
                lock (pending)
                {
                    pending.AddRange(incomingData.Buffer.Take(incomingData.Length));
                    // 10 pending bytes with a length of 4 give one 4-byte packet and leave 2 bytes
                    // for the next read.
                    while (pending.Count >= 4)
                    {
                        var length = mEndianBitConverter.ToInt32(pending.Take(4).ToArray(), 0);
                        if (pending.Count < 4 + length) break;
                        // The packet gets the body only, without the prefix.
                        packets.Add(new TcpUdpMessagePacket(pending.Skip(4).Take(length).ToArray()));
                        pending.RemoveRange(0, 4 + length);
                    }
                }

                foreach (var packet in packets)
                {
                    string userId;
                    // While the id is empty, every packet goes to TcpConnected with a setter; once
                    // a handler stores an id, later packets go to TcpDataReceived. A client
                    // missing from the table also goes to TcpDataReceived.
                    if (mOwner.mConnectedTcpClients.TryGetValue(responseChannel, out userId) && string.IsNullOrEmpty(userId))
                    {
                        mOwner.TcpConnected?.Invoke(responseChannel, new Tuple<TcpUdpMessagePacket, Action<string>>(packet,
                            id => mOwner.mConnectedTcpClients[responseChannel] = id));
                    }
                    else
                    {
                        mOwner.TcpDataReceived?.Invoke(responseChannel, packet);
                    }
                }
            }

            public void TcpDisconnectCallback(HeliosConnectionException reason, IConnection closedChannel)
            {
                // userId stays null if the client was never registered.
                mPending.TryRemove(closedChannel, out _);
                string userId = null;
                mOwner.mConnectedTcpClients?.TryRemove(closedChannel, out userId);
                Logger.Info($"[TCP] Client {closedChannel.RemoteHost}:{closedChannel.Port} ({userId}) disconnected: {reason.Message}");
                mOwner.TcpDisconnected?.Invoke(closedChannel, userId);
            }

            public void OnErrorCallback(Exception ex, IConnection connection)
            {
                Logger.Error($"[TCP] Error on {connection?.RemoteHost}:");
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// The discovery receivers' and senders' callbacks; each datagram is one length-prefixed packet.
        /// </summary>
        private sealed class UdpCallbacks
        {
            private readonly NetManager mOwner;

            public UdpCallbacks(NetManager owner)
            {
                mOwner = owner;
            }

            public void DataReceivedCallback(NetworkData incomingData, IConnection responseChannel)
            {
                // Anything shorter than the prefix plus a header is dropped.
                if (incomingData.Length < 4 + NetConstants.PACKET_HEADER_LEN)
                {
                    Logger.Warn($"[UDP] {incomingData.Length} bytes from {incomingData.RemoteHost} are no packet.");
                    return;
                }
                // Unlike TCP, the buffer keeps its 4-byte prefix, and 4 is passed with it.
                var packet = new TcpUdpMessagePacket(incomingData.Buffer.Take(incomingData.Length).ToArray(), 4);
                packet.sender = incomingData.RemoteHost;
                mOwner.UdpBroadcastDataReceived?.Invoke(responseChannel, packet);
            }

            public void ReceiveErrorCallback(Exception ex, IConnection connection)
            {
                Logger.Error("[UDP Receive] OnError:");
                Logger.LogException(ex);
            }

            public void SendErrorCallback(Exception ex, IConnection connection)
            {
                Logger.Error("[UDP Send] OnError:");
                Logger.LogException(ex);
            }

            /// <summary>
            /// Loopback and link-local (no DHCP answer) addresses do not reach other machines.
            /// </summary>
            public bool IsLocalIp(IPAddress address)
            {
                var bytes = address.GetAddressBytes();
                // Only IPv4 169.254.x.x counts as link-local here; IPv6 link-local addresses do
                // not match.
                return IPAddress.IsLoopback(address) || (bytes.Length == 4 && bytes[0] == 169 && bytes[1] == 254);
            }
        }
    }
}
