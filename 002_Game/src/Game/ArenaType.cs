/*
 * Base arena entry card: the enter button passes this card's Type to onEnterClicked, and the info
 * button flips the card. Subclasses fill in the content.
 */
using UnityEngine;

namespace Game
{
	public class ArenaType : MonoBehaviour 
	{
	
		public enum Type
		{
			ARENA_PVE = 0,
			ARENA_PVP = 1,
			ARENA_ANCIENT = 2
		}

		public delegate void EnterHandler(Type type);

		public Type type;
		public UIButtonTex	btnEnter;
		public UILabel 		textInfo;
		public UIButton 	btnInfo;
		public cardHandler 	card;
		public EnterHandler onEnterClicked;


		// Use this for initialization
		void Start ()
		{
			UIEventListener.Get(btnEnter.gameObject).onClick = OnEnterClicked;
			UIEventListener.Get(btnInfo.gameObject).onClick = OnInfoClicked;
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		void OnEnterClicked(GameObject btn)
		{
			// With no handler assigned, an enter click does nothing.
			if(onEnterClicked != null)
			{
				onEnterClicked(type);
			}
		}

		void OnInfoClicked(GameObject btn)
		{
			card.rotate();
		}

		void OnEnable()
		{
	
		}
		
		void OnDisable()
		{
			
		}
	}
}
