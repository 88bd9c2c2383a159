/*
 * Checks client startup against the fixture's login and resource servers: reaching the login
 * procedure with configs loaded, showing a failure box when the version check is refused, fetching
 * a changed file again after a failed update, and reporting only errors to the server. Every test
 * first waits for the login procedure and a finished version check, since the shared fixture may
 * still be starting. Changes to Config, Time.timeScale and the served version are undone in
 * finally blocks so later tests in the collection start from the same state.
 */
using System;
using System.IO;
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
            // An area the login server does not serve makes the version check fail; the time scale
            // of 100 runs the check's timers faster.
            Config.area = "unserved";
            Time.timeScale = 100;
            try
            {
                Game.resource.CheckVersion();
                Assert.True(EngineLoop.RunUntil(() => !Game.resource.IsCheckVersion, 60));
            }
            finally
            {
                Config.area = area;
                Time.timeScale = 1;
            }

            MessageBox box = GameFixture.ShownBox();
            Assert.NotNull(box);
            Assert.Equal("更新失败", box.mTextCaption.text);
        }

        [Fact]
        public void UpdateThatFailedMidwayFetchesTheChangedFileWhenCheckedAgain()
        {
            Assert.True(EngineLoop.RunUntil(() => Game.procedure.CurrentProcedure == "login" && !Game.resource.IsCheckVersion, 60));
            // Version 2 changes one file, whose first download fails.
            string res = Path.Combine(GameFixture.RepositoryRoot(), "002_Game", "res");
            // A unique temporary copy of the resources, with one file changed by an appended
            // newline, becomes version 2.
            string res2 = Path.Combine(Path.GetTempPath(), "res2-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(res, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(res2, Path.GetRelativePath(res, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.AppendAllText(Path.Combine(res2, "config", "dictionary.xml"), "\n");
            GameServer.ResourceServer server = game.servers.resource;
            server.Publish("2", res2);
            byte[] changed = server.files["2/config/dictionary.dat"];
            // The changed file is withheld so its first download fails and the update stops with a
            // failure box.
            server.files.Remove("2/config/dictionary.dat");
            game.servers.login.resVersion = "2";
            Time.timeScale = 100;
            try
            {
                Check();
                Assert.Equal("更新失败", GameFixture.ShownBox().mTextCaption.text);
                GameFixture.Answer(GameFixture.ShownBox());

                server.files["2/config/dictionary.dat"] = changed;
                Check();
                // The stored dictionary.dat must hold the bytes of the changed dictionary.xml,
                // which is what version 2 serves under that name.
                Assert.Equal(File.ReadAllBytes(Path.Combine(res2, "config", "dictionary.xml")),
                    File.ReadAllBytes(Application.persistentDataPath + "/" + Config.externalDirectory + "/config/dictionary.dat"));
            }
            finally
            {
                // Switches back to the server's own version and checks again so later tests see
                // the original resources.
                game.servers.login.resVersion = GameServer.ResourceServer.version;
                Check();
                Time.timeScale = 1;
                Directory.Delete(res2, true);
            }
        }

        static void Check()
        {
            Game.resource.CheckVersion();
            // The check counts as done only once no level is loading either.
            Assert.True(EngineLoop.RunUntil(() => !Game.resource.IsCheckVersion && !Application.isLoadingLevel, 60));
        }

        [Fact]
        public void OnlyErrorsAreReportedToTheServer()
        {
            Assert.True(EngineLoop.RunUntil(() => Game.procedure.CurrentProcedure == "login" && !Game.resource.IsCheckVersion, 60));
            var reports = game.servers.login.clientReports;
            // Lets reports from earlier work arrive before the count is taken.
            EngineLoop.RunFor(0.2);
            int before = reports.Count;

            Debug.Log("an ordinary line");
            EngineLoop.RunFor(0.5);
            Assert.Equal(before, reports.Count);

            Debug.LogError("a failure");
            Assert.True(EngineLoop.RunUntil(() => reports.Count > before, 10));
            // The report is form-encoded, so the space in the message arrives as a plus sign.
            Assert.Contains("a+failure", reports[reports.Count - 1]);
        }
    }
}
