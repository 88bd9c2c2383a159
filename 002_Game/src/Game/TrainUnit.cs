/*
 * Shows one training cell: the gladiator's model, chosen by sex and dressed in its gear, an
 * optional trainer, name labels, a progress bar and effects. Init must run before SetData so the
 * placeholder models are set up. SetData moves the equipment and state subscriptions to the new
 * gladiator and hides everything, then UpdateShow shows what fits the gladiator's state. Update
 * moves the progress bar forward against realtimeSinceStartup until the finish time.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
public class trainUnit : MonoBehaviour {
	public UIProgressBar progress;
	public UILabel textState;
	public UILabel textTrainerName;
	public UILabel textTraineeName;
	
	public GladiatorShow male;
	public GladiatorShow female;
	public GladiatorShow maleTrainer;
	public GladiatorShow femaleTrainer;

	public SpriteRenderer timberpile;

	public UITexture effectTrain;
	public UITexture effectReport;

	GladiatorShow currentGs;
	GladiatorShow currentTrainer;

	bool working;

	/// <summary>
	/// Progress length, and its end moment on the realtimeSinceStartup clock, both copied from gd.
	/// A totalTime of 0 means no running progress.
	/// </summary>
	float totalTime;
	float finishTime;

	public GladiatorData gd;
	float _alpha = 1.0f;

	// Use this for initialization
	public void Init () {
		male.SetSex(1);
		male.SetEquipmentSet(3);
		male.SetWeapon(1000);

		female.SetSex(0);
		female.SetEquipmentSet(4);
		female.SetWeapon(2000);

		maleTrainer.SetSex(1);
		maleTrainer.SetEquipmentSet(97);
		maleTrainer.SetWeapon(6);

		femaleTrainer.SetSex(0);
		femaleTrainer.SetEquipmentSet(97);
		femaleTrainer.SetWeapon(6);
	}

	// Update is called once per frame
	void Update () {
		// Example: totalTime 60, finishTime 100 and now 70 give passed 30, a bar at 0.5 and 30
		// seconds left. Once past the finish, passed equals totalTime, the final state text shows,
		// and totalTime is set to 0 so this block stops running.
		if(totalTime != 0 && gd != null)
		{
			float now = Time.realtimeSinceStartup;
			
			float passed = 0;
			
			if(now > finishTime)
			{
				passed = totalTime;
				progress.value = 1.0f;
			}
			else
			{
				passed = totalTime - (finishTime - now);
				progress.value = passed/totalTime;
			}
			if(passed == totalTime)
			{
				textState.text = gladiatorShowPanel.GetStateString(gd,true);
				totalTime = 0;
				if(gd.state == Gladiatus.State.TRAIN)
				{
				// The report effect appears only when finished progress was training.
				effectReport.gameObject.SetActive(true);
				}
			}
			else
			{
				// Remaining seconds are truncated to uint for the time string.
				textState.text = gladiatorShowPanel.GetStateString(gd,false) + " "+gladiatorShowPanel.GetProgressTimeString((uint)(totalTime - passed));
			}
		}
	}

	public float alpha
	{
		get{
			return _alpha;
		}
		set{
			_alpha = value;
			if(currentGs != null)
			{
				currentGs.alpha = _alpha;
			}
			if(currentTrainer != null)
			{
				currentTrainer.alpha = _alpha;
			}
			if(working)
			{
				progress.alpha = _alpha;
			}
			textTraineeName.alpha = _alpha;
			textTrainerName.alpha = _alpha;

			effectReport.alpha = _alpha;
			effectTrain.alpha = _alpha;
			// timberpile is a SpriteRenderer, so its fade goes through the colour's alpha.
			timberpile.color = new Color(1,1,1,_alpha);
		}
	}



	/// <summary>
	/// A disabled cell drops its gladiator and subscriptions, so SetData must be called again after
	/// re-enabling.
	/// </summary>
	void OnDisable()
	{
		if(gd != null)
		{
			gd.onEquipmentChanged -= OnEquipmentUpdate;
			gd.onStateChanged -= OnStateChanged;
			gd = null;
		}
	}

	public void SetData(GladiatorData gd)
	{
		if(this.gd != null)
		{
			this.gd.onEquipmentChanged -= OnEquipmentUpdate;
			this.gd.onStateChanged -= OnStateChanged;
		}
		this.gd = gd;

		// Every part is hidden first; UpdateShow turns back on only what the state needs.
		male.gameObject.SetActive(false);
		female.gameObject.SetActive(false);
		maleTrainer.gameObject.SetActive(false);
		femaleTrainer.gameObject.SetActive(false);

		progress.gameObject.SetActive(false);
		textTrainerName.text = null;
		textTraineeName.text = null;

		effectTrain.gameObject.SetActive(false);
		effectReport.gameObject.SetActive(false);
		if(gd != null)
		{
			UpdateShow(gd);
			gd.onEquipmentChanged += OnEquipmentUpdate;
			gd.onStateChanged += OnStateChanged;
		}
		else
		{
			// Zero times keep Update from touching an empty cell.
			totalTime = finishTime = 0;
		}
	}
	void UpdateShow(GladiatorData gd)
	{
		currentGs = gd.sex!=Gladiatus.Sex.FEMALE?male:female;
		currentGs.gameObject.SetActive(true);
		currentGs.alpha = _alpha;

		// The label shows the quality-coloured type and name, with the colour closed by [-]. Its
		// height depends on sex: 120 for non-female, 100 for female.
		textTrainerName.text = Game.creative.GetQualityColor(gd.quality)+gladiatorShowPanel.GetTypeName(gd.type) + "\n" + gd.name + "[-]";
		textTrainerName.transform.localPosition = new Vector3(300,gd.sex!=Gladiatus.Sex.FEMALE?120:100,0);
		totalTime = 0;
		finishTime = 0;
		
		// Treated or dead gladiators are shown in equipment set 101 with weapon 0 instead of their
		// own gear.
		if(gd.state == Gladiatus.State.TREAT || gd.state == Gladiatus.State.DEAD)
		{
			currentGs.SetEquipmentSet(101);
			currentGs.SetWeapon(0);
		}
		else
		{
			currentGs.SetEquipment(gd.equipment);
			currentGs.SetWeapon(gd.equipment[4]);
		}
		currentGs.SetOutline(gd.outline);
		
		Animator anim = currentGs.GetComponent<Animator>();
		
		if(gd.state == Gladiatus.State.TRAIN)
		{
			anim.SetBool("idle",false);
			anim.Play("gladiator_exercise");
			effectTrain.gameObject.SetActive(true);
		}
		else
		{
			anim.Play("hub");
			anim.SetBool("idle",true);
			effectTrain.gameObject.SetActive(false);
		}
		ShowTrainer(gd.trainer);
		// In battle the bar stays full, and the text names the underground arena for battle_type 0
		// and the glory arena otherwise.
		if(gd.state == Gladiatus.State.BATTLE)
		{
			progress.gameObject.SetActive(true);
			progress.alpha = 1.0f;
			progress.value = 1.0f;
			textState.text = gd.battle_type==0?"地下竞技场中":"荣耀竞技场中";
		}
		else
		{
			totalTime = gd.progress_total_time;
			finishTime = gd.progress_finish_time;
			
			if(totalTime != 0)
			{
				progress.gameObject.SetActive(true);
				progress.alpha = 1.0f;
				progress.value = 0.0f;
				progress.ForceUpdate();
				// If training is already past its finish time, the report effect shows at once.
				if(Time.realtimeSinceStartup >= finishTime && gd.state == Gladiatus.State.TRAIN)
				{
					effectReport.gameObject.SetActive(true);
				}
				else
				{
					effectReport.gameObject.SetActive(false);
				}
			}
			else
			{
				progress.gameObject.SetActive(false);
				effectReport.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Equipment changes are ignored while the placeholder set is shown. A weapon goes through
	/// SetWeapon; other slots are cast to LogicPart.
	/// </summary>
	void OnEquipmentUpdate(Gladiatus.EquipmentType type,ulong newItem,int newShow)
	{
		if(gd.state == Gladiatus.State.TREAT || gd.state == Gladiatus.State.DEAD)
		{
			return;
		}
		if(type != Gladiatus.EquipmentType.EQUIPMENT_WEAPON)
		{
			currentGs.SetEquipment(newShow, (GladiatorShow.LogicPart)type);
		}
		else
		{
			currentGs.SetWeapon(newShow);
		}
	}
	void OnStateChanged(GladiatorData gd,Gladiatus.State newState,Gladiatus.State oldState)
	{
		UpdateShow(gd);
	}
	/// <summary>
	/// The previous trainer model is hidden first. A trainer id of 0 means no trainer. Otherwise
	/// the trainer is looked up by id and shown with the model for its sex.
	/// </summary>
	void ShowTrainer(ulong trainer)
	{
		if(currentTrainer != null)
		{
			currentTrainer.gameObject.SetActive(false);
			currentTrainer.alpha = 0;
		}

		if(trainer == 0)
		{
			currentTrainer = null;
			textTraineeName.text = null;
		}
		else
		{
			GladiatorData gd = Game.player.FindGladiator(trainer);
			currentTrainer = gd.sex!=Gladiatus.Sex.FEMALE?maleTrainer:femaleTrainer;
			textTraineeName.text = gladiatorShowPanel.GetTypeName(gd.type) + "\n" + gd.name;
			textTraineeName.transform.localPosition = new Vector3(93,gd.sex!=Gladiatus.Sex.FEMALE?140:110,0);
			currentTrainer.SetOutline(gd.outline);
			currentTrainer.gameObject.SetActive(true);
			currentTrainer.alpha = 1.0f;
		
			Animator anim = currentTrainer.GetComponent<Animator>();
	
			anim.Play("trainer_train");
		}
	}

}	

}
