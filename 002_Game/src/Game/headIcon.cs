/*
 * Builds a layered head portrait from face, hair, beard and helmet sprites. Both SetData overloads
 * reduce their source to a sex prefix and four ids. Set loads each layer by a name built from
 * layer, sex and id, then verifySize sizes each sprite from its source rect times scale and places
 * it by its pivot plus per-layer offsets.
 */
using UnityEngine;

namespace Game
{
    public class headIcon : MonoBehaviour
    {
        public UI2DSprite spriteFace;
        public UI2DSprite spriteBeard;
        public UI2DSprite spriteHair;
        public UI2DSprite spriteHelmet;

        public bool male = true;
        public float scale = 1;
        public Vector2 offset = new Vector2();

        /// <summary>
        /// Sizes s to its sprite's pixel rect times scale. When move is true, it shifts s by the
        /// sprite pivot in pixels plus the given offsets, all scaled, and then adds the panel
        /// offset; with move false, only the panel offset applies. For example, a bounds centre x
        /// of 0.25 and extents x of 0.5 give a pivotx of 0.25, so a 100-pixel-wide sprite at scale
        /// 1 sits at 25 + offsetx + offset.x. It returns early if no sprite is assigned.
        /// </summary>
        void verifySize(UI2DSprite s, float offsetx, float offsety, bool move=true)
        {
            if (s.sprite2D == null) return;

            Bounds b = s.sprite2D.bounds;
            float pivotx = b.center.x / b.extents.x / 2;
            float pivoty = b.center.y / b.extents.y / 2;

            float ptu = s.sprite2D.rect.width / b.size.x;

            Debug.Log("sprite name " + s.name + " pivot " + pivotx + "," + pivoty + " ptu " +ptu);
            s.width = (int)(s.sprite2D.rect.width * scale);
            s.height = (int)(s.sprite2D.rect.height * scale);
            s.transform.localPosition = new Vector3((move ? s.sprite2D.rect.width * pivotx + offsetx : 0) * scale + offset.x, (move?s.sprite2D.rect.height * pivoty + offsety : 0) * scale + offset.y, 0);
        }

        /// <summary>
        /// Logs the sprite geometry, then sizes s to its unscaled texture rect without moving it.
        /// </summary>
        void DisplaySpriteInfo(UI2DSprite s)
        {
            Debug.Log("sprite name " + s.name + " offset " + s.sprite2D.textureRectOffset + " trect " + s.sprite2D.textureRect + " rect " + s.sprite2D.rect + " bounds " + s.sprite2D.bounds);

            Bounds b = s.sprite2D.bounds;
            float pivotx = -b.center.x / b.extents.x / 2 + 0.5f;
            float pivoty = -b.center.y / b.extents.y / 2 + 0.5f;

            float ptu = s.sprite2D.textureRect.width / b.size.x;

            Debug.Log("sprite name " + s.name + " pivot " + pivotx + "," + pivoty + " ptu " + ptu);
            s.width = (int)s.sprite2D.textureRect.width;
            s.height = (int)s.sprite2D.textureRect.height;
        }

		// Use this for initialization
		void Start ()
        {
        }
		
		// Update is called once per frame
		void Update () {
		
		}

        public void SetData(pve_gladiator g)
        {
            // A sex of 0 maps to the f prefix; any other value maps to m.
            Set(g.sex== 0? "f" : "m", g.face, g.hair, g.beard, g.helmet);
        }

        /// <summary>
        /// Reads the face, hair and beard ids from the outline array by GladiatorShow.Outline
        /// index.
        /// </summary>
        public void SetData(GladiatorData g)
        {
            // The helmet slot reads the EQUIPMENT_HEAD equipment entry.
            Set(g.sex == 0 ? "f" : "m", (uint)g.outline[(int)GladiatorShow.Outline.Face], (uint)g.outline[(int)GladiatorShow.Outline.Hair], (uint)g.outline[(int)GladiatorShow.Outline.Beard], (uint)g.equipment[(int)Beltefen.Gladiatus.EquipmentType.EQUIPMENT_HEAD]);
        }

        void Set(string sex, uint face, uint hair, uint beard, uint helmet)
        {
            // Any nonzero helmet replaces the hair id with 0, so the hair layer loads its id-0
            // sprite.
            if (helmet != 0) hair = 0;
            male = sex == "m";
            SetShow(spriteFace, "face", face, sex);
            SetShow(spriteHair, "hair", hair, sex);
            SetShow(spriteBeard, "beard", beard, sex);
            SetShow(spriteHelmet, "helmet", helmet, sex);
            // The face is sized but kept at the panel offset; the other layers are placed by their
            // pivots and offsets.
            verifySize(spriteFace, 0, 0, false);
            verifySize(spriteBeard, 0, 0);
            // Per-layer offsets differ between male and female art, chosen by the male field,
            // which follows the sex passed in.
            verifySize(spriteHair, (male ? 0 : 2), (male ? -2 : -1));
            verifySize(spriteHelmet, (male ? -17 : -13), (male ? 1 : -2));
        }

        void SetShow(UI2DSprite sprite, string name, uint id, string strSex)
        {
            // Helmets load from equipment_ names and other layers from their own name; for
            // example, hair with sex m and id 3 gives hair_m_3, and helmet 12 with sex f gives
            // equipment_f_12.
            string prefix = name == "helmet" ? "equipment_" : name + "_";
            string nameSprite = prefix + strSex + "_" + id;
            Game.resource.AssignSprite(nameSprite, name, sprite);
        }
    }
}
