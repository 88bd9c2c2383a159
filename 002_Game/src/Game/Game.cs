/*
 * Holds the game's global managers as static fields and drives them from Unity lifecycle calls.
 * Those calls arrive from outside with a Camera they do not use and fan out through the internal
 * events. Init runs first: it creates the resource manager object, opens the log file, starts
 * native polling, then initializes network, procedure, player and notice. InitAfterCheckVersion
 * follows once the version check is done, loading the system config and the other managers. Each
 * frame, Update sends Escape/Back to the most recently pushed escape handler. For a while after a
 * resume it also watches for a lost connection and returns the player to login. The rest is file
 * logging, one shared message box, and thin wrappers over an Android Java helper class.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

namespace Game
{
    public class Game
    {
        /// <summary>
        /// Null until the first Init; Init uses that null to tell its first run from later ones, so
        /// logging and polling start only once.
        /// </summary>
        public static ResManager resource = null;
        private static GameObject resourceGO = null;

        /// <summary>
        /// Single instance whose instance members hold the config table, log file and pause state.
        /// </summary>
        public static Game framework = new Game();
        public static FpsHud fpshud = new FpsHud();
        //
        public static Network network = new Network();
        public static ProcedureManager procedure = new ProcedureManager();
        public static PlayerManager player = new PlayerManager();
        public static ArenaManager arena = new ArenaManager();
        public static SkillManager skillmgr = new SkillManager();
        public static ItemManager itemmgr = new ItemManager();
        public static SigninManager signinmgr = new SigninManager();
        public static MineralManager mineral = new MineralManager();
        public static CreativeManager creative = new CreativeManager();
        public static BagManager bag = new BagManager();
        public static MissionManager mission = new MissionManager();
        public static DictionaryManager dict = new DictionaryManager();
        /// <summary>
        /// Starts null and nothing here assigns it, so every use below checks for null first.
        /// </summary>
        public static GuideManager guide = null;
        public static NoticeManager notice = new NoticeManager();
        /// <summary>
        /// Screen aspect ratio, read once when the type is first used.
        /// </summary>
        private static float this_rate = (float)Screen.width / (float)Screen.height;
        /// <summary>
        /// Ratio of the 5:3 design aspect to the screen aspect. A 1280x720 screen gives 1.667 /
        /// 1.778 ≈ 0.94; an 800x600 screen gives 1.667 / 1.333 = 1.25.
        /// </summary>
        public static float scale_rate = Game.base_rate / this_rate;

        /// <summary>
        /// Number of Update calls left in which to check for a disconnect after a resume;
        /// OnApplicationPause sets it to 50 and Update counts it down.
        /// </summary>
        private int resumeNetworkCheckCount = 0;

        private const float base_rate = (float)(5.0 / 3.0);
        private static int ui_helper_count = 0;

        private Dictionary<string, string> configs = null;
        /// <summary>
        /// initialized lets Init finish only once and blocks pause handling before then. running
        /// tracks foreground state so repeated pause or resume callbacks are ignored.
        /// </summary>
        private bool initialized = false;
        private bool running = false;

        private string root = "/sdcard/";
        private FileStream logfile_ = null;
        /// <summary>
        /// HandleLog is registered as a threaded log callback and may run off the main thread, so
        /// writes to logfile_ are serialized on this lock.
        /// </summary>
        private readonly object logLock = new object();

        private static GameObject msgprefab = null;
        private static MessageBox _messageBox = null;
        private static Camera _ui_camera = null;

        /// <summary>
        /// Used as a stack: the last entry is the handler that Escape invokes.
        /// </summary>
        private static List<OnEscapeClicked> onEscapeClicked = new List<OnEscapeClicked>();
        /// <summary>
        /// Set while ForceCloseAll drains the stack, so PopEscapeClicked calls made by the handlers
        /// it runs are ignored.
        /// </summary>
        private static bool force_close_all = false;

        private static HUDText _notice = null;

        internal delegate void EventNotify();

        public delegate void OnEscapeClicked();

        internal event EventNotify onAwake;
        internal event EventNotify onEnable;
        internal event EventNotify onStart;
        internal event EventNotify onPreUpdate;
        internal event EventNotify onUpdate;
        internal event EventNotify onPostUpdate;
        internal event EventNotify onGui;
        internal event EventNotify onDisable;
        internal event EventNotify onDestroy;

        internal event EventNotify onPause;
        internal event EventNotify onResume;
        internal event EventNotify onQuit;

        /// <summary>
        /// Safe to call more than once. initialized is set only at the end, so an early return
        /// leaves it false and a later call redoes the steps after the resource manager is created.
        /// </summary>
        internal void Init()
        {
            if (initialized)
                return;

            Application.targetFrameRate = 30;
            if (resource == null)
            {
                // The log file is opened before anything else, so the following "Game init" line
                // and all later messages reach the file.
                OpenLog();
                Debug.Log("Game init");

                resourceGO = new GameObject("RESMANAGER");
                resourceGO.AddComponent(typeof(ResManager));
                // Keeps the resource manager alive across scene loads.
                UnityEngine.Object.DontDestroyOnLoad(resourceGO);
                resource = resourceGO.GetComponent<ResManager>();

                UpdatePolling(Config.loginServer + "syvilix/polling?channel=" + Config.channel + "&version=" + Config.appVersion);
            }

            // When a full package is being installed to disk, Init stops before loading the
            // version. Update also skips its work while resource.installing is set.
            if (Config.isFullPackage == "true" && resource.InstallToDisk())
                return;

            resource.LoadVersion();

            // The prefab may survive from an earlier call; OnResourceUpdated resets it to null.
            if (msgprefab == null)
            {
                msgprefab = resource.GetObject("MessageBox") as GameObject;
            }

            network.Init();
            procedure.Init();
            player.Init();
            notice.Init();

            initialized = true;
            running = true;
        }

        /// <summary>
        /// Must run after Init, since it uses resource. The prefab is fetched again because
        /// OnResourceUpdated may have unloaded it after an update.
        /// </summary>
        public void InitAfterCheckVersion()
        {
            if (msgprefab == null)
                msgprefab = resource.GetObject("MessageBox") as GameObject;
            if (msgprefab == null)
                Debug.LogError("不能获取提示对话框的原型");

            InitSystemConfig();

            dict.Init();

            skillmgr.Init();
            itemmgr.Init();
            signinmgr.Init();
            mineral.Init();
            creative.Init();
            bag.Init();
            mission.Init();
            arena.Init();

            player.LoadLevelUpInfo();
        }

        /// <summary>
        /// Parses the "system" TextAsset as XML. Every child of every configs element becomes an
        /// entry keyed by its name attribute with its value attribute. For example, a child with
        /// name="a" value="1" yields configs["a"] = "1".
        /// </summary>
        private void InitSystemConfig()
        {
            TextAsset config = resource.GetConfig("system");
            if (config == null)
            {
                Debug.LogError("system config data not exist");
                return;
            }

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            try
            {
                doc.LoadXml(config.text);
            }
            catch (Exception e)
            {
                Debug.LogError("system config data parse failed:" + e.ToString());
                return;
            }

            // Replaced only after the XML parses. A missing or malformed config leaves the
            // previous table, which is null before the first success, so get_config relies on a
            // successful load.
            configs = new Dictionary<string, string>();

            try
            {
                System.Xml.XmlNodeList list = doc.GetElementsByTagName("configs");
                foreach (System.Xml.XmlNode listnode in list)
                {
                    for (System.Xml.XmlNode config_node = listnode.FirstChild; config_node != null; config_node = config_node.NextSibling)
                    {
                        // A duplicate name or a child without these attributes throws into the
                        // catch below. Entries read before it stay; the rest are dropped.
                        configs.Add(config_node.Attributes["name"].Value, config_node.Attributes["value"].Value);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("system config data load failed:" + e.ToString() + " \n " + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns the configured value, or an empty string when the key is absent.
        /// </summary>
        public string get_config(string key)
        {
            if (configs.ContainsKey(key))
                return configs[key];
            else
                return string.Empty;
        }

        public string get_config_version()
        {
            return get_config("system_config_version");
        }

        internal void Awake(Camera c)
        {
            if (onAwake != null) onAwake();
        }

        internal void OnEnable(Camera c)
        {
            if (onEnable != null) onEnable();
        }

        internal void Start(Camera c)
        {
            // Drops the cached message box and notice so that GetMessageBox and ShowNotice build
            // new ones under the current UI roots instead of reusing earlier objects.
            _messageBox = null;
            _notice = null;
            if (onStart != null) onStart();
        }

        internal void Update(Camera c)
        {
            // Nothing runs, not even the update events, while the resource manager is installing.
            if (resource != null && resource.installing)
                return;

            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.AndroidBack))
            {
                // Escape is ignored while a guide is running or the loading indicator is shown.
                if ((guide != null && guide.IsGuiding)||loadingHandler.loading.gameObject.activeSelf)
                {
                    //do nothing
                }
                else
                {
                    // Only the top handler runs, and it stays on the stack; entries leave only
                    // through PopEscapeClicked or ForceCloseAll.
                    if (onEscapeClicked.Count > 0) onEscapeClicked[onEscapeClicked.Count - 1]();
                    else
                        channelInterface.OnPlayerWantQuit();
                }
            }

            // The three update events fire in this fixed order every frame.
            if (onPreUpdate != null) onPreUpdate();
            if (onUpdate != null) onUpdate();
            if (onPostUpdate != null) onPostUpdate();

            // After a resume, each remaining frame rechecks the connection. If it has dropped,
            // nobody is handling it, no procedure change is in progress and the player is in home
            // or battle, the game switches to login and the watch ends.
            if (resumeNetworkCheckCount > 0)
            {
                --resumeNetworkCheckCount;
                bool need = network.disconnected;
                if (need && !network.user_handling)
                {
                    if (!procedure.ChangingProcedure)
                    {
                        if (procedure.CurrentProcedure == "home" || procedure.CurrentProcedure == "battle")
                        {
                            channelInterface.OnResumeDisconnect();
                            procedure.ChangeProcedure("login", "login");
                            resumeNetworkCheckCount = 0;
                        }
                    }
                }
            }
        }

        internal void OnGui(Camera c)
        {
            if (onGui != null) onGui();
        }

        internal void OnDisable(Camera c)
        {
            if (onDisable != null) onDisable();
        }

        internal void OnDestroy(Camera c)
        {
            if (onDestroy != null) onDestroy();
            FlushLog();
        }

        //when press 'home' key, will do OnApplicationPause false->true->false....
        //when lock/unlock the phone screen, will do OnApplicationPause false->true  true->false
        internal void OnApplicationPause(bool pause)
        {
            if (!initialized)
                return;

            // Only the first pause after running acts; later pause calls return early.
            if (pause)
            {
                if (running)
                    running = false;
                else
                    return;
                if (onPause != null) onPause();
                FlushLog();
            }
            else
            {
                // A resume while already running is ignored, so matching false->false calls do
                // nothing.
                if (running)
                    return;

                running = true;
                if (onResume != null) onResume();

				CleanAllNotifycation();

                //检查是否需要回到登录页面
                bool need = network.disconnected;
                if (need && !network.user_handling)
                {
                    if (!procedure.ChangingProcedure)
                    {
                        if (procedure.CurrentProcedure == "home" || procedure.CurrentProcedure == "battle")
                        {
                            // The guide is paused before leaving for login. user_handling is then
                            // set so later checks in Update do not fire again.
                            if (guide != null && guide.IsGuiding)
                                guide.Pause(true);

                            network.user_handling = true;
                            channelInterface.OnResumeDisconnect();
                            procedure.ChangeProcedure("login", "login");
                            resumeNetworkCheckCount = 0;
                            return;
                        }
                    }
                }
                // If the disconnect is not visible yet, the check repeats for the next 50 Update
                // calls. At the 30 fps target set in Init, that is about 1.7 seconds.
                resumeNetworkCheckCount = 50;
            }
        }

        /// <summary>
        /// Listeners run first and the log is closed last, so messages written during shutdown
        /// still reach the file.
        /// </summary>
        internal void OnApplicationQuit()
        {
            if (onQuit != null) onQuit();

            if (network != null)
            {
                network.Shutdown();
            }

            CloseLog();
        }

        #region 日志相关
        /// <summary>
        /// Builds an ACTION_VIEW intent for the file at path, typed as an Android package archive,
        /// and starts it from the current Unity activity. Any failure is only logged.
        /// </summary>
        public void InstallUpdate(string path)
        {
            try
            {
                AndroidJavaObject apk = new AndroidJavaObject("java.io.File", path);
                AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri");
                AndroidJavaObject u = uri.CallStatic<AndroidJavaObject>("fromFile", apk);
                AndroidJavaClass intent = new AndroidJavaClass("android.content.Intent");
                string action = intent.GetStatic<string>("ACTION_VIEW");
                AndroidJavaObject install = new AndroidJavaObject("android.content.Intent", action);
                install.Call<AndroidJavaObject>("setDataAndType", u, "application/vnd.android.package-archive");
                AndroidJavaClass aj = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = aj.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("startActivityForResult", install, 38183);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        /// <summary>
        /// Creates the log directory if needed and appends to an existing log file. HandleLog is
        /// registered only after the file opens; if any step throws, file logging stays off.
        /// </summary>
        internal void OpenLog()
        {
            try
            {
                string dir = root + Config.externalDirectory;
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                string path = dir + "/spartacus.log";
                if (!File.Exists(path))
                    logfile_ = File.Create(path);
                else
                    logfile_ = File.Open(path, FileMode.Append);
                Application.RegisterLogCallbackThreaded(HandleLog);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal void CloseLog()
        {
            if (logfile_ != null)
            {
                // The final "close" line is logged as Assert, so HandleLog appends no stack trace.
                HandleLog("close", null, LogType.Assert);
                logfile_.Flush();
                logfile_.Close();
            }
        }

        internal void FlushLog()
        {
            if (logfile_ != null)
            {
                logfile_.Flush();
            }
        }

        /// <summary>
        /// Formats each message as [local time][seconds since startup][type]message. All types but
        /// Assert add a newline and the stack trace, and every entry ends with a newline. For
        /// example, Debug.Log("Game init") becomes "[time][0.5][Log]Game init\n&lt;stack&gt;\n".
        /// </summary>
        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            string log = "[" + DateTime.Now + "]" + "[" + Time.realtimeSinceStartup + "]" + "[" + type + "]" + logString;
            if (type != LogType.Assert)
            {
                log += "\n";
                log += stackTrace;
            }
            log += "\n";

            byte[] info = System.Text.Encoding.Default.GetBytes(log);
            lock (logLock)
            {
                logfile_.Write(info, 0, info.Length);
                // Flushed on every entry so the file holds everything logged so far.
                logfile_.Flush();
            }
            if (type == LogType.Error || type == LogType.Exception)
            {
                // Error and Exception entries are also sent on as client reports, outside the
                // lock.
                PostClientReport(log, type);
            }
        }

        private void PostClientReport(string log_data, LogType type)
        {
            if (resource != null)
                resource.PostClientReport(log_data, type);
        }
        #endregion 日志相关

        /// <summary>
        /// Scales only when scale_rate &gt; 1, that is, on screens narrower than 5:3. enable
        /// divides the scale and disable multiplies it back, so calls must come in pairs. At 4:3, a
        /// scale of 1 becomes 0.8 and is later restored to 1.
        /// </summary>
        public static void DoUiHelper(bool enable, GameObject go)
        {
            if (scale_rate > 1.0f)
            {
                if (enable)
                    go.transform.localScale /= scale_rate;
                else
                    go.transform.localScale *= scale_rate;
            }
        }

        /// <summary>
        /// Finds the camera once and caches it for later calls.
        /// </summary>
        private static Camera GetUICamera()
        {
            if (_ui_camera == null)
            {
                _ui_camera = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
                if (_ui_camera == null)
                    Debug.LogError("GetUICamera failed, UI Root (2D)/Camera not exist");
                else
                    Debug.Log("GetUiCamera " + _ui_camera.GetHashCode());
            }
            return _ui_camera;
        }

        #region Escape相关
        /// <summary>
        /// No duplicate check: pushing the same callback twice gives two entries.
        /// </summary>
        public static void PushEscapeClicked(OnEscapeClicked cb)
        {
            onEscapeClicked.Add(cb);
        }

        /// <summary>
        /// List.Remove takes the first matching entry, which need not be the top. Once the stack is
        /// empty, the home notice is checked unless a guide exists and its close-all event returns
        /// false.
        /// </summary>
        public static void PopEscapeClicked(OnEscapeClicked cb)
        {
            if (force_close_all)
                return;
            onEscapeClicked.Remove(cb);
            if (onEscapeClicked.Count == 0)
            {
                if (Game.guide == null || Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE_ALL, null))
                    notice.CheckShowHomeNotice();
            }
        }

        public static bool HasEscapePanel()
        {
            return onEscapeClicked.Count > 0;
        }

        /// <summary>
        /// Runs handlers from top to bottom, removing each after it runs. Null entries are skipped
        /// but still removed. The flag stops the handlers' own PopEscapeClicked calls from changing
        /// the list during the loop.
        /// </summary>
        public static void ForceCloseAll()
        {
            force_close_all = true;
            while(onEscapeClicked.Count > 0)
            {
                if (onEscapeClicked[onEscapeClicked.Count-1] != null)
                {
                    onEscapeClicked[onEscapeClicked.Count-1]();
                }
                onEscapeClicked.RemoveAt(onEscapeClicked.Count-1);
            }
            force_close_all = false;
        }
        #endregion 

        #region InfoBox相关
        /// <summary>
        /// GetMessageBox turns these into button counts: ASK 2, INFO 1, NONE 0.
        /// </summary>
        public enum MessageType
        {
            ASK = 0,
            INFO = 1,
            NONE = 2
        }

        public enum MoneyType
        {
            COIN = 0,
            DIAMONDS = 1,
            RMB = 2,    // shop goods paid in real money
        }

        public delegate void OnMessageBoxOptionClicked();

        public static void MsgBoxHide()
        {
            if (_messageBox == null)
                return;
            _messageBox.gameObject.SetActive(false);
        }

        /// <summary>
        /// Every MsgBox variant fills the same shared MessageBox, so a new call overwrites the
        /// caption, message and callback of any box already shown. This variant resets money, items
        /// and cover. It leaves center_single_line and bottom_message as a previous call set them.
        /// </summary>
        public static void MsgBox(string caption, string message, MessageType type = MessageType.INFO, MessageBox.OnButtonClicked onClick = null, string yes = "确定")
        {
            MessageBox msgbox = GetMessageBox(type);
            if (msgbox == null)
                Debug.LogError("MsgBox failed, MessageBox not exist");

            msgbox.yes = yes;
            msgbox.showCover = false;
            msgbox.showMoney = false;
            msgbox.items = null;

            msgbox.caption = caption;
            msgbox.message = message;
            msgbox.clicked = onClick;
            msgbox.gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows the money line and no item list; the bottom message and line centering are not
        /// touched.
        /// </summary>
        public static void MsgBoxWithMoney(string caption, string message, MessageType type, MoneyType moneyType, uint money, MessageBox.OnButtonClicked onClick, string yes = "确定")
        {
            MessageBox msgbox = GetMessageBox(type);
            if (msgbox == null)
                Debug.LogError("MsgBoxWithMoney failed, MessageBox not exist");

            msgbox.yes = yes;
            msgbox.items = null;

            msgbox.money = money;
            msgbox.moneyType = moneyType;
            msgbox.showMoney = true;

            msgbox.caption = caption;
            msgbox.message = message;
            msgbox.clicked = onClick;
            
            msgbox.showCover = false;
            msgbox.gameObject.SetActive(true);
        }

        /// <summary>
        /// Like the variant above, but adds a bottom message and turns off single-line centering.
        /// </summary>
        public static void MsgBoxWithMoney(string caption, string message, string bottom_msg, MessageType type, MoneyType moneyType, uint money, MessageBox.OnButtonClicked onClick = null, string yes = "确定")
        {
            MessageBox msgbox = GetMessageBox(type);
            if (msgbox == null)
                Debug.LogError("MsgBoxWithMoney failed, MessageBox not exist");

            msgbox.yes = yes;
            msgbox.items = null;

            msgbox.money = money;
            msgbox.moneyType = moneyType;
            msgbox.showMoney = true;

            msgbox.caption = caption;
            msgbox.center_single_line = false;

            msgbox.message = message;
            msgbox.bottom_message = bottom_msg;
            msgbox.clicked = onClick;

            msgbox.showCover = false;
            msgbox.gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows the money line together with the given item list.
        /// </summary>
        public static void MsgBoxWithItem(string caption, string message, MessageType type, MoneyType moneyType, uint money, List<string> items, MessageBox.OnButtonClicked onClick, string yes = "确定")
        {
            MessageBox msgbox = GetMessageBox(type);
            if (msgbox == null)
                Debug.LogError("MsgBoxWithMoney failed, MessageBox not exist");

            msgbox.yes = yes;
            msgbox.items = items;

            msgbox.money = money;
            msgbox.moneyType = moneyType;
            msgbox.showMoney = true;

            msgbox.caption = caption;
            msgbox.message = message;
            msgbox.clicked = onClick;
            
            msgbox.showCover = false;
            msgbox.gameObject.SetActive(true);
        }

        /// <summary>
        /// Item version that also sets a bottom message and turns off single-line centering.
        /// </summary>
        public static void MsgBoxWithItem(string caption, string message, string bottom_msg, MessageType type, MoneyType moneyType, uint money, List<string> items, MessageBox.OnButtonClicked onClick, string yes = "确定")
        {
            MessageBox msgbox = GetMessageBox(type);
            if (msgbox == null)
                Debug.LogError("MsgBoxWithMoney failed, MessageBox not exist");

            msgbox.yes = yes;
            msgbox.items = items;

            msgbox.money = money;
            msgbox.moneyType = moneyType;
            msgbox.showMoney = true;

            msgbox.caption = caption;
            msgbox.center_single_line = false;

            msgbox.message = message;
            msgbox.bottom_message = bottom_msg;
            msgbox.clicked = onClick;

            msgbox.showCover = false;
            msgbox.gameObject.SetActive(true);
        }

        /// <summary>
        /// Does nothing while a procedure change is in progress. Before the first prefab load there
        /// is no dialog, so it quits at once.
        /// </summary>
        public static void MsgBoxForQuit()
        {
            if (procedure.ChangingProcedure)
                return;

            if (guide != null)
                guide.Pause(true);

            if (msgprefab == null)
            {
                Application.Quit();
                return;
            }

            MsgBox("退  出", "确定退出游戏？", MessageType.ASK, OnQuitClicked, "确定");
        }

        /// <summary>
        /// YES quits. Any other button resumes the guide that MsgBoxForQuit paused.
        /// </summary>
        private static void OnQuitClicked(MessageBox.ButtonType type)
        {
            if (type == MessageBox.ButtonType.YES)
            {
                Application.Quit();
            }
            else
            {
                if (guide != null)
                    guide.Pause(false);
            }
        }

        /// <summary>
        /// On first use, instantiates the prefab under "UI Root (2D)", hidden. The panel depth is
        /// 999 and its money and item sub-panels are 1000, so they draw above the box itself. The
        /// type and button count are set again on every call.
        /// </summary>
        private static MessageBox GetMessageBox(MessageType type)
        {
            if (_messageBox == null)
            {
                GameObject rootUI = GameObject.Find("UI Root (2D)");
                if (rootUI == null)
                    Debug.LogError("GetMessageBox failed, UI Root (2D) not exist");
                _messageBox = NGUITools.AddChild(rootUI, msgprefab).GetComponent<MessageBox>();

                _messageBox.gameObject.SetActive(false);

                UIPanel panel = _messageBox.GetComponent<UIPanel>();
                panel.depth = 999;

                _messageBox.mPanelMoney.depth = 1000;
                _messageBox.mPanelItem[0].depth = 1000;
                _messageBox.mPanelItem[1].depth = 1000;
            }
            _messageBox.type = type;
            switch (type)
            {
                case MessageType.ASK:
                    _messageBox.buttonCount = 2;
                    break;
                case MessageType.INFO:
                    _messageBox.buttonCount = 1;
                    break;
                case MessageType.NONE:
                    _messageBox.buttonCount = 0;
                    break;
            }

            return _messageBox;
        }
        #endregion

        #region loading 相关
        /// <summary>
        /// The same loading object also makes Update ignore Escape while it is active.
        /// </summary>
        public static void ShowWaiting(bool show)
        {
            loadingHandler.loading.gameObject.SetActive(show);
        }

        /// <summary>
        /// Creates the HUDText on first use. If the HUD root or prefab is missing, the notice is
        /// only logged as a warning, and creation is tried again on the next call.
        /// </summary>
        public static void ShowNotice(string notice, Color c)
        {
            if (_notice == null)
            {
                if (HUDRoot.go != null && screenNotice.instance.screenNoticePrefab != null)
                {
                    _notice = NGUITools.AddChild(HUDRoot.go, screenNotice.instance.screenNoticePrefab).GetComponent<HUDText>();
                }
                else 
                {
                    Debug.LogWarning("ShowNotice " + notice); 
                    return;
                }
            }
            _notice.Add(notice, c, 0);
        }
        #endregion

        #region 刷新资源相关
        /// <summary>
        /// Unloads the message box prefab and clears it, so the next Init or InitAfterCheckVersion
        /// loads it from the updated resources.
        /// </summary>
        public static void OnResourceUpdated()
        {
            if (msgprefab != null)
                Resources.UnloadAsset(msgprefab);

            msgprefab = null;

            Resources.UnloadUnusedAssets();
        }
        #endregion

        #region JNI 相关
        /// <summary>
        /// Each wrapper below calls one static method of the same Java helper class. On any
        /// exception it logs the error and returns a default: false here, or an empty string for
        /// the string getters.
        /// </summary>
        public static bool IsNetworkConnected()
        {
            try
            {
                using (AndroidJavaClass aj_class = new AndroidJavaClass("me.dorvavik.NetworkStateCheck"))
                {
                    return aj_class.CallStatic<bool>("IsNetworkConnected");
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
            return false;
        }

        public static string GetNetworkType()
        {
            try
            {
                using (AndroidJavaClass aj_class = new AndroidJavaClass("me.dorvavik.NetworkStateCheck"))
                {
                    return aj_class.CallStatic<string>("GetNetworkTypeName");
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
            return string.Empty;
        }

        public static string GetPhoneCapacity()
        {
            try
            {
                using (AndroidJavaClass aj_class = new AndroidJavaClass("me.dorvavik.NetworkStateCheck"))
                {
                    return aj_class.CallStatic<string>("GetPhoneCapacity");
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
            return string.Empty;
        }

        public static string GetSdcardCapacity()
        {
            try
            {
                using (AndroidJavaClass aj_class = new AndroidJavaClass("me.dorvavik.NetworkStateCheck"))
                {
                    return aj_class.CallStatic<string>("GetSdcardCapacity");
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
            return string.Empty;
        }

        public static void SendNotification(string title, string notify)
        {
            try
            {
                using (AndroidJavaClass aj_class = new AndroidJavaClass("me.dorvavik.NetworkStateCheck"))
                {
                    aj_class.CallStatic("SendNotifycation", title, notify);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        public static void UpdatePolling(string url)
        {
            try
            {
                using (AndroidJavaClass aj_class = new AndroidJavaClass("me.dorvavik.NetworkStateCheck"))
                {
                    aj_class.CallStatic("StartPolling", url);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        public static void CleanAllNotifycation()
        {
            try
            {
                using (AndroidJavaClass aj_class = new AndroidJavaClass("me.dorvavik.NetworkStateCheck"))
                {
                    aj_class.CallStatic("CleanAllNotifycation");
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        /// <summary>
        /// Negative delays are clamped to 0, then 300 is added: -10 becomes 300 and 600 becomes
        /// 900. The Java side decides the units.
        /// </summary>
        public static void RegisterAlarm(string uniqueName, int afterTime, string title, string content)
        {
            if (afterTime < 0)
                afterTime = 0;
            // 额外提前一点，这样回到游戏的时候体力就一定回来了
            afterTime += 300;
            try
            {
                using (AndroidJavaClass aj_class = new AndroidJavaClass("me.dorvavik.NetworkStateCheck"))
                {
                    aj_class.CallStatic("RegisterAlarm", uniqueName, afterTime, title, content);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        public static void UnregisterAlarm(string uniqueName)
        {
            try
            {
                using (AndroidJavaClass aj_class = new AndroidJavaClass("me.dorvavik.NetworkStateCheck"))
                {
                    aj_class.CallStatic("UnregisterAlarm", uniqueName);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        /// <summary>
        /// Uses the same polling URL that Init passes to UpdatePolling, but calls the helper's
        /// TestPolling instead.
        /// </summary>
        public static void TestPolling()
        {
            try
            {
                using (AndroidJavaClass aj_class = new AndroidJavaClass("me.dorvavik.NetworkStateCheck"))
                {
                    aj_class.CallStatic("TestPolling", Config.loginServer + "syvilix/polling?channel=" + Config.channel + "&version=" + Config.appVersion);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
        #endregion
    }
}
