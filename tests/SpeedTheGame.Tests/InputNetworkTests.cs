/*
 * Checks how PlayerController turns held keys and pad buttons into named game actions, and whether
 * controller, breakable-object and save state come through a write-then-read of a binary packet
 * unchanged. The first class needs no loaded content. It sets the static keyboard config, fakes
 * held input with GameFixture.Hold and asks each action whether it fired. The second class joins
 * the "Game" collection to share the running game: it loads scenes, round-trips packets through a
 * MemoryStream, and ticks the fixture to drive context switches. Tests that change statics
 * (keyboard config, suspension flag, active scene, player list) put them back so later tests see
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Controller;
using Paris.Game.Data;
using Paris.System.Input;
using Xunit;

namespace SpeedTheGame.Tests
{
    /// <summary>Input mapping and controller packets (no device needed).</summary>
    public class InputNetworkTests
    {
        /// <summary>
        /// Aim, Shoot, Hookshot and UseItem are called with false. The expected strings below list
        /// fired actions in the order they appear here, e.g. K gives "Accept,Jump" because Accept
        /// comes before Jump.
        /// </summary>
        static readonly Dictionary<string, Func<PlayerController, bool>> ACTIONS = new()
        {
            ["Accept"] = c => c.Accept(), ["Cancel"] = c => c.Cancel(), ["Jump"] = c => c.Jump(),
            ["Slowdown"] = c => c.Slowdown(), ["Aim"] = c => c.Aim(false), ["BuyOrLaunch"] = c => c.BuyOrLaunch(),
            ["Shoot"] = c => c.Shoot(false), ["Hookshot"] = c => c.Hookshot(false), ["UseItem"] = c => c.UseItem(false),
            ["Talk"] = c => c.Talk(), ["Help"] = c => c.Help(), ["Pause"] = c => c.Pause(),
            ["ShowSubMenu"] = c => c.ShowSubMenu(), ["SwapColor"] = c => c.SwapColor(),
        };

        /// <summary>
        /// Returns the comma-joined names of every action whose call returns true for the current
        /// input, or an empty string when none fire, which the suspended-keyboard check relies on.
        /// </summary>
        static string Fired(PlayerController controller)
        {
            return string.Join(",", ACTIONS.Where(a => a.Value(controller)).Select(a => a.Key));
        }

        [Fact]
        public void EachActionAnswersItsKeyboardBindingOrPadButton()
        {
            // Default bindings, so a remap left by another test cannot change what each key fires.
            InputManager.KeyboardCfg = new PlayerController.MKKeyboardConfig();
            PlayerController keyboard = new PlayerController();
            keyboard.SetController(ParisInputType.Keyboard);
            // One key may fire several actions, e.g. Escape fires both Cancel and Pause.
            var keys = new (Keys, string)[]
            {
                (Keys.K, "Accept,Jump"), (Keys.L, "Cancel"), (Keys.Space, "Slowdown,Help"), (Keys.R, "Aim"),
                (Keys.P, "BuyOrLaunch"), (Keys.J, "Shoot,Talk"), (Keys.I, "Hookshot,UseItem"),
                (Keys.Escape, "Cancel,Pause"), (Keys.Enter, "Accept,ShowSubMenu"), (Keys.D0, "SwapColor"),
            };
            foreach ((Keys key, string expected) in keys)
            {
                // Each iteration holds just this key, so the result reflects one binding at a
                // time.
                GameFixture.Hold(new[] { key });
                Assert.Equal(expected, Fired(keyboard));
            }

            // A second controller reads gamepad 0 instead of the keyboard.
            PlayerController pad = new PlayerController();
            pad.SetController(ParisInputType.Controller0);
            var buttons = new (Buttons, string)[]
            {
                (Buttons.A, "Accept,Jump"), (Buttons.B, "Cancel,BuyOrLaunch"), (Buttons.X, "Shoot,Talk"),
                (Buttons.Y, "UseItem,Help"), (Buttons.RightTrigger, "Hookshot"), (Buttons.Start, "Pause"),
                (Buttons.Back, "ShowSubMenu"), (Buttons.LeftShoulder, "Aim"), (Buttons.LeftTrigger, "Slowdown,SwapColor"),
            };
            foreach ((Buttons button, string expected) in buttons)
            {
                // Hold takes keys first and buttons second; the empty key array leaves only the
                // button down.
                GameFixture.Hold(new Keys[0], new[] { button });
                Assert.Equal(expected, Fired(pad));
            }
        }

        [Fact]
        public void RemappedShootKeyFiresShootAndSuspendedKeyboardFiresNothing()
        {
            PlayerController.MKKeyboardConfig config = new PlayerController.MKKeyboardConfig();
            // Shoot moves from its default key to X.
            config.SetConfigKey((BaseGameKeys)GameKeysData.GameKeys.Shoot, Keys.X);
            InputManager.KeyboardCfg = config;
            PlayerController keyboard = new PlayerController();
            keyboard.SetController(ParisInputType.Keyboard);
            GameFixture.Hold(new[] { Keys.X });
            // Talk follows the remap too, just as the default J fires both Shoot and Talk.
            Assert.Equal("Shoot,Talk", Fired(keyboard));

            // With the static flag set, nothing fires even though X is still held.
            PlayerController.SuspendKeyboardController = true;
            Assert.Equal("", Fired(keyboard));
            // Restores both statics so later tests see the default keyboard.
            PlayerController.SuspendKeyboardController = false;
            InputManager.KeyboardCfg = new PlayerController.MKKeyboardConfig();
        }

        /// <summary>
        /// With zeroOut false, Left plus Up arrives as (-1, 1); with zeroOut true, the remote side
        /// reads a zero direction.
        /// </summary>
        [Theory]
        [InlineData(false, -1, 1)]
        [InlineData(true, 0, 0)]
        public void ControllerPacketCarriesTheDirectionToTheRemotePlayer(bool zeroOut, float x, float y)
        {
            PlayerController local = new PlayerController();
            local.SetController(ParisInputType.Keyboard);
            GameFixture.Hold(new[] { Keys.Left, Keys.Up });
            MemoryStream packet = new MemoryStream();
            local.WritePacket(new BinaryWriter(packet), zeroOut);
            // The whole direction fits in a single byte.
            Assert.Equal(1, packet.Length);

            NetworkController remote = new NetworkController();
            // Rewinds the stream so the reader starts at the byte just written.
            packet.Position = 0;
            remote.ReadPacket(new BinaryReader(packet));
            Assert.Equal(new Vector2(x, y), remote.GetDirection(false));
        }    }

    /// <summary>Actor packets, loaders and layouts: they load content, so they run in the game.</summary>
    [Collection("Game")]
    public class InputNetworkGameTests
    {
        /// <summary>
        /// The game instance shared by every test in the "Game" collection.
        /// </summary>
        readonly GameFixture fixture;

        public InputNetworkGameTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Exposes the protected GetRandom so tests can compare the draws of sender and receiver.
        /// </summary>
        sealed class Crate : BreakableObject
        {
            public byte NextRandom() => GetRandom();
        }

        /// <summary>Writes the sender's packet and reads it into a fresh object, in a scene with a player spawner.</summary>
        static Crate RoundTrip(Crate sender)
        {
            // The test scene loaded below becomes the active scene; the finally block restores the
            // previous one even when an assertion fails.
            Scene2d previous = Scene2d.Active;
            try
            {
                Scene2d.Load("Test\\Empty").PlayerSpawner = new PlayerSpawner();
                MemoryStream packet = new MemoryStream();
                sender.WritePacket(new BinaryWriter(packet));
                // The receiver takes the sender's MaxHP before Init and Reset, so both start from
                // the same defaults.
                Crate receiver = new Crate { MaxHP = sender.MaxHP };
                receiver.Init();
                receiver.Reset();
                packet.Position = 0;
                // ReadPacket reports success. Position equal to Length shows the reader consumed
                // exactly the bytes the writer produced.
                Assert.True(receiver.ReadPacket(new BinaryReader(packet)));
                Assert.Equal(packet.Length, packet.Position);
                return receiver;
            }
            finally
            {
                Scene2d.Active = previous;
            }
        }

        [Fact]
        public void BreakablePacketCarriesPositionHealthBodyAndRandom()
        {
            // A fixed seed makes the sender's random draws repeatable.
            ParisMath.Randomize(1);
            Crate sender = new Crate { MaxHP = 50 };
            sender.Init();
            sender.Reset();
            sender.Position = new Vector3(12, 34, 0);
            sender.HP = 20;
            // A non-default mask, so a match on the receiver proves the packet carried it.
            sender.BodyComponent.CollideWith = CollisionMask.AI_WALL;
            // Advances the sender's random once before sending. The receiver's first draw must
            // then equal the sender's next one.
            sender.NextRandom();

            Crate receiver = RoundTrip(sender);
            Assert.Equal(sender.Position, receiver.Position);
            Assert.Equal(20, receiver.HP);
            Assert.Equal(CollisionMask.AI_WALL, receiver.BodyComponent.CollideWith);
            Assert.Equal(sender.NextRandom(), receiver.NextRandom());
        }

        [Fact]
        public void NoRandomInThePacketLeavesTheReceiverDrawingItsOwn()
        {
            // A sender left at defaults with no draws, so the packet carries no random state for
            // the receiver.
            Crate sender = new Crate();
            sender.Init();
            sender.Reset();
            Crate receiver = RoundTrip(sender);
            // Seeds 7, records the first value in 0..255, then reseeds. The receiver draws only
            // when asked, which happens after the reseed, so it should get that same first value
            // from the shared generator.
            ParisMath.Randomize(7);
            int expected = ParisMath.GetRandom(0, 255);
            ParisMath.Randomize(7);
            Assert.NotEqual(0xFF, expected);
            Assert.Equal(expected, receiver.NextRandom());
        }
        [Fact]
        public void SavePacketCarriesThePaletteAndCompletesTheRemoteSave()
        {
            // Palette C is the field whose arrival on the remote side is checked.
            SaveGame local = new SaveGame(0) { PlayerPalette = (byte)Player.Palettes.C };
            MemoryStream packet = new MemoryStream();
            local.WritePacket(new BinaryWriter(packet), new PlayerInfo());

            // Slot 1 flagged as a network save. Reading the packet should copy the palette and
            // mark the save Loaded.
            SaveGame remote = new SaveGame(1) { NetworkSave = true };
            packet.Position = 0;
            remote.ReadPacket(new BinaryReader(packet));
            Assert.Equal((byte)Player.Palettes.C, remote.PlayerPalette);
            Assert.True(remote.Loaded);
            Assert.Equal(packet.Length, packet.Position);
        }

        [Fact]
        public void PlanetAndHubShipLoadersReachTheirLevels()
        {
            GameInfo info = GameInfo.Singleton;
            GameContextManager manager = (GameContextManager)ContextManager.Singleton;
            // LoadPlanet only starts the change; five ticks of 0.25 s let the loading context hand
            // over to the level.
            info.ResetLevel();
            info.LoadPlanet(2, true);
            fixture.Tick(0.25f, 5);
            Assert.Equal(GameLoadingCutscene.HubShipToPlanet, manager.LoadingCutscene);
            Assert.IsType<SPGameContext>(manager.CurrentContext);
            // The playfield path is built from the planet's Environment, so planet 2 loads under
            // Planets\ plus its environment name.
            Assert.Equal("2d\\Level\\Scene2d\\Planets\\" + info.Planets[2].Environment, Scene2d.Active.PlayfieldPath);

            // The hub ship is reached without a loading cutscene, unlike the planet.
            info.LoadHubShip(false);
            fixture.Tick(0.25f, 5);
            Assert.Equal(GameLoadingCutscene.None, manager.LoadingCutscene);
            Assert.Equal("2d\\Level\\Scene2d\\Gym\\Dom\\HubShip", Scene2d.Active.PlayfieldPath);
        }

        [Fact]
        public void EachPlayerIsDrivenByItsOwnController()
        {
            // A keyboard player and a pad-1 player. The finally block removes only the pad-1
            // player.
            PlayerManager.Singleton.AddPlayer(ParisInputType.Keyboard);
            PlayerManager.Singleton.AddPlayer(ParisInputType.Controller1);
            try
            {
                fixture.SwitchTo("Paris.Game.TerminusContext");
                fixture.Tick(0.1f, 5);
                List<Player> players = ((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players;
                Assert.Equal(2, players.Count);
                // Each spawned player uses the very controller stored in its PlayerInfo, and the
                // two players do not share one.
                Assert.All(players, p => Assert.Same(p.PlayerInfo.Controller, p.Controller));
                Assert.NotSame(players[0].Controller, players[1].Controller);
            }
            finally
            {
                PlayerManager.Singleton.Players.RemoveAll(p => p.Input == ParisInputType.Controller1);
            }
        }
    }
}
