/*
 * Runs the save system against a temporary folder. Each test builds a save object, queues it alone
 * on a private SaveSystemBase with a write or a load request, and runs one tick to carry the
 * request out. Loading settings applies volumes, language and keyboard config to the shared
 * singletons, so Dispose resets them, restores the captured keyboard config, clears pad mappings
 * and deletes the folder. The tests also cover a version upgrade, unreadable files falling back to
 * defaults, a player slot round trip that includes leaderboard name and stats, and the pad config
 * JSON helpers, reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.Graphics;
using Paris.Game;
using Paris.Game.Controller;
using Paris.System.Input;
using Xunit;

namespace SpeedTheGame.Tests
{
    [Collection("Game")]
    public class SaveTests : IDisposable
    {
        /// <summary>
        /// A new folder name for every test instance, so saves from different tests never meet.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "SaveTests" + Guid.NewGuid().ToString("N"));
        readonly SaveSystemBase system = new SaveSystemBase();
        /// <summary>
        /// Captured at construction so Dispose can put back whatever keyboard config was in place.
        /// </summary>
        readonly KeyboardConfig keyboard = InputManager.KeyboardCfg;

        public SaveTests(GameFixture fixture)
        {
            system.Init(folder, "SpeedTheGame"); // an absolute company folder keeps the test's saves out of the user's folder
            // Saves go into this subfolder, so it must exist before a test writes files there to
            // be loaded.
            Directory.CreateDirectory(Path.Combine(folder, "SpeedTheGame"));
        }

        public void Dispose()
        {
            AudioManager.Singleton.MusicVolume = AudioManager.Singleton.SoundVolume = 1f;
            LocManager.Singleton.SetLanguage("en");
            InputManager.KeyboardCfg = keyboard;
            GamePad.Mappings = new List<string>();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Clears the queue so only this save is handled. Used and one request flag are set, write
        /// or load but not both, and a single tick carries the request out.
        /// </summary>
        T Run<T>(T save, bool write) where T : SaveBase
        {
            system.Saves.Clear();
            system.AddSave(save);
            save.Used = true;
            save.RequestSave = write;
            save.RequestLoad = !write;
            system.Tick(0.016f);
            return save;
        }

        [Fact]
        public void SettingsAreWrittenAndAppliedOnLoad()
        {
            SettingsSaveGame settings = new SettingsSaveGame();
            settings.MusicVolume = 1.5f;
            settings.SoundVolume = 0.25f;
            // Setting fields on the save object leaves the live volume untouched until a load
            // applies it.
            Assert.Equal(1f, AudioManager.Singleton.MusicVolume);
            LocManager.Singleton.SetLanguage("fr");
            InputManager.KeyboardCfg = new PlayerController.MKKeyboardConfig { Jump = Keys.J };
            Run(settings, true);
            Assert.True(File.Exists(Path.Combine(folder, "SpeedTheGame", "Settings.cfg")));

            // Resets the live values, so the asserts below prove the load restored them.
            AudioManager.Singleton.SoundVolume = 1f;
            LocManager.Singleton.SetLanguage("en");
            InputManager.KeyboardCfg = new PlayerController.MKKeyboardConfig();
            Run(new SettingsSaveGame(), false);
            Assert.Equal(0.25f, AudioManager.Singleton.SoundVolume);
            Assert.Equal("fr", LocManager.Singleton.LanguageCodeName);
            Assert.Equal(Keys.J, ((PlayerController.MKKeyboardConfig)InputManager.KeyboardCfg).Jump);
            // A load also leaves GamePad.DelayInit false.
            Assert.False(GamePad.DelayInit);
        }

        [Fact]
        public void Version3SettingsLoseTheirControllerMappings()
        {
            // A version 3 settings save that holds one mapping. Loading it clears the mappings and
            // raises Version to 4.
            GamePad.Mappings = new List<string> { "0300000000000000000000000000000,Old pad,a:b0," };
            SettingsSaveGame settings = Run(new SettingsSaveGame { Version = 3 }, true);
            Run(settings, false);
            Assert.Empty(GamePad.Mappings);
            Assert.Equal(4, settings.Version);
        }

        [Fact]
        public void UnreadableSavesKeepTheDefaults()
        {
            // Files of a few arbitrary bytes. Loading them keeps the live 0.5 volume, and the game
            // save falls back to its defaults of 100 stars, vibration on and 0 experience,
            // replacing the values set on it.
            File.WriteAllBytes(Path.Combine(folder, "SpeedTheGame", "Settings.cfg"), new byte[] { 3, 1, 2 });
            File.WriteAllBytes(Path.Combine(folder, "SpeedTheGame", "GameSave0_0.sav"), new byte[] { 9, 0, 0, 0 });
            AudioManager.Singleton.SoundVolume = 0.5f;
            Run(new SettingsSaveGame(), false);
            Assert.Equal(0.5f, AudioManager.Singleton.SoundVolume);

            SaveGame save = new SaveGame(0) { Stars = 3, Vibration = false, Experience = 7 };
            Run(save, false);
            Assert.Equal((100, true, 0), (save.Stars, save.Vibration, save.Experience));
        }

        [Fact]
        public void PlayerSlotRoundTripsEveryField()
        {
            Assert.Equal("GameSave3_2.sav", SaveSystemBase.Singleton.Saves[12].Filename);
            SaveGame save = new SaveGame(1) { SaveSlot = 2, Difficulty = 2, PlayerPalette = 3, Vibration = false, PadSpeaker = false, Stars = 42, ExperienceLevel = 5, Experience = 77 };
            MemoryStream packet = new MemoryStream();
            // A packet carrying a name string and a palette byte, read in as player name and
            // palette 3.
            BinaryWriter writer = new BinaryWriter(packet);
            writer.Write("Ana");
            writer.Write((byte)3);
            packet.Position = 0;
            save.ReadPacket(new BinaryReader(packet));
            // The achievement state, leaderboard username and first stat are written with the
            // slot; the username and stat are cleared below, so the load must restore them.
            save.AchievementLockState[0] = LockState.New;
            string user = LeaderboardManagerBase.Singleton.Username;
            LeaderboardManagerBase.Singleton.Username = "ana42";
            StatsManagerBase.Singleton.Stats[0] = 9;
            Run(save, true);
            // The file name is built from player then slot, so SaveGame(1) with SaveSlot 2 writes
            // GameSave1_2.sav.
            Assert.True(File.Exists(Path.Combine(folder, "SpeedTheGame", "GameSave1_2.sav")));

            LeaderboardManagerBase.Singleton.Username = "";
            StatsManagerBase.Singleton.Stats[0] = 0;
            SaveGame read = Run(new SaveGame(1) { SaveSlot = 2 }, false);
            Assert.Equal(("Ana", 2, (byte)3, false, false, 42, 5, 77), (read.PlayerName, read.Difficulty, read.PlayerPalette, read.Vibration, read.PadSpeaker, read.Stars, read.ExperienceLevel, read.Experience));
            Assert.Equal(LockState.New, read.AchievementLockState[0]);
            Assert.Equal("ana42", LeaderboardManagerBase.Singleton.Username);
            Assert.Equal(9, StatsManagerBase.Singleton.Stats[0]);
            // Restores the shared stat and username for later tests.
            StatsManagerBase.Singleton.Stats[0] = 0;
            LeaderboardManagerBase.Singleton.Username = user;
        }

        [Fact]
        public void PadConfigIsSavedAsJsonAndReadBack()
        {
            // A generic method parameter lets GetMethod find the private one-type-parameter
            // overloads, SaveConfig(string, T) and LoadConfig(string, ref T), by signature.
            Type config = Type.MakeGenericMethodParameter(0);
            MethodInfo saveConfig = typeof(global::Paris.Paris).GetMethod("SaveConfig", 1, BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(string), config }, null).MakeGenericMethod(typeof(PadConfig));
            MethodInfo loadConfig = typeof(global::Paris.Paris).GetMethod("LoadConfig", 1, BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(string), config.MakeByRefType() }, null).MakeGenericMethod(typeof(PadConfig));
            string name = "SaveTests " + Guid.NewGuid().ToString("N");
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Example Studio", "SpeedTheGame", "Configs", name + ".cfg");
            // The first save uses the name plus "/" and a 300-character joystick name; the second
            // uses the plain name. Loading the plain name must return the second config.
            saveConfig.Invoke(null, new object[] { name + "/", new PadConfig { Index = 3, JoystickName = new string('x', 300) } });
            saveConfig.Invoke(null, new object[] { name, new PadConfig { Index = 1, JoystickName = "Pad" } });
            object[] args = { name, null };
            // The loaded config comes back through args[1], the by-reference argument. The file is
            // deleted before the asserts, so it is removed even if they fail.
            bool loaded = (bool)loadConfig.Invoke(null, args);
            File.Delete(path);
            Assert.True(loaded);
            Assert.Equal((1, "Pad"), (((PadConfig)args[1]).Index, ((PadConfig)args[1]).JoystickName));
        }
    }
}
