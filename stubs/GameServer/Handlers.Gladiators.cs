// Stand-in for the game server's logic: the answers of the gladiators jobs.
using System;
using Beltefen;

namespace GameServer
{
    public partial class Handlers
    {
        void RegisterGladiators()
        {
        }
    }
}
