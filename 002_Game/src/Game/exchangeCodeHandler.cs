/*
 * Panel where the player types an exchange code and sends it to the server. It is created on first
 * use of instance and destroyed again when disabled; while enabled it listens for
 * ExchangeCodeReply and closes on the escape key. A reply with result 0 or 57 clears the input and
 * hands the reward to Game.bag, and other results show an error box chosen by result code.
 */
using UnityEngine;
using dorvaVik.Network;
using Beltefen;

namespace Game
{
    public class exchangeCodeHandler : MonoBehaviour {
        private static exchangeCodeHandler _instance = null;
        static string uiName = "exchangeCodePanel";
        /// <summary>
        /// True, so every close destroys the panel and the next access to instance builds a new
        /// one.
        /// </summary>
        static bool destroyOnDisable = true;

        public UIButton btnClose = null;
        public UIButton btnOk = null;

        public UIInput inputCode = null;

	    // Use this for initialization
	    void Start () {
            UIEventListener.Get(btnClose.gameObject).onClick = OnCloseClicked;
            UIEventListener.Get(btnOk.gameObject).onClick = OnOkClicked;
            // Pairs the request type with its reply type before anything is sent.
            Game.network.RegisterRequestReply(typeof(ExchangeCodeRequest), typeof(ExchangeCodeReply));
        }

	    // Update is called once per frame
	    void Update () {
	    }

	    void OnEnable() {
            Game.network.Register<ExchangeCodeReply>(OnExchangeCodeReply);
            // Pushed on enable and popped on disable, so the escape key closes this panel only
            // while it is shown.
            Game.PushEscapeClicked(OnClose);
            Umeng.Analytics.PageBegin(uiName);
	    }
	    
	    void OnDisable() {
            Game.network.UnRegister<ExchangeCodeReply>(OnExchangeCodeReply);
            Game.PopEscapeClicked(OnClose);
            if (destroyOnDisable)
            {
                // Clearing the static reference lets the instance getter create a fresh panel
                // after this one is destroyed.
                _instance = null;
                Destroy(gameObject);
                Resources.UnloadUnusedAssets();
            }
            Umeng.Analytics.PageEnd(uiName);
        }

        public static exchangeCodeHandler instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Game.resource.AddPanel<exchangeCodeHandler>(uiName);
                }
                return _instance;
            }
        }

        void OnCloseClicked(GameObject btn)
        {
            gameObject.SetActive(false);
        }

        void OnOkClicked(GameObject btn)
        {
            string str = inputCode.value;
            // An empty code is rejected locally with an info box and never sent.
            if (str == null || str == string.Empty)
            {
                Game.MsgBox("激活码", "请输入激活码进行兑换。", Game.MessageType.INFO, null, "确定");
                return;
            }
            ExchangeCodeRequest req = new ExchangeCodeRequest();
            req.code = str;
            Game.network.Send(req, 20, null);
        }

        void OnClose()
        {
            OnCloseClicked(btnClose.gameObject);
        }

        void OnExchangeCodeReply(Connection conn, ExchangeCodeReply reply)
        {
            // 0 and 57 both count as success; every other result shows one of three messages and
            // stops here.
            if (reply.result != 0 && reply.result != 57)
            {
                Debug.Log("exchange code reply failed:" + reply.result);
                switch (reply.result)
                {
                case 150:
                    Game.MsgBox("激活码", "无效的激活码，无法兑换礼包。", Game.MessageType.INFO, null, "确定");
                    break;
                case 151:
                    Game.MsgBox("激活码", "该激活码已过期，无法兑换礼包。", Game.MessageType.INFO, null, "确定");
                    break;
                default:
                    Game.MsgBox("激活码", "暂时无法兑换礼包，请稍后再试。", Game.MessageType.INFO, null, "确定");
                    break;
                }
                return;
            }
            inputCode.value = string.Empty;
            Game.bag.ProcessReward("exchange code", reply.reward, true);
            // Result 57 reaches this point too: the reward is still processed, and a bag-full
            // notice and analytics event are added.
            if (reply.result != 0)
            {
                Game.ShowNotice("背包满了", Color.yellow);
                Umeng.Analytics.Event("BagFull");
            }
            Umeng.Analytics.Event("Exchange");
        }
    }
}
