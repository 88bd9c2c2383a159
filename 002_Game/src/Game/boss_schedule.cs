/*
 * Describes one scheduled boss event read from an XML element: its boss, weekday, time window,
 * display text and art, plus the gladiator found for that boss.
 */
using System;
using System.Xml;

namespace Game
{
    public class boss_schedule
    {
        public uint id;
        public uint bossid;
        public uint start_day;		//day of week
        public uint start_time;		//track from 4:00am, unit by minute
        public uint duration;		//unit by min
        public string desc;			//obscure message to notice player
        public string icon;
        public string background;
        public string battle_filed;
        public pve_gladiator glad;

        public boss_schedule(XmlNode data)
        {
            // Every attribute is required: a missing one makes the .Value access throw, and
            // Convert.ToUInt32 throws on non-numeric text.
            id = Convert.ToUInt32(data.Attributes["id"].Value);
            bossid = Convert.ToUInt32(data.Attributes["boss"].Value);
            start_day = Convert.ToUInt32(data.Attributes["start_day"].Value);
            start_time = Convert.ToUInt32(data.Attributes["start_time"].Value);
            duration = Convert.ToUInt32(data.Attributes["duration"].Value);
            desc = data.Attributes["desc"].Value;
            icon = data.Attributes["icon"].Value;
            background = data.Attributes["background"].Value;
            battle_filed = data.Attributes["battle_field"].Value;
            // Resolves the gladiator through Game.arena once, at load, so it must follow the
            // parsing of bossid.
            glad = Game.arena.GetPveGladiator(bossid);
        }
    }
}
