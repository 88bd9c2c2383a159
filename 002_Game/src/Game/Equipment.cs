/*
 * Represents one piece of equipment, either rebuilt from a network item record or generated from
 * configuration data. The network constructor copies guid, bag slot and wear, keeps each extended
 * property and totals their sell value into the coin that sellcoin returns. The generating
 * constructor makes an unplaced item (guid 0, bagpos -1) with full wear, rolled properties and
 * zero sell value.
 */
using System.Collections.Generic;
using dorvaVik.Network;

namespace Game
{
    using Beltefen;

    public class Equipment : ItemBase {

        public uint wear;
        public uint max_wear;

        public List<Beltefen.Item.EquipProp> props;
        private uint coin;

        public Equipment(Beltefen.Item e):
            base() {

            this.guid = e.guid;
            this.bagpos = e.bagpos;
            this.wear = e.wear;
            this.max_wear = e.max_wear;

            float _coin = 0;
            this.props = new List<Beltefen.Item.EquipProp>();

            foreach (Beltefen.Item.EquipProp ep in e.extend) {
                // The sell value is the sum of each property's per-type rate times its value,
                // truncated to uint afterwards. Rates 1.5 and 2 with values 10 and 3 give 21.
                _coin += Game.creative.GetPropertySellValue(ep.type) * ep.value;
                this.props.Add(ep);
            }

            this.coin = (uint)_coin;

            // If the looked-up data is not EquipmentData, the as cast leaves data null, and
            // equipData then returns null.
            this.data = Game.itemmgr.GetItemData(e.cfgindex) as EquipmentData;
        }

        public Equipment(EquipmentData ed, LFSR113 rng):
            base() {

            this.guid       = 0;
            this.bagpos     = (int)-1;
            this.wear       = ed.wear;
            this.max_wear   = ed.wear;
            this.props      = new List<Beltefen.Item.EquipProp>();

            for (int i = 0;i < ed.genProperties.Length;i++) {
                Beltefen.Item.EquipProp ep = new Beltefen.Item.EquipProp();
                ep.type = ed.genProperties[i].type;
                ep.value = ed.genProperties[i].maxValue + rng.rgen(0,5);
                this.props.Add(ep);
            }

            this.coin       = 0;
            this.data       = ed;
        }

        public EquipmentData equipData {
            get {
                return this.data as EquipmentData;
            }
        }
        
        public override uint sellcoin {
            get {
                return this.coin;
            }
        }
    }
}
