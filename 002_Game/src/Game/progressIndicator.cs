/*
 * Shows each gladiator in a battle as a small head that slides along a progress bar. Home heads
 * move from the left start toward the centre, and visitor heads move from the right start toward
 * it. AddIndicator creates a head and returns its list index, which deleteIndicator,
 * resetIndicator and UpdatePosition take back together with the home flag. Update advances every
 * head by elapsed time until it reaches its speed, unless Pause has been called.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{ 
	public class progressIndicator : MonoBehaviour 
	{
		public smallHead prefabHead;
		// 血条外框
		public GameObject progressBar;
		// 血条中心
		public GameObject progressCenter;
		// 自己血条
		public GameObject progressSelf;
		
		// Use this for initialization
		void Start () 
		{
			SpriteRenderer progressRenderer = progressBar.GetComponent<SpriteRenderer>();
			SpriteRenderer centerRenderer = progressCenter.GetComponent<SpriteRenderer>();
			// Start points and bar length are in this object's local space. Example: a centre
			// sprite 2 wide at x 0 and a bar sprite 4 wide at scale 1 give offsetX 0.5 and a
			// length of 4.5. The home start is then at x -4.5 and the visitor start at 4.5, so a
			// head at full progress from either side ends at x 0.
			float offsetX = centerRenderer.sprite.bounds.extents.x/2;
			
			m_progressBarWidth = progressRenderer.sprite.bounds.size.x * progressBar.transform.lossyScale.x + 
				offsetX;
			
			m_homeStartPosition.x = centerRenderer.sprite.bounds.center.x - 
				centerRenderer.sprite.bounds.extents.x/2 - progressRenderer.sprite.bounds.size.x;

			m_homeStartPosition.y = centerRenderer.sprite.bounds.center.y;
			
			m_visitorStartPosition.x = centerRenderer.sprite.bounds.center.x + 
				centerRenderer.sprite.bounds.extents.x/2 + progressRenderer.sprite.bounds.size.x;
			m_visitorStartPosition.y = centerRenderer.sprite.bounds.center.y;

			if (Game.guide != null)
			{
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_HOME_PROGRESS, progressSelf.transform);
			}
		}

		void OnDestroy()
		{
			if (Game.guide != null)
			{
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_HOME_PROGRESS);
			}
		}
		
		// Update is called once per frame
		void Update () 
		{
			if (m_bPaused)
				return;
			
			foreach ( Indicator iterHome in m_homeGladiatorIndicator)
			{
				// nowRun counts seconds and is clamped to speed, so progress stays between 0 and
				// 1. With speed 3, after 1.5 s the head is halfway along.
				iterHome.nowRun += Time.deltaTime;
				if (iterHome.nowRun > iterHome.speed)
				{
					iterHome.nowRun = iterHome.speed;
				}
				SetProgressPosition(iterHome, iterHome.nowRun / iterHome.speed);
			} 
			
			foreach(Indicator iterVisitor in m_visitorGladiatorIndicator)
			{
				iterVisitor.nowRun += Time.deltaTime;
				if (iterVisitor.nowRun > iterVisitor.speed)
				{
					iterVisitor.nowRun = iterVisitor.speed;
				}
				SetProgressPosition(iterVisitor, iterVisitor.nowRun / iterVisitor.speed);
			}
		}

		public void Reset()
		{
			// Destroys every head and empties both lists, so all indices returned by AddIndicator
			// become invalid.
			for (int i = 0; i < m_homeGladiatorIndicator.Count; i++)
			{
				Destroy(m_homeGladiatorIndicator[i].m_head.gameObject);
			}
			m_homeGladiatorIndicator.Clear();

			for (int i = 0; i < m_visitorGladiatorIndicator.Count; i++)
			{
				Destroy(m_visitorGladiatorIndicator[i].m_head.gameObject);
			}
			m_visitorGladiatorIndicator.Clear();
		}
		
		// 控制头像位置
		void SetProgressPosition(Indicator indictor, float progress)
		{
			// Visitor offsets are negated so they run leftward from their start. The local point
			// is then converted to a world position through this transform.
			Vector2 offset = new Vector2(m_progressBarWidth * progress, 0);
			
			if (indictor.bIsHome)
			{
				offset += m_homeStartPosition;
			}
			else
			{
				offset.x *= -1;
				offset += m_visitorStartPosition;
			}
			
			offset = transform.TransformPoint(offset);
			indictor.m_head.transform.position = offset;
		}
		
		// 添加头像
		public int AddIndicator(int sex, List<int> lstOutline, List<int> lstEquipment, float speed, float nowRun, bool isHome ,int iPosition)
		{
			string gender = "m"; 
			
			// An outline whose first entry is 0 selects a boss name built from sex minus one with
			// three digits, so sex 5 gives boss_004. Otherwise even sex gives f and odd gives m.
			// lstOutline needs at least one entry.
			if ( lstOutline[0] == 0 )
			{
				gender = string.Format("boss_{0:d3}", sex - 1 );
			}
			else if (sex % 2 == 0)
			{
				gender = "f";
			}
			else
			{
				gender = "m";
			}
			Indicator indicator = new Indicator();

			indicator.m_head = Instantiate(prefabHead, new Vector2(0,0), Quaternion.identity) as smallHead;
			indicator.speed = speed;
			indicator.nowRun = nowRun;
			indicator.bIsHome = isHome;

			indicator.m_head.SetOutline(gender, lstOutline, lstEquipment);
			indicator.iAttackPart = -1;
			indicator.iPosition = iPosition;
			indicator.m_objAttackPartIndicator = null;
			
			// 设置为头像初始为于左边时的位置
			SetProgressPosition(indicator, 0.0f);
			
			if(isHome)
			{
				// Home heads are turned 180 degrees about Y. The returned index is the last slot
				// of the list, since the indicator was just appended.
				indicator.m_head.transform.Rotate(new Vector3(0, 180, 0));
				m_homeGladiatorIndicator.Add(indicator);
				return m_homeGladiatorIndicator.IndexOf(indicator);
			}
			else
			{
				m_visitorGladiatorIndicator.Add(indicator);
				return m_visitorGladiatorIndicator.IndexOf(indicator);
			}
		}
		
		// 删除头像
		public void deleteIndicator(int indexOfIndicator, bool isHome)
		{
			Indicator indicator;
			if (isHome)
			{
				indicator = m_homeGladiatorIndicator[indexOfIndicator];
			}
			else
			{
				indicator = m_visitorGladiatorIndicator[indexOfIndicator];
			}
			
			// Only hides the head and its attack marker. The entry stays in the list, so other
			// indices do not shift, and Update keeps advancing it.
			indicator.m_head.gameObject.SetActive(false);
			if(indicator.m_objAttackPartIndicator != null)
				indicator.m_objAttackPartIndicator.gameObject.SetActive(false);
		}
		
		// 重置角斗士头像为开始位置
		public void resetIndicator(int indexOfIndicator, bool isHome)
		{
			Indicator indicator;
			List<Indicator> lstIndicator;
			if (isHome)
				lstIndicator = m_homeGladiatorIndicator;
			else
				lstIndicator = m_visitorGladiatorIndicator;
			
			indicator = lstIndicator[indexOfIndicator];
			SetProgressPosition(indicator, 0.0f);
			indicator.nowRun = 0.0f;
			indicator.iAttackPart = -1;
			if (null != indicator.m_objAttackPartIndicator)
			{
				DestroyObject(indicator.m_objAttackPartIndicator.gameObject);
				indicator.m_objAttackPartIndicator = null;
			}
		}

		// 更新位置
		public void UpdatePosition(int idx, bool bHome, float progress)
		{
			Indicator obj = null;
			if (bHome)
			{
				obj = m_homeGladiatorIndicator[idx];
			}
			else
			{
				obj = m_visitorGladiatorIndicator[idx];
			}
			SetProgressPosition(obj, progress);
		}
		
		//获得下一个头像
		public int GetNextFreeHead()
		{
			// Only home heads without an attack part count. Returns the iPosition, not the list
			// index, of the head with the highest progress. A head needs progress above 0, ties
			// keep the earlier head, and -1 means none qualifies.
			int result = -1;
			float maxProgress = 0.0f;
			float tempProgress = 0.0f;
			
			foreach( Indicator iterHome in m_homeGladiatorIndicator)
			{
				if(iterHome.iAttackPart != -1)
					continue;
				
				tempProgress = iterHome.nowRun/iterHome.speed;
				if( tempProgress > maxProgress )
				{
					maxProgress = tempProgress;
					result = iterHome.iPosition;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Finds the home head with this iPosition. If that head already has an attack part, or no
		/// head matches, the passed marker is deleted and false is returned. Otherwise the part is
		/// stored and the marker is moved onto the head.
		/// </summary>
		public bool SetAttackPart(int iPart, int iPosition, attackPartIndicator objAttackPartIndicator)
		{
			foreach (Indicator iterHome in m_homeGladiatorIndicator)
			{
				if(iterHome.iPosition == iPosition)
				{
					if(iterHome.iAttackPart != -1)
					{
						objAttackPartIndicator.Delete();
						return false;
					}
					
					iterHome.iAttackPart = iPart;
					iterHome.m_objAttackPartIndicator = objAttackPartIndicator;
					if (iterHome.m_objAttackPartIndicator != null)
					{
						iterHome.m_objAttackPartIndicator.MoveTo(iterHome.m_head.gameObject);
					}
					return true;
				}
			}
			
			objAttackPartIndicator.Delete();
			return false;
		}
		
		public void ShowTime(bool isStart)
		{
			progressCenter.SetActive(!isStart);
		}

		public void Pause ()
		{
			m_bPaused = true;
		}

		public void Resume ()
		{
			m_bPaused = false;
		}

		/// <summary>
		/// speed is the seconds needed to cross the bar and nowRun the seconds elapsed. iAttackPart
		/// is -1 when no part is assigned, and iPosition is a caller-given id matched by
		/// GetNextFreeHead and SetAttackPart.
		/// </summary>
		private class Indicator
		{
			public smallHead m_head;
			public float speed;
			public float nowRun;
			public bool bIsHome;
			public int iAttackPart;
			public int iPosition;
			public attackPartIndicator m_objAttackPartIndicator;
		}

		float m_progressBarWidth;
		
		Vector2 m_homeStartPosition;
		Vector2 m_visitorStartPosition;
		
		bool m_bPaused;
		
		List<Indicator> m_homeGladiatorIndicator = new List<Indicator>();
		List<Indicator> m_visitorGladiatorIndicator = new List<Indicator>();
	}
}
