/*
 * Instantiates the particle prefab at a given index and attaches it to the anchor transform at the
 * same index in a second array. Both arrays are set in the inspector.
 */
using System;
using UnityEngine;

namespace Game
{
	public class gladiatorEffect : MonoBehaviour
	{
		public GameObject[] particles;
		public Transform[] pos;
		
		void Start()
		{
		
		}
		
		void Update()
		{
		}
		
		public void playEffect(int i)
		{
			// The index must fall inside both arrays. Otherwise an error is logged and nothing
			// spawns.
			if (particles == null || pos == null || particles.Length <= i || pos.Length <= i)
			{
				Debug.LogError("gladiatorEffect.playEffect maybe not have valid paramter setup, please check the inspector");
				return;
			}
			Transform t = pos[i];
			GameObject p = UnityEngine.Object.Instantiate(particles[i]) as GameObject;
			p.AddComponent(typeof(particleHelper));
			// The instance is parented to the anchor, then reset to z -1 with identity rotation
			// and unit scale in the anchor's local space.
			p.transform.parent = t;
			p.transform.localPosition = new Vector3(0f, 0f, -1f);
			p.transform.localRotation = Quaternion.identity;
			p.transform.localScale = Vector3.one;
			p.layer = 23;
		}
	}
}
