/*
 * Each market card shows one slave, offers to buy it, and folds its secondary properties in and
 * out. SetSlaveData fills in the name, sex icons, properties and portrait, sets a price from
 * quality, and keeps the guid that TryClear compares and BuySlave receives. Expanding runs a
 * height tween, and the secondary block appears only once the tween reports completion. Collapsing
 * hides that block at once.
 */
using System;
using UnityEngine;

namespace Game
{
	public class slaveInMarket : MonoBehaviour {
		public TweenHeight backGroundTweener;
		public UIWidget secondryProperty;
		public UITexture arrowSprite;

		public GameObject title;
		public GameObject property;
		public GameObject propertyExtend;

		public UITexture gladiatorPicture;
		public UILabel gladiatorPrice;

		private bool expanded;
		private ulong guid;
		private string slave_name;
		private uint price;
		private Beltefen.Quality quality;
		
		public slavePropertyHandler propAttack;
		public slavePropertyHandler propDefence;
		public slavePropertyHandler propSpeed;
		public slavePropertyHandler[] propHp = new slavePropertyHandler[4];
		
		void Start()
		{
			// Zero duration makes the first tween jump straight to its state; clicks then set a
			// half-second duration.
			backGroundTweener.duration = 0f;
		}
		
		void Update () {
			
		}
		
		public void OnArrowClicked()
		{
			backGroundTweener.duration = 0.5f;
			// The play direction comes from the state before the toggle, so an expanded card plays
			// back to its collapsed height.
			backGroundTweener.Play(expanded);
			expanded = !expanded;
			if(expanded)
				arrowSprite.flip = UITexture.Flip.Vertically;
			else
			{
				secondryProperty.gameObject.SetActive(false);
				arrowSprite.flip = UITexture.Flip.Nothing;
			}
		}
		
		public void OnTweenFinished()
		{
			if(expanded)
			{
				secondryProperty.gameObject.SetActive(true);
			}
		}
		
		public void SetSlaveData(GladiatorData gd)
		{
			guid = gd.guid;
			slave_name = gd.name;
			gameObject.SetActive (true);
			// The quality colour tag opens before the name and "[-]" closes it.
			title.transform.FindChild("name").GetComponent<UILabel>().text = Game.creative.GetQualityColor(gd.quality) + gd.name + "[-]";
			// sex 1 shows the male icon and 0 the female icon; any other value shows neither.
			title.transform.FindChild("male").gameObject.SetActive(gd.sex == 1);
			title.transform.FindChild("female").gameObject.SetActive(gd.sex == 0);

			propAttack.SetData(Beltefen.GladiatusPropertyType.ATTACK,gd);
			propDefence.SetData(Beltefen.GladiatusPropertyType.DEFENCE, gd);
			propSpeed.SetData(Beltefen.GladiatusPropertyType.SPEED, gd);
			
			for(int i=0; i<4; i++)
			{
                // Relies on the four HP property types being consecutive starting at PART_HP_0.
                propHp[i].SetData((Beltefen.GladiatusPropertyType)(int)(Beltefen.GladiatusPropertyType.PART_HP_0 + i), gd);
			}

			quality = gd.quality;
			// Price is 500 per quality step, counted from one: quality value 0 costs 500 and value
			// 2 costs 3 * 500 = 1500.
			price = (uint)((int)gd.quality + 1) * 500;
			gladiatorPrice.text = price.ToString();

			string file;
			if(gd.sex == 1)
			{
				file = "Slave/Man";
			}
			else
			{
				file = "Slave/Woman";
			}
			// The second outline entry picks the portrait and is appended to the sex folder path,
			// so sex 1 with entry 3 loads "Slave/Man3".
			int idx = gd.outline[1];
			Game.resource.AssignTexture(file + idx, gladiatorPicture);
		}
		
		public bool TryClear(ulong guidToClear)
		{
			if(guidToClear != guid)
			{
				return false;
			}
			return true;
		}
		
		public void RealClear()
		{
			gameObject.SetActive (false);
		}

		/// <summary>
		/// Checks run in order: guide veto, warrior count at its maximum, then coin balance; the
		/// confirm dialog appears only when all of them pass.
		/// </summary>
		public void OnBuyGladiatorClicked()
		{
			if(Game.guide != null && !Game.guide.OnGuideEvent(GuideEvent.GE_COIN_COST, price.ToString()))
				return;
			if(Game.player.GetGladiatorTypeCount(Beltefen.Gladiatus.Type.WARRIOR) >= Game.player.GetMaxGladiator(Beltefen.Gladiatus.Type.WARRIOR))
			{
				Game.MsgBox ("奴隶购买", "已到达最大角斗士数，请转职为其他职业后再来购买。", Game.MessageType.INFO, null, "确定");
				return;
			}
			if(price > Game.player.coin)
			{
				Game.MsgBoxWithMoney("奴隶购买", "购买奴隶[-]" + Game.creative.GetQualityColor(quality) + slave_name + "[-]" + MessageBox.DefaultColor + "需要花费", "当前金币不足，无法购买。", Game.MessageType.INFO, Game.MoneyType.COIN, price, null, "确定");
				return;
			}
			Game.MsgBoxWithMoney("奴隶购买", "购买奴隶[-]" + Game.creative.GetQualityColor(quality) + slave_name + "[-]" + MessageBox.DefaultColor + "需要花费", "是否购买？", Game.MessageType.ASK, Game.MoneyType.COIN, price, OnBuyDialogClicked, "确定");
		}

		void OnBuyDialogClicked(MessageBox.ButtonType type)
		{
			if(type == MessageBox.ButtonType.YES)
				Game.player.BuySlave(guid);
		}
	}
}
