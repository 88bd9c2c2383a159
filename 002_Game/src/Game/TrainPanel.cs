/*
 * Runs a three-cell carousel of warrior gladiators. dragHelper moves the cells 400 units apart.
 * When a cell scrolls off, OnUpdateCell recycles it to show the next or previous gladiator.
 * cellIdx marks the cell showing the first visible gladiator, and gdIdx marks that gladiator's
 * index. Player events keep the glads list in sync while the panel is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Beltefen;
namespace Game
{

public class trainPanel : MonoBehaviour {
	public UICamera panelCamera;
	public trainUnit[] units = new trainUnit[3];
	public dragHelper helper;
	int cellIdx = 0;
	int gdIdx = 0;
	List<GladiatorData> glads;
	int gdCount = 0;
	float _alpha;
	// Use this for initialization
	public void Reset()
	{
		cellIdx = 0;
		gdIdx = 0;
		gdCount = 0;

		// The screen origin is turned into panel-local space so the cells line up from the left
		// edge, at 0, 400 and 800.
		Vector3 rootPos = new Vector3(0,0,0);

		rootPos = panelCamera.camera.ScreenToWorldPoint(rootPos);
		rootPos = transform.InverseTransformPoint(rootPos);

		Transform[] ts = new Transform[3];
		
		for(int i = 0;i < units.Length;i++)
		{
			Vector3 pos = units[i].transform.localPosition;
			pos.x = rootPos.x + i * 400;
			units[i].transform.localPosition = pos;
			ts[i] = units[i].transform;
			units[i].Init();
			if(Game.guide != null)
			{
				// The guide ids from GOI_HOME_TRAIN_GLADIATOR on point at the three cells.
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRAIN_GLADIATOR + i,units[i].transform);
			}
		}

		glads = Game.player.getGladiators(Gladiatus.Type.WARRIOR);
		UpdateAllCell();
		helper.onUpdateCell = OnUpdateCell;
		helper.Init(ts,400);
	}

	void Start () {
		Reset();

		Game.player.onGladiatorAdded += OnGladiatorAdd;
		Game.player.onGladiatorRemoved += OnGladiatorRemove;
		Game.player.onGladiatorUpdated += OnGladiatorUpdate;
	}
	void OnEnable()
	{
		// Unity calls OnEnable before Start, so glads is still null on the first enable and Start
		// does the subscribing. Later re-enables subscribe here.
		if(glads == null)
		{
			return;
		}
		Game.player.onGladiatorAdded += OnGladiatorAdd;
		Game.player.onGladiatorRemoved += OnGladiatorRemove;
		Game.player.onGladiatorUpdated += OnGladiatorUpdate;
		if(Game.guide != null)
		{
			for(int i = 0;i < units.Length;i++)
			{
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRAIN_GLADIATOR + i,units[i].transform);
			}
		}
		glads = Game.player.getGladiators(Gladiatus.Type.WARRIOR);
		UpdateAllCell();
	}
	void OnDisable()
	{
		Game.player.onGladiatorAdded -= OnGladiatorAdd;
		Game.player.onGladiatorRemoved -= OnGladiatorRemove;
		Game.player.onGladiatorUpdated -= OnGladiatorUpdate;
		if(Game.guide != null)
		{
			for(int i = 0;i < units.Length;i++)
			{
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRAIN_GLADIATOR + i);
			}
		}
	}

	void OnGladiatorUpdate(GladiatorData gd)
	{
		// A type change can move a gladiator in or out of the list. It is added and re-sorted if
		// it became a warrior, and removed if it no longer is.
		int index = glads.FindIndex(g=>(g == gd));

		if(gd.type == Gladiatus.Type.WARRIOR)
		{
			if(index == -1)
			{
				glads.Add(gd);
				glads.Sort(PlayerManager.SortByTypeIndexWithFriend);
			}
		}
		else
		{
			if(index != -1)
			{
				glads.RemoveAt(index);
			}
		}
		UpdateAllCell();
	}
	void OnGladiatorAdd(GladiatorData gd)
	{
		if(gd.type == Gladiatus.Type.WARRIOR)
		{
			glads.Add(gd);
			glads.Sort(PlayerManager.SortByTypeIndexWithFriend);
		}
		UpdateAllCell();
	}
	void OnGladiatorRemove(GladiatorData gd)
	{
		if(gd.type == Gladiatus.Type.WARRIOR)
		{
			glads.Remove(gd);
		}
		UpdateAllCell();
	}
	/// <summary>
	/// When moving forward, the leftmost cell gets the gladiator just past the three visible ones.
	/// With cellIdx 0, gdIdx 0 and gdCount 5, cell 0 shows gladiator 3, then cellIdx becomes 1 and
	/// gdIdx 1. When moving back, the rightmost cell gets the one before: cell 2 shows gladiator 4,
	/// cellIdx becomes 2 and gdIdx 4. Adding gdCount - 1 instead of subtracting 1 keeps the modulo
	/// non-negative.
	/// </summary>
	void OnUpdateCell(bool inc)
	{
		int ci = inc?cellIdx:(cellIdx+2);
		ci %= 3;
		int gi = inc?(gdIdx+3):(gdIdx+(gdCount - 1));
		gi %= gdCount;
		cellIdx += inc?1:2;
		cellIdx %= 3;
		gdIdx += inc?1:(gdCount - 1);
		gdIdx %= gdCount;

		units[ci].SetData(gi<glads.Count?glads[gi]:null);
	}
	// Update is called once per frame
	void Update () {
	}

	public float alpha
	{
		get{
			return _alpha;
		}
		set{
			_alpha = value;
			for(int i = 0;i < units.Length;i++)
			{
				units[i].alpha = _alpha;
			}
		}
	}
	public void DoDrag(int offset)
	{
		// Drag offsets are scaled by 1.5 before they reach the helper.
		helper.DoDrag((int)(offset * 1.5f));
	}
	void UpdateAllCell()
	{
		// gdCount is at least 3 so all three cells always cycle. Indices past glads.Count show
		// empty cells: with 2 gladiators, gdCount is 3 and the third cell gets null.
		gdCount = glads.Count < 3?3:glads.Count;
		gdIdx %= gdCount;
		for(int i = 0;i < 3;i++)
		{
			int gi = (i + gdIdx) % gdCount; 
			units[(i + cellIdx)%3].SetData(gi < glads.Count?glads[gi]:null);
		}
	}

}
}
