/*
 * Drives a preview screen for two gladiator models. It picks one model as current, fills one
 * scrolling list with the name of every transform in that model and another with particle prefab
 * names found on disk. Button clicks become animator parameters, equipment changes and hit
 * reactions on the current model. Clicking a label in either list updates the part or partical
 * string, and OnShowParticalClicked later reads both to spawn the chosen particle on the chosen
 * part. Start must run before any handler, since it sets gladiator_current and builds both lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace Game
{
	public class changeEquipment : MonoBehaviour {

		public GladiatorShow gladiator_f;
		public GladiatorShow gladiator_m;

		public UIInput equipmentSetInput;
		public UIInput weaponSetInput;
		public UIToggle sexSelectorFemale;

		public UIScrollBar partScrollBar;
		public UIScrollView partListView;
		public UIGrid partRoot;
		public UIScrollBar particleScrollBar;
		public UIScrollView particleListView;
		public UIGrid particleRoot;

		public Font partFont;

		public UIPopupList particalList;

		/// <summary>
		/// Model that every button handler acts on; set in Start and replaced in OnSexChecked.
		/// </summary>
		private GladiatorShow gladiator_current;
		/// <summary>
		/// Maps transform names of the current model to their transforms, so a name picked in the
		/// list can be turned back into a bind target.
		/// </summary>
		private Dictionary<string,Transform> part_map = new Dictionary<string, Transform>();

		private UILabel current_select_part;
		private UILabel current_select_particle;

		private bool run = false;
		private bool jump = false;

		private string part = "body";
		private string partical = "fire_1";

		private void RefreshPartMap()
		{
			part_map.Clear();
			current_select_part = null;
			for (int i = 0; i < partRoot.transform.childCount; i++)
			{
				// Destroy is deferred to the end of the frame, so childCount stays constant while
				// this loop runs and every old label is removed.
				Destroy(partRoot.transform.GetChild(i).gameObject);
			}

			// Includes the model's own root transform. Names must be unique across the hierarchy,
			// since Dictionary.Add throws on a repeated key.
			Transform[] arp = gladiator_current.GetComponentsInChildren<Transform>();
			for( int i = 0; i < arp.Length; i++ )
			{
				GameObject go = partRoot.gameObject;
				UILabel label = NGUITools.AddWidget<UILabel>(go);

				NGUITools.AddWidgetCollider(label.gameObject);
				label.gameObject.AddComponent(typeof(UIDragScrollView));

				label.pivot = UIWidget.Pivot.TopLeft;
				label.trueTypeFont = partFont;
				label.fontStyle = FontStyle.Normal;
				label.fontSize = 20;
				label.color = new Color32(255, 255, 255, 255);
				label.width = 140;
				label.height = 20;
				label.text = arp[i].name;

				part_map.Add(arp[i].name, arp[i]);
				// Only the first label passes this check, because OnSelected then sets
				// current_select_part; each rebuild therefore selects the first name.
				if(current_select_part == null)
				{
					OnSelected(label.gameObject);
				}

				UIEventListener.Get(label.gameObject).onClick = OnSelected;
			}

		    	// The grid lays out its children later, and the callback resets the scroll bar and
		    	// view once that layout is done.
		    	partScrollBar.value = 0f;
		    	partRoot.repositionNow = true;
		    	partRoot.onReposition = OnReposition;
		}

		private void RefreshParticleMap()
		{
			current_select_particle = null;
			for (int i = 0; i < particleRoot.transform.childCount; i++)
			{
				Destroy(particleRoot.transform.GetChild(i).gameObject);
			}

			// The relative path resolves against the process working directory. Each label shows
			// the file name without its extension (for example, fire_1.prefab becomes fire_1), and
			// that name is later passed to Resources.Load.
			string[] particle_files = Directory.GetFiles("Assets/particles/particles/resources", "*.prefab");
			for( int i = 0; i < particle_files.Length; i++ )
			{
				GameObject go = particleRoot.gameObject;
				UILabel label = NGUITools.AddWidget<UILabel>(go);

				NGUITools.AddWidgetCollider(label.gameObject);
				label.gameObject.AddComponent(typeof(UIDragScrollView));

				label.pivot = UIWidget.Pivot.TopLeft;
				label.trueTypeFont = partFont;
				label.fontStyle = FontStyle.Normal;
				label.fontSize = 20;
				label.color = new Color32(255, 255, 255, 255);
				label.width = 140;
				label.height = 20;
				label.text = Path.GetFileNameWithoutExtension(particle_files[i]);

				if(current_select_particle == null)
				{
					OnSelectedParticle(label.gameObject);
				}

				UIEventListener.Get(label.gameObject).onClick = OnSelectedParticle;
			}

			particleScrollBar.value = 0f;
			particleRoot.repositionNow = true;
			particleRoot.onReposition = OnParticleReposition;
		}

		private void OnReposition()
		{
			partScrollBar.value = 0f;
			partListView.UpdatePosition();
		}

		private void OnParticleReposition()
		{
			particleScrollBar.value = 0f;
			particleListView.UpdatePosition();
		}

		/// <summary>
		/// Ignores clicks on objects without a UILabel and repeat clicks on the selected label.
		/// Otherwise it turns the old label white, turns the new one orange and stores its text as
		/// the part name.
		/// </summary>
		private void OnSelected(GameObject go)
		{
			UILabel label = go.GetComponent<UILabel>();
			if(label == null)
			{
				return;
			}

			if(label == current_select_part)
			{
				return;
			}

			if (current_select_part != null)
			{
				current_select_part.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			current_select_part = label;
			current_select_part.color = new Color(1.0f, 164.0f/255.0f, 6.0f/255.0f, 1.0f);

			part = current_select_part.text;
		}

		private void OnSelectedParticle(GameObject go)
		{
			UILabel label = go.GetComponent<UILabel>();
			if(label == null)
			{
				return;
			}
			
			if(label == current_select_particle)
			{
				return;
			}
			
			if (current_select_particle != null)
			{
				current_select_particle.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			current_select_particle = label;
			current_select_particle.color = new Color(1.0f, 164.0f/255.0f, 6.0f/255.0f, 1.0f);
			
			partical = current_select_particle.text;
		}

		// Use this for initialization
		void Start () {
		    Animator anim;
		    anim = gladiator_f.GetComponent<Animator>();
		    anim.SetBool("idle",true);
		    anim = gladiator_m.GetComponent<Animator>();
		    anim.SetBool("idle",true);

		    gladiator_current = gladiator_f;

		    gladiator_m.SetSex(1);

		    RefreshPartMap();
		    RefreshParticleMap();

		    GameObject resManagerObject = new GameObject ("RESMANAGER");
		    resManagerObject.AddComponent (typeof(ResManager));
		    Game.resource = resManagerObject.GetComponent<ResManager> ();
		}
	
		// Update is called once per frame
		void Update () {
		}

		public void OnChangeButtonClicked ()
		{
			// Empty input is ignored. Any other text must parse as an int, otherwise int.Parse
			// throws FormatException.
			if(equipmentSetInput.value!=string.Empty)
			{
				gladiator_current.SetEquipmentSet(int.Parse(equipmentSetInput.value));
			}
		}

		public void OnChangeWeaponButtonClicked ()
		{
			if(weaponSetInput.value!=string.Empty)
			{
				gladiator_current.SetWeapon(int.Parse(weaponSetInput.value));
			}
		}
	
		public void OnBackButtonClicked ()
		{
			Game.procedure.ChangeProcedure ("main", "main");
		}

		public void OnSexChecked ()
		{
			gladiator_f.gameObject.SetActive(sexSelectorFemale.value);
			gladiator_m.gameObject.SetActive(!sexSelectorFemale.value);
			
			// The toggle decides both which model is active and which becomes current. The part
			// list is rebuilt so part_map holds the new model's transforms.
			gladiator_current = sexSelectorFemale.value?gladiator_f:gladiator_m;
			Animator anim = gladiator_current.GetComponent<Animator>();
			anim.SetBool("idle",true);

			RefreshPartMap();

			// run is cleared so the next Run click starts running; jump keeps its value.
			run = false;
		}

		public void OnAttackButtonClicked ()
		{
			Animator anim = gladiator_current.GetComponent<Animator>();
			if(jump)
			{
				anim.SetTrigger("jumpattack");
				Debug.Log("jump attack");
			}
			else
			{
				anim.SetTrigger("attack");
				Debug.Log("attack");
			}
		}

		public void OnPrepareButtonClicked ()
		{
			Animator anim = gladiator_current.GetComponent<Animator>();
			anim.SetTrigger("prepare");
			Debug.Log("prepare");
		}

		public void OnBeAttackButtonClickedNormal ()
		{
			// The normal and crit calls differ only in the eighth argument.
			gladiator_current.BeAttack(100, 1, true, false, false, false, false, false, false, 0);
		}

		public void OnBeAttackButtonClickedCrit ()
		{
			gladiator_current.BeAttack(100, 1, true, false, false, false, false, true, false, 0);
		}
	
		public void OnRunButtonClicked ()
		{
			Animator anim = gladiator_current.GetComponent<Animator>();
			if(run)
			{
				anim.SetBool("run", false);
				anim.SetBool("idle",true);
				run=false;
			}
			else
			{
				anim.SetBool("run", true);
				anim.SetBool("idle",false);
				run=true;
			}
		}

		public void OnJumpButtonClicked ()
		{
			Animator anim = gladiator_current.GetComponent<Animator>();
			if(jump)
			{
				anim.SetBool("jump", false);
				anim.SetBool("idle",true);
				jump=false;
			}
			else
			{
				anim.SetBool("jump", true);
				anim.SetBool("idle",false);
				jump=true;
			}
		}

		public void OnCameraShakeButtonClicked()
		{
			Camera.main.GetComponent<PerlinShake>().PlayShake();
		}

		public void OnGameMasterCommandButtonClicked()
		{
			Game.player.GameMasterCommand("addequip 1000");
		}

		public void OnShowParticalClicked()
		{
			Debug.Log("Show Partical "+partical+" @ "+part);
			// The indexer throws KeyNotFoundException when part is not a key in part_map, for
			// example after a popup sets a name the current model lacks.
			Transform bindObj = part_map[part];
			SpriteRenderer sr = bindObj.GetComponent<SpriteRenderer>();
			// Particles attach only to parts that draw a sprite, because their sorting is copied
			// from that sprite.
			if (sr == null)
			{
				return;
			}
			Object obj = Resources.Load(partical);
			GameObject particleObj = Instantiate(obj) as GameObject;
			particleObj.AddComponent (typeof(particleHelper));
			particleObj.transform.parent = bindObj;
			// Placed at the part's origin, one unit nearer on z, and given the part's layer.
			particleObj.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
			particleObj.transform.localRotation = Quaternion.identity;
			particleObj.transform.localScale = Vector3.one;
			particleObj.layer = bindObj.gameObject.layer;
			// Only renderers on the particle's root object are adjusted. Each gets the sprite's
			// sorting layer and an order one higher, so it draws above the part.
			Renderer[] r = particleObj.GetComponents<Renderer>();
			for( int i = 0; i < r.Length; i++ )
			{
				r[i].sortingLayerID = sr.sortingLayerID;
				r[i].sortingLayerName = sr.sortingLayerName;
				r[i].sortingOrder = sr.sortingOrder + 1;
			}
		}

		public void OnParticalPartSelected()
		{
			// These handlers act only when NGUI has set UIPopupList.current, which happens while a
			// popup callback runs.
			if (UIPopupList.current != null)
			{
				part = UIPopupList.current.value;
			}
		}

		public void OnParticalSelected()
		{
			if (UIPopupList.current != null)
			{
				partical = UIPopupList.current.value;
			}
		}
	}
}
