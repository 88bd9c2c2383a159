/*
 * Lets a level's enter button find the list item that owns it.
 */
using UnityEngine;

namespace Game
{
	public class ArenaLevelEnterHelper : MonoBehaviour
	{
		public ArenaLevelInfoHandler root;
	}
}
