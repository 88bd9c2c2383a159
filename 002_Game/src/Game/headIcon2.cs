/*
 * Builds a gladiator's head portrait from the four NGUI sprites in parts: face, hair, beard and
 * helmet, in that index order. SetData chooses either a single boss face scaled to fit, or the
 * layered path. On the layered path, Set loads each part by sex and id, and Verify places it from
 * a per-sex location table. Hair and helmet sprites that overlap the 56-pixel head square are
 * replaced by a copy cropped to the overlap.
 */
using UnityEngine;

namespace Game {
  public class headIcon2 : MonoBehaviour {
    private Vector2[] location;
    public UI2DSprite[] parts = new UI2DSprite[4];

    private Vector3 faceOffset = Vector3.zero;

    /// <summary>
    /// Target positions per sex, indexed like parts. Verify subtracts each sprite's own pivot
    /// anchor from these to get the part's local position.
    /// </summary>
    public static Vector2[] f_location = new Vector2[]{new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(0f, 0f), new Vector2(-12.15f, -0.02f)};
    public static Vector2[] m_location = new Vector2[]{new Vector2(0f, 0f), new Vector2(0f, -1.7f), new Vector2(-0.78f, -0.15f), new Vector2(-16.01f, 1.1f)};

    private static Rect headRect = new Rect(-28.0f, -28.0f, 56.0f, 56.0f);
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    public void SetBossFace(uint sex) {
      // sex - 1 is zero-padded to three digits, so sex 3 loads Boss/face_boss_002.
      string f = "face_boss_" + string.Format("{0:d3}", sex - 1);
      Game.resource.AssignSprite("Boss/" + f, "face", parts[0]);

      if (parts[0].sprite2D != null) // 调整Boss头像大小，与普通头像一致
      {
        Rect r = parts[0].sprite2D.textureRect;
        // The larger ratio fits the sprite inside 56 by 56 and keeps its aspect: a 112 by 84
        // texture rect gives scale 2 and a 56 by 42 widget.
        float scale = Mathf.Max(r.width / 56.0f, r.height / 56.0f);
        parts[0].width = (int)(r.width / scale);
        parts[0].height = (int)(r.height / scale);
      }

      parts[1].sprite2D = null;
      parts[2].sprite2D = null;
      parts[3].sprite2D = null;
    }

    public void SetData(pve_gladiator g) {
      // A face id of 0 selects the boss portrait, which takes its id from sex. Otherwise even sex
      // values use the f assets and odd ones the m assets.
      if (g.face == 0) {
        SetBossFace(g.sex);
      } else {
        Set(g.sex % 2 == 0 ? "f" : "m", g.face, g.hair, g.beard, g.helmet);
      }
    }

    public void SetData(GladiatorData g) {
      if (g.outline[0] == 0) {
        SetBossFace((uint)g.sex);
      } else {
        Set((g.sex % 2 == 0) ? "f" : "m", (uint)g.outline[0], (uint)g.outline[1], (uint)g.outline[2], (uint)g.equipment[1]);
      }
    }

    private void Set(string sex, uint face, uint hair, uint beard, uint helmet) {
      if(helmet!=0)//防具有枚举值，但是图片定义没有，暂时修改为不显示假发
        hair = 0;
      SetShow(parts[0], "face", face,sex);
      SetShow(parts[1], "hair", hair, sex);
      SetShow(parts[2], "beard", beard, sex);
      SetShow(parts[3], "helmet", helmet, sex);

      location = (sex == "f") ? f_location : m_location;

      Verify(0);
      Verify(1);
      Verify(2);
      Verify(3);
    }

    private void SetShow(UI2DSprite sprite, string name, uint id, string strSex) {
      // Builds names such as hair_m_5 or Equip/helmet_f_3; only the helmet comes from the Equip
      // folder.
      var part_name = name=="helmet" ? "Equip/helmet_" : name + "_";
      var spr = part_name + strSex + "_" + id;
      Game.resource.AssignSprite(spr, name, sprite);
    }

    private void Verify(int idx) {
      if (parts[idx].sprite2D == null)
        return;

      Sprite sprite = parts[idx].sprite2D;
      Vector2 spritePivot = this.GetPivot(sprite);
      // Turns the pivot into pixels (extents times 200 is the full size at 100 pixels per unit)
      // and measures it from the centre of the texture rect, after removing the trim offset.
      Vector2 anchor = new Vector2(
        spritePivot.x * sprite.bounds.extents.x * 200f
        - sprite.textureRectOffset.x - 0.5f * sprite.textureRect.width,
        spritePivot.y * sprite.bounds.extents.y * 200f
        - sprite.textureRectOffset.y - 0.5f * sprite.textureRect.height
      );

      Vector2 loc = location[idx];

      Vector2 offset = loc - anchor;

      if (idx == 0) {
        faceOffset = -offset;
      } else {
        if (idx == 1 || idx == 3) {
          Vector2 pos = offset;
          Rect r = parts[idx].sprite2D.textureRect;
          Rect part_rect = new Rect(pos.x - r.width / 2, pos.y - r.height / 2, r.width, r.height);

          // Strict comparisons, so a rect that only touches the head square on an edge keeps its
          // full size.
          if (headRect.xMax > part_rect.xMin && headRect.xMin < part_rect.xMax &&
              headRect.yMax > part_rect.yMin && headRect.yMin < part_rect.yMax) {
            Rect overlap = new Rect();
            overlap.xMin = headRect.xMin > part_rect.xMin ? headRect.xMin : part_rect.xMin;
            overlap.xMax = headRect.xMax < part_rect.xMax ? headRect.xMax : part_rect.xMax;
            overlap.yMin = headRect.yMin > part_rect.yMin ? headRect.yMin : part_rect.yMin;
            overlap.yMax = headRect.yMax < part_rect.yMax ? headRect.yMax : part_rect.yMax;

            // Example: a 40 by 40 part centred at (0, 20) spans y 0 to 40. The overlap spans y 0
            // to 28, so diffpos.y is -6 and a 40 by 28 region is cut from the texture.
            Vector2 diffpos = overlap.center - part_rect.center;
            Vector2 imagepos = r.center + diffpos;
            parts[idx].sprite2D = Sprite.Create(parts[idx].sprite2D.texture, new Rect(imagepos.x - overlap.width / 2, imagepos.y - overlap.height / 2, overlap.width, overlap.height), new Vector2(0.5f, 0.5f), 100);
            parts[idx].width = (int)parts[idx].sprite2D.textureRect.width;
            parts[idx].height = (int)parts[idx].sprite2D.textureRect.height;

            offset += diffpos + 0.5f * parts[idx].sprite2D.textureRectOffset;
          } else {
            parts[idx].width = (int)parts[idx].sprite2D.textureRect.width;
            parts[idx].height = (int)parts[idx].sprite2D.textureRect.height;
          }
        }

        parts[idx].transform.localPosition = new Vector3(offset.x, offset.y, 0.0f);
      }
    }

    private Vector2 GetPivot(Sprite s) {
      // Normalised pivot from the position of the bounds centre: a centre at the origin gives 0.5,
      // and a centre equal to the extents gives 0.
      float pivotx = 0.5f - s.bounds.center.x / s.bounds.extents.x * 0.5f;
      float pivoty = 0.5f - s.bounds.center.y / s.bounds.extents.y * 0.5f;
      return new Vector2(pivotx, pivoty);
    }
  }
}
