namespace Game
{	
	/// <summary>
	/// Values are implicit and run from 0, so inserting a member in the middle renumbers every
	/// later event; add new events at the end. The trailing comments name what the string param of
	/// OnStageEvent carries.
	/// </summary>
	public enum GuideEvent
	{
		GE_PRUCEDURE_ENTER, // name
		GE_BATTLE_END, // result
		GE_TIMEOUT, // guide name
		GE_TALK_END, // none
		GE_BATTLE_START, // none
		GE_BATTLE_INFO, // none
		GE_PANEL_OPEN, // panel name
		GE_PANEL_CLOSE, // panel name
		GE_SLAVE_REFRESH, // none
		GE_SLAVE_BUYED, // none
		GE_MESSAGE_BOX_CLICKED, // button type
		GE_GLADIATOR_LIST_SELECTED, // button index
		GE_JOB_CHANGED, // job type
		GE_BUTTON_CLICKED, // button name
		GE_MAKING_START, // none
		GE_MAKING_FINISH, // none
		GE_MAKING_RESULT, // none
		GE_EQUIPEMNT, // none
		GE_BATTLE_ATTACK_PART,// param for PartIndex
		GE_BATTLE_ACTION_RESET,  // none
		GE_BATTLE_GESTURE_TOO_SHORT,
		GE_BATTLE_VISITOR_DEAD,// none
		GE_MISSION_REWARD, // button name 
		GE_HOME_OP_DRAG, // target name
		GE_HOME_OP_DBCLICK, // target name
		GE_HOME_OP_CLICK,// target name
		GE_HOME_TRAIN_START, // none
		GE_GLADIATOR_INJURYED,// none
		GE_GLADIATOR_CURED,// none
		GE_MAKING_RESOURCE_NOT_ENOUGH,// none
		GE_MINING_RESULT,// none
		GE_MINING_START,// none
		GE_TREAT_ITEM_USED, //none
		GE_TREAT_FINISH,//none
		GE_SHOW_GLADIATOR_INFO,// gladiator name
		GE_NOT_ENOUGH_MONEY, // none
		GE_NOT_ENOUGH_SLAVE,// none
		GE_LEVELUP,// none
		GE_ARENA,// none
		GE_BOSS_QTE,//name
		GE_BOSS_QTE_GOON_CHECK,//none
		GE_BOSS_PART_DAMAGE,//none
		GE_FRIEND_LIST, // none
		GE_FRIEND_ADDED, // none
		GE_FRIEND_BUYED, // none
		GE_FREE_TIMEOUT,
		GE_PANEL_CLOSE_ALL,
		GE_ARENA_TEAM_MEMBER_CHANGED,// none
		GE_WARRIOR_SELECTED,// none
		GE_ARENA_REQUEST_FAILED, // user id
		GE_BATTLE_PVE_LOCATION_UPDATE,// none
		GE_PVP_GUIDE, // none
		GE_COIN_COST,
		GE_DIAMONDS_COST,
		GE_BOSS_CLOSED
	}
}
