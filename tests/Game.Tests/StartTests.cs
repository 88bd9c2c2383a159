using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void HostStartsTheGameToLoginWithItsConfigsLoaded()
        {
            Assert.True(EngineLoop.RunUntil(() => Game.procedure.CurrentProcedure == "login" && !Game.resource.IsCheckVersion, 60));

            Assert.Equal("1", Game.framework.get_config("system_config_version"));
            Assert.True(Game.resource.IsVaildResource());
            Assert.NotNull(Game.resource.GetConfig("pve_map"));
        }

        [Fact]
        public void VersionCheckThatTheLoginServerRefusesShowsTheFailure()
        {
            Assert.True(EngineLoop.RunUntil(() => Game.procedure.CurrentProcedure == "login" && !Game.resource.IsCheckVersion, 60));
            string area = Config.area;
            // An area the login server doesn't serve, so it refuses the version check.
            Config.area = "unserved";
            // Speeds up game-time waits so the refused check finishes within the timeout.
            Time.timeScale = 100;
            try
            {
                Game.resource.CheckVersion();
                Assert.True(EngineLoop.RunUntil(() => !Game.resource.IsCheckVersion, 60));
            }
            finally
            {
                // Restored in finally because every test in the "game" collection shares one
                // running game.
                Config.area = area;
                Time.timeScale = 1;
            }

            MessageBox box = GameFixture.ShownBox();
            Assert.NotNull(box);
            Assert.Equal("更新失败", box.mTextCaption.text);
        }

        [Fact]
        public void OnlyErrorsAreReportedToTheServer()
        {
            Assert.True(EngineLoop.RunUntil(() => Game.procedure.CurrentProcedure == "login" && !Game.resource.IsCheckVersion, 60));
            var reports = game.servers.login.clientReports;
            // Let reports already in flight from startup arrive first, so the baseline count is
            // stable.
            EngineLoop.RunFor(0.2);
            int before = reports.Count;

            Debug.Log("an ordinary line");
            EngineLoop.RunFor(0.5);
            Assert.Equal(before, reports.Count);

            Debug.LogError("a failure");
            Assert.True(EngineLoop.RunUntil(() => reports.Count > before, 10));
            // The space arrives as "+", so the report body is form-encoded.
            Assert.Contains("a+failure", reports[reports.Count - 1]);
        }
    }
}
