/*
 * Drives the whole game through its account flows (register, log in, cached login, character
 * creation, the home screen, dropped and kicked connections, back key, login notices and device
 * alarms) against local servers held by the shared GameFixture. Each test acts only through the
 * game's UI: it sets input fields, sends OnClick through UICamera.Notify, and then steps
 * EngineLoop until a condition holds or a message box appears. Server-side state (accounts,
 * received messages, client version, notices) is set up or read through game.servers. Because one
 * game runs for every test, tests that change statics or server settings put them back in finally
 * blocks and leave the game at login or home.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using Beltefen;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit gives every class in the "game" collection the same GameFixture and does not run those
    /// classes in parallel, so each test starts from the state the previous one left.
    /// </summary>
    [Collection("game")]
    public class AccountTests
    {
        readonly GameFixture game;

        public AccountTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void LoginLoadsThePlayerAndEntersHome()
        {
            game.EnterHome("account01", p => p.coin = 1234);

            Assert.Equal("account01", Game.player.name);
            Assert.Equal(1234ul, Game.player.coin);
        }

        // ---- helpers ----

        static void Click(Component c)
        {
            // One frame is stepped before the click, so the target has had a frame to run before
            // it receives OnClick.
            EngineLoop.Step();
            UICamera.Notify(c.gameObject, "OnClick", null);
        }

        static void Until(Func<bool> done, double seconds = 10)
        {
            // RunUntil reports whether done became true within the given seconds; a false result
            // fails the test with "timed out".
            Assert.True(EngineLoop.RunUntil(done, seconds), "timed out");
        }

        /// <summary>A box's text without the colour marks, padding and line breaks that the box lays out.</summary>
        static string Plain(string text)
        {
            // Removes six-hex-digit colour tags such as [ff0000], the closing tag [-] and all
            // whitespace, so "[ff0000]Hi [-]\nthere" becomes "Hithere"; a null text gives "".
            return System.Text.RegularExpressions.Regex.Replace(text ?? string.Empty, @"\[[0-9a-fA-F]{6}\]|\[-\]|\s", string.Empty);
        }

        /// <summary>Waits for the message box with this message and returns it.</summary>
        static MessageBox Box(string message)
        {
            // The result of RunUntil is not checked here; the assertions below fail with the text
            // actually shown, which says more than a timeout.
            EngineLoop.RunUntil(() => GameFixture.ShownBox() != null && Plain(GameFixture.ShownBox().mTextMessage.text) == message, 10);
            MessageBox box = GameFixture.ShownBox();
            Assert.NotNull(box);
            Assert.Equal(message, Plain(box.mTextMessage.text));
            return box;
        }

        /// <summary>Answers the box with this message.</summary>
        static void Answer(string message, bool yes = true)
        {
            // Waits for the box first, so answering never acts on an older box that is still on
            // screen.
            GameFixture.Answer(Box(message), yes);
        }

        void EnterGame(loginUiHandler login, string account, string password)
        {
            login.nameInput.value = account;
            login.passwordInput.value = password;
            // The click goes straight to the enter button without stepping a frame, so the inputs'
            // values are read as they were just set.
            UICamera.Notify(login.enterGame.gameObject, "OnClick", null);
        }

        /// <summary>
        /// True while the loading indicator is active, that is, while the game is showing its
        /// waiting state for a request.
        /// </summary>
        static bool Waiting { get { return loadingHandler.loading.gameObject.activeSelf; } }

        int Received<T>()
        {
            // The server adds messages to received from its own threads, so the list is read under
            // its lock; OfType counts only messages of type T.
            lock (game.servers.game.received)
                return game.servers.game.received.OfType<T>().Count();
        }

        // ---- register ----

        /// <summary>The register panel as its prefab holds it, opened from the login screen.</summary>
        createAccount OpenRegister(loginUiHandler login)
        {
            // The panel is loaded from the prefab name set here, and the fixture registers a
            // createAccount prefab under that name before the click.
            login.prefabCreateUser = "CreateAccount";
            GameFixture.Prefab<createAccount>("CreateAccount");
            // A new button is given onRegisterClicked as its click handler, so the panel opens
            // through the same EventDelegate path as a tap.
            UIButton register = new GameObject("register").AddComponent<UIButton>();
            register.onClick.Add(new EventDelegate(login.onRegisterClicked));
            UICamera.Notify(register.gameObject, "OnClick", null);
            // Single() also checks that exactly one register panel was opened.
            createAccount panel = GameObject.Find("UI Root (2D)").GetComponentsInChildren<createAccount>().Single();
            Assert.False(login.panelLogin.activeSelf);
            return panel;
        }

        static void Register(createAccount panel, string name, string password, string confirm)
        {
            panel.regUsername.value = name;
            panel.regPassword.value = password;
            panel.regPasswordConfirm.value = confirm;
            Click(panel.btnOk);
        }

        [Fact]
        public void RegisterMakesTheAccountAndFillsTheLoginScreen()
        {
            loginUiHandler login = game.ToLogin();
            createAccount panel = OpenRegister(login);

            Register(panel, "newplayer01", "secret01", "secret01");
            // The success box must be answered before the login screen is filled in and the
            // register panel closes.
            Answer("账号注册成功");

            Assert.Equal("secret01", game.servers.accounts.Find("newplayer01").password);
            Assert.Equal("newplayer01", login.nameInput.value);
            Assert.Equal("secret01", login.passwordInput.value);
            // The panel is checked against null through Unity's overloaded equality, which is true
            // once its object has been destroyed.
            Until(() => panel == null);
            Assert.True(login.panelLogin.activeSelf);
        }

        [Fact]
        public void RegisterIsRefusedByTheCodesChecksAndByTheServer()
        {
            game.servers.accounts.Register("takenname01", GameFixture.Password);
            loginUiHandler login = game.ToLogin();
            createAccount panel = OpenRegister(login);

            // A five-character name, a five-character password and a confirmation that differs are
            // each refused with their own box before any request, so player02 never reaches the
            // server.
            Register(panel, "short", "secret01", "secret01");
            Answer("账号名不合法，请至少输入6个字符");
            Register(panel, "player02", "five5", "five5");
            Answer("密码不合法，请至少输入6个字符");
            Register(panel, "player02", "secret01", "secret02");
            Answer("两次密码输入不一致，请确认后重新输入");
            Assert.Null(game.servers.accounts.Find("player02"));

            // These two reach the server: the name already registered above, and a name with a
            // space that the server does not create.
            Register(panel, "takenname01", "secret01", "secret01");
            Answer("账号已存在，请输入其他账号，或直接登陆");
            Register(panel, "bad name01", "secret01", "secret01");
            Answer("账号创建失败，请重试");
            Assert.Null(game.servers.accounts.Find("bad name01"));

            // Cancel takes the player back to the login panel without a new account.
            Click(panel.btnCancel);
            Until(() => login.panelLogin.activeSelf);
        }

        // ---- log in ----

        [Fact]
        public void WrongPasswordAndUnknownAccountShowTheirBoxes()
        {
            game.servers.accounts.Register("account02", GameFixture.Password);
            loginUiHandler login = game.ToLogin();

            EnterGame(login, "account02", "wrongpass");
            Answer("密码错误，请验证后重新输入");
            EnterGame(login, "nobody02", GameFixture.Password);
            Answer("账号不存在，请验证后重新输入，或注册新账号");

            Assert.Equal("login", Game.procedure.CurrentProcedure);
            // Neither failed login may leave a session token on the account.
            Assert.Null(game.servers.accounts.Find("account02").token);
        }

        [Fact]
        public void CachedAccountLogsInAgainWithoutItsPassword()
        {
            game.EnterHome("account03");
            // The cache is kept in the game's own folder, not on shared storage.
            Assert.True(File.Exists(Application.persistentDataPath + "/" + Config.externalDirectory + "/cache"));
            // The cache path is built from Application.persistentDataPath, not from the /sdcard
            // root.
            Assert.False(File.Exists("/sdcard/" + Config.externalDirectory + "/cache"));

            loginUiHandler login = game.ToLogin();
            Assert.Equal("account03", login.nameInput.value);
            // The password field holds something other than the real password, yet the login below
            // still succeeds, so the cached credentials are what log in.
            Assert.NotEqual(GameFixture.Password, login.passwordInput.value);
            UICamera.Notify(login.enterGame.gameObject, "OnClick", null);

            // Thirty seconds are allowed, since the cached login goes through the whole login and
            // home load.
            Until(() => Game.procedure.CurrentProcedure == "home", 30);
            Assert.Equal("account03", Game.player.name);
        }

        [Fact]
        public void LoginThatTheGameServerRefusesShowsItsErrorText()
        {
            GameServer.Handlers server = game.servers.game.logic;
            game.servers.accounts.Register("account04", GameFixture.Password);
            loginUiHandler login = game.ToLogin();
            string version = server.clientVersion;
            // The server is set to expect a different client version, so the game's login is
            // refused for a version mismatch.
            server.clientVersion = "1.0.36.1";
            try
            {
                // The server answers once the screen has shown the connection made, as over a real network.
                lock (server)
                {
                    EnterGame(login, "account04", GameFixture.Password);
                    Box("连接成功");
                }
                Answer("登陆失败:客户端与服务器的版本号不匹配，请退出更新客户端");
            }
            finally
            {
                // Restored in finally so later tests in the collection log in with the normal
                // version.
                server.clientVersion = version;
            }
            Assert.Equal("login", Game.procedure.CurrentProcedure);
        }

        // ---- create a character ----

        [Fact]
        public void NewAccountCreatesItsCharacter()
        {
            game.servers.accounts.Register("account05", GameFixture.Password);
            GameServer.Account account = game.servers.accounts.Find("account05");
            game.servers.accounts.Register("holder05", GameFixture.Password);
            // Another account's character takes the name Taken05, so this account's first choice
            // of name is refused as taken.
            game.servers.accounts.CreateCharacter(game.servers.accounts.Find("holder05"), "Taken05", 1, 1);
            loginUiHandler login = game.ToLogin();
            login.prefabCreatePlayer = "CreateRole";
            createRoleHelper prefab = GameFixture.Prefab<createRoleHelper>("CreateRole");
            // Heads alternate gender 0 and 1 with faces 1, 2, 3 and so on; userHead[2] therefore
            // has gender 0 and face 3, which the head name asserted below ends with.
            for (int i = 0; i < prefab.userHead.Length; i++)
            {
                prefab.userHead[i].gender = i % 2;
                prefab.userHead[i].face = i + 1;
            }

            EnterGame(login, "account05", GameFixture.Password);
            Until(() => GameObject.Find("UI Root (2D)").GetComponentsInChildren<createRoleHelper>().Any());
            createRoleHelper create = GameObject.Find("UI Root (2D)").GetComponentsInChildren<createRoleHelper>().Single();
            Assert.False(login.panelLogin.activeSelf);

            // A one-character name is refused before any request is sent.
            create.createUsername.value = "T";
            Click(create.btnCreate);
            Answer("请至少输入2个字");
            create.createUsername.value = "Taken05";
            Click(create.btnCreate);
            Answer("创建失败:角色名已存在");
            // No character is created while the name is refused.
            Assert.Null(account.player);

            create.createUsername.value = "Hero05";
            Click(create.userHead[2]);
            Click(create.btnCreate);
            Until(() => Game.player.name == "Hero05");

            Assert.Equal("Hero05", account.player.name);
            Assert.Equal("waman03", Game.player.head);
            // The new character's guide starts; this test leaves it there.
            Assert.NotNull(Game.guide);
            // The new character's guide and procedure are ended by hand, and the game goes back to
            // login so the next test finds it there.
            Game.guide.Destroy();
            Game.procedure.ChangeProcedure("login", "login");
            game.ToLogin();
        }

        // ---- home ----

        [Fact]
        public void HomeShowsTheHeaderBarsAndBadgesAndTheirChanges()
        {
            game.EnterHome("account06", p =>
            {
                // One finished and unreceived mission, two mails, a fighter in TREAT state and two
                // slave refreshes give the badge counts asserted below.
                p.level = 3;
                p.exp = 500;
                p.coin = 1200;
                p.diamonds = 34;
                p.slave_refresh_count = 2;
                p.mail.Add(new Beltefen.Mail { guid = 1, title = "a", content = "a" });
                p.mail.Add(new Beltefen.Mail { guid = 2, title = "b", content = "b" });
                p.missions.Clear();
                p.missions.Add(new Beltefen.Mission { mission_id = 1, finished = true, received = false });
                GameFixture.Fighter(p, 9006, state: Gladiatus.State.TREAT);
            });
            playerInfoHandler info = GameFixture.Screen<playerInfoHandler>();
            GameObject panel = new GameObject("panel");
            panel.transform.parent = GameObject.Find("UI Root (2D)").transform;
            // The bar is kept inactive while Build adds its handler and is turned on afterwards,
            // with the bar already under the panel.
            GameObject bar = new GameObject("titleBar");
            bar.SetActive(false);
            bar.transform.parent = panel.transform;
            titleBarHandler title = GameFixture.Build<titleBarHandler>(bar);
            bar.SetActive(true);
            homeUiHandler home = GameFixture.Screen<homeUiHandler>();
            EngineLoop.Step();

            Assert.Equal("account06", info.textName.text);
            Assert.Equal("3", info.textLevel.text);
            // The second number follows the level: 900 at level 3 and 1600 after the change to
            // level 4, with the exp staying at 500.
            Assert.Equal("500/900", info.textExp.text);
            Assert.Equal("1200", info.textGold.text);
            Assert.Equal("34", info.textDiamonds.text);
            Assert.Equal("1200", title.textCoinValue.text);
            Assert.Equal("2", home.textMailNew.text);
            Assert.Equal("1", home.textRewardNew.text);
            Assert.Equal("1", home.textTreatNew.text);
            Assert.Equal("2", home.textSlaveRefreshCount.text);
            Assert.True(home.goSignin.activeSelf);
            Assert.False(home.spriteFriendNotify.activeSelf);

            // No frame is stepped after these assignments, so the texts below must change as soon
            // as the player's values are set.
            Game.player.coin = 1500;
            Game.player.diamonds = 40;
            Game.player.level = 4;
            Assert.Equal("1500", info.textGold.text);
            Assert.Equal("1500", title.textCoinValue.text);
            Assert.Equal("40", title.textDiamondsValue.text);
            Assert.Equal("4", info.textLevel.text);
            Assert.Equal("500/1600", info.textExp.text);
            // The objects made here are destroyed and a frame is stepped, so they are gone before
            // the next test.
            UnityEngine.Object.Destroy(panel);
            UnityEngine.Object.Destroy(info.gameObject);
            UnityEngine.Object.Destroy(home.gameObject);
            EngineLoop.Step();
        }

        // ---- stay connected ----

        [Fact]
        public void DroppedConnectionReloginsBeforeTheQueuedRequest()
        {
            game.EnterHome("account07", p => p.slave_refresh_count = 2);
            game.servers.game.DropAll();
            Until(() => Game.network.disconnected);
            // Relogins are counted after the drop, so only the one caused by the request below
            // adds to the total.
            int relogins = Received<ReloginRequest>();

            Game.player.RefreshSlaveList();
            Until(() => !Waiting);

            lock (game.servers.game.received)
            {
                // The last two messages the server received must be the relogin followed by the
                // queued slave refresh.
                var last = game.servers.game.received.Skip(game.servers.game.received.Count - 2).ToList();
                Assert.IsType<ReloginRequest>(last[0]);
                Assert.IsType<SlaveRefresh>(last[1]);
            }
            Assert.Equal(relogins + 1, Received<ReloginRequest>());
            Assert.False(Game.network.disconnected);
            Assert.Equal("home", Game.procedure.CurrentProcedure);
        }

        [Fact]
        public void FailedReloginReturnsToLogin()
        {
            game.EnterHome("account08");
            game.servers.game.DropAll();
            Until(() => Game.network.disconnected);
            // The server has forgotten the session (restarted, say).
            game.servers.accounts.Find("account08").publickey = 0;
            // The count is taken before the request; it stays the same because the failed relogin
            // sends the refresh nowhere.
            int sent = Received<SlaveRefresh>();

            Game.player.RefreshSlaveList();
            Answer("与服务器断开连接，请重新登陆");

            // The wait also needs the procedure change to be finished, not just the name switched
            // to login.
            Until(() => Game.procedure.CurrentProcedure == "login" && !Game.procedure.ChangingProcedure, 30);
            Assert.Equal(sent, Received<SlaveRefresh>());
            Assert.False(Waiting);
        }

        [Fact]
        public void RequestThatGetsNoReplyShowsTheTimeoutBoxAndItsOkResends()
        {
            game.EnterHome("account09", p => p.slave_refresh_count = 2);
            int sent = Received<SlaveRefresh>();
            // The server drops the next request without a reply, so the game waits and then shows
            // the timeout box.
            game.servers.game.loseRequests = 1;

            Game.network.Send(new SlaveRefresh(), 1);
            Answer("与服务器通信超时，是否重试？");

            // Two more refreshes arrive: the one that got no reply and the one resent by answering
            // OK.
            Until(() => !Waiting && Received<SlaveRefresh>() == sent + 2);
            Assert.Null(GameFixture.ShownBox());
            Assert.Equal("home", Game.procedure.CurrentProcedure);
        }

        [Fact]
        public void ShowWaitingTimesOutAfterItsOwnWaitTime()
        {
            game.EnterHome("account10", p => p.slave_refresh_count = 1);
            Game.player.RefreshSlaveList();
            Until(() => !Waiting);
            bool timedOut = false;

            // Shows the waiting state for one second and calls the callback at the end; no timeout
            // box should appear.
            Game.network.ShowWaiting(1, () => timedOut = true);

            Assert.True(Waiting);
            Until(() => timedOut, 5);
            Assert.False(Waiting);
            Assert.Null(GameFixture.ShownBox());
        }

        [Fact]
        public void LoginOnAnotherDeviceKicksThisOneBackToLogin()
        {
            game.EnterHome("account11");

            using (HttpClient http = new HttpClient())
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                // Logs the same account in over HTTP as a second device would; the reply is split
                // on spaces and its fourth word is sent as the game password.
                HttpRequestMessage post = new HttpRequestMessage(HttpMethod.Post, game.servers.loginUrl + "syvilix/player/login");
                post.Content = new StringContent("username=account11&password=" + GameFixture.Password);
                string[] auth = new System.IO.StreamReader(http.Send(post).Content.ReadAsStream()).ReadToEnd().Split(' ');
                socket.Connect("127.0.0.1", game.servers.game.port);
                // The new session on the game server with device "other" is what makes the server
                // push the kick message to the running game.
                new GameServer.Session(socket).Send(new LoginRequest { account = "account11", password = auth[3], version = game.servers.game.logic.clientVersion, device = "other" });

                Answer("您的账号在其他地方登陆，如果本次登陆不是您本人操作，请尽快修改密码以确保账号安全");
            }
            try
            {
                Until(() => Game.procedure.CurrentProcedure == "login" && !Game.procedure.ChangingProcedure, 30);
                Assert.True(Game.network.disconnected);
                // After the kick, cached login is turned off; it is turned back on in finally so
                // later tests can use cached logins.
                Assert.False(loginUiHandler.use_cache_auth);
            }
            finally
            {
                loginUiHandler.use_cache_auth = true;
            }
        }

        [Fact]
        public void ResumeWithTheConnectionGoneReturnsFromHomeToLogin()
        {
            game.EnterHome("account12");
            Game.SendNotification("训练完成", "fighter");
            Assert.Single(me.dorvavik.NetworkStateCheck.notifications);

            // The connection is dropped while the engine is paused, so resuming finds it gone.
            EngineLoop.Pause(true);
            game.servers.game.DropAll();
            Until(() => Game.network.disconnected);
            EngineLoop.Pause(false);

            // Resuming clears the notification sent above before the game leaves home for login.
            Assert.Empty(me.dorvavik.NetworkStateCheck.notifications);
            Until(() => Game.procedure.CurrentProcedure == "login" && !Game.procedure.ChangingProcedure, 30);
        }

        // ---- back key and quit ----

        [Fact]
        public void BackKeyClosesTheTopPanelThenAsksToQuit()
        {
            game.EnterHome("account13");
            GameObject panel = new GameObject("panel");
            panel.transform.parent = GameObject.Find("UI Root (2D)").transform;
            GameObject bar = new GameObject("titleBar");
            bar.SetActive(false);
            bar.transform.parent = panel.transform;
            GameFixture.Build<titleBarHandler>(bar);
            bar.SetActive(true);
            // The title bar under the panel counts as a panel the back key can close.
            Assert.True(Game.HasEscapePanel());

            EngineLoop.PressKey(KeyCode.Escape);
            Until(() => !panel.activeSelf);
            Assert.False(Game.HasEscapePanel());

            EngineLoop.PressKey(KeyCode.Escape);
            // Answering no keeps the game running.
            Answer("确定退出游戏？", false);
            Assert.False(EngineLoop.quit);
            UnityEngine.Object.Destroy(panel);

            EngineLoop.PressKey(KeyCode.Escape);
            Assert.Equal("退出", Plain(Box("确定退出游戏？").mTextCaption.text));
            try
            {
                // Clicking yes both sets quit and disconnects from the server.
                UICamera.Notify(GameFixture.ShownBox().mButtonYes.gameObject, "OnClick", null);
                Assert.True(EngineLoop.quit);
                Assert.True(Game.network.disconnected);
            }
            finally
            {
                // The device would end here; the tests' one game runs on.
                EngineLoop.quit = false;
                // quit is reset and the log reopened so the game can keep serving the other tests.
                Game.framework.OpenLog();
            }
        }

        // ---- notices at login ----

        [Fact]
        public void NoticesOfTheVersionCheckShowOnTheLoginScreen()
        {
            game.EnterHome("account14");
            GameFixture.Prefab<noticeHandler>("NoticePanel");
            // Two notices are served by the login server's version check; they are cleared in
            // finally so other tests see none.
            game.servers.login.notices = "<notice name=\"arena\" title=\"Arena\" content=\"The arena opens at noon.\"/>"
                + "<notice name=\"shop\" title=\"Shop\" content=\"New goods.\"/>";
            try
            {
                game.ToLogin();
            }
            finally
            {
                game.servers.login.notices = string.Empty;
            }

            Assert.Equal(new[] { "arena", "shop" }, Game.notice.notices.Select(n => n.name));
            Assert.True(noticeHandler.hasInstance);
            Assert.Equal("Arena", noticeHandler.instance.textTitle.text);
            Assert.Equal("The arena opens at noon.", noticeHandler.instance.textContent.text);
            // With notices shown, automatic login is off.
            Assert.False(channelInterface.autoLogig);

            EngineLoop.PressKey(KeyCode.Escape);
            Until(() => !noticeHandler.hasInstance);
        }

        // ---- alarms ----

        [Fact]
        public void TrainingRegistersItsAlarmAndPvpRewardAtLoginRemovesItsOwn()
        {
            Game.RegisterAlarm("PVP_REWARD", 60, "竞技场", "reward");
            // The stored delay is the one asked for plus 300 seconds: 60 gives 360.
            Assert.Equal(360, me.dorvavik.NetworkStateCheck.alarms["PVP_REWARD"].afterSeconds);
            game.EnterHome("account15", p =>
            {
                p.pvp_index = 1;
                p.coin = p.diamonds = 100000;
                GameFixture.Fighter(p, 9015);
            });
            // Logging in with pvp_index 1 removes the PVP_REWARD alarm registered before login.
            Assert.False(me.dorvavik.NetworkStateCheck.alarms.ContainsKey("PVP_REWARD"));

            Game.network.Send(new TrainRequest { guid = 9015, type = TrainType.TRAIN_2H });
            Until(() => me.dorvavik.NetworkStateCheck.alarms.ContainsKey("GLAD_9015"));

            int time = (int)game.servers.accounts.data.trains[0].Attribute("time");
            // The training alarm's delay is the server's stored training time plus 300; a negative
            // delay counts as zero, so -10 gives 300.
            Assert.Equal(time + 300, me.dorvavik.NetworkStateCheck.alarms["GLAD_9015"].afterSeconds);
            Game.RegisterAlarm("MM_3", -10, "采矿完成", "mine");
            Assert.Equal(300, me.dorvavik.NetworkStateCheck.alarms["MM_3"].afterSeconds);
        }
    }
}
