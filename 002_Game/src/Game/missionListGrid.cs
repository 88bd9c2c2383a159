/*
 * Orders mission rows so that missions ready to claim (finished and not received) come first, then
 * by ascending group_id. For example, a ready row with group 9 sorts before an unready row with
 * group 2.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Beltefen;

namespace Game {
public class missionListGrid : UIGrid {
	private static int SortByMission( Transform l, Transform r) {
		missionItemHandler lh = l.GetComponent<missionItemHandler>();
		missionItemHandler rh = r.GetComponent<missionItemHandler>();

		bool lready = lh.mission.finished && !lh.mission.received;
		bool rready = rh.mission.finished && !rh.mission.received;
		if(lready != rready) {
			return lready ? -1 : 1;
		}

		// Subtracts the group ids to give a negative, zero or positive result, e.g. groups 3 and 5
		// give -2.
		return (int)(lh.mission.group_id - rh.mission.group_id);
	}
	protected override void Sort (List<Transform> list)
	{
		list.Sort( SortByMission );
	}
}
}
