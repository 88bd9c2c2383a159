/*
 * A registration form. OK first checks locally that the username and password have at least 6
 * characters and that the confirmation matches. It then posts the fields to the login server's
 * register path in a coroutine and turns the integer response into a message. On success,
 * onAccountCreated receives the credentials after the message is dismissed, and the panel closes.
 * Any deactivation, whether cancel, success or another close, raises onPanelClosed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
    public class createAccount : MonoBehaviour
    {

        public UIButton btnOk;
        public UIButton btnCancel;
        public UIInput regUsername;
        public UIInput regPassword;
        public UIInput regPasswordConfirm;
        public delegate void OnAccountCreate(string username, string password);
        public delegate void OnPanelClose();

        public OnAccountCreate onAccountCreated;
        public OnPanelClose onPanelClosed;
        void Start()
        {
            UIEventListener.Get(btnOk.gameObject).onClick = OnRegisterOkClicked;
            UIEventListener.Get(btnCancel.gameObject).onClick = OnRegisterCancelClicked;
        }

        void Update()
        {

        }

        void OnDisable()
        {
            // Runs on every deactivation, so listeners hear about cancel and success alike.
            if (onPanelClosed != null) onPanelClosed();
        }

        public void OnRegisterCancelClicked(GameObject btn)
        {
            gameObject.SetActive(false);
        }

        public void OnRegisterOkClicked(GameObject btn)
        {
            // Checks run in order. The first failure shows its message and nothing is sent.
            if (regUsername.value.Length < 6)
            {
                Game.MsgBox("账号注册", "账号名不合法，请至少输入6个字符", Game.MessageType.INFO, null, "确定");
                return;
            }

            if (regPassword.value.Length < 6)
            {
                Game.MsgBox("账号注册", "密码不合法，请至少输入6个字符", Game.MessageType.INFO, null, "确定");
                return;
            }

            if (regPassword.value != regPasswordConfirm.value)
            {
                Game.MsgBox("账号注册", "两次密码输入不一致，请确认后重新输入", Game.MessageType.INFO, null, "确定");
                return;
            }

            StartCoroutine(CreateAccount(regUsername.value, regPassword.value));

        }

        private IEnumerator CreateAccount(string username, string password)
        {
            WWWForm form = new WWWForm();
            form.AddField("key", "<REGISTER_KEY>");
            form.AddField("username", username);
            form.AddField("password", password);
            // The loading handler's waiting state is switched off and the global waiting indicator
            // shown for the request. After the response, both are restored in reverse order.
            loadingHandler.Waiting(false);
            Game.ShowWaiting(true);
            WWW www = new WWW(Config.loginServer + "syvilix/player/register", form);

            yield return www;
            Game.ShowWaiting(false);
            loadingHandler.Waiting(true);
            // A transport error shows a generic retry message and logs a warning. The body is not
            // parsed.
            if (www.error != null)
            {
                Game.MsgBox("账号注册", "服务器暂时不可访问，请稍后重试", Game.MessageType.INFO, null, "确定");
                Debug.LogWarning("register account failed: " + www.error);
            }
            else
            {
                // The body must be a plain integer code. A non-numeric body makes Convert.ToInt32
                // throw, which ends the coroutine.
                int result = System.Convert.ToInt32(www.text);
                switch (result)
                {
                    // Code 0 is success, 1 means the account exists, 2 means creation failed, and
                    // any other code is unknown. The success callback captures the submitted
                    // credentials.
                    case 0:
                        Game.MsgBox("账号注册", "账号注册成功", Game.MessageType.INFO,
                            delegate(MessageBox.ButtonType type)
                            {
                                if (onAccountCreated != null) onAccountCreated(username, password);
                                gameObject.SetActive(false);
                            }, "确定");
                        break;
                    case 1:
                        Game.MsgBox("账号注册", "账号已存在，请输入其他账号，或直接登陆", Game.MessageType.INFO, null, "确定");
                        break;
                    case 2:
                        Game.MsgBox("账号注册", "账号创建失败，请重试", Game.MessageType.INFO, null, "确定");
                        break;
                    default:
                        Game.MsgBox("账号注册", "账号创建失败，未知错误，请稍后重试", Game.MessageType.INFO, null, "确定");
                        break;
                }
            }
        }
    }
}
