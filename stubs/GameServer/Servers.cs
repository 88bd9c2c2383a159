// Stand-in for the game's servers: the login server (HTTP), the resource server (HTTP) and the
// game server (TCP), all on 127.0.0.1, sharing one small in-memory account store.
using System;
using System.Net;
using System.Net.Sockets;

namespace GameServer
{
    public class Servers : IDisposable
    {
        public readonly Accounts accounts;
        public readonly LoginServer login;
        public readonly ResourceServer resource;
        public readonly GameSocketServer game;
        public readonly MapServer map;

        /// <summary>Port 0 takes a free port; resDir is the folder of the game's data (002_Game/res).</summary>
        public Servers(string resDir, int loginPort = 0, int resPort = 0, int gamePort = 0, int mapPort = 0)
        {
            accounts = new Accounts(new GameData(resDir));
            game = new GameSocketServer(accounts, gamePort);
            login = new LoginServer(accounts, FreePort(loginPort), game.port);
            resource = new ResourceServer(resDir, FreePort(resPort));
            map = new MapServer(FreePort(mapPort));
        }

        public string loginUrl { get { return login.url; } }
        public string resUrl { get { return resource.url; } }

        public void Dispose()
        {
            login.Dispose();
            resource.Dispose();
            game.Dispose();
            map.Dispose();
        }

        static int FreePort(int port)
        {
            if (port != 0)
                return port;
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
