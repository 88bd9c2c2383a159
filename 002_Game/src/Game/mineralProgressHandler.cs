/*
 * Shows one depletion option of a mining point, with its cost and worker need, or its mining
 * countdown. Setup turns a state code into the button look, labels and the internal State. State 0
 * is startable, 2 is disabled, and 1 is mining in progress. While elapsed time is below the total,
 * Update advances the countdown each frame and switches to the collect state when it ends. Button
 * clicks forward the current State and miningType to the mineralPointHandler set by Initialize,
 * which must run before any click.
 */
#define debug

using UnityEngine;
using ProtoBuf;
namespace Game
{
    public class mineralProgressHandler : MonoBehaviour
    {
        public UILabel textNeedWorker;
        public UIProgressBar progressWork;
        public UIButtonTex btnOperation;
        public UITextureDynamic spriteMoneyIcon;
        public UILabel textOperaiton;
        public UITextureDynamic spriteOperation;
        public UILabel textProgress;
        /// <summary>
        /// Sent with each click; mineralPointHandler uses its int value as the depletion index.
        /// </summary>
        public Beltefen.MiningType miningType;

        /// <summary>
        /// Elapsed and total mining seconds; Update only advances while elapsed is below total, so
        /// a total of 0 keeps the row idle.
        /// </summary>
        private float _progress;
        private float _total;
        private mineralPointHandler _mineralPoint;
        private State _state;

        public enum State
        {
            START_MINING,
            FINISH_MINING,
            RESULT_MINING,
        };

        public void Initialize(mineralPointHandler m)
        {
            _mineralPoint = m;
        }

        void Start()
        {
            UIEventListener.Get(btnOperation.gameObject).onClick = OnOperationClicked;
        }

        void OnOperationClicked(GameObject btn)
        {
            _mineralPoint.OnOperation(_state, miningType);
        }

        void Update()
        {
            if (_progress < _total)
            {
                // Counts frame time, not real time, from the point Setup placed the bar.
                _progress += Time.deltaTime;
                textProgress.text = GetProgressTimeString((uint)(_total - _progress));
                progressWork.value = _progress / _total;
                if (_progress >= _total)
                {
                    btnOperation.normalSprite = "UI/ButtonRedMedium";
                    spriteOperation.texPath = "UI/ButtonRedMedium";
                    textOperaiton.text = "提取";
                    _state = State.RESULT_MINING;
                }
            }
        }

        void OnEnable()
        {
        }
        void OnDisable()
        {
        }

        public void Setup(uint slave_need, uint money_need, uint money_type, uint state, float finish_time, uint total)
        {
            // Remaining seconds until finish_time, clamped to zero and truncated. With a total of
            // 14400 and a finish 600 s ahead, elapsed becomes 13800 and the bar shows about 0.958.
            uint progress = (uint)((finish_time > Time.realtimeSinceStartup) ? (finish_time - Time.realtimeSinceStartup) : 0);
            _progress = total - progress;
            _total = total;
            textNeedWorker.text = "派遣矿工" + slave_need + "人";
            switch (state)
            {
                case 0:
                // States 0 and 2 share the cost layout; only state 0 enables the button.
                case 2:
                    btnOperation.normalSprite = "UI/ButtonRedMedium";
                    spriteOperation.texPath = "UI/ButtonRedMedium";
                    btnOperation.isEnabled = (state == 0);
                    spriteMoneyIcon.gameObject.SetActive(true);
                    spriteMoneyIcon.texPath = ((money_type != 0) ? "Icon/IconDiamonds" : "Icon/IconCoin");
                    textOperaiton.text = " " + money_need;
                    textNeedWorker.gameObject.SetActive(true);
                    progressWork.gameObject.SetActive(false);
                    _state = State.START_MINING;
                    break;
                case 1:
                    // With no time left the row offers collection (RESULT_MINING); otherwise it
                    // offers speed-up (FINISH_MINING).
                    btnOperation.normalSprite = (progress == 0) ? "UI/ButtonRedMedium" : "UI/ButtonGreenMedium";
                    spriteOperation.texPath = (progress == 0) ? "UI/ButtonRedMedium" : "UI/ButtonGreenMedium";
                    textOperaiton.text = (progress == 0) ? "提取" : "加速";
                    btnOperation.isEnabled = true;
                    spriteMoneyIcon.gameObject.SetActive(false);
                    textProgress.text = GetProgressTimeString((uint)(_total - _progress));
                    textNeedWorker.gameObject.SetActive(false);
                    progressWork.gameObject.SetActive(true);
                    progressWork.value = _progress / _total;
                    _state = ((progress == 0) ? State.RESULT_MINING : State.FINISH_MINING);
                    break;
            }
        }

        /// <summary>
        /// Formats seconds as HH:MM:SS, with hours taken modulo 24. For example, 3725 gives
        /// 01:02:05. A value at or above the total returns the end text instead.
        /// </summary>
        string GetProgressTimeString(uint progress)
        {
            if (progress >= _total)
            {
                return "采矿结束";
            }
            uint s = progress % 60;
            progress /= 60;
            uint m = progress % 60;
            progress /= 60;
            uint h = progress % 24;
            return ((h < 10) ? ("0" + h) : h.ToString())
                + ":" + ((m < 10) ? ("0" + m) : m.ToString())
                + ":" + ((s < 10) ? ("0" + s) : s.ToString());
        }
    }
}
