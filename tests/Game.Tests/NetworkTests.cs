/*
 * Tests the network Manager over loopback TCP. Each test opens a client connection through the
 * shared Manager singleton and accepts the other end from the listener. It then sends LoginRequest
 * messages and calls Manager.Update until OnLogin has recorded them. The constructor replaces the
 * manager's type-name delegates and filter and registers OnLogin; Dispose unregisters it and puts
 * the saved delegates back. The assembly attribute turns off parallel test runs, so tests never
 * overlap on the singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using dorvaVik.Network;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port; Port reads the chosen one back after Start.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Manager manager = Manager.Instance;
        /// <summary>
        /// Every message that reaches OnLogin, with its connection, in arrival order; tests assert
        /// on its count and contents.
        /// </summary>
        readonly List<(Connection, Beltefen.LoginRequest)> received = new List<(Connection, Beltefen.LoginRequest)>();
        // The game's Network owns the manager's delegates: each test puts them back.
        readonly Manager._GetPacketType oldGetPacketType;
        readonly Manager._GetPacketTypeName oldGetPacketTypeName;
        readonly Manager._MessageFilter oldFilter;

        public NetworkTests()
        {
            listener.Start();
            oldGetPacketType = manager.GetPacketType;
            oldGetPacketTypeName = manager.GetPacketTypeName;
            oldFilter = manager.MessageFilter;
            // Both ends name a packet's type by its full name. It is looked up in the assembly
            // that holds LoginRequest, so sender and receiver agree.
            manager.GetPacketType = name => typeof(Beltefen.LoginRequest).Assembly.GetType(name);
            manager.GetPacketTypeName = type => type.FullName;
            // No filter by default; the filter test installs its own.
            manager.MessageFilter = null;
            manager.RegisterHandler<Beltefen.LoginRequest>(OnLogin);
        }

        public void Dispose()
        {
            manager.UnregisterHandler<Beltefen.LoginRequest>(OnLogin);
            manager.GetPacketType = oldGetPacketType;
            manager.GetPacketTypeName = oldGetPacketTypeName;
            manager.MessageFilter = oldFilter;
            listener.Stop();
        }

        void OnLogin(Connection conn, Beltefen.LoginRequest msg)
        {
            received.Add((conn, msg));
        }

        int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>
        /// Handlers run only inside manager.Update, so this polls it every 5 ms until done holds or
        /// 10 seconds pass. A timeout shows up as a failed assertion in the caller, not an
        /// exception.
        /// </summary>
        void PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < end)
            {
                manager.Update();
                Thread.Sleep(5);
            }
        }

        static Beltefen.LoginRequest Request(string account)
        {
            return new Beltefen.LoginRequest { account = account, password = "secret", version = "1.0", device = "dev" };
        }

        [Fact]
        public void ContractSentThroughConnectionReachesItsHandler()
        {
            Connection client = manager.OpenConnection("127.0.0.1", Port, 5000, 5000);
            // AcceptSocket blocks until the client's connect arrives; wrapping the accepted socket
            // gives a sending peer.
            Connection server = new Connection(listener.AcceptSocket());
            server.Send(Request("fighter01"));
            PumpUntil(() => received.Count > 0);

            Assert.Single(received);
            // The handler receives the receiving side's connection, not the sender's.
            Assert.Same(client, received[0].Item1);
            Assert.Equal("fighter01", received[0].Item2.account);
            Assert.Equal("secret", received[0].Item2.password);
            Assert.Equal("dev", received[0].Item2.device);
            client.Disconnect();
            server.Disconnect();
        }

        [Fact]
        public void HandlerRegisteredAgainRunsOnce()
        {
            // The constructor already registered OnLogin, so a single entry shows that registering
            // again adds no second call.
            manager.RegisterHandler<Beltefen.LoginRequest>(OnLogin);
            Connection client = manager.OpenConnection("127.0.0.1", Port, 5000, 5000);
            Connection server = new Connection(listener.AcceptSocket());
            server.Send(Request("once"));
            PumpUntil(() => received.Count > 0);

            Assert.Single(received);
            client.Disconnect();
            server.Disconnect();
        }

        [Fact]
        public void PacketWithBigHeaderIsReadWhole()
        {
            Connection client = manager.OpenConnection("127.0.0.1", Port, 5000, 5000);
            using (Socket peer = listener.AcceptSocket())
            {
                // The frame is built by hand: a zero ushort, a uint body length, then a
                // name-length byte, the UTF-8 type name and the protobuf body. The 70000-character
                // account makes the body longer than 65535 bytes, beyond a 16-bit length.
                var body = new MemoryStream();
                byte[] name = Encoding.UTF8.GetBytes(typeof(Beltefen.LoginRequest).FullName);
                body.WriteByte((byte)name.Length);
                body.Write(name, 0, name.Length);
                ProtoBuf.Serializer.Serialize(body, Request(new string('a', 70000)));
                var packet = new MemoryStream();
                packet.Write(BitConverter.GetBytes((ushort)0), 0, 2);
                packet.Write(BitConverter.GetBytes((uint)body.Length), 0, 4);
                body.WriteTo(packet);
                peer.Send(packet.ToArray());
                PumpUntil(() => received.Count > 0);
            }

            Assert.Single(received);
            Assert.Same(client, received[0].Item1);
            Assert.Equal(70000, received[0].Item2.account.Length);
            client.Disconnect();
        }

        [Fact]
        public void MessageThatTheFilterDropsReachesNoHandler()
        {
            var filtered = new List<object>();
            // The filter sees every message, and returning true for "drop" keeps it from handlers:
            // filtered ends at 2, received at 1.
            manager.MessageFilter = (conn, msg) => { filtered.Add(msg); return ((Beltefen.LoginRequest)msg).account == "drop"; };
            Connection client = manager.OpenConnection("127.0.0.1", Port, 5000, 5000);
            Connection server = new Connection(listener.AcceptSocket());
            server.Send(Request("drop"));
            PumpUntil(() => filtered.Count > 0);
            server.Send(Request("keep"));
            PumpUntil(() => received.Count > 0);

            Assert.Equal(2, filtered.Count);
            Assert.Single(received);
            Assert.Equal("keep", received[0].Item2.account);
            client.Disconnect();
            server.Disconnect();
        }
    }
}
