/*
 * Fills a gladiator statistics board with up to five skill slots, each showing an icon and a
 * count, and with one label per body part showing armor|hp, tinted by state. It also shows the
 * gladiator's name wrapped in its quality color. ShowValue reads each part's hp and armor from
 * GladiatorData and passes them to SetValue, which picks the label that matches the part.
 */
using UnityEngine;

namespace Game{
public class statisticBoard : statisticBoardBase
{
	public UITexture[]		Slot = new UITexture[5];
	public UILabel[]		SlotLabel = new UILabel[5];

	public UILabel			HeadValue;
	public UILabel			BodyValue;
	public UILabel			ArmValue;
	public UILabel			LegValue;
	public UILabel			Name;

	public UIPanel			Panel;

	public UIWidget			noticeHelper;

	public override	void		SetIcon(int idx, string icon, int count)
	{
		// An index at or beyond Slot.Length is ignored; a null icon hides the slot and blanks its
		// count text.
		if (idx < Slot.Length)
		{
			if (icon == null)
			{
				Slot[idx].gameObject.SetActive(false);
				SlotLabel[idx].text = null;
				return;
			}
			Slot[idx].gameObject.SetActive(true);
			SlotLabel[idx].gameObject.SetActive(true);
			Game.resource.AssignTexture("Skill/" + icon, Slot[idx]);
			SlotLabel[idx].text = count.ToString();
		}
	}

	public override	void		ShowValue(GladiatorData gd)
	{
		for (int i = 0; i < 5; i++)
		{
			int total = 0;
			int hp = gd.getPartHp((GladiatorData.BodyPart)i, out total);
			int armor_total = 0;
			int armor_hp = gd.getPartArmorHp((GladiatorData.BodyPart)i, out armor_total);
			SetValue((GladiatorData.BodyPart)i, armor_hp, armor_total, hp, total);
		}
		Name.text = Game.creative.GetQualityColor(gd.quality) + gd.name + "[-]";
	}

	public override	void		Reset()
	{
		SetValue(GladiatorData.BodyPart.Body, 0, 0, 0, 0);
		SetValue(GladiatorData.BodyPart.Head, 0, 0, 0, 0);
		SetValue(GladiatorData.BodyPart.Arm, 0, 0, 0, 0);
		SetValue(GladiatorData.BodyPart.Leg, 0, 0, 0, 0);
	}

	void SetValue(GladiatorData.BodyPart part, int armor, int armor_max, int hp, int hp_max)
	{
		UILabel label = null;
		// Only Head, Body, Arm and Leg have labels; any other part value leaves label null, so
		// that part is skipped.
		switch(part)
		{
		case GladiatorData.BodyPart.Head:
			label = HeadValue;
			break;

		case GladiatorData.BodyPart.Body:
			label = BodyValue;
			break;

		case GladiatorData.BodyPart.Arm:
			label = ArmValue;
			break;

		case GladiatorData.BodyPart.Leg:
			label = LegValue;
			break;
		}

		if(label != null)
		{
			// An hp of 0 gives gray and an armor of 0 gives red before the ratio is checked.
			// Otherwise a ratio between 0.3 and 0.8 gives green, above 0.8 white and below 0.3
			// yellow, while exactly 0.3 or 0.8 keeps the previous color; for example, 50 of 100
			// armor gives 0.5, which is green.
			float ratio = (float)armor / (float)armor_max;
            if (hp == 0)
            {
                label.color = Color.gray;
            }
			else if( armor == 0)
			{
				label.color = Color.red;
			}
			else if(ratio < 0.8 && ratio > 0.3)
			{
				label.color = Color.green;
			}
			else if (ratio > 0.8)
			{
				label.color = Color.white;
			}
			else if (ratio < 0.3)
			{
				label.color = Color.yellow;
			}
			label.text = armor.ToString() + "|" + hp.ToString();
		}
	}

	public void OnMoveOver()
	{
	}
}

}
