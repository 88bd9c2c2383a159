/*
 * Builds a decoration item's data from an XML node: its price, currency type and resource name,
 * plus a DecorateType derived from the id.
 */
using System.Xml;
using Beltefen;

namespace Game
{
    public class DecorateData : ItemData
    {
        public int money_type;
        public int money;
        public string res;
        public DecorateType type;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DecorateData"/> class.
        /// </summary>
        public DecorateData(XmlNode data):
            base(data)
        {
            this.money_type = System.Convert.ToInt32(data.Attributes["money_type"].Value);
            this.money      = System.Convert.ToInt32(data.Attributes["money_buy"].Value);
            this.res        = data.Attributes["res"].Value;
            // The id's hundred-thousands part, offset by 40, gives the type, so id 4100005 gives
            // 41 and type value 1.
            int type    = (int)(this.id / 100000);
            this.type   = (DecorateType)(type - 40);
        }
    }
}
