// Stand-in for the game server's logic: a reward applied to the account as the client applies it
// (BagManager.ProcessReward and GainItems), so the two stay in step.
using System.Collections.Generic;
using System.Linq;
using Beltefen;

namespace GameServer
{
    public partial class Handlers
    {
        /// <summary>
        /// Adds the reward to the character and rewrites its items as the client reads them: a
        /// stackable item fills the stacks of its kind first (the entry names the stack's guid and
        /// bag position and the count added), then new stacks; each piece of equipment takes the
        /// first free bag position. Exp raises the level as BagManager.AddExp does.
        /// </summary>
        public Reward Give(Account a, Reward r)
        {
            bool full;
            return Give(a, r, out full);
        }

        /// <summary>As Give; full tells that some items found no room in the bag and were dropped.</summary>
        public Reward Give(Account a, Reward r, out bool full)
        {
            Player p = a.player;
            ItemRules data = ItemRules.Of(accounts.data);
            p.coin += r.coin;
            p.diamonds += r.diamonds;
            p.slave += r.slave;
            data.AddExp(p, r.exp);
            full = false;
            List<Item> given = new List<Item>();
            foreach (Item item in r.items)
            {
                if (item.cfgindex < 1000000)
                {
                    int pos = ItemRules.FreePos(p);
                    if (pos < 0)
                    {
                        full = true;
                        continue;
                    }
                    if (item.guid == 0)
                        item.guid = accounts.NewGuid();
                    item.bagpos = pos;
                    item.count = 1;
                    p.items.Add(item);
                    given.Add(item);
                    continue;
                }
                uint stacks = data.Stacks(item.cfgindex);
                uint left = item.count;
                foreach (Item stack in p.items.Where(i => i.cfgindex == item.cfgindex && i.bagpos >= 0 && i.count < stacks).ToList())
                {
                    if (left == 0)
                        break;
                    uint add = System.Math.Min(left, stacks - stack.count);
                    stack.count += add;
                    left -= add;
                    given.Add(new Item { guid = stack.guid, bagpos = stack.bagpos, cfgindex = stack.cfgindex, count = add });
                }
                while (left > 0)
                {
                    int pos = ItemRules.FreePos(p);
                    if (pos < 0)
                    {
                        full = true;
                        break;
                    }
                    uint add = System.Math.Min(left, stacks);
                    Item stack = new Item { guid = accounts.NewGuid(), bagpos = pos, cfgindex = item.cfgindex, count = add };
                    p.items.Add(stack);
                    given.Add(new Item { guid = stack.guid, bagpos = pos, cfgindex = stack.cfgindex, count = add });
                    left -= add;
                }
            }
            r.items.Clear();
            r.items.AddRange(given);
            foreach (Gladiatus g in r.glad)
                p.gladiatus.Add(g);
            return r;
        }
    }
}
