/*
 * One row of the arena ranking list, plus a helper that links the row's view button back to the
 * row. SetData fills the badge, head icon, name, level and background from a roster entry. It
 * marks the row as the player's own by name, hides the view button there and wires the given click
 * handler.
 */
using UnityEngine;

namespace Game {
/// <summary>
/// Lets a click handler that receives only the button find the row and its roster.
/// </summary>
public class ArenaRankItemHelper : MonoBehaviour {
	public ArenaRankItemHandler handler;
}

public class ArenaRankItemHandler : MonoBehaviour {
	public UITextureDynamic spriteFlag;	// 排名帽子
	public UILabel textRank;			// 排名数字
	public UITextureDynamic spriteHead;	// 头像
	public UILabel textName;		// 名字
	public UILabel textLevel;	// 等级
	public UITextureDynamic spriteBackground;	// 背景图

	public UIButton btnView;	// 查看其他人

	public Beltefen.ArenaRoster.Roster roster;

	public bool self;

	// Use this for initialization
	void Start () {
		btnView.gameObject.AddComponent<ArenaRankItemHelper> ().handler = this;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetData(Beltefen.ArenaRoster.Roster r, UIEventListener.VoidDelegate onClick) {
		roster = r;

		// Ranks below 4 get the first badge, 4 to 10 the second, and all others the third.
		if (roster.rank < 4) {
			spriteFlag.texPath = "Icon/ArenaRankFirst";
		} else if (roster.rank < 11) {
			spriteFlag.texPath = "Icon/ArenaRankSecond";
		} else {
			spriteFlag.texPath = "Icon/ArenaRankThird";
		}
		// Ownership is decided only by name equality.
		self = roster.name == Game.player.name;
		textRank.text = roster.rank.ToString ();
		// The prefix is chosen by sex and head is padded to two digits: head 7 gives the suffix
		// 07.
		spriteHead.texPath = string.Format((roster.sex==0 ? "HeadIcon/waman" : "HeadIcon/man") + "{0:d2}", roster.head);
		// Uses NGUI color tags: white for the player's own row, a gold tone for other players.
		textName.text = self ? "[ffffff]我[-]":"[fec949]"+roster.name+"[-]";
		textLevel.text = "LV " + roster.level;
		spriteBackground.texPath = self ? "UI/ArenaNameFrameSelected" : "UI/ArenaNameFrame";

		btnView.gameObject.SetActive (!self);
		UIEventListener.Get (btnView.gameObject).onClick = onClick;
	}
}
}
