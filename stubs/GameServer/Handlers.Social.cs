// Stand-in for the game server's logic: the answers of the social jobs.
using System;
using Beltefen;

namespace GameServer
{
    public partial class Handlers
    {
        void RegisterSocial()
        {
        }
    }
}
