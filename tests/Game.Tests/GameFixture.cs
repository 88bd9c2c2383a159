using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game runs once in the test process, as on a device: the servers' stand-in starts
    /// in-process on free loopback ports, Config points at it, and the host boots the game.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly GameServer.Servers servers;

        public GameFixture()
        {
            EngineLoop.Reset();
            Application.dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            servers = new GameServer.Servers(Path.Combine(RepositoryRoot(), "002_Game", "res"));
            // The game keeps its log under /sdcard/<externalDirectory>.
            Config.externalDirectory = "gladiator-tests-" + Guid.NewGuid().ToString("N");
            Config.loginServer = servers.loginUrl;
            Config.resServer = servers.resUrl;
            Config.serverPort = servers.game.port.ToString();
            Config.mapServer = servers.map.url;
            MessageBox box = Prefab<MessageBox>("MessageBox");
            box.gameObject.AddComponent<UIPanel>();
            foreach (UIButton button in new[] { box.mButtonYes, box.mButtonNo })
            {
                button.gameObject.AddComponent<UIAnchor>();
                button.gameObject.AddComponent<BoxCollider>();
                GameObject label = new GameObject("Label");
                label.transform.parent = button.transform;
                label.AddComponent<UILabel>();
            }
            Host.Program.Boot();
        }

        public void Dispose()
        {
            servers.Dispose();
            Game.framework.OnApplicationQuit();
            if (Directory.Exists("/sdcard/" + Config.externalDirectory))
                Directory.Delete("/sdcard/" + Config.externalDirectory, true);
        }

        internal static string RepositoryRoot([CallerFilePath] string source = "")
        {
            string root = Path.GetDirectoryName(source);
            while (!File.Exists(Path.Combine(root, "Game.sln")))
                root = Path.GetDirectoryName(root);
            return root;
        }

        /// <summary>
        /// Builds a handler as its prefab would: each public widget field gets a fresh object of
        /// its type under the handler's object; registered under the name the code loads.
        /// </summary>
        public static T Prefab<T>(string name) where T : Component
        {
            return Build<T>(EngineLoop.CreatePrefab(name));
        }

        /// <summary>A screen that the scene holds, built the same way under the UI root.</summary>
        public static T Screen<T>() where T : Component
        {
            GameObject root = new GameObject(typeof(T).Name);
            root.transform.parent = GameObject.Find("UI Root (2D)").transform;
            root.SetActive(false);
            T screen = Build<T>(root);
            root.SetActive(true);
            return screen;
        }

        /// <summary>
        /// Builds a handler on root as its prefab would: each public widget field gets a fresh object
        /// under the handler's object, the game's own behaviours among them get theirs in turn, a
        /// field of an enclosing handler's type points back at it (its Inspector wiring), and a
        /// fighter's figure gets its animator and sprites.
        /// </summary>
        public static T Build<T>(GameObject root) where T : Component
        {
            return (T)Build(typeof(T), root, new Component[0]);
        }

        static Component Build(Type t, GameObject root, Component[] owners)
        {
            Component handler = root.GetComponent(t) ?? root.AddComponent(t);
            owners = owners.Concat(new[] { handler }).ToArray();
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                if ((!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) || type.IsAbstract)
                    continue;
                Component owner = owners.FirstOrDefault(o => type.IsInstanceOfType(o));
                // The battle scene's manager is the scene's, not the screen's: its fighters find it there.
                if (owner == null && type == typeof(ArenaShowManager))
                    continue;
                Func<int, object> make = i =>
                {
                    if (owner != null)
                        return owner;
                    GameObject go = new GameObject(f.Name + i);
                    go.transform.parent = root.transform;
                    if (type == typeof(GameObject))
                        return go;
                    if (type == typeof(GladiatorShow))
                        Body(go);
                    bool own = type.Namespace == "Game" || type.Assembly == typeof(BagManager).Assembly && !type.Name.StartsWith("UI");
                    return own && owners.Length < 7 ? Build(type, go, owners) : go.AddComponent(type);
                };
                if (!f.FieldType.IsArray)
                    f.SetValue(handler, make(0));
                else
                {
                    Array old = (Array)f.GetValue(handler);
                    Array items = Array.CreateInstance(type, old == null ? 0 : old.Length);
                    for (int i = 0; i < items.Length; i++)
                        items.SetValue(make(i), i);
                    f.SetValue(handler, items);
                }
            }
            gladiatorPropertyPanel properties = handler as gladiatorPropertyPanel;
            if (properties != null)
            {
                Build<propertyTitle>(properties.prefabTitle);
                Build<propertyItem>(properties.prefabItem);
            }
            return handler;
        }

        /// <summary>The sprites of a fighter's figure: its body (with the face's) and each part's equipment.</summary>
        static readonly string[] figureSprites = {
            "l_gloves", "r_gloves", "l_bracer", "r_bracer", "helmet", "armor", "plastron", "r_epaulettes", "l_epaulettes",
            "l_tasses", "l_greaves", "l_shoe", "l_toeclips", "r_tasses", "r_greaves", "r_shoe", "r_toeclips", "skirt", "shorts",
            "belt", "l_weapon", "r_weapon", "belly", "buttocks", "l_leg", "l_foreleg", "l_foot", "l_toe", "r_leg", "r_foreleg",
            "r_foot", "r_toe", "l_arm", "l_forearm", "l_hand", "r_arm", "r_forearm", "r_hand" };

        /// <summary>A fighter's figure as its prefab holds it, before its GladiatorShow: animator, body and face sprites, equipment sprites.</summary>
        public static void Body(GameObject go)
        {
            if (go.GetComponent<Animator>() == null)
                go.AddComponent<Animator>();
            GameObject face = Sprite(Sprite(go, "body"), "face");
            Sprite(face, "hair");
            Sprite(face, "beard");
            foreach (string name in figureSprites)
                Sprite(go, name);
        }

        static GameObject Sprite(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.AddComponent<SpriteRenderer>();
            return go;
        }

        /// <summary>
        /// A fighter of the character, as the server holds one, added to p.gladiatus: head, five parts
        /// (hp each, the fifth 0), five empty equipment slots, every fighting value 30, trainable
        /// values up to 100 (init_prop), bought last and last of its type. Named "fighter"+guid unless named.
        /// </summary>
        public static Beltefen.Gladiatus Fighter(Beltefen.Player p, ulong guid, string name = null, Beltefen.Gladiatus.Type type = Beltefen.Gladiatus.Type.WARRIOR,
            Beltefen.Gladiatus.State state = Beltefen.Gladiatus.State.REST, Beltefen.Quality quality = Beltefen.Quality.QUALITY_NORMAL, uint hp = 30, params uint[] skills)
        {
            Beltefen.Gladiatus g = new Beltefen.Gladiatus
            {
                guid = guid, name = name ?? "fighter" + guid, gender = 1, type = type, state = state, quality = quality,
                liveability = 100, attack = 30, defence = 30, dodge = 30, hit = 30, block = 30, block_rate = 30, crit = 30,
                crit_rate = 30, parry = 30, parry_rate = 30, speed = 30,
                buy_index = (uint)p.gladiatus.Count, type_index = (uint)p.gladiatus.Count(x => x.type == type),
            };
            g.head.AddRange(new uint[] { 1, 1, 0 });
            for (int i = 0; i < 5; i++)
            {
                g.parts.Add(new Beltefen.Gladiatus.PartProperty { hp = i < 4 ? hp : 0 });
                g.equipments.Add(0);
            }
            for (int i = 0; i < 16; i++)
                g.init_prop.Add(i == 0 ? 0u : 100u);
            g.skills.AddRange(skills);
            p.gladiatus.Add(g);
            return g;
        }

        public const string Password = "password1";

        /// <summary>
        /// Makes an account with a character on the stand-in (seed fills the character; the guide
        /// is off unless seed turns it on), logs in through the login screen as the player would,
        /// and waits until the home procedure is entered.
        /// </summary>
        public Beltefen.Player EnterHome(string account, Action<Beltefen.Player> seed = null)
        {
            servers.accounts.Register(account, Password);
            GameServer.Account a = servers.accounts.Find(account);
            servers.accounts.CreateCharacter(a, account, 1, 1).guide_stage = -1;
            if (seed != null)
                seed(a.player);
            loginUiHandler login = ToLogin();
            login.nameInput.value = account;
            login.passwordInput.value = Password;
            UICamera.Notify(login.enterGame.gameObject, "OnClick", null);
            Assert.True(EngineLoop.RunUntil(() => Game.procedure.CurrentProcedure == "home", 30), "home not entered");
            return a.player;
        }

        /// <summary>Goes back to the login procedure and shows the login screen, ready for input.</summary>
        public loginUiHandler ToLogin()
        {
            if (Game.procedure.CurrentProcedure != "login")
                Game.procedure.ChangeProcedure("login", "login");
            Assert.True(EngineLoop.RunUntil(() => Game.procedure.CurrentProcedure == "login" && !Game.procedure.ChangingProcedure && !Game.resource.IsCheckVersion, 60));
            // A box left on screen is put away first, as the player would close it (the box's
            // back-key binding follows its buttons, so it must not change type while shown).
            Game.MsgBoxHide();
            // The scene holds one login screen: one left from a test that stayed at login goes.
            if (loginUiHandler.instance != null)
                UnityEngine.Object.DestroyImmediate(loginUiHandler.instance.gameObject);
            loginUiHandler login = Screen<loginUiHandler>();
            login.enterGame.onClick.Add(new EventDelegate(login.onEnterClicked));
            login.nameInput.onChange.Add(new EventDelegate(login.onInputChanged));
            login.passwordInput.onChange.Add(new EventDelegate(login.onInputChanged));
            // One frame runs the screen's Start: it disables the button and fills the cached account.
            EngineLoop.Step();
            return login;
        }

        /// <summary>The message box on screen, or null.</summary>
        public static MessageBox ShownBox()
        {
            GameObject ui = GameObject.Find("UI Root (2D)");
            return ui == null ? null : ui.GetComponentsInChildren<MessageBox>().FirstOrDefault(b => b.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Clicks yes or no on the box and asserts that the box took the click: that it closed. The
        /// click may send a request whose answer opens the same box again, within the next frame or
        /// at once, so the box's closings are counted rather than its state looked at afterwards.
        /// </summary>
        public static void Answer(MessageBox box, bool yes = true)
        {
            // One frame first: a box just shown binds its buttons in its Start.
            EngineLoop.Step();
            Closings closings = box.GetComponent<Closings>() ?? box.gameObject.AddComponent<Closings>();
            int closed = closings.count;
            UICamera.Notify((yes ? box.mButtonYes : box.mButtonNo).gameObject, "OnClick", null);
            Assert.True(closings.count > closed, "the box did not close");
        }

        class Closings : MonoBehaviour
        {
            public int count;

            void OnDisable()
            {
                count++;
            }
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
