/*
 * Exercises the social screens end to end: friends, mail, missions, daily sign-in, and notices
 * with activities. Each test seeds server accounts, enters home as a fresh player, and builds a
 * screen's prefab with Fill so that its widget fields hold real objects. It then clicks through
 * the screen and checks both the client's Game.player state and the server account. Frames
 * advances the engine until a condition holds, AnswerBox answers the message boxes the screens
 * raise, and counting messages in game.servers.game.received shows whether a refused action ever
 * reached the server. Changes made on the server in the middle of a test go through OnServer.
 */
using System;
using System.Linq;
using System.Reflection;
using Beltefen;
using Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The xUnit collection gives every test the same GameFixture and keeps them from running in
    /// parallel. Each test therefore uses its own account name prefix so that registrations don't
    /// collide.
    /// </summary>
    [Collection("game")]
    public class SocialTests
    {
        /// <summary>
        /// The shared fixture, holding the running servers, the account store and the EnterHome
        /// entry point.
        /// </summary>
        readonly GameFixture game;

        public SocialTests(GameFixture game)
        {
            this.game = game;
        }

        #region helpers
        /// <summary>
        /// The server's handler object; it is both the target of direct server-side calls and the
        /// object OnServer locks on.
        /// </summary>
        GameServer.Handlers Server { get { return game.servers.game.logic; } }

        /// <summary>Runs the server's own event under the lock its answers take.</summary>
        void OnServer(Action<GameServer.Handlers> e)
        {
            // Taking the same lock as the handler's own answers keeps a mid-test server change
            // from interleaving with a request the client has in flight.
            lock (Server)
                e(Server);
        }

        /// <summary>
        /// Looks an account up by name in the fixture's store; used both for the player under test
        /// and for seeded others.
        /// </summary>
        GameServer.Account Account(string name)
        {
            return game.servers.accounts.Find(name);
        }

        /// <summary>Another player with a character, seeded.</summary>
        GameServer.Account Other(string name, Action<Beltefen.Player> seed = null)
        {
            // Registration must come before Find and CreateCharacter, since the character is
            // attached to the account object returned by the lookup.
            game.servers.accounts.Register(name, GameFixture.Password);
            GameServer.Account a = Account(name);
            game.servers.accounts.CreateCharacter(a, name, 1, 1);
            // The seed runs after the character exists, so it can set fields such as gs, money,
            // owner or lock_time on a.player before the test logs in.
            if (seed != null)
                seed(a.player);
            return a;
        }

        /// <summary>
        /// Adds T to the object and gives each of its public widget fields a fresh child object, as
        /// the prefab wires them; the game's own handlers among them are wired the same way.
        /// </summary>
        static T Fill<T>(GameObject go) where T : Component
        {
            // Forwards to the non-generic overload and casts, so nested fields can be filled by
            // runtime type during recursion.
            return (T)Fill(go, typeof(T));
        }

        static Component Fill(GameObject go, Type type)
        {
            // Reuses a component the prefab already carries, so a handler created earlier keeps
            // its identity and only its empty fields are wired.
            Component c = go.GetComponent(type) ?? go.AddComponent(type);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // A serialized field of a contract type holds an empty record, never null.
                if (f.FieldType.Namespace == "Beltefen" && Attribute.IsDefined(f.FieldType, typeof(SerializableAttribute)) && f.GetValue(c) == null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                // Array fields are wired per element, so the element type decides whether anything
                // is created.
                Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                // Fields typed UITweener are given a TweenAlpha instead.
                if (t == typeof(UITweener))
                    t = typeof(TweenAlpha);
                // Plain data fields, and types that cannot be added as components, are left as
                // they are.
                if ((!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) || t.IsAbstract)
                    continue;
                // Each created widget is a child named after the field plus its index (for example
                // "items0", "items1"), parented under the filled object. Types in the Game
                // namespace are filled recursively, so nested handlers get their own widgets.
                Func<int, object> make = i =>
                {
                    GameObject child = new GameObject(f.Name + i);
                    child.transform.parent = go.transform;
                    if (t == typeof(GameObject))
                        return child;
                    return t.Namespace == "Game" ? Fill(child, t) : child.AddComponent(t);
                };
                if (!f.FieldType.IsArray)
                {
                    // The cast through UnityEngine.Object uses Unity's equality, so a destroyed
                    // object counts as missing too. A field the prefab already set is kept.
                    if (f.GetValue(c) as UnityEngine.Object == null)
                        f.SetValue(c, make(0));
                    continue;
                }
                // The new array keeps the length of the existing one, or zero when it is null.
                // Only array sizes the prefab defines produce elements, and every element is
                // replaced with a fresh child.
                Array old = (Array)f.GetValue(c);
                Array items = Array.CreateInstance(t, old == null ? 0 : old.Length);
                for (int i = 0; i < items.Length; i++)
                    items.SetValue(make(i), i);
                f.SetValue(c, items);
            }
            return c;
        }

        static void Click(GameObject go)
        {
            // Sends the same OnClick notification NGUI's camera would send to a tapped object.
            UICamera.Notify(go, "OnClick", null);
        }

        static bool Frames(Func<bool> done, double seconds = 10)
        {
            // Steps the engine until done returns true or the time runs out, and returns whether
            // the condition was met. Callers assert on the result to fail with a clear message
            // instead of hanging.
            return EngineLoop.RunUntil(done, seconds);
        }

        /// <summary>Waits for the message box, checks its text and answers it.</summary>
        static void AnswerBox(string message, bool yes = true)
        {
            // The message is included in the assertion text, so a missing box names the expected
            // prompt.
            Assert.True(Frames(() => GameFixture.ShownBox() != null), "no box for: " + message);
            MessageBox box = GameFixture.ShownBox();
            // Line breaks are stripped before matching, so text wrapped inside the box still
            // contains the expected phrase.
            Assert.Contains(message, box.mTextMessage.text.Replace("\n", ""));
            // One frame passes between the box appearing and the click.
            EngineLoop.Step();
            Click((yes ? box.mButtonYes : box.mButtonNo).gameObject);
            // After the answer no box may remain, so the next AnswerBox waits for a new box rather
            // than matching this one again.
            Assert.Null(GameFixture.ShownBox());
        }

        static T Screen<T>() where T : Component
        {
            return GameFixture.Screen<T>();
        }

        static void Close(Component screen)
        {
            // A null screen is tolerated, and the frame still advances so that deactivation
            // handlers run before the next step.
            if (screen != null)
                screen.gameObject.SetActive(false);
            EngineLoop.Step();
        }

        static void Destroy(Component screen)
        {
            // Unity destroys objects at the end of the frame, so the Step lets the destruction
            // take effect before the test continues.
            UnityEngine.Object.Destroy(screen.gameObject);
            EngineLoop.Step();
        }
        #endregion

        #region friends
        /// <summary>The friends panel as its prefab holds it: the list, search and request pages and the detail popup.</summary>
        static void FriendPanelPrefab()
        {
            // The prefab is built before the bottom bar's friend button is clicked; the opened
            // panel is then taken from friendHander.instance.
            friendHander h = Fill<friendHander>(EngineLoop.CreatePrefab("FriendPanel"));
            for (int i = 0; i < 3; i++)
            {
                // Button i gets page type i. This is the mapping Page relies on: 0 for the list, 1
                // for search, 2 for requests.
                h.pageBtns[i].gameObject.AddComponent<friendPageButton>().type = (friendPageButton.Type)i;
                h.pageBtns[i].gameObject.AddComponent<UITextureDynamic>();
            }
            friendListHander list = Fill<friendListHander>(h.pages[0]);
            // Marks this button as the money sort, so clicking it reorders the list by worth
            // rather than by gs.
            list.btnOrderByMoney.type = friendListGrid.OrderType.ORDER_BY_MONEY;
            foreach (friendFindItem item in Fill<friendFindHandler>(h.pages[1]).items)
                item.textAdd.AddComponent<UILabel>();
            Fill<friendNoticeItem>(Fill<friendNoticeHandler>(h.pages[2]).listItem);
            // Only the list page starts visible, and the detail popup stays hidden until a row is
            // clicked.
            h.pages[1].SetActive(false);
            h.pages[2].SetActive(false);
            h.detail.gameObject.SetActive(false);
        }

        /// <summary>Opens the friends panel from the home screen's bottom bar.</summary>
        internal static friendHander OpenFriends()
        {
            // The panel prefab has to exist before the click, since the button opens it.
            FriendPanelPrefab();
            bottomBarHandler bar = Screen<bottomBarHandler>();
            EngineLoop.Step();
            Click(bar.btnFriend);
            // The bottom bar is destroyed once the panel is open, so it does not linger into later
            // tests.
            Destroy(bar);
            return friendHander.instance;
        }

        static friendItem Row(friendHander h, string name)
        {
            // Inactive rows are skipped, so a row hidden after a delete or refresh does not match.
            // Returns null when no visible row has the name.
            return h.pages[0].GetComponent<friendListHander>().listRoot.items
                .FirstOrDefault(i => i.gameObject.activeSelf && i._data.name == name);
        }

        static string[] Rows(friendHander h)
        {
            // Visible rows with no data name are left out, so Rows(h).Length counts only filled
            // entries.
            return h.pages[0].GetComponent<friendListHander>().listRoot.items.Where(i => i.gameObject.activeSelf && i._data.name != null)
                .Select(i => i._data.name).ToArray();
        }

        static void Page(friendHander h, int page)
        {
            Click(h.pageBtns[page].gameObject);
            EngineLoop.Step();
        }

        /// <summary>Opens a player's detail by clicking their row, and waits for it.</summary>
        static friendDetailHandler Detail(friendHander h, string name)
        {
            // The row is looked up again after the wait, since the list may rebuild its rows while
            // loading.
            Assert.True(Frames(() => Row(h, name) != null));
            Click(Row(h, name).gameObject);
            // Waiting on the detail's data name as well as its visibility makes sure the popup
            // shows this player and not a previous one.
            Assert.True(Frames(() => h.detail.gameObject.activeSelf && h.detail._data.name == name));
            EngineLoop.Step();
            return h.detail;
        }

        [Fact]
        public void FriendListArrivesSortedByStrengthOrWorthAndItsSpinnerGoes()
        {
            // With gs 4 against 2 and money 300 against 900, the default order and the money order
            // put the two friends in opposite positions.
            GameServer.Account strong = Other("social_list_strong", p => { p.gs = 4; p.money = 300; });
            GameServer.Account rich = Other("social_list_rich", p => { p.gs = 2; p.money = 900; });
            game.EnterHome("social_list", p =>
            {
                Server.MakeFriends(Account("social_list"), strong);
                Server.MakeFriends(Account("social_list"), rich);
            });
            // EnterHome's seed ran before login, so both friendships arrive with the player's
            // data.
            Assert.Equal(2, Game.player.friends.Count);

            // The panel opens before the list has come.
            Game.player.friends = null;
            friendHander h = OpenFriends();
            Assert.True(Frames(() => loadingHandler.loading.gameObject.activeSelf));
            // The server's list is pushed by hand. Only then do the rows fill and the loading
            // indicator go away.
            game.servers.game.Notify(Account("social_list"), Server.FriendListOf(Account("social_list").player));
            Assert.True(Frames(() => Rows(h).Length == 2));
            // Default order by gs: strong (4) comes before rich (2).
            Assert.Equal(new[] { "social_list_strong", "social_list_rich" }, Rows(h));
            Assert.False(loadingHandler.loading.gameObject.activeSelf);

            friendListHander list = h.pages[0].GetComponent<friendListHander>();
            Click(list.btnOrderByMoney.gameObject);
            // Ordering by money reverses them: rich (900) comes before strong (300).
            Assert.Equal(new[] { "social_list_rich", "social_list_strong" }, Rows(h));
            Assert.True(list.btnOrderByMoney.selected);
            Close(h);
        }

        [Fact]
        public void FriendSearchFindsByNameAndSuggestsOthers()
        {
            Other("social_find_x");
            game.EnterHome("social_find");
            friendHander h = OpenFriends();
            Page(h, 1);
            friendFindHandler find = h.pages[1].GetComponent<friendFindHandler>();
            // Opening the search page fills the rows with suggestions before any search; the
            // player's own guid must not be among them.
            Assert.True(Frames(() => find.items[0]._data.name != null));
            Assert.DoesNotContain(find.items.Where(i => i.gameObject.activeSelf), i => i._data.guid == Game.player.guid);

            find.inputName.value = "social_find_x";
            Click(find.btnSearch.gameObject);
            // A search by exact name leaves one row, the match, with the second row hidden.
            Assert.True(Frames(() => find.items[0]._data.name == "social_find_x" && !find.items[1].gameObject.activeSelf));
            Assert.True(find.items[0].btnAdd.activeSelf);

            find.inputName.value = "social_nobody";
            Click(find.btnSearch.gameObject);
            // The expected notice quotes the searched name back; no row remains visible.
            Assert.True(Frames(() => find.textSearchNotice.text == "不存在名为\"social_nobody\"的玩家"));
            Assert.False(find.items[0].gameObject.activeSelf);

            // Names the code refuses before asking.
            int asked = game.servers.game.received.Count(m => m is FriendSearch);
            find.inputName.value = "x";
            Click(find.btnSearch.gameObject);
            AnswerBox("不能少于两个字符");
            find.inputName.value = "a b";
            Click(find.btnSearch.gameObject);
            AnswerBox("禁止出现空格");
            Assert.Equal(asked, game.servers.game.received.Count(m => m is FriendSearch));
            Close(h);
        }

        [Fact]
        public void FriendDetailShowsAFriendsDeleteAndBuyButtonsAndTheHistory()
        {
            GameServer.Account f = Other("social_detail_f", p => p.money = 100);
            // The buyer gets 10000 coins so that the server-side purchase below can afford the
            // friend.
            GameServer.Account buyer = Other("social_detail_b", p => p.coin = 10000);
            game.EnterHome("social_detail", p => Server.MakeFriends(Account("social_detail"), f));
            // Buyer and f are made friends on the server after login, under the handler lock.
            OnServer(s => { s.MakeFriends(buyer, f); });
            friendHander h = OpenFriends();

            friendDetailHandler d = Detail(h, "social_detail_f");
            // For a friend with no owner the detail offers both delete and buy.
            Assert.True(d.btnDelete.activeSelf);
            Assert.True(d.btnOp.activeSelf);
            Assert.Equal("购买他", d.textOp.text);
            Assert.Equal("自由身", d.textState.text);
            Close(d);

            // Another player buys the friend; the detail tells it.
            OnServer(s => Assert.Equal(0, s.BuyFriend(buyer, f.player.guid).result));
            d = Detail(h, "social_detail_f");
            Assert.Equal("奴隶", d.textState.text);
            Assert.Equal("social_detail_b", d.textMaster.text);
            // The history line carries the buyer's name and the price paid for a friend worth 100.
            Assert.Contains("social_detail_b花费金币104购买", d.textHistory.text);
            Close(d);
            Close(h);
        }

        [Fact]
        public void FriendDeleteAfterAsking()
        {
            GameServer.Account f = Other("social_delete_f");
            game.EnterHome("social_delete", p => Server.MakeFriends(Account("social_delete"), f));
            friendHander h = OpenFriends();
            friendDetailHandler d = Detail(h, "social_delete_f");
            Click(d.btnDelete);
            AnswerBox("您是否要删除好友");
            // Once the confirmation is answered, the test waits until the client's friend map
            // loses the guid.
            Assert.True(Frames(() => !Game.player.friends.ContainsKey(f.player.guid)));
            // The server link from f's side is gone too, so the friendship is removed on both
            // sides.
            Assert.Null(Server.LinkOf(f, Account("social_delete")));
            Assert.Null(Row(h, "social_delete_f"));
            Close(d);
            Close(h);
        }

        [Fact]
        public void FriendAddAsksThePlayer()
        {
            GameServer.Account t = Other("social_add_t");
            game.EnterHome("social_add");
            friendHander h = OpenFriends();
            Page(h, 1);
            // Search expects the search page to be showing already; Page(h, 1) above opens it.
            friendFindHandler find = Search(h, "social_add_t");
            Click(find.items[0].btnAdd);
            Assert.True(Frames(() => Game.player.friends.ContainsKey(t.player.guid)));
            // The asker records the request as FS_REQUEST, while the target's side holds
            // FS_REQUESTED, checked below.
            Assert.Equal(FriendState.FS_REQUEST, Game.player.friends[t.player.guid].state);
            // The add row's label changes to say the request was sent.
            Assert.Equal("已请求", find.items[0].textAdd.GetComponent<UILabel>().text);
            Assert.Equal(FriendState.FS_REQUESTED, Server.LinkOf(t, Account("social_add")));
            Close(h);
        }

        friendFindHandler Search(friendHander h, string name)
        {
            friendFindHandler find = h.pages[1].GetComponent<friendFindHandler>();
            // The wait for suggestions is not asserted, because a second search on the same page
            // already has rows filled.
            Frames(() => find.items[0]._data.name != null);
            find.inputName.value = name;
            Click(find.btnSearch.gameObject);
            // Waits until the first row is visible and carries the searched name before returning,
            // so the caller can click its add button.
            Assert.True(Frames(() => find.items[0].gameObject.activeSelf && find.items[0]._data.name == name));
            EngineLoop.Step();
            return find;
        }

        [Fact]
        public void FriendAddRefusedForFullListsOrAWaitingRequest()
        {
            GameServer.Account full = Other("social_addx_full"), asker = Other("social_addx_asker"), other = Other("social_addx_other");
            // FriendLimit seeded accounts, used first to fill the target's list and later the
            // player's own.
            GameServer.Account[] many = Enumerable.Range(0, GameServer.Handlers.FriendLimit).Select(i => Other("social_addx_" + i)).ToArray();
            game.EnterHome("social_addx");
            OnServer(s => { foreach (GameServer.Account a in many) s.MakeFriends(full, a); });
            friendHander h = OpenFriends();
            Page(h, 1);

            // The target's list already holds FriendLimit friends, so the request is refused with
            // a box.
            Click(Search(h, "social_addx_full").items[0].btnAdd);
            AnswerBox("对方的好友列表已满");

            // The request comes while the player clicks.
            friendFindHandler find = Search(h, "social_addx_asker");
            // The asker's request reaches the server after the search showed the row but before
            // the add click. The refusal therefore has to come back from the server rather than
            // from the row's data.
            OnServer(s => s.AskFriend(asker, Account("social_addx")));
            Click(find.items[0].btnAdd);
            AnswerBox("对方已请求您为好友");

            // The player's own list is now filled to the limit as well.
            OnServer(s => { foreach (GameServer.Account a in many) s.MakeFriends(Account("social_addx"), a); });
            Click(Search(h, "social_addx_other").items[0].btnAdd);
            AnswerBox("您的好友列表已满");
            // The refused request left no link on either side.
            Assert.Null(Server.LinkOf(other, Account("social_addx")));
            Close(h);
        }

        [Fact]
        public void FriendRequestsAreAcceptedOrDeclined()
        {
            GameServer.Account a = Other("social_confirm_a"), b = Other("social_confirm_b");
            game.EnterHome("social_confirm");
            GameServer.Account me = Account("social_confirm");
            // Two requests arrive after login, and the wait for friend_request_count == 2 shows
            // that the client counts pushed requests.
            OnServer(s => { s.AskFriend(a, me); s.AskFriend(b, me); });
            Assert.True(Frames(() => Game.player.friend_request_count == 2));
            friendHander h = OpenFriends();
            // The panel header shows the red marker with the pending count.
            Assert.True(h.spriteRequestNotify.activeSelf);
            Assert.Equal("2", h.textRequestCount.text);
            Page(h, 2);
            friendNoticeHandler notice = h.pages[2].GetComponent<friendNoticeHandler>();
            // Rows are found by data name among all notice items under listRoot; null means that
            // name's row is gone.
            Func<string, friendNoticeItem> row = name => notice.listRoot.GetComponentsInChildren<friendNoticeItem>().FirstOrDefault(i => i._data.name == name);
            Assert.True(Frames(() => row("social_confirm_a") != null && row("social_confirm_b") != null));
            EngineLoop.Step();

            Click(row("social_confirm_a").btnAccept);
            // Accepting turns the pending entry into a full friend (FS_INFO) on the client.
            Assert.True(Frames(() => Game.player.friends[a.player.guid].state == FriendState.FS_INFO));
            Click(row("social_confirm_b").btnDenine);
            // Declining removes the entry altogether rather than changing its state.
            Assert.True(Frames(() => !Game.player.friends.ContainsKey(b.player.guid)));
            Assert.True(Frames(() => row("social_confirm_a") == null && row("social_confirm_b") == null));
            // With both answered the pending count reaches zero and the header marker hides.
            Assert.Equal(0u, Game.player.friend_request_count);
            Assert.False(h.spriteRequestNotify.activeSelf);
            Assert.Equal(FriendState.FS_INFO, Server.LinkOf(a, me));
            Assert.Null(Server.LinkOf(b, me));
            Page(h, 0);
            // The accepted friend now shows on the list page.
            Assert.NotNull(Row(h, "social_confirm_a"));
            Close(h);
        }

        [Fact]
        public void FriendBuyTakesTheCoinsAndGivesTheFighter()
        {
            GameServer.Account f = Other("social_buy_f", p => { p.money = 2000; p.gs = 2; });
            game.EnterHome("social_buy", p => Server.MakeFriends(Account("social_buy"), f));
            friendHander h = OpenFriends();
            Assert.True(Frames(() => Row(h, "social_buy_f") != null));
            Assert.Equal("购买他", Row(h, "social_buy_f").textOp.text);
            Click(Row(h, "social_buy_f").btnOp.gameObject);
            // Worth 2000, the friend's 1%, no last owner, the 3.5% tax.
            AnswerBox("新身价     2090");
            // A second box reports the result after the purchase.
            AnswerBox("身价涨到了2090");

            // The player entered home with 5000 coins, as the asserts here assume, so 5000 - 2090
            // = 2910 remain on both client and server.
            Assert.Equal(5000ul - 2090, Game.player.coin);
            Assert.Equal(1u, Game.player.friend_gladiator);
            // One slave out of a limit of 2; the same limit is what refuses the third purchase in
            // FriendBuyRefusedForProtectionMoneyOrTheSlaveLimit.
            Assert.Equal("1/2", h.textSlaveCount.text);
            Assert.Equal(Game.player.guid, Game.player.friends[f.player.guid].owner);
            Assert.Equal(2090u, Game.player.friends[f.player.guid].money);
            Assert.Equal("释放他", Row(h, "social_buy_f").textOp.text);
            Assert.Equal(5000ul - 2090, Account("social_buy").player.coin);
            Assert.Equal(Game.player.guid, f.player.owner);
            // The bought friend also joins the buyer's gladiatus list on the server, once, under
            // the friend's name.
            Assert.Single(Account("social_buy").player.gladiatus, g => g.name == "social_buy_f");
            Close(h);
        }

        [Fact]
        public void FriendFreeLetsTheSlaveGo()
        {
            GameServer.Account f = Other("social_free_f");
            game.EnterHome("social_free", p =>
            {
                Server.MakeFriends(Account("social_free"), f);
                // f is made the player's slave in the seed, so the row already offers release when
                // the panel opens.
                f.player.owner = p.guid;
                f.player.owner_string = p.name;
            });
            friendHander h = OpenFriends();
            Assert.True(Frames(() => Row(h, "social_free_f") != null));
            Click(Row(h, "social_free_f").btnOp.gameObject);
            // Release asks first, then reports the result, so two boxes are answered.
            AnswerBox("您要免费释放");
            AnswerBox("现在是自由身了");
            Assert.Equal(0ul, Game.player.friends[f.player.guid].owner);
            Assert.Equal("购买他", Row(h, "social_free_f").textOp.text);
            Assert.Equal(0ul, f.player.owner);
            Close(h);
        }

        [Fact]
        public void FriendBuyRefusedForProtectionMoneyOrTheSlaveLimit()
        {
            // lock_time 600 puts this friend in the purchase protection period. The gs values of
            // 5, 4 and 3 put the three rows in a known order.
            GameServer.Account locked = Other("social_buyx_locked", p => { p.lock_time = 600; p.gs = 5; });
            // A worth of 100000 is far beyond the player's 5000 coins.
            GameServer.Account dear = Other("social_buyx_dear", p => { p.money = 100000; p.gs = 4; });
            GameServer.Account third = Other("social_buyx_third", p => p.gs = 3);
            game.EnterHome("social_buyx", p =>
            {
                foreach (GameServer.Account a in new[] { locked, dear, third })
                    Server.MakeFriends(Account("social_buyx"), a);
                for (int i = 0; i < 2; i++)
                    Other("social_buyx_slave" + i, s => s.owner = p.guid);
            });
            friendHander h = OpenFriends();
            Assert.True(Frames(() => Rows(h).Length == 3));
            // Buy requests are counted before the protected and too-dear clicks; an unchanged
            // count shows both were refused without a message.
            int asked = game.servers.game.received.Count(m => m is FriendBuyRequest);
            Click(Row(h, "social_buyx_locked").btnOp.gameObject);
            AnswerBox("购买保护期中");
            Click(Row(h, "social_buyx_dear").btnOp.gameObject);
            AnswerBox("金币不足，无法购买好友");
            Assert.Equal(asked, game.servers.game.received.Count(m => m is FriendBuyRequest));

            // The third friend passes the earlier checks and gets the confirmation box, but the
            // limit refusal follows, with coins and ownership unchanged.
            Click(Row(h, "social_buyx_third").btnOp.gameObject);
            AnswerBox("您想购买好友");
            AnswerBox("最多只能拥有2名好友奴隶");
            Assert.Equal(5000ul, Game.player.coin);
            Assert.Equal(0ul, third.player.owner);
            Close(h);
        }

        [Fact]
        public void FriendSelfRedemptionBuysThePlayerFree()
        {
            GameServer.Account master = Other("social_self_master");
            game.EnterHome("social_self", p =>
            {
                // The seed makes the player a slave of master with a worth of 300, which is the
                // price of buying themselves free.
                p.owner = master.player.guid;
                p.owner_string = master.player.name;
                p.money = 300;
            });
            friendHander h = OpenFriends();
            // The panel's own state label reads as a slave once the data has loaded.
            Assert.True(Frames(() => h.textState.text == "奴隶"));
            // The history button opens the shared detail popup for the player's own record, where
            // the op button offers self-redemption.
            Click(h.btnMyHistory.gameObject);
            Assert.True(Frames(() => h.detail.gameObject.activeSelf));
            EngineLoop.Step();
            Assert.Equal("我要赎身", h.detail.textOp.text);
            Click(h.detail.btnOp);
            AnswerBox("您想给自己赎身");
            Assert.True(Frames(() => Game.player.owner == 0));
            // Redemption costs the player's worth: 5000 - 300 = 4700.
            Assert.Equal(5000ul - 300, Game.player.coin);
            Assert.Equal("自由身", h.textState.text);
            Assert.Equal(0ul, Account("social_self").player.owner);
            Close(h.detail);
            Close(h);
        }
        #endregion

        #region mail
        static homeUiHandler Home()
        {
            // One frame is stepped after fetching the home screen, so its counters such as
            // textMailNew have been filled before they are read.
            homeUiHandler home = Screen<homeUiHandler>();
            EngineLoop.Step();
            return home;
        }

        static mailHandler OpenMail(homeUiHandler home)
        {
            // The prefab is built and its row template filled before the mail button is clicked,
            // and the open box is taken from mailHandler.instance.
            mailHandler h = Fill<mailHandler>(EngineLoop.CreatePrefab("Mail"));
            Fill<mailItem>(h.prefabItem);
            Click(home.btnMail);
            EngineLoop.Step();
            return mailHandler.instance;
        }

        Beltefen.Mail Mail(string title, params Beltefen.Item[] items)
        {
            // left is three days in seconds: 3 × 86400 = 259200. guid comes from the account
            // store, so mails in one test never share one.
            Beltefen.Mail m = new Beltefen.Mail { guid = game.servers.accounts.NewGuid(), title = title, content = "For you", left = 3 * 86400 };
            for (int i = 0; i < items.Length; i++)
            {
                // Each attachment's bagpos is its index in the mail, so the first attachment sits
                // at 0 and the second at 1.
                items[i].bagpos = i;
                m.item.Add(items[i]);
            }
            return m;
        }

        static Beltefen.Item Attachment(uint cfgindex, uint count)
        {
            return new Beltefen.Item { cfgindex = cfgindex, count = count };
        }

        static global::Game.Item BagItem(int pos)
        {
            // Looks up the client bag slot; the cast yields null when the slot is empty or holds
            // another kind of entry.
            return Game.bag.GetItemByPos(pos) as global::Game.Item;
        }

        [Fact]
        public void MailAttachmentsAreClaimedOneOrAllAndTheEmptiedMailGoes()
        {
            // The mail carries two attachments: 300 of cfgindex 666 and 5 of cfgindex 1000001.
            game.EnterHome("social_mail", p => p.mail.Add(Mail("Prize", Attachment(666, 300), Attachment(1000001, 5))));
            GameServer.Account me = Account("social_mail");
            homeUiHandler home = Home();
            // The home counter shows one unread mail.
            Assert.Equal("1", home.textMailNew.text);
            mailHandler h = OpenMail(home);
            Assert.Equal("[000000]Prize[-]", h.textMailTitle.text);

            // Clicking the row claims only the first attachment: coin goes from 5000 to 5300 and
            // that attachment's count drops to 0, leaving its count label empty.
            Click(h.items[0].gameObject);
            Assert.True(Frames(() => Game.player.coin == 5300));
            Assert.Equal(0u, Game.player._mails[0].item[0].count);
            Assert.True(string.IsNullOrEmpty(h.items[0].textCount.text));

            // A new mail arrives while the box is open.
            OnServer(s => s.SendMail(me, "News", "Read me", Attachment(888, 5)));
            Assert.True(Frames(() => Game.player._mails.Count == 2));
            Assert.Equal("2", home.textMailNew.text);

            Click(h.btnReceiveAll.gameObject);
            // Receive all takes the remaining attachment into the bag. The emptied Prize mail
            // goes, and the News mail stays as the one left.
            Assert.True(Frames(() => Game.player._mails.Count == 1));
            // The server's single item gives the bag position to read on the client, so the test
            // does not depend on which slot was chosen.
            global::Game.Item got = Game.bag.GetItemByPos(me.player.items.Single().bagpos) as global::Game.Item;
            Assert.Equal(1000001u, got.data.id);
            Assert.Equal(5u, got.count);
            Assert.Equal("[000000]News[-]", h.textMailTitle.text);
            Assert.Equal("News", me.player.mail.Single().title);
            Assert.Equal(5300ul, me.player.coin);
            Close(h);
            Destroy(home);
        }

        [Fact]
        public void MailClaimIntoAFullBagKeepsTheItems()
        {
            game.EnterHome("social_mailfull", p =>
            {
                // One bag slot, already taken by the item below, leaves no room for an item
                // attachment.
                p.bagcount = 1;
                p.items.Add(new Beltefen.Item { guid = game.servers.accounts.NewGuid(), cfgindex = 1000004, count = 1, bagpos = 0 });
                p.mail.Add(Mail("Full", Attachment(666, 100), Attachment(1000001, 1)));
            });
            GameServer.Account me = Account("social_mailfull");
            homeUiHandler home = Home();
            mailHandler h = OpenMail(home);
            Click(h.btnReceiveAll.gameObject);
            // The 100 coins are still paid out: 5000 + 100 = 5100.
            Assert.True(Frames(() => Game.player.coin == 5100));
            Assert.Single(Game.player._mails);
            Assert.Equal(1000004u, BagItem(0).data.id);
            // The item attachment stays in the server's mail with its count of 1, and the mail is
            // not removed.
            Assert.Equal(1u, me.player.mail.Single().item[1].count);
            Assert.Single(me.player.items);
            Close(h);
            Destroy(home);
        }
        #endregion

        #region missions
        static missionHandler OpenMissions(homeUiHandler home)
        {
            // The prefab is built and its row template filled before the mission button is
            // clicked.
            missionHandler h = Fill<missionHandler>(EngineLoop.CreatePrefab("MissionPanel"));
            Fill<missionItemHandler>(h.listItem);
            Click(home.btnMission);
            EngineLoop.Step();
            return missionHandler.instance;
        }

        [Fact]
        public void MissionRewardIsClaimedAndTheDoneGroupLeaves()
        {
            game.EnterHome("social_mission", p =>
            {
                p.missions.Clear();
                // A single finished mission, with stat_data[11] set to 1, so the row reads 1/1 and
                // can be claimed.
                p.missions.Add(new Beltefen.Mission { mission_id = 3, group_id = 2, finished = true });
                p.stat_data[11] = 1;
            });
            GameServer.Account me = Account("social_mission");
            // Game.player.reward counts the claimable missions; one finished mission gives 1.
            Assert.Equal(1u, Game.player.reward);
            homeUiHandler home = Home();
            missionHandler h = OpenMissions(home);
            missionItemHandler row = h.listRoot.GetComponentsInChildren<missionItemHandler>().Single();
            Assert.Equal("挑战群雄", row.textTitle.text);
            Assert.Equal("1/1", row.textState.text);
            Assert.Equal("领取", row.textReceive.text);

            Click(row.btnReceive.gameObject);
            // The claim pays 300 coins (5000 to 5300) and, on the server, 50 exp.
            Assert.True(Frames(() => Game.player.coin == 5300));
            Assert.Equal(0u, Game.player.reward);
            Assert.Empty(Game.player._missions);
            // The row is destroyed rather than hidden, so Unity's null check turns true once the
            // done group leaves.
            Assert.True(Frames(() => row == null));
            Assert.Empty(me.player.missions);
            Assert.Equal(5300ul, me.player.coin);
            Assert.Equal(50u, me.player.exp);
            Close(h);
            Destroy(home);
        }

        [Fact]
        public void MissionAndStatUpdatesKeepProgressAndTheRewardCount()
        {
            game.EnterHome("social_progress", p =>
            {
                p.missions.Clear();
                p.missions.Add(new Beltefen.Mission { mission_id = 3, group_id = 2 });
                // stat_data[0] is seeded only to show it is unaffected; the pvp stat update lands
                // in mission_stat[11].
                p.stat_data[0] = 5;
            });
            GameServer.Account me = Account("social_progress");
            // One pvp stat update finishes mission 3, raising the reward count to 1.
            OnServer(s => s.MissionStat(me, "total_pvp_count", 1));
            Assert.True(Frames(() => Game.player.reward == 1));
            Assert.Equal(1u, Game.player.mission_stat[11]);
            Assert.True(Game.player._missions.Single().finished);

            // A new group opens with its mission done already.
            OnServer(s => s.OpenMission(me, 6));
            Assert.True(Frames(() => Game.player._missions.Count == 2));
            Assert.Equal(2u, Game.player.reward);
        }
        #endregion

        #region daily sign-in
        static signinHandler OpenSignin(homeUiHandler home)
        {
            signinHandler h = Fill<signinHandler>(EngineLoop.CreatePrefab("signinPanel"));
            // Both result panels start hidden, so the tests can watch for them to appear.
            h.panelChange.gameObject.SetActive(false);
            h.panelReward.gameObject.SetActive(false);
            // Each option knows its own index, which the random-swap button reports for its slot.
            for (int i = 0; i < h.options.Length; i++)
                h.options[i].idx = i;
            Click(home.btnSignin);
            EngineLoop.Step();
            return signinHandler.instance;
        }

        [Fact]
        public void SigninSpinGivesAPrizeOnceADay()
        {
            game.EnterHome("social_signin", p =>
            {
                // Every prize is 500 coins; the options wait in order.
                for (int i = 0; i < 8; i++)
                    p.signin_rewards[i] = 1;
                p.signin_options.Clear();
                // The option queue is 5, 6, 7, so the spin takes 5 and leaves 6 and 7 at the
                // front.
                p.signin_options.AddRange(new uint[] { 5, 6, 7 });
            });
            GameServer.Account me = Account("social_signin");
            homeUiHandler home = Home();
            signinHandler h = OpenSignin(home);
            Click(h.btnStart.gameObject);
            // The start button is disabled while the wheel spins, and can_signin is already
            // cleared by then.
            Assert.True(Frames(() => !h.btnStart.isEnabled));
            Assert.False(Game.player.can_signin);
            // Up to 30 seconds is allowed here rather than the default 10, to let the spin finish.
            Assert.True(Frames(() => h.btnStart.isEnabled, 30));

            // The prize adds 500 coins: 5000 + 500 = 5500.
            Assert.Equal(5500ul, Game.player.coin);
            Assert.True(h.panelReward.gameObject.activeSelf);
            // After the spin, option 5 has entered the prize list exactly once, replacing one of
            // the 500-coin prizes.
            Assert.Single(Game.player.signin_reward_item, 5u);
            Assert.Equal(me.player.signin_rewards, Game.player.signin_reward_item);
            Assert.Equal(me.player.signin_options, Game.player.signin_option_item);
            Assert.Equal(new uint[] { 6, 7 }, Game.player.signin_option_item.Take(2));
            Assert.Equal(5500ul, me.player.coin);

            // A second spin on the same day is refused with a box, and no sign-in request is sent.
            int asked = game.servers.game.received.Count(m => m is SigninRequest);
            Click(h.btnStart.gameObject);
            AnswerBox("今日抽奖次数已用完");
            Assert.Equal(asked, game.servers.game.received.Count(m => m is SigninRequest));
            Close(h);
            Destroy(home);
        }

        [Fact]
        public void SigninOptionIsSwappedForCoinsWhileTheyLast()
        {
            // 700 coins cover one swap at 500, leaving 200, which is not enough for a second.
            game.EnterHome("social_option", p => p.coin = 700);
            GameServer.Account me = Account("social_option");
            homeUiHandler home = Home();
            signinHandler h = OpenSignin(home);
            uint before = Game.player.signin_option_item[1];
            Click(h.options[1].btnRandom);
            // Swapping asks first; the cost shows as the coin drop from 700 to 200.
            AnswerBox("更换备选物品需要花费");
            Assert.True(Frames(() => Game.player.coin == 200));
            // The slot holds a new option, matching the server's option at index 1.
            Assert.NotEqual(before, Game.player.signin_option_item[1]);
            Assert.Equal(me.player.signin_options[1], Game.player.signin_option_item[1]);
            Assert.Equal(200ul, me.player.coin);

            Click(h.options[1].btnRandom);
            AnswerBox("不足，无法更换备选物品");
            Close(h);
            Destroy(home);
        }

        [Fact]
        public void SigninUpdateOpensTheDayAndShowsTheChangedPrize()
        {
            // Sign-in starts closed, so the new-day update is what reopens it.
            game.EnterHome("social_newday", p => p.can_signin = false);
            GameServer.Account me = Account("social_newday");
            homeUiHandler home = Home();
            signinHandler h = OpenSignin(home);
            SigninUpdate update = null;
            // The update the server sends is kept, so its changed position and old and new prizes
            // can be checked against the client.
            OnServer(s => update = s.SigninNewDay(me));
            Assert.True(Frames(() => h.panelChange.gameObject.activeSelf));
            Assert.True(Game.player.can_signin);
            // The prize at reward_change_pos is now the new item, and the change panel names both
            // the old and the new prize.
            Assert.Equal(update.reward_new_item, Game.player.signin_reward_item[update.reward_change_pos]);
            Assert.Contains(Game.signinmgr.GetString(update.reward_old_item), h.panelChange.change_old_text.text);
            Assert.Contains(Game.signinmgr.GetString(update.reward_new_item), h.panelChange.change_new_text.text);
            // The change is told seen, and shows no more.
            Assert.True(Frames(() => me.player.signin_old_reward == 0));
            Assert.Equal(0u, Game.player.signin_old_reward);
            Close(h);
            Destroy(home);
        }
        #endregion

        #region notices and activities
        /// <summary>The board as its prefab holds it; a message box an earlier test left open would keep it from home.</summary>
        static void NoticePanelPrefab()
        {
            // Building the board before EnterHome lets the home screen show it. An earlier test's
            // box is hidden because it would keep the board away.
            Fill<noticeHandler>(EngineLoop.CreatePrefab("NoticePanel"));
            if (GameFixture.ShownBox() != null)
                GameFixture.ShownBox().gameObject.SetActive(false);
        }

        /// <summary>Why the home notice stays away, when it does.</summary>
        static string NoticeBlocked()
        {
            // Joins the conditions the home screen depends on into one line, used as the failure
            // message when the board does not appear.
            return "escape panels " + Game.HasEscapePanel() + ", board " + noticeHandler.hasInstance + ", loading "
                + loadingHandler.loading.gameObject.activeSelf + ", guide " + (Game.guide != null) + ", notices " + Game.notice.notices.Count;
        }

        static Beltefen.Notice Notice(ulong id, string name)
        {
            // Title and content are the name plus a suffix, so a test can check which notice the
            // board is showing.
            return new Beltefen.Notice { id = id, name = name, title = name + " title", content = name + " content" };
        }

        [Fact]
        public void NoticeShowsOnceOnEnteringHome()
        {
            NoticePanelPrefab();
            game.EnterHome("social_notice", p => p.notice.Add(Notice(1, "News")));
            Assert.True(Frames(() => noticeHandler.hasInstance && noticeHandler.instance.gameObject.activeSelf), NoticeBlocked());
            noticeHandler h = noticeHandler.instance;
            Assert.Equal("News title", h.textTitle.text);
            Assert.Equal("News content", h.textContent.text);
            Assert.Equal("News", h.notices[0].textLabel.text);
            // With one notice, the second tab is hidden; the reward button stays hidden because
            // the notice has no activity.
            Assert.False(h.notices[1].gameObject.activeSelf);
            Assert.False(h.btnReward.gameObject.activeSelf);
            EngineLoop.Step();
            Click(h.btnClose);
            // The board is allowed 0.2 seconds to close before the instance is checked.
            EngineLoop.RunFor(0.2);
            Assert.False(noticeHandler.hasInstance);
        }

        [Fact]
        public void NoticeBoardShowsTheFirstFourOfMoreNotices()
        {
            NoticePanelPrefab();
            game.EnterHome("social_notices", p => { for (ulong i = 1; i <= 5; i++) p.notice.Add(Notice(i, "News" + i)); });
            Assert.True(Frames(() => noticeHandler.hasInstance && noticeHandler.instance.gameObject.activeSelf), NoticeBlocked());
            noticeHandler h = noticeHandler.instance;
            // The board opens on the first notice.
            Assert.Equal(Game.notice.notices[0].title, h.textTitle.text);
            // Only four tabs exist on the board, so the fifth notice has no tab.
            Assert.Equal(Game.notice.notices[3].name, h.notices[3].textLabel.text);
            Close(h);
        }

        [Fact]
        public void ActivityRewardIsClaimedWhenItsTargetIsReached()
        {
            NoticePanelPrefab();
            game.EnterHome("social_activity");
            GameServer.Account me = Account("social_activity");
            // The notice comes with an activity needing 3 and a reward of 250 coins. The reward
            // label first reads as unfinished, with the button disabled.
            OnServer(s => s.PublishNotice(me, Notice(7, "Event"), new Beltefen.Activity { id = 7, target = 3 }, new Reward { coin = 250 }));
            Assert.True(Frames(() => noticeHandler.hasInstance && noticeHandler.instance.textReward.text == "未完成"), NoticeBlocked());
            noticeHandler h = noticeHandler.instance;
            Assert.False(h.btnReward.isEnabled);

            // Progress reaching the target turns the label to claim and shows the reward marker on
            // the notice's tab.
            OnServer(s => s.ProgressActivity(me, 7, 3));
            Assert.True(Frames(() => h.textReward.text == "领取"));
            Assert.True(h.notices[0].goReward.activeSelf);
            Assert.Equal("当前进度：3/3", h.textState.text);
            EngineLoop.Step();
            Click(h.btnReward.gameObject);
            // The claim pays 250: 5000 + 250 = 5250. The server's activity state becomes 2 and the
            // marker goes.
            Assert.True(Frames(() => Game.player.coin == 5250));
            Assert.Equal("已领取", h.textReward.text);
            Assert.False(h.notices[0].goReward.activeSelf);
            Assert.Equal(2, me.player.activity.Single().state);
            Assert.Equal(5250ul, me.player.coin);
            Close(h);
        }

        [Fact]
        public void ActivityRewardRefusedForAnUnknownOrUnfinishedActivityAndPartlyGivenIntoAFullBag()
        {
            NoticePanelPrefab();
            game.EnterHome("social_activityx", p =>
            {
                // No bag slots at all, for the item prize in the last part.
                p.bagcount = 0;
                p.notice.Add(Notice(8, "Lost"));
                // Activity 8 is seeded as finished, but no reward is published for it; its claim
                // is answered with the failure box.
                p.activity.Add(new Beltefen.Activity { id = 8, state = 1, counter = 1, target = 1 });
            });
            GameServer.Account me = Account("social_activityx");
            Assert.True(Frames(() => noticeHandler.hasInstance && noticeHandler.instance.textReward.text == "领取"), NoticeBlocked());
            EngineLoop.Step();
            Click(noticeHandler.instance.btnReward.gameObject);
            AnswerBox("活动奖励获取失败，请稍后重试");
            Close(noticeHandler.instance);

            homeUiHandler home = Home();
            // Activity 9 is published already finished, so the board offers the claim once opened
            // from home.
            OnServer(s => s.PublishNotice(me, Notice(9, "Again"), new Beltefen.Activity { id = 9, state = 1, counter = 3, target = 3 }, new Reward { coin = 10 }));
            Assert.True(Frames(() => Game.notice.GetActivity(9) != null));
            Click(home.btnNotice);
            noticeHandler h = noticeHandler.instance;
            Assert.Equal("Again title", h.textTitle.text);
            EngineLoop.Step();
            // The activity starts over while the player clicks.
            OnServer(s => s.PublishNotice(me, Notice(9, "Again"), new Beltefen.Activity { id = 9, target = 3 }, new Reward { coin = 10 }));
            Click(h.btnReward.gameObject);
            AnswerBox("活动条件还未达成");
            Close(h);

            Beltefen.Reward prize = new Reward { coin = 20 };
            prize.items.Add(Attachment(1000001, 1));
            // Activity 10 pays 20 coins and one item, published while the bag has no slots.
            OnServer(s => s.PublishNotice(me, Notice(10, "Full"), new Beltefen.Activity { id = 10, state = 1, counter = 1, target = 1 }, prize));
            Assert.True(Frames(() => Game.notice.GetActivity(10) != null));
            Click(home.btnNotice);
            h = noticeHandler.instance;
            EngineLoop.Step();
            Click(h.btnReward.gameObject);
            // Only the coins arrive: 5000 + 20 = 5020. The server holds no item, yet the activity
            // still shows as claimed.
            Assert.True(Frames(() => Game.player.coin == 5020));
            Assert.Equal("已领取", h.textReward.text);
            Assert.Empty(me.player.items);
            Close(h);
            Destroy(home);
        }
        #endregion
    }
}
