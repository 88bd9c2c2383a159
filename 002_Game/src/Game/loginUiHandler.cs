/*
 * Drives the login screen: it fills the name and password fields from a locally stored credential,
 * posts them to the login web server, and on success points the game network at the returned
 * server and sends a LoginRequest. Network callbacks only record the latest event in networkEvent,
 * and Update turns it into a message box on the main loop, then marks it handled. While this
 * handler lives, the network's own connect-error and disconnect handlers are detached in Start and
 * put back in OnDestroy. The login and player-create replies decide whether to show an error or
 * open the player-creation panel.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Game
{
	public class loginUiHandler : MonoBehaviour
	{
		/// <summary>
		/// Max is the "nothing pending" value: Update acts only when networkEvent differs from it,
		/// and resets it to Max afterwards.
		/// </summary>
		public enum NetworkEvent { Connecting, ConnectError, Connected, Disconnected, Max };

		public static loginUiHandler instance;
		private string inputIp = "192.168.1.103";

		public UIButton enterGame;
		public UIInput nameInput;
		public UIInput passwordInput;
		public UIInput ipInput;
		public UIPanel panel;

		public GameObject testLogin;
		public GameObject channelLogin;

		public GameObject panelLogin;
		private GameObject panelCreateUser;
		private GameObject panelCreatePlayer;
		public string prefabCreateUser;
		public string prefabCreatePlayer;

		/// <summary>
		/// Chooses where LoginGameServer takes the server IP: 0 uses Config.serverIp, 1 the ip
		/// input field, and any other value (RequestGameServer sets 3) keeps the IP already set
		/// from the login reply.
		/// </summary>
		private int serverMode = 0;
		/// <summary>
		/// True only while the fields hold untouched cached values; it makes RequestGameServer send
		/// cachePassword and the cache_auth field instead of the typed password.
		/// </summary>
		private bool useCacheAuth = false;
		private string cachePassword;
		/// <summary>
		/// Password placed in the LoginRequest; it starts as the typed password and is replaced by
		/// the login server's fourth token on success.
		/// </summary>
		private string auth_password;
		/// <summary>
		/// Written by the network callbacks and consumed by Update; if several events arrive
		/// between two frames, only the last one is shown.
		/// </summary>
		private NetworkEvent networkEvent = NetworkEvent.Max;
		/// <summary>
		/// Set when a LoginReply reports an error, so the disconnect that follows does not cover
		/// the failure text with a second message.
		/// </summary>
		private bool login_failed_ = false;
		/// <summary>
		/// Hex digits indexed by a nibble value from 0 to 15, used by BytesToString.
		/// </summary>
		private static string[] byteToString = {
			"0", "1", "2", "3", "4", "5", "6", "7",
			"8", "9", "a", "b", "c", "d", "e", "f"
		};
		// The login cache stays in the game's own folder, out of other apps' reach on shared storage.
		private string root { get { return Application.persistentDataPath + '/'; } }

		/// <summary>
		/// LoadCacheAuth gives up while this is false; each successful non-channel web login sets
		/// it back to true.
		/// </summary>
		public static bool use_cache_auth = true;

		/// <summary>
		/// Static, so the last typed name survives this screen being rebuilt and refills the name
		/// field when no cache loads.
		/// </summary>
		static private string last_username = null;

		/// <summary>
		/// Indexed by reply.result in onLoginReply and onPlayerCreateReply; entry 0 is empty
		/// because 0 means success, so only 1 through 6 are looked up.
		/// </summary>
		private static string[] error_msg = {
			string.Empty,
			"客户端与服务器的版本号不匹配，请退出更新客户端",
			"该账号已登陆，请稍后重试",
			"该账号暂时无法登陆，请稍后重试",
			"角色名已存在",
			"角色创建失败：请稍后重试",
			"该账号在其他位置登陆，请注意保护账号安全"
		};

		private void OnEnable()
		{
			testLogin.SetActive(!channelInterface.isChannel);
			channelLogin.SetActive(channelInterface.isChannel);
		}

		private void Start()
		{
			Debug.Log("login ui handler start");
			instance = this;
			enterGame.isEnabled = false;
			ipInput.gameObject.SetActive(false);
			serverMode = 0;

			// OnDestroy undoes these subscriptions and the two removals below in matching pairs,
			// so any change here must be mirrored there.
			Game.network.eventConnected += onNetworkConnected;
			Game.network.eventConnectError += onNetworkConnectError;
			Game.network.eventConnecting += onNetworkConnecting;
			Game.network.eventDisconnect += onNetworkDisconnect;

			Game.network.Register<Beltefen.LoginReply>(onLoginReply);
			Game.network.Register<Beltefen.PlayerCreateReply>(onPlayerCreateReply);
			Game.network.RegisterRequestReply(typeof(Beltefen.PlayerCreateRequest), typeof(Beltefen.PlayerCreateReply));
			// The same request type is paired with two reply types, so either a PlayerCreateReply
			// or a Player can answer it.
			Game.network.RegisterRequestReply(typeof(Beltefen.PlayerCreateRequest), typeof(Beltefen.Player));

			Game.network.eventConnectError -= Game.network.OnConnectionError;
			Game.network.eventDisconnect -= Game.network.OnDisconnected;

			if (channelInterface.isChannel)
			{
				useCacheAuth = false;
			}
			else if (false == Game.resource.IsCheckVersion) 
			{
				// While a version check runs, the cache is not loaded here; Update loads it once
				// the check ends and the panel is shown again.
				ProcessCacheAuth();
			}

			// When a login notice is to be shown, auto login is turned off so the player sees the
			// notice first.
			if (Game.notice.CheckShowLoginNotice())
			{
				channelInterface.autoLogig = false;
			}
		}

        void ProcessCacheAuth()
        {
			if (channelInterface.isChannel)
			{
				return;
			}

            string user;
            // On success the password field gets the hashed cache value, not the user's password,
            // and RequestGameServer sends cachePassword as is.
            if (LoadCacheAuth(out user, out cachePassword))
            {
                nameInput.value = user;
                passwordInput.value = cachePassword;
                useCacheAuth = true;
            }
            else
            {
                useCacheAuth = false;
                nameInput.value = last_username;
            }
        }

		private void Update()
		{
			// The panel stays hidden for as long as a version check runs.
			if (Game.resource.IsCheckVersion)
			{
				if (panel.gameObject.activeSelf)
				{
					panel.gameObject.SetActive(false);
				}
			}
			else if(false == panel.gameObject.activeSelf)
			{
                // The panel is inactive only after a check, so this branch runs once per check:
                // reload the cache, show the panel, then maybe auto login.
                ProcessCacheAuth();
				panel.gameObject.SetActive(true);

				if (Game.notice.CheckShowLoginNotice())
				{
					channelInterface.autoLogig = false;
				}
				else if (channelInterface.autoLogig && false == channelInterface.isChannel)
				{
					onEnterClicked();
				}
			}

			//process network event message
			if (networkEvent != NetworkEvent.Max)
			{
				// With no create-player panel open, every connection state is reported; with it
				// open, only a lost or failed connection matters.
				if (null == panelCreatePlayer || false == panelCreatePlayer.activeSelf)
				{
					switch (networkEvent)
					{
						case NetworkEvent.Connected:
							Game.MsgBox("进入游戏", "连接成功", Game.MessageType.NONE);
							break;
						case NetworkEvent.ConnectError:
							Game.MsgBox("进入游戏", "无法连接服务器", Game.MessageType.INFO, null, "确定");
							break;
						case NetworkEvent.Connecting:
							Game.MsgBox("进入游戏", "连接中", Game.MessageType.NONE);
							break;
						case NetworkEvent.Disconnected:
							if (false == login_failed_)
							{
								Game.MsgBox("进入游戏", "与服务器断开连接，请重试"
									, Game.MessageType.INFO, null, "确定");
							}
							break;
					}
				}
				else
				{
					switch (networkEvent)
					{
						case NetworkEvent.ConnectError:
						case NetworkEvent.Disconnected:
							Game.MsgBox("进入游戏", "与服务器断开连接，请重新登陆"
								, Game.MessageType.INFO, (MessageBox.ButtonType type) =>
								{
									// Resets the key that onLoginReply stored to 0 and swaps back
									// to the login panel, so the player logs in again from the
									// start.
									Game.network.SetPubKey(0);
									panelCreatePlayer.SetActive(false);
									panelLogin.SetActive(true);
								}, "确定");
							break;
					}
				}
				networkEvent = NetworkEvent.Max;
			}
		}

		private void OnDestroy()
		{
			Game.network.eventConnected -= onNetworkConnected;
			Game.network.eventConnectError -= onNetworkConnectError;
			Game.network.eventConnecting -= onNetworkConnecting;
			Game.network.eventDisconnect -= onNetworkDisconnect;

			Game.network.UnRegister<Beltefen.LoginReply>(onLoginReply);
			Game.network.UnRegister<Beltefen.PlayerCreateReply>(onPlayerCreateReply);

			Game.network.eventConnectError += Game.network.OnConnectionError;
			Game.network.eventDisconnect += Game.network.OnDisconnected;
		}

		/// <summary>
		/// The four network callbacks only log and store the event, leaving all UI work to Update.
		/// </summary>
		private void onNetworkConnected(string message)
		{
			Debug.Log("connected");
			networkEvent = NetworkEvent.Connected;
		}

		private void onNetworkConnecting(string message)
		{
			Debug.Log("connecteing@" + Time.realtimeSinceStartup);
			networkEvent = NetworkEvent.Connecting;
		}

		private void onNetworkConnectError(string message)
		{
			Debug.Log("connecte error");
			networkEvent = NetworkEvent.ConnectError;
		}

		private void onNetworkDisconnect(string message)
		{
			Debug.Log("disconnect");
			networkEvent = NetworkEvent.Disconnected;
		}

		public void onServerModeChange()
		{
            if(channelInterface.isChannel)
            {
                return;
            }

			Game.TestPolling();
		}

		public void onInputChanged()
		{
            if (channelInterface.isChannel)
            {
                return;
            }

			// The button changes state only when crossing the threshold: it is enabled once both
			// fields are non-empty and disabled as soon as either is empty.
			if (false == enterGame.isEnabled)
            {
                if ((nameInput.value.Length > 0) &&
                      (passwordInput.value.Length > 0))
                {
                    enterGame.isEnabled = true;
                }
            }
            else if ((nameInput.value.Length == 0) ||
                     (passwordInput.value.Length == 0))
            {
                enterGame.isEnabled = false;
            }

			// Any edit leaves cache mode, so the typed password is sent even if the text ends up
			// unchanged.
			useCacheAuth = false;
		}

		void SaveCacheAuth(string username, string key)
		{
			if (channelInterface.isChannel)
			{
				return;
			}

			try
			{
				// The cache file is persistentDataPath, '/', Config.externalDirectory, then
				// "/cache".
				var root = this.root + Config.externalDirectory;
				var path = root + "/cache";
				FileStream fs;
				// An existing file is truncated, so a shorter new record leaves no tail of older
				// bytes.
				if (false == File.Exists(path))
				{
					fs = File.Create(path);
				}
				else
				{
					fs = File.Open(path, FileMode.Truncate);
				}

				// The record is the key, a space and the username, Base64-encoded, then each byte
				// is bitwise complemented; for example 'Q' (0x51) is written as 0xAE.
				// LoadCacheAuth undoes the steps in reverse order.
				var tmp = key + " " + username;
				tmp = Convert.ToBase64String(Encoding.Default.GetBytes(tmp));
				var auth = Encoding.Default.GetBytes(tmp);
				for (int i = 0; i < auth.Length; ++i)
				{
					auth[i] = (byte)(~auth[i]);
				}
				fs.Write(auth, 0, auth.Length);
				fs.Flush();
				fs.Close();
				fs.Dispose();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private static string BytesToString(byte[] bytes)
		{
			var ret = string.Empty;
			for (int i = 0; i < bytes.Length; ++i)
			{
				var b = bytes[i];
				// Each byte becomes two lowercase hex digits, high nibble first: 0xA5 gives "a"
				// then "5". A 20-byte SHA1 hash therefore becomes 40 characters.
				ret += byteToString[(b & 0xF0) >> 4]
					+ byteToString[b & 0x0F];
			}
			return ret;
		}

		bool LoadCacheAuth(out string username, out string password)
		{
			username = null;
			password = null;

			if (channelInterface.isChannel)
			{
				return false;
			}

			if (false == use_cache_auth)
			{
				return false;
			}
			try
			{
				var root = this.root + Config.externalDirectory;
				var path = root + "/cache";
				if (false == File.Exists(path))
				{
					return false;
				}
				FileStream fs;
				fs = File.Open(path, FileMode.Open);
				var auth = new byte[fs.Length];
				fs.Read(auth, 0, auth.Length);
				fs.Flush();
				fs.Close();
				fs.Dispose();
				// Undoes SaveCacheAuth: complement each byte back, then Base64-decode.
				for (int i = 0; i < auth.Length; ++i)
				{
					auth[i] = (byte)(~auth[i]);
				}
				var tmp = Encoding.Default.GetString(auth);
				auth = Convert.FromBase64String(tmp);
				tmp = Encoding.Default.GetString(auth);
				var root_node = tmp.Split(' ');
				// Exactly two tokens are required; a username containing a space splits into
				// three, and the cache is then ignored.
				if (2 == root_node.Length)
				{
					username = root_node[1];
					password = root_node[0];
					// The value sent is the lowercase hex SHA1 of the saved key followed by the
					// device identifier; RequestGameServer also sends that identifier as
					// cache_auth.
					password += SystemInfo.deviceUniqueIdentifier;
					var sha1 = SHA1.Create();
					password = BytesToString(sha1.ComputeHash(Encoding.Default.GetBytes(password)));
					return true;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			return false;
		}

		public void onEnterClicked()
		{
			// Checks run in order: connectivity, then resource validity (which offers an update),
			// and only then the login itself.
			if (false == Game.IsNetworkConnected())
			{
				Game.MsgBox("进入游戏", "网络连接不可用，请检查是否开启了无线网络", Game.MessageType.INFO, null, "确定");
				return;
			}
			if (false == Game.resource.IsVaildResource())
			{
				Game.MsgBox("进入游戏", "游戏有新内容，需更新后才能开始游戏，是否更新？", Game.MessageType.ASK, (MessageBox.ButtonType type) =>
				{
					if(type == MessageBox.ButtonType.YES)
					{
						Game.resource.CheckVersion();
					}
				}, "确定");
				return;
			}
			Game.MsgBox("进入游戏", "登陆验证中", Game.MessageType.NONE);

			if (channelInterface.isChannel)
			{
				channelInterface.DoChannelLogig();
			}
			else
			{
				// The name is kept before the request, so it refills the field even if the login
				// fails.
				last_username = nameInput.value;
				auth_password = passwordInput.value;
				DoGameLogin(nameInput.value, passwordInput.value, null);
			}
		}

		public void DoGameLogin(string name, string password, string ext)
		{
			// Clearing auto login here stops Update from starting another attempt.
			channelInterface.autoLogig = false;

			StartCoroutine(RequestGameServer(name, password, ext));
		}

		private IEnumerator RequestGameServer(string name, string password, string ext)
		{
			WWWForm form = new WWWForm();
			form.AddField("key", "aabbccddeeffgghh");
			form.AddField("username", name);
			// The cached hash is sent in cache mode, otherwise the typed password if it is
			// non-empty; failing both, no password field is sent.
			if (useCacheAuth)
			{
				form.AddField("password", cachePassword);
			}
			else if (false == string.IsNullOrEmpty(password))
			{
				form.AddField("password", password);
			}
			if (false == string.IsNullOrEmpty(ext))
			{
				form.AddField("extension", ext);
			}
			form.AddField("channel", Config.channel);
			form.AddField("version", 1 + "." + 0 + "." + 35 + "." + Game.framework.get_config_version());
			if (useCacheAuth)
			{
				form.AddField("cache_auth", SystemInfo.deviceUniqueIdentifier);
			}
			WWW www = new WWW(Config.loginServer + channelInterface.login, form);
			yield return www;
			if (null != www.error)
			{
				Game.MsgBox("进入游戏", "登陆错误，请稍后重试", Game.MessageType.INFO, null, "确定");
				Debug.LogWarning("login game failed: " + www.error);
				yield break;
			}
			string result = www.text;
			// The reply is space-separated tokens with empty ones dropped; the first token is the
			// result code.
			var vars = result.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (vars.Length == 0)
			{
				Game.MsgBox("进入游戏", "登陆信息有误，请稍后重试", Game.MessageType.INFO, null, "确定");
				Debug.LogWarning("login result failed: " + result);
				yield break;
			}
			Debug.LogWarning("login result code: " + (vars.Length > 0 ? vars[0] : string.Empty));
			switch (vars[0])
			{
				// On success, vars[1] is the server IP, vars[2] the port and vars[3] the
				// game-server password; vars[4] is saved to the cache for a non-channel login and
				// used as the account name for a channel login.
				case "0":
					if (string.IsNullOrEmpty(vars[1]) || string.IsNullOrEmpty(vars[2]))
					{
						Game.MsgBox("进入游戏", "登陆信息有误，请稍后重试", Game.MessageType.INFO, null, "确定");
						Debug.LogWarning("login result failed: " + result);
						yield break;
					}

					if (false == channelInterface.isChannel)
					{
						use_cache_auth = true;
					}

					Game.network.SetServerIp(vars[1]);
					Game.network.SetServerPort(Convert.ToInt32(vars[2]));
					auth_password = vars[3];
					if (false == channelInterface.isChannel)
					{
						SaveCacheAuth(nameInput.value, vars[4]);
					}

					Game.MsgBox("进入游戏", "登陆游戏服务器中", Game.MessageType.NONE);
					// Mode 3 holds through the wait and the LoginGameServer call, so the IP from
					// vars[1] is not overwritten there; it is reset to 0 afterwards.
					serverMode = 3;
					// Waits frame by frame while the resource system is still querying the
					// location, before LoginGameServer reads longitude and latitude.
					while (Game.resource.queryLocation)
					{
						yield return new WaitForEndOfFrame();
					}
					LoginGameServer(channelInterface.isChannel ? vars[4] : nameInput.value);
					serverMode = 0;
					break;
				case "1":
					Game.MsgBox("进入游戏", "密码错误，请验证后重新输入", Game.MessageType.INFO, null, "确定");
					// A rejected cached credential is cleared, so the next attempt must use a
					// typed password.
					if(useCacheAuth)
					{
						passwordInput.value = null;
						auth_password = null;
						useCacheAuth = false;
					}
					break;
				case "2":
					Game.MsgBox("进入游戏", "账号不存在，请验证后重新输入，或注册新账号", Game.MessageType.INFO, null, "确定");
					break;
				case "3":
					Game.MsgBox("进入游戏", "服务器暂时无法连接，请稍后重试", Game.MessageType.INFO, null, "确定");
					break;
				default: {
						string def_msg = "账号验证失败，请稍后重试。错误码：" + vars[0];
						// When present, the server's second token replaces the generic text that
						// shows the code.
						if (vars.Length > 1)
						{
							def_msg = vars[1];
						}
						Game.MsgBox("进入游戏", def_msg, Game.MessageType.INFO, null, "确定");
						Debug.LogWarning(result);
					}
					break;
			}
		}

		private void LoginGameServer(string name)
		{
			Debug.Log("login " + name);
			Beltefen.LoginRequest request = new Beltefen.LoginRequest();
			request.account = name;
			request.password = auth_password;
			request.version = 1 + "." + 0 + "." + 35 + "." + Game.framework.get_config_version(); ;
			request.modle = SystemInfo.deviceModel;
			request.type = SystemInfo.deviceType.ToString();
			request.pixel = Screen.width + "," + Screen.height;

			request.graphics = SystemInfo.graphicsDeviceName;
			request.os = SystemInfo.operatingSystem;
			request.chip = SystemInfo.processorType + "x" + SystemInfo.processorCount;
			request.device = SystemInfo.deviceUniqueIdentifier;
			request.posx = Game.resource.longitude;
			request.posy = Game.resource.latitude;
			request.channel = Config.channel;

			Debug.Log(SystemInfo.deviceModel + ","
                + SystemInfo.deviceName + "," 
                + SystemInfo.deviceType + "," 
                + SystemInfo.deviceUniqueIdentifier);
			Debug.Log(SystemInfo.graphicsDeviceID + ","
                + SystemInfo.graphicsDeviceName + ","
                + SystemInfo.graphicsDeviceVendor + ","
                + SystemInfo.graphicsDeviceVendorID);
			Debug.Log(SystemInfo.graphicsDeviceVersion + ","
                + SystemInfo.graphicsMemorySize + ","
                + SystemInfo.graphicsPixelFillrate + ","
                + SystemInfo.graphicsShaderLevel);
			Debug.Log(SystemInfo.operatingSystem + ","
                + SystemInfo.processorCount + ","
                + SystemInfo.processorType);
			Debug.Log(SystemInfo.systemMemorySize);

			Game.network.SetAccount(request.account);
			// Only modes 0 and 1 override the IP; see serverMode.
			if (serverMode == 0)
			{
				Game.network.SetServerIp(Config.serverIp);
			}
			else if (serverMode == 1)
			{
				Game.network.SetServerIp(ipInput.value);
			}

			Game.network.Send(request, 20, null);

			// Cleared after each send, so only a failure reported for this attempt suppresses the
			// disconnect message.
			login_failed_ = false;
		}

		private void onLoginReply(dorvaVik.Network.Connection conn, Beltefen.LoginReply reply)
		{
			Debug.Log("login result " + reply.result + "@" + Time.realtimeSinceStartup);
			if (reply.result != 0)
			{
				string def_msg = "登陆失败";
				// Only results 1 to 6 add detail: 2 appends error_msg[2], while 9 or a negative
				// value shows the base text alone.
				if (reply.result > 0 && reply.result < error_msg.Length)
				{
					def_msg += ":" + error_msg[reply.result];
				}
				Game.MsgBox("进入游戏", def_msg, Game.MessageType.INFO, null, "确定");

				login_failed_ = true;
			}
			else
			{
				// A zero result stores the reply's public key in the network layer.
				Game.network.SetPubKey(reply.publickey);
			}
		}

		private void onPlayerCreateReply(dorvaVik.Network.Connection conn, Beltefen.PlayerCreateReply reply)
		{
			Game.ShowWaiting(false);
			// -1 means the account has no player yet, so the player-creation panel opens instead
			// of showing an error.
			if (reply.result == -1)
			{//let you createrole
				ShowCreatePlayer();
				return;
			}

			if (reply.result != 0)
			{
				string def_msg = "创建失败";
				if (reply.result > 0 && reply.result < error_msg.Length)
				{
					def_msg += ":" + error_msg[reply.result];
				}
				Game.MsgBox("创建角色", def_msg, Game.MessageType.INFO, null, "确定");
				return;
			}
        }

		public void onRegisterClicked()
		{

			panelLogin.SetActive(false);
            // The registration panel is built from the prefab, and its close and account-created
            // callbacks are routed back to this handler.
            createAccount account = Game.resource.AddPanel<createAccount>(prefabCreateUser);
            if (account != null)
            {
                account.onPanelClosed = OnRegiseterClosed;
                account.onAccountCreated = OnAccountCreated;
                panelCreateUser = account.gameObject;
            }
            else
            {
                Debug.LogError("create account panel create failed");
            }

        }

		public void OnRegiseterClosed()
		{
            // Removes the registration panel and brings the login panel back.
            Game.resource.DelPanel(panelCreateUser);
            panelLogin.SetActive(true);
        }

		void OnAccountCreated(string username, string password)
		{
			// A new account fills both fields and becomes last_username, so it survives this
			// screen being rebuilt.
			last_username = username;
			nameInput.value = last_username;
			passwordInput.value = password;
        }

        public enum LoginState
        {
            InputNamePass,
            Connecting,
            ConnectError,
            Connected,
            Max
        }

		void ShowCreatePlayer()
		{
			// Swaps the login panel for the create-player panel; once panelCreatePlayer is set and
			// active, Update reports only lost or failed connections.
			Game.MsgBoxHide();
            panelLogin.SetActive(false);
            createRoleHelper helper = Game.resource.AddPanel<createRoleHelper>(prefabCreatePlayer);
            if (helper != null)
            {
                panelCreatePlayer = helper.gameObject;
            }
            else
            {
                Debug.LogError("create player panel create failed");
            }
		}
	}
}
