/*
 * Tags a button with the friend page it stands for: list, find or notice.
 */
using UnityEngine;
using System;

namespace Game
{
	public class friendPageButton : MonoBehaviour
	{
		public enum Type
		{
			PAGE_LIST = 0,
			PAGE_FIND,
			PAGE_NOTICE,
		}

		public Type type;
	}
}
