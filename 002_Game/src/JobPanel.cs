/*
 * Shows one gladiator job card with its icon, name and description. SetType fills it for a given
 * type and says whether it is the gladiator's current job; only other jobs show the change button,
 * which asks the target list handler to switch role. The slave job's button is disabled while the
 * making icon is not opened. The ironworker card's button is registered with the guide.
 */
using UnityEngine;

namespace Game {
public class JobPanel : MonoBehaviour
{
    public UIButton btnInfo;
    public UITextureDynamic spriteIcon;
    public UILabel textName;
    public UIButton btnChange;
    public UILabel textInfo;
    public UILabel textTitle;
    public cardHandler card;

    private gladiatorListHandler _target;
    private Beltefen.Gladiatus.Type _type;

    /// <summary>
    /// Indexed by the integer value of the gladiator type, so types must map to 0 through 4.
    /// </summary>
    static string[] sg_icon = new string[5]
    {
        "Icon/IconGladiator",
        "Icon/IconTrainer",
        "Icon/IconIronworker",
        "Icon/IconGladiator",
        "Icon/IconWorker",
    };

    void Start()
    {
        UIEventListener.Get(this.btnChange.gameObject).onClick = this.OnChangeClicked;
        UIEventListener.Get(this.btnInfo.gameObject).onClick = this.OnInfoClicked;
    }

    void Update()
    {

    }

    void OnDisable()
    {
        // Re-enabled on disable because SetType only ever disables it, and a reused panel would
        // otherwise keep it locked.
        this.btnChange.isEnabled = true;
        if (Game.guide != null)
        {
            Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_GLADIATOR_JOB_CHANGE_BLACKSMITH);
        }
    }

    public void SetType(Beltefen.Gladiatus.Type type, bool origin, gladiatorListHandler target)
    {
        card.reset();
        this.spriteIcon.texPath = sg_icon[(int)(type)];
        this.textName.text = gladiatorShowPanel.GetTypeName(type);
        this.btnChange.gameObject.SetActive(!origin);
        this.textInfo.text = Game.dict.Translate("ROLE_" + ((int)type) + "_INFO");
        this._target = target;
        this._type = type;
        this.textTitle.text = origin ? "当前职业" : "可选职业";

        if (this._type == Beltefen.Gladiatus.Type.SLAVE
            && !Game.player.IsIconOpened(PlayerManager.IconId.II_MAKING))
        {
            this.btnChange.isEnabled = false;
        }

        if (Game.guide != null && _type == Beltefen.Gladiatus.Type.IRONWORKER)
        {
            // Unregistering first replaces any earlier registration for this guide index.
            Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_GLADIATOR_JOB_CHANGE_BLACKSMITH);
            Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_GLADIATOR_JOB_CHANGE_BLACKSMITH, btnChange.transform);
        }
    }

    void OnChangeClicked(GameObject btn)
    {
        this._target.ChangeRole(this._type);
    }

    /// <summary>
    /// Before the card turns, a visible, locked slave button is enabled; a hidden one is set
    /// disabled again after rotate().
    /// </summary>
    void OnInfoClicked(GameObject btn)
    {
        bool disableChangeTemporary = false;
        if (this._type == Beltefen.Gladiatus.Type.SLAVE
            && !Game.player.IsIconOpened(PlayerManager.IconId.II_MAKING))
        {
            if (btnChange.gameObject.activeSelf)
            {
                disableChangeTemporary = false;
                btnChange.isEnabled = true;
            }
            else
            {
                disableChangeTemporary = true;
            }
        }

        card.rotate();

        if (disableChangeTemporary)
        {
            btnChange.isEnabled = false;
        }
    }
}
}
