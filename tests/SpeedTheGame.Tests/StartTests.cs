/*
 * Drives the running game through a shared fixture to check start-up behaviour: the logo-to-level
 * flow, command-line switch parsing, log output, the fullscreen toggle and what boot registers.
 * Tests advance game time with fixture.Tick (seconds per step, step count) or fixture.Frames, then
 * inspect ContextManager.Singleton.CurrentContext or other singletons. Because the tests read and
 * change static state, one of them restores its values in a finally block so later tests see the
 * defaults.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.Engine.System.Achievements;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.System.Networking;
using Paris.Game;
using Paris.Game.Data;
using Paris.Game.Menu;
using Xunit;

namespace SpeedTheGame.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection run one after another and share the injected fixture,
    /// which matters because every test here works on process-wide singletons.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture fixture;

        public StartTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void LogoTitleStartKeyThenIntroSlidesOnTheirTimerThenTheLevel()
        {
            fixture.SwitchTo("Paris.Game.Menu.LogoScreen");
            Assert.IsType<LogoScreen>(ContextManager.Singleton.CurrentContext);
            // 90 steps of 0.1 s give 9 s of game time, enough for the logo screen to hand over to
            // the title screen.
            fixture.Tick(0.1f, 90);
            Assert.IsType<TitleScreen>(ContextManager.Singleton.CurrentContext);
            GameFixture.Hold(new[] { Keys.Enter }); // the keyboard's Start key
            fixture.Tick(0.1f);
            // Releasing the key after one tick makes it a single press rather than a held one.
            GameFixture.Hold(new Keys[0]);
            // 12 steps of 0.1 s give 1.2 s, which covers the 1 s fade plus the frame that
            // switches.
            fixture.Tick(0.1f, 12); // the 1 s fade out, then the switch
            Assert.IsType<CutsceneMenu>(ContextManager.Singleton.CurrentContext);
            // 210 steps of 0.1 s give 21 s, exactly 3 x (1 + 5 + 1) s, so the cutscene is still
            // current at the end of the last slide; the next 9 s must carry it into the level.
            fixture.Tick(0.1f, 210); // three slides of 1 s fade in, 5 s, 1 s fade out
            Assert.IsType<CutsceneMenu>(ContextManager.Singleton.CurrentContext);
            fixture.Tick(0.1f, 90);
            Assert.IsType<TerminusContext>(ContextManager.Singleton.CurrentContext);
            Assert.True(CutsceneMenu.PlayedIntro);
        }

        [Fact]
        public void SwitchesIgnoreCaseAndUnknownOnes()
        {
            // Setting it to true first lets the assertion show that -SingleThread turned it off.
            ContextManager.ThreadedLoad = true; // what -singlethread turns off
            try
            {
                // The known switches come in mixed case next to an unknown one; the assertion
                // shows each was applied and -bogus caused no failure.
                ParamManager.ParseParams(new[] { "-WINDOWED", "-SingleThread", "-Scale=3", "-NoSound", "-Context=HowToPlay", "-bogus" });
                Assert.Equal((true, false, 3, true, "HowToPlay"), (global::Paris.Paris.StartWindowed, ContextManager.ThreadedLoad,
                    Renderer.ForcedScale, AudioManager.Singleton.NoSound, global::Paris.Paris.StartContext));
                Renderer.Singleton.Fullscreen = false;
                GraphicsDeviceManager graphics = Renderer.Singleton.GraphicsMgr;
                // With -Scale=3 in windowed mode the back buffer is 1440 x 810, that is 480 x 270
                // times 3.
                Assert.Equal((1440, 810), (graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight));
            }
            finally
            {
                // Restoring these statics keeps the parsed switches from leaking into later tests.
                ContextManager.ThreadedLoad = false;
                Renderer.ForcedScale = 0;
                AudioManager.Singleton.NoSound = false;
                global::Paris.Paris.StartContext = "Paris.Game.Menu.LogoScreen";
                Renderer.Singleton.Fullscreen = false;
            }
        }

        [Fact]
        public void ScaleKeepsOnlyAPositiveNumber()
        {
            // Both a negative and a non-numeric value leave ForcedScale at 0.
            ParamManager.ParseParams(new[] { "-scale=-2" });
            Assert.Equal(0, Renderer.ForcedScale);
            ParamManager.ParseParams(new[] { "-scale=abc" });
            Assert.Equal(0, Renderer.ForcedScale);
        }

        [Fact]
        public void StartLinesSwitchesAndMonoGameLogsReachTheLogFile()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                "Documents", "Example Studio", "SpeedTheGame", "SpeedTheGame.log");
            // Taking the current length lets the test read only what this run appends to the log.
            long start = File.Exists(path) ? new FileInfo(path).Length : 0;
            ParisXnaLogger.Init();
            fixture.SwitchTo("Paris.Game.Menu.LogoScreen");
            Microsoft.Xna.Framework.Utilities.Logger.Warn("{0} fork warning", "MonoGame");
            Thread.Sleep(1200); // the bridge flushes every 500 ms
            using FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            file.Position = start;
            string added = new StreamReader(file).ReadToEnd();
            Assert.Contains("Starting SpeedTheGame build", added);
            Assert.Contains("OS : ", added);
            Assert.Contains("Command Line : ", added);
            Assert.Contains("Switching context ", added);
            // The MonoGame warning shows up formatted and tagged XnaLogger, showing that the
            // bridge forwards that logger's output.
            Assert.Contains("WARN XnaLogger MonoGame fork warning", added);
        }

        [Fact]
        public void FullscreenToggleWaitsForTheContextThenFlips()
        {
            Renderer renderer = Renderer.Singleton;
            // A 1 s fade is under way, so the toggle request has to wait for it.
            ContextManager.Singleton.SwitchToContext("Paris.Game.Menu.LogoScreen", 1f, Color.Black);
            global::Paris.Paris.ShouldToggle = true;
            fixture.Frames(1);
            // While the switch is running, one frame leaves the display mode as it was.
            Assert.False(renderer.Fullscreen);
            fixture.Tick(0.1f, 12);
            fixture.Frames(1);
            Assert.True(renderer.Fullscreen);
            // Once the flip is done the flag is cleared; with no switch pending, the next request
            // flips back within one frame.
            Assert.False(global::Paris.Paris.ShouldToggle);
            global::Paris.Paris.ShouldToggle = true;
            fixture.Frames(1);
            Assert.False(renderer.Fullscreen);
        }

        [Fact]
        public void BootRegistersServicesSavesAndPurchases()
        {
            Assert.Equal(LeaderboardData.LEADERBOARDINFO.Select(b => b.key), LeaderboardManagerBase.Singleton.Leaderboards.Select(b => b.Key));
            Assert.Equal(GameStats.GAMESTAT_INFO.Length, StatsManagerBase.Singleton.Stats.Count);
            Assert.Equal((AchievementsData.ACHIEVEMENTINFO.Count, 13), (AchievementManager.Singleton.Achievements.Count, AchievementManager.Singleton.SlotCount));
            Assert.Equal(GamePacketData.GAMEPACKETS, NetworkManagerBase.Singleton.PacketMan.GamePackets);
            Assert.Equal(13, SaveSystemBase.Singleton.Saves.Count); // settings, then 4 players x 3 slots
            InAppPurchaseManager purchases = (InAppPurchaseManager)InAppPurchaseManagerBase.Singleton;
            // Purchase ids must match IAP_INFO in the same order.
            Assert.Equal(IAPData.IAP_INFO.Select(i => i.id), purchases.Purchases.Select(p => p.Id));
        }
    }
}
