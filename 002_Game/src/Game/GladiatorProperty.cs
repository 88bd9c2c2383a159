/*
 * Fills a stat panel by looking up named child labels under a given container and writing a
 * gladiator's attack, defence, speed, hit, block, crit, dodge and per-part hp into them as text.
 * Start and Update do nothing.
 */
using UnityEngine;

namespace Game {
    public class GladiatorProperty : MonoBehaviour {

        // Use this for initialization
        void Start () {
	
        }
	
        // Update is called once per frame
        void Update () {
	
        }

        /// <summary>
        /// Each label is found by its exact child name. Transform.FindChild returns null when the
        /// name is missing, so the GetComponent call that follows would throw. The block_value,
        /// crit_value and dodge_rate labels show the block, crit and dodge fields.
        /// </summary>
        public void SetData(GameObject container, GladiatorData gd)
        {
            container.transform.FindChild("attack_n").GetComponent<UILabel>().text = gd.attack.ToString();
            container.transform.FindChild("defence_n").GetComponent<UILabel>().text = gd.defence.ToString();
            container.transform.FindChild("speed_n").GetComponent<UILabel>().text = gd.speed.ToString();
            container.transform.FindChild("hit_n").GetComponent<UILabel>().text = gd.hit.ToString();
            container.transform.FindChild("block_rate_n").GetComponent<UILabel>().text = gd.block_rate.ToString();
            container.transform.FindChild("block_value_n").GetComponent<UILabel>().text = gd.block.ToString();
            container.transform.FindChild("crit_value_n").GetComponent<UILabel>().text = gd.crit.ToString();
            container.transform.FindChild("crit_rate_n").GetComponent<UILabel>().text = gd.crit_rate.ToString();
            container.transform.FindChild("dodge_rate_n").GetComponent<UILabel>().text = gd.dodge.ToString();
            container.transform.FindChild("body_hp_n").GetComponent<UILabel>().text = gd.getPartHp(GladiatorData.BodyPart.Body).ToString();
            container.transform.FindChild("head_hp_n").GetComponent<UILabel>().text = gd.getPartHp(GladiatorData.BodyPart.Head).ToString();
            container.transform.FindChild("arm_hp_n").GetComponent<UILabel>().text = gd.getPartHp(GladiatorData.BodyPart.Arm).ToString();
            container.transform.FindChild("leg_hp_n").GetComponent<UILabel>().text = gd.getPartHp(GladiatorData.BodyPart.Leg).ToString();

        }
    }
}
