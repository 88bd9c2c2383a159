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
            // The ports default to those that the game's Config names.
            string res = args.Length > 0 ? args[0] : Path.Combine("002_Game", "res");
            int login = args.Length > 1 ? int.Parse(args[1]) : 18080, resources = args.Length > 2 ? int.Parse(args[2]) : 18081, game = args.Length > 3 ? int.Parse(args[3]) : 18082;
            using (Servers s = new Servers(res, login, resources, game))
            {
                Console.WriteLine("login " + s.loginUrl + ", resources " + s.resUrl + ", game 127.0.0.1:" + s.game.port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
