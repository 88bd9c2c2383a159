/*
 * Runs one persistent loading spinner that blocks UI input while it is shown. Awake stores the
 * instance in loading, keeps it across scenes and hides it. Waiting sets how many seconds the next
 * showing may last before Update hides it and reports the timeout to the network manager.
 */
using UnityEngine;
namespace Game
{
    public class loadingHandler : MonoBehaviour
{
		public Transform trans;
		public float speed;
        public static int loadingWaitTime = 20;
        /// <summary>
        /// Seconds allowed for the next showing, where 0 means no timeout. OnEnable reads it, so
        /// Waiting must be called before the spinner is shown.
        /// </summary>
        public static int currentWaitTime = loadingWaitTime;
        public static loadingHandler loading;
        private static float expired_time = 0;

        public static void Waiting(bool waiting)
        {
            if (waiting)
            {
                currentWaitTime = loadingWaitTime;
            }
            else
            {
                currentWaitTime = 0;
                expired_time = 0;
            }
        }

        void Awake()
        {
            loading = this;
            DontDestroyOnLoad(gameObject);

            gameObject.SetActive(false);

            Debug.Log("init loading");
        }
        // Use this for initialization
	    void Start ()
	    {
	    
	    }
    
	    // Update is called once per frame
	    void Update ()
	    {
            if (expired_time > 0 && Time.realtimeSinceStartup >= expired_time)
            {
                gameObject.SetActive(false);
                Game.network.OnWaitingTimeout();
            }
		    Vector3 euler = trans.localEulerAngles;
		
			// Rotates in 30-degree steps. With speed 10 and 0.016 s per frame, (int)4.8 is 4, and
			// 4 % 30 * 30 turns 120 degrees. A product under 1 does not turn at all that frame.
			euler.z -= (int)(speed*Time.deltaTime*30)%30*30;

		    trans.localEulerAngles = euler;
	    }
        void OnEnable()
        {
            if (currentWaitTime != 0)
            {
                expired_time = Time.realtimeSinceStartup + currentWaitTime;
            }
            else
            {
                expired_time = 0;
            }

            // NGUI mouse, touch and keyboard input are switched off while shown and restored in
            // OnDisable; the network's user_handling flag follows the same pairing.
            if (UICamera.eventHandler != null)
            {
                var cam = UICamera.eventHandler;
                cam.useMouse = false;
                cam.useTouch = false;
                cam.useKeyboard = false;
            }
            if (Game.network != null)
            {
                Game.network.user_handling = true;
            }
        }

        void OnDisable()
        {
            expired_time = 0;

            if (UICamera.eventHandler != null)
            {
                var cam = UICamera.eventHandler;
                cam.useMouse = true;
                cam.useTouch = true;
                cam.useKeyboard = true;
            }
            if (Game.network != null)
            {
                Game.network.user_handling = false;
            }
        }
    }
}
