/*
 * Pushes OnClose onto Game's escape handlers on enable and pops it on disable, so it is registered
 * exactly while this object is active.
 */
using UnityEngine;

namespace Game {

    //在内嵌面板激活时，响应返回键消息并关闭自己
    public class closeHelper : MonoBehaviour
    {
        void OnEnable()
        {
            Game.PushEscapeClicked(OnClose);
        }

        void OnDisable()
        {
            Game.PopEscapeClicked(OnClose);
        }

        void OnClose()
        {
            gameObject.SetActive(false);
        }

    }
}
