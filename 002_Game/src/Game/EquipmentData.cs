/*
 * Parses equipment configuration from an XML node's children. An "equip" child supplies the
 * display value, body part and wear, and a "modify" child lists the properties that generated
 * equipment rolls. Node order matters, because part-specific armor HP properties are offset by the
 * part type, which is set only when the equip node is read.
 */
using System.Xml;

using Beltefen;
namespace Game
{
    public class EquipmentData : ItemData
    {
        public struct GenProperty
        {
            public GladiatusPropertyType    type;
            public uint                     maxValue;
        }

        public Gladiatus.EquipmentType  type;
        public int                      show;
        public uint                     wear;
        public GenProperty[]            genProperties;
        
        public EquipmentData(XmlNode data):
            base(data) {

            XmlNode node = data.FirstChild;

            for (; node != null; node=node.NextSibling) {
                if (node.Name == "equip") {
                    this.show = System.Convert.ToInt32(node.Attributes["show"].Value);

                    string part_name = node.Attributes["part"].Value;

                    switch (part_name) {

                        case "head":
                            this.type = Gladiatus.EquipmentType.EQUIPMENT_HEAD;
                        break;

                        case "body":
                            this.type = Gladiatus.EquipmentType.EQUIPMENT_BODY;
                        break;

                        case "arm":
                            this.type = Gladiatus.EquipmentType.EQUIPMENT_ARM;
                        break;

                        case "leg":
                            this.type = Gladiatus.EquipmentType.EQUIPMENT_LEG;
                        break;

                        case "weapon":
                            this.type = Gladiatus.EquipmentType.EQUIPMENT_WEAPON;
                        break;

                        default:
                            UnityEngine.Debug.LogError("equipment " + this.id + " data have unknown part name " + part_name);
                        // This return exits the constructor, so later siblings such as modify are
                        // skipped and genProperties can stay null.
                        return;
                    }

                    // Wear is the second comma-separated field, so "10,50" gives 50; a value with
                    // no comma throws.
                    this.wear = System.Convert.ToUInt32(node.Attributes["wear"].Value.Split(',')[1]);

                } else if (node.Name == "modify") {
                    XmlNode child = node.FirstChild;
                    // The array is sized from the grandchild count, so the modify node's first
                    // child must hold every property entry.
                    this.genProperties = new GenProperty[child.ChildNodes.Count];
                    child = child.FirstChild;

                    for (int i = 0;child != null;i++, child=child.NextSibling) {
                        this.genProperties[i] = new GenProperty();
                        this.genProperties[i].type = Game.creative.GetPropertyType(child.Attributes["name"].Value);

                        if (this.genProperties[i].type == GladiatusPropertyType.PART_ARMOR_HP_0) {
                            // Adding the part's enum value moves the type to the matching per-part
                            // HP property, so part types and these property types must stay in the
                            // same order.
                            this.genProperties[i].type += (int)this.type;
                        }

                        this.genProperties[i].maxValue = System.Convert.ToUInt32(child.Attributes["value"].Value.Split(',')[1]);
                    }
                }
            }
        }
    }
}
