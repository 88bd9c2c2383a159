/*
 * Builds PvP reward tables from XML and orders item lists. A level holds reward tiers, and each
 * tier covers a start..end range and lists the items it grants, with currency attributes turned
 * into items. Two comparers sort ItemBase lists with newly gained items first, then by config id,
 * and finally by guid.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Game
{
    public class pvp_reward_item
    {
        public uint id;
        public uint count;

        public pvp_reward_item(uint i, uint c)
        {
            id = i; count = c;
        }

        public pvp_reward_item(XmlNode data)
        {
            id = Convert.ToUInt32(data.Attributes["id"].Value);
            count = Convert.ToUInt32(data.Attributes["count"].Value);
        }
    }

    public class pvp_reward
    {
        public uint start;
        public uint end;
        public List<pvp_reward_item> items;

        public pvp_reward(XmlNode data)
        {
            start = Convert.ToUInt32(data.Attributes["start"].Value);

            // A missing or empty end attribute makes the tier open-ended, with uint.MaxValue as
            // its upper bound.
            if (data.Attributes["end"] != null && data.Attributes["end"].Value != string.Empty)
            {
                end = Convert.ToUInt32(data.Attributes["end"].Value);
            }
            else
            {
                end = uint.MaxValue;
            }

            items = new List<pvp_reward_item>();
            // Diamonds and coin are added as items with the fixed ids 888 and 666, ahead of any
            // child item elements.
            if (data.Attributes["diamonds"] != null)
            {
                uint diamond = Convert.ToUInt32(data.Attributes["diamonds"].Value);
                items.Add(new pvp_reward_item(888, diamond));
            }
            if (data.Attributes["coin"] != null)
            {
                uint coin = Convert.ToUInt32(data.Attributes["coin"].Value);
                items.Add(new pvp_reward_item(666, coin));
            }

            // Each child node is read as an item element with id and count attributes.
            for (XmlNode child = data.FirstChild; child != null; child=child.NextSibling)
            {
                items.Add(new pvp_reward_item(child));
            }
        }
    }

    public class pvp_reward_level
    {
        public uint id;
        public List<pvp_reward> rewards;

        public pvp_reward_level(XmlNode data)
        {
            id = Convert.ToUInt32(data.Attributes["id"].Value);

            rewards = new List<pvp_reward>();

            // Each child node becomes one reward tier, kept in document order.
            for (XmlNode child = data.FirstChild; child != null; child = child.NextSibling)
            {
                rewards.Add(new pvp_reward(child));
            }
        }
    }

    public class ItemBase
    {
        public ulong guid;     //unique id. generate by server
        public int bagpos;
        public ItemData data;
        public bool newGain = false;

        public virtual uint sellcoin { get { return 0; } }
    }

    public class ItemCfgIdxCompare : System.Collections.Generic.IComparer<ItemBase>
    {
        public int Compare(ItemBase x, ItemBase y)
        {
            if (x.newGain != y.newGain)
            {
                return x.newGain ? -1 : 1;
            }
            if (x.data.id != y.data.id)
            {
                // Ids in the same thousand-block sort higher first, and ids in different blocks
                // sort lower first. For example, 1005 precedes 1002 (y-x is -3), and 1005 precedes
                // 2001 (x-y is -996).
                if (y.data.id / 1000 == x.data.id / 1000)
                    return (int)(y.data.id - x.data.id);

                return (int)(x.data.id - y.data.id);
            }

            // Equal ids fall back to guid, with the larger guid first.
            return y.guid == x.guid ? 0 : ((y.guid > x.guid) ? 1 : -1);
        }
    }
    public class ItemCompare : System.Collections.Generic.IComparer<ItemBase>
    {
        public int Compare(ItemBase x, ItemBase y)
        {
            if (x.newGain != y.newGain)
            {
                return x.newGain ? -1 : 1;
            }
            if (y.data.id != x.data.id)
            {
                // Higher ids sort first here, without the thousand-block grouping.
                return (int)(y.data.id - x.data.id);
            }

            return y.guid == x.guid ? 0 : ((y.guid > x.guid) ? 1 : -1);
        }
    }
}
