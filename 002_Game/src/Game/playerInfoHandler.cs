/*
 * Keeps the player header labels, experience bar and head icon in step with the player: Start
 * fills them once and subscribes to the player's change events, and OnDestroy unsubscribes the
 * same handlers.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
    public class playerInfoHandler : MonoBehaviour
    {
        public UILabel textName;

        public UILabel textGold;
        public UILabel textDiamonds;

        public UILabel textLevel;

        public UIProgressBar progressExp;
        public UILabel textExp;

        public UITexture spriteHeadIcon;

        public UIButton btnVip;
        public UIButton btnCharge;

        void onExpChanged()
        {
            // A level-up requirement of zero leaves the bar full with no label and skips the
            // division. Example: 250 of 1000 gives 0.25 and shows 250/1000.
            if (Game.player.levelup_exp != 0)
            {
                progressExp.value = (float)Game.player.exp / (float)Game.player.levelup_exp;
                textExp.text = Game.player.exp.ToString() + "/" + Game.player.levelup_exp;
            }
            else
            {
                progressExp.value = 1.0f;
                textExp.text = null;
            }
        }

        void onLevelChanged()
        {
            // Level changes also redraw experience, since that handler reads levelup_exp from the
            // player.
            textLevel.text = Game.player.level.ToString();

            onExpChanged();
        }

        void Start()
        {
            textName.text = Game.player.name;
            textGold.text = Game.player.coin.ToString();
            textDiamonds.text = Game.player.diamonds.ToString();
            onLevelChanged();

            Game.resource.AssignTexture("HeadIcon/" + Game.player.head, spriteHeadIcon);

            Game.player.onCoinChanged += onCoinChanged;
            Game.player.onDiamondsChanged += onDiamondsChanged;
            Game.player.onExpChanged += onExpChanged;
            Game.player.onLevelChanged += onLevelChanged;

            UIEventListener.Get(btnCharge.gameObject).onClick = OnChargeClicked;
        }

        void OnDestroy()
        {
            Game.player.onCoinChanged -= onCoinChanged;
            Game.player.onDiamondsChanged -= onDiamondsChanged;
            Game.player.onExpChanged -= onExpChanged;
            Game.player.onLevelChanged -= onLevelChanged;
        }

        void Update()
        {

        }

        void onCoinChanged(ulong newValue, ulong oldValue)
        {
            textGold.text = newValue.ToString();
        }

        void onDiamondsChanged(ulong newValue, ulong oldValue)
        {
            textDiamonds.text = newValue.ToString();
        }

        /// <summary>
        /// Only moves the bar from the new value and leaves the experience label unchanged.
        /// </summary>
        void onExpChanged(uint newValue, uint oldValue)
        {
            progressExp.value = (float)newValue / (float)Game.player.levelup_exp;
        }

        void OnChargeClicked(GameObject btn)
        {
            // Opens the shop at the page the player data gives as the first diamonds page.
            shopHandler.instance.ShowPage((int)Game.player.sg_shop_diamonds_start_page);
        }
    }
}
