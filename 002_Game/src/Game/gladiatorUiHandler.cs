/*
 * Shows one gladiator at a time, with the model for its sex, five equipment icons and its
 * properties, and pages through the player's gladiators. OnEnable rebuilds the id list from the
 * player's data and shows the first entry; next and previous wrap around the list. Pressing an
 * equipment icon marks it and opens the bag on the matching equipment type for the current
 * gladiator. A bag slot update event, attached in Awake and removed in OnDestroy, redraws the
 * current gladiator and tells the bag to refresh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class gladiatorUiHandler : MonoBehaviour {
		
		int m_gladiatorCount;
		/// <summary>
		/// Guids in the order the player's dictionary yields them; capacity is fixed at 100 entries
		/// and only the first m_gladiatorCount are valid.
		/// </summary>
		ulong[] m_gladiatorList = new ulong[100];
		/// <summary>
		/// Equipped guid per body part as last drawn, with 0 for an empty part.
		/// </summary>
		ulong[] m_equipGuidList = new ulong[5];
		
		int m_currentGladiator;
		public GladiatorShow m_gladiatorFemale;
		public GladiatorShow m_gladiatorMale;
		public GladiatorShow m_gladiatorCurrent;
		public GameObject m_spriteHead;
		public GameObject m_spriteBody;
		public GameObject m_spriteArm;
		public GameObject m_spriteLeg;
		public GameObject m_spriteWeapon;
		public GladiatorProperty m_property;
		public GameObject m_spriteSelected;

		public bagUiHandler m_bag;
		public UILabel m_name;

		void Awake()
		{
			Game.bag.onBagSlotUpdate += OnGladiatorEquipChanged;
			m_gladiatorMale.SetSex(1);
			m_gladiatorFemale.SetSex(0);
		}
		
		void OnDestroy()
		{
			Game.bag.onBagSlotUpdate -= OnGladiatorEquipChanged;
		}
		
		void Start () {
			
		}
		
		void Update () {
		
		}

		void AddGladiator(ulong gladiator)
		{
			Debug.Log("add gladiator " + gladiator);
			// Post-increment stores at the current count and then grows it.
			m_gladiatorList[m_gladiatorCount++] = gladiator;
		}

		void OnEnable()
		{
			Debug.Log("gladiator opened");
			// Resetting the count each time the panel opens rebuilds the list from scratch rather
			// than appending to it.
			m_gladiatorCount = 0;
			m_currentGladiator = 0;
			Game.DoUiHelper(true, gameObject);
			Dictionary<ulong, GladiatorData> gladiators = Game.player.getGladiators();
			foreach(KeyValuePair<ulong, GladiatorData> i in gladiators)
			{
				AddGladiator(i.Value.guid);
			}
		

			if(m_gladiatorCount > 0)
			{
				ShowGladiator(m_gladiatorList[0]);
			}
		}

		void OnDisable()
		{
			Game.DoUiHelper(false, gameObject);
			// Clearing the current model makes ShowGladiatorModle do nothing until a gladiator is
			// shown again.
			m_gladiatorCurrent = null;
		}

		public void ShowGladiatorModle(bool toShow)
		{
			if(m_gladiatorCurrent == null)
			{
				return;
			}
			m_gladiatorCurrent.gameObject.SetActive(toShow);
			// On show the animator is put back into idle, with jump and run off.
			if(toShow)
			{
				Animator anim = m_gladiatorCurrent.GetComponent<Animator>();
				anim.SetBool("jump", false);
				anim.SetBool("run", false);
				anim.SetBool("idle", true);
			}
		}

		void SetEquip(GameObject spriteToSet, GladiatorData gd, GladiatorData.BodyPart part)
		{
			// A guid of 0 means the part is empty; the icon is then hidden and the stored guid
			// reset.
			ulong equipId = gd.equipmentItem[(int)part];
			Debug.Log("equip " + equipId + " on " + part);
			if(equipId != 0)
			{
				Equipment eq = Game.bag.GetItemByGuid(equipId) as Equipment;
				string name = eq.data.icon;
				spriteToSet.transform.FindChild("icon").GetComponent<UISprite>().spriteName = name;
				spriteToSet.transform.FindChild("icon").gameObject.SetActive(true);
				spriteToSet.transform.FindChild("back").GetComponent<UISprite>().spriteName = "white";
				m_equipGuidList[(int)part] = equipId;
			}
			else
			{
				spriteToSet.transform.FindChild("icon").gameObject.SetActive(false);
				m_equipGuidList[(int)part] = 0;
			}
		}

		void ShowGladiator(ulong gladiator)
		{
			Debug.Log("show gladiator " + gladiator);
			GladiatorData gd = Game.player.FindGladiator(gladiator);
			// An id the player no longer has leaves the display unchanged.
			if (gd != null)
			{
				m_name.text = gd.name;
				if(gd.sex == 1) //male
				{
					m_gladiatorMale.gameObject.SetActive(true);
					m_gladiatorFemale.gameObject.SetActive(false);
					m_gladiatorCurrent = m_gladiatorMale;
				} else //female
				{
					m_gladiatorMale.gameObject.SetActive(false);
					m_gladiatorFemale.gameObject.SetActive(true);
					m_gladiatorCurrent = m_gladiatorFemale;
				}
				
				// The model receives all the equipment, and the weapon entry is also passed
				// separately.
				m_gladiatorCurrent.SetEquipment(gd.equipment);
				m_gladiatorCurrent.SetWeapon(gd.equipment[(int)GladiatorData.BodyPart.Weapon]);
				
				Animator anim = m_gladiatorCurrent.GetComponent<Animator>();
				anim.SetBool("jump", false);
				anim.SetBool("run", false);
				anim.SetBool("idle", true);
				
				SetEquip(m_spriteHead, gd, GladiatorData.BodyPart.Head);
				SetEquip(m_spriteBody, gd, GladiatorData.BodyPart.Body);
				SetEquip(m_spriteArm, gd, GladiatorData.BodyPart.Arm);
				SetEquip(m_spriteLeg, gd, GladiatorData.BodyPart.Leg);
				SetEquip(m_spriteWeapon, gd, GladiatorData.BodyPart.Weapon);
				m_property.SetData(m_property.gameObject, gd);
			}
		}

		public void NextGladiatorPressed()
		{
			m_currentGladiator++;
			// Wraps forward: with three gladiators, index 2 goes to 3 and then back to 0.
			if(m_currentGladiator >= m_gladiatorCount)
			{
				m_currentGladiator = 0;
			}
			ShowGladiator(m_gladiatorList[m_currentGladiator]);
		}
		
		public void PrevGladiatorPressed()
		{
			m_currentGladiator--;
			// Wraps backward: index 0 goes to -1 and then to m_gladiatorCount - 1.
			if(m_currentGladiator < 0)
			{
				m_currentGladiator = m_gladiatorCount - 1;
			}
			ShowGladiator(m_gladiatorList[m_currentGladiator]);
		}
		
		public void HeadIconPressed()
		{
			// The selection marker is moved onto the pressed icon before the bag opens.
			m_spriteSelected.gameObject.SetActive(true);
			m_spriteSelected.transform.position = m_spriteHead.transform.position;
			m_bag.gameObject.SetActive(true);
			// Head maps to the helmet equipment type; the arm handler below uses bracers and the
			// leg handler uses legguards.
			m_bag.ShowContent((int)Slot.EquipType.Helmet, m_gladiatorList[m_currentGladiator]);
		}
		
		public void BodyIconPressed()
		{
			m_spriteSelected.gameObject.SetActive(true);
			m_spriteSelected.transform.position = m_spriteBody.transform.position;
			m_bag.gameObject.SetActive(true);
			m_bag.ShowContent((int)Slot.EquipType.Body, m_gladiatorList[m_currentGladiator]);
		}
		
		public void ArmIconPressed()
		{
			m_spriteSelected.gameObject.SetActive(true);
			m_spriteSelected.transform.position = m_spriteArm.transform.position;
			m_bag.gameObject.SetActive(true);
			m_bag.ShowContent((int)Slot.EquipType.Bracers, m_gladiatorList[m_currentGladiator]);
		}
		
		public void LegIconPressed()
		{
			m_spriteSelected.gameObject.SetActive(true);
			m_spriteSelected.transform.position = m_spriteLeg.transform.position;
			m_bag.gameObject.SetActive(true);
			m_bag.ShowContent((int)Slot.EquipType.Legguards, m_gladiatorList[m_currentGladiator]);
		}
		
		public void WeaponIconPressed()
		{
			m_spriteSelected.gameObject.SetActive(true);
			m_spriteSelected.transform.position = m_spriteWeapon.transform.position;
			m_bag.gameObject.SetActive(true);
			m_bag.ShowContent((int)Slot.EquipType.Weapon, m_gladiatorList[m_currentGladiator]);
		}

		public void ClosePressed()
		{
			gameObject.SetActive(false);
		}

		void OnGladiatorEquipChanged(int bagpos, ItemBase item)
		{
			// Redraws the gladiator at the current index, then lets the bag update its own view.
			ShowGladiator(m_gladiatorList[m_currentGladiator]);
			m_bag.OnGladiatorEquipChanged();
		}
	}
}
