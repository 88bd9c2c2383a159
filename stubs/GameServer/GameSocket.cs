// Stand-in for the game server: TCP on 127.0.0.1 with the network library's framing (a 2-byte
// length, or 0 and a 4-byte length, then the contract's type name and its protobuf body).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ProtoBuf;
using ProtoBuf.Meta;

namespace GameServer
{
    public class Session
    {
        public Account account;
        readonly Socket socket;

        public Session(Socket socket)
        {
            this.socket = socket;
        }

        public void Send(object message)
        {
            MemoryStream body = new MemoryStream();
            byte[] name = Encoding.UTF8.GetBytes(message.GetType().FullName);
            body.WriteByte((byte)name.Length);
            body.Write(name, 0, name.Length);
            Serializer.Serialize(body, message);
            MemoryStream packet = new MemoryStream();
            if (body.Length < 32 * 1024)
                packet.Write(BitConverter.GetBytes((ushort)body.Length), 0, 2);
            else
            {
                packet.Write(BitConverter.GetBytes((ushort)0), 0, 2);
                packet.Write(BitConverter.GetBytes((uint)body.Length), 0, 4);
            }
            body.WriteTo(packet);
            lock (socket)
                socket.Send(packet.ToArray());
        }

        public void Close()
        {
            try { socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            socket.Close();
        }

        internal object Receive()
        {
            int size = BitConverter.ToUInt16(Read(2), 0);
            if (size == 0)
                size = (int)BitConverter.ToUInt32(Read(4), 0);
            byte[] body = Read(size);
            string name = Encoding.UTF8.GetString(body, 1, body[0]);
            Type type = typeof(Beltefen.LoginRequest).Assembly.GetType(name, true);
            using (MemoryStream ms = new MemoryStream(body, 1 + body[0], size - 1 - body[0]))
                return RuntimeTypeModel.Default.Deserialize(ms, null, type);
        }

        byte[] Read(int n)
        {
            byte[] buf = new byte[n];
            for (int got = 0; got < n; )
            {
                int r = socket.Receive(buf, got, n - got, SocketFlags.None);
                if (r <= 0)
                    throw new EndOfStreamException();
                got += r;
            }
            return buf;
        }
    }

    public class GameSocketServer : IDisposable
    {
        readonly TcpListener listener;
        readonly Handlers handlers;
        public readonly int port;
        readonly List<Session> sessions = new List<Session>();
        /// <summary>Every request received, in order, for a test to read.</summary>
        public readonly List<object> received = new List<object>();
        /// <summary>How many of the next requests are lost unanswered, as on a bad network (a test sets it).</summary>
        public int loseRequests;

        public GameSocketServer(Accounts accounts, int port)
        {
            handlers = new Handlers(accounts);
            handlers.notify = Notify;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        void Accept()
        {
            while (true)
            {
                Socket s;
                try { s = listener.AcceptSocket(); }
                catch (Exception) { return; }
                Session session = new Session(s);
                lock (sessions)
                    sessions.Add(session);
                new Thread(() => Serve(session)) { IsBackground = true }.Start();
            }
        }

        void Serve(Session session)
        {
            try
            {
                while (true)
                {
                    object request = session.Receive();
                    lock (received)
                        received.Add(request);
                    lock (handlers)
                    {
                        if (loseRequests > 0)
                            loseRequests--;
                        else
                            handlers.Handle(session, request);
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is EndOfStreamException || e is SocketException || e is ObjectDisposedException))
                    Console.WriteLine("game server session failed: " + e);
            }
            lock (sessions)
                sessions.Remove(session);
            session.Close();
        }

        /// <summary>The answers' logic, for a test to raise the server's own events (a mail arrives, a day passes ...).</summary>
        public Handlers logic { get { return handlers; } }

        /// <summary>Sends a notify to the account's open connections, as the server does on its own events.</summary>
        public void Notify(Account account, object message)
        {
            lock (sessions)
                foreach (Session s in sessions)
                    if (s.account == account)
                        s.Send(message);
        }

        /// <summary>Drops every open connection, as a lost network would.</summary>
        public void DropAll()
        {
            lock (sessions)
                foreach (Session s in sessions.ToArray())
                    s.Close();
        }

        public void Dispose()
        {
            listener.Stop();
            DropAll();
        }
    }
}
