using UnityEngine;

/// <summary>
/// Adds one row per gladiator to an NGUI grid. Each row is a new instance of listItemPrefab under
/// listGridRoot, with its named child labels filled in.
/// </summary>
public class gladiatorList : MonoBehaviour
{
	public GameObject listGridRoot;
	public GameObject listItemPrefab;
	
	public MonoBehaviour uiMamager;
	
	void Start()
	{
	}
	
	void Update()
	{
	
	}
	
	public void addGladiatorToList(string name, float speed, float attack, float headHp, float bodyHp,
	                               float armHp, float legHp, bool inFight)
	{
		GameObject gladiator = NGUITools.AddChild(listGridRoot, listItemPrefab);
		// Rows are named "G_" plus the gladiator name, so two gladiators with the same name get
		// rows with the same name.
		gladiator.name = "G_" + name;
		
		// The prefab must contain children with each of these names; FindChild looks them up by
		// exact name.
		gladiator.transform.FindChild("name").GetComponent<UILabel>().text = name;
		gladiator.transform.FindChild("speedValue").GetComponent<UILabel>().text = speed.ToString();
		gladiator.transform.FindChild("damageValue").GetComponent<UILabel>().text = attack.ToString();
		gladiator.transform.FindChild("headValue").GetComponent<UILabel>().text = headHp.ToString();
		gladiator.transform.FindChild("bodyValue").GetComponent<UILabel>().text = bodyHp.ToString();
		gladiator.transform.FindChild("armValue").GetComponent<UILabel>().text = armHp.ToString();
		gladiator.transform.FindChild("legValue").GetComponent<UILabel>().text = legHp.ToString();
		
		// On release, the row calls the method named onGladiatorClicked on uiMamager, found by
		// name through EventDelegate.
		EventDelegate eventDelegate = new EventDelegate(uiMamager, "onGladiatorClicked");
		gladiator.GetComponent<UIEventTrigger>().onRelease.Add(eventDelegate);
	}
}
