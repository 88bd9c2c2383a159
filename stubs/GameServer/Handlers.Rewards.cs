// Stand-in for the game server's logic: a reward applied to the account as the client applies it
// (BagManager.ProcessReward), so the two stay in step.
using System.Linq;
using Beltefen;

namespace GameServer
{
    public partial class Handlers
    {
        /// <summary>Adds the reward to the character; new items get a guid and the first free bag slot.</summary>
        public Reward Give(Account a, Reward r)
        {
            Player p = a.player;
            p.coin += r.coin;
            p.diamonds += r.diamonds;
            p.slave += r.slave;
            p.exp += r.exp;
            foreach (Item item in r.items)
            {
                if (item.guid == 0)
                    item.guid = accounts.NewGuid();
                item.bagpos = Enumerable.Range(0, (int)p.bagcount).First(pos => p.items.All(i => i.bagpos != pos));
                p.items.Add(item);
            }
            foreach (Gladiatus g in r.glad)
                p.gladiatus.Add(g);
            return r;
        }
    }
}
