/*
 * Base class for statistic boards; SetIcon, ShowValue and Reset do nothing until a subclass
 * overrides them.
 */
using UnityEngine;

namespace Game{
public class statisticBoardBase : MonoBehaviour
{
	public virtual	void		SetIcon(int idx, string icon, int count)
	{

	}

	public virtual	void		ShowValue(GladiatorData gd)
	{

	}

	public virtual	void		Reset()
	{

	}
}

}
