/*
 * Loads mission definitions from the "mission" config XML into a dictionary keyed by id. It also
 * numbers the missions within each group in file order. Init must run before GetMission or
 * get_stat, since both dictionaries are created there. The class also keeps a lookup from stat
 * names to Stat values and formats 1 to 99 as Roman numerals.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

namespace Game
{
    public class MissionManager : IManager
    {
        /// <summary>
        /// Missions by id. The first definition of an id wins, and later duplicates are skipped
        /// with a warning.
        /// </summary>
        Dictionary<uint, Mission> missions;

        /// <summary>
        /// Maps the names registered in InitStatEnum to their Stat values.
        /// </summary>
        private Dictionary<string, Stat> _stat_map;

        public MissionManager()
        {
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public Mission GetMission(uint id)
        {
            if (missions.ContainsKey(id))
                return missions[id];
            return null;
        }

        public void Init()
        {
            // Built first, so the stat lookup exists even when the config is missing or fails to
            // parse and Init returns early.
            InitStatEnum();
            TextAsset data = Game.resource.GetConfig("mission");
            if (data == null)
            {
                Debug.LogError("mission data not exist");
                return;
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(data.text);
            }
            catch (System.Exception e)
            {
                Debug.LogError("mission data parse failed:" + e.ToString());
                return;
            }
            // Holds the next 1-based index to hand out for each group id. A group's first mission
            // gets 1, and 2 is stored for the next one.
            Dictionary<uint, uint> group_index_map = new Dictionary<uint, uint>();
            missions = new Dictionary<uint, Mission>();
            try
            {
                // This local list shadows the field, so the dictionary is reached through
                // this.missions below. Every missions element is read, and each of its child nodes
                // becomes one Mission.
                XmlNodeList missions = doc.GetElementsByTagName("missions");
                for (int i = 0; i < missions.Count; ++i)
                {
                    XmlNode child = missions[i].FirstChild;
                    while (child != null)
                    {
                        Mission mission = new Mission(child);
                        // Advanced before the duplicate check, so the continue below still moves
                        // on to the next node.
                        child = child.NextSibling;
                        if (this.missions.ContainsKey(mission.id))
                        {
                            Debug.LogWarning("mission id " + mission.id + " already exist");
                            // A skipped duplicate takes no group index, so indexes within a group
                            // stay consecutive.
                            continue;
                        }
                        this.missions.Add(mission.id, mission);
                        // Example: three missions of group 5 in file order get index 1, 2 and 3,
                        // and 4 is left stored for the group.
                        if (group_index_map.ContainsKey(mission.group))
                        {
                            mission.index = group_index_map[mission.group];
                            group_index_map.Remove(mission.group);
                            group_index_map.Add(mission.group, mission.index + 1);
                        }
                        else
                        {
                            mission.index = 1;
                            group_index_map.Add(mission.group, 2);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // A failure partway through keeps the missions added before it in the dictionary.
                Debug.LogError("mission data load failed:" + e.ToString());
            }
        }

        private void InitStatEnum()
        {
            _stat_map = new Dictionary<string, Stat>();
            register_stat(Stat.STAT_PVE_NEWEST_LEVEL_ID, "pve_newest_level_id", false, false);
            register_stat(Stat.STAT_TOTAL_GLADIATOR_KILL, "total_gladiator_kill", true, false);
            register_stat(Stat.STAT_DAY_TOTAL_GLADIATOR_KILL, "day_total_gladiator_kill", true, true);
            register_stat(Stat.STAT_TOTAL_GLADIATOR_BODY_DESTROY, "total_gladiator_body_destroy", true, false);
            register_stat(Stat.STAT_DAY_TOTAL_GLADIATOR_BODY_DESTROY, "day_total_gladiator_body_destroy", true, true);
            register_stat(Stat.STAT_TOTAL_GLADIATOR_HEAD_DESTROY, "total_gladiator_head_destroy", true, false);
            register_stat(Stat.STAT_DAY_TOTAL_GLADIATOR_HEAD_DESTROY, "day_total_gladiator_head_destroy", true, true);
            register_stat(Stat.STAT_TOTAL_GLADIATOR_ARM_DESTROY, "total_gladiator_arm_destroy", true, false);
            register_stat(Stat.STAT_DAY_TOTAL_GLADIATOR_ARM_DESTROY, "day_total_gladiator_arm_destroy", true, true);
            register_stat(Stat.STAT_TOTAL_GLADIATOR_LEG_DESTROY, "total_gladiator_leg_destroy", true, false);
            register_stat(Stat.STAT_DAY_TOTAL_GLADIATOR_LEG_DESTROY, "day_total_gladiator_leg_destroy", true, true);
            register_stat(Stat.STAT_TOTAL_PVP_COUNT, "total_pvp_count", true, false);
            register_stat(Stat.STAT_DAY_TOTAL_PVP_COUNT, "day_total_pvp_count", true, true);
            register_stat(Stat.STAT_TOTAL_PVP_WIN_COUNT, "total_pvp_win_count", true, false);
            register_stat(Stat.STAT_DAY_TOTAL_PVP_WIN_COUNT, "day_total_pvp_win_count", true, true);
            register_stat(Stat.STAT_TOTAL_PVE_COUNT, "total_pve_count", true, false);
            register_stat(Stat.STAT_DAY_TOTAL_PVE_COUNT, "day_total_pve_count", true, true);
            register_stat(Stat.STAT_TOTAL_PVE_WIN_COUNT, "total_pve_win_count", true, false);
            register_stat(Stat.STAT_DAY_TOTAL_PVE_WIN_COUNT, "day_total_pve_win_count", true, true);
        }

        private void register_stat(Stat s, string name, bool added, bool day_clean)
        {
            _stat_map.Add(name, s);
        }

        /// <summary>
        /// Unknown names map to Stat.STAT_INVALID instead of throwing.
        /// </summary>
        public Stat get_stat(string name)
        {
            if (_stat_map.ContainsKey(name))
                return _stat_map[name];
            return Stat.STAT_INVALID;
        }

        static string[] rome_number = new string[11] { string.Empty, "Ⅰ", "Ⅱ", "Ⅲ", "Ⅳ", "Ⅴ", "Ⅵ", "Ⅶ", "Ⅷ", "Ⅸ", "Ⅹ" };
        static string[] rome_number_ten = new string[11] { string.Empty, "Ⅹ", "ⅩⅩ", "ⅩⅩⅩ", "ⅩⅬ", "Ⅼ", "ⅬⅩ", "ⅬⅩⅩ", "ⅬⅩⅩⅩ", "ⅩⅭ", "Ⅽ" };
        public string GetRomeNumber(uint idx)
        {
            // Values outside 1 to 99 give an empty string.
            if (idx < 1 || idx > 99)
                return string.Empty;
            // Tens and units are looked up separately. For 42 this is rome_number_ten[4] +
            // rome_number[2]. For 10 it is the tens entry followed by the empty units entry.
            return rome_number_ten[idx / 10] + rome_number[idx % 10];
        }
    }
}
