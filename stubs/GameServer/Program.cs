// Stand-in for the game's servers: starts them on the ports the game's Config names.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string res = args.Length > 0 ? args[0] : Path.Combine("002_Game", "res");
            using (Servers s = new Servers(res, Game.Config.loginPort, Game.Config.resPort, Game.Config.serverPortNumber, Game.Config.mapPort))
            {
                Console.WriteLine("login " + s.loginUrl + ", resources " + s.resUrl + ", game 127.0.0.1:" + s.game.port + ", map " + s.map.url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
