/*
 * Drives the level context through the shared game fixture: it switches to the level, fakes keys
 * with GameFixture.Hold and advances time with Tick and Frames. It then checks HUD controls,
 * spawned pickups, minigame state, drawn pixels and the pause menu. Private fields such as the
 * HUD's menu and minigame list are read by name through GameFixture.Field. The constructor resets
 * the keyboard config and adds a keyboard player, so every test starts with default bindings and a
 * local player. The DDR and tap minigames are also tested alone, through their own Init, Reset and
 * Tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Menu.Control;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Controller;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.Game.HUD.SubMenu;
using Paris.Game.Menu;
using Paris.Game.Menu.Control;
using Paris.Game.System.Minigames;
using Paris.Menu;
using Paris.System.FSM;
using Paris.System.Input;
using Xunit;

namespace SpeedTheGame.Tests
{
    /// <summary>The level (TerminusContext): its HUDs, dialogue events, minigames and the pause menu.</summary>
    [Collection("Game")]
    public class LevelTests
    {
        /// <summary>
        /// The four face buttons the DDR minigame asks for, each mapped to the key bound to it by
        /// default: K, L, J and Space fire the same actions as A, B, X and Y.
        /// </summary>
        static readonly Dictionary<Buttons, Keys> DDR_KEYS = new Dictionary<Buttons, Keys>
        {
            [Buttons.A] = Keys.K, [Buttons.B] = Keys.L, [Buttons.X] = Keys.J, [Buttons.Y] = Keys.Space,
        };

        readonly GameFixture fixture;

        public LevelTests(GameFixture fixture)
        {
            this.fixture = fixture;
            InputManager.KeyboardCfg = new PlayerController.MKKeyboardConfig();
            PlayerManager.Singleton.AddPlayer(ParisInputType.Keyboard);
        }

        /// <summary>One tick of the level with the key just pressed, then released.</summary>
        void Press(Keys key)
        {
            // Holding for one 0.01 s tick and then releasing lets the next call count as a fresh
            // press.
            GameFixture.Hold(new[] { key });
            fixture.Tick(0.01f);
            GameFixture.Hold(new Keys[0]);
        }

        /// <summary>The game screen as last drawn.</summary>
        static Color[] Screen()
        {
            // 480 by 270 matches the screen target, because GetData copies the whole target; a
            // pixel (x, y) is found at index y * 480 + x.
            Color[] pixels = new Color[480 * 270];
            GameFixture.Field<RenderTarget2D>(Renderer.Singleton, "screen").GetData(pixels);
            return pixels;
        }

        TerminusContext Level()
        {
            TerminusContext level = (TerminusContext)fixture.SwitchTo("Paris.Game.TerminusContext");
            fixture.Tick(0.01f, 2); // the players spawn and take their controllers
            return level;
        }

        /// <summary>
        /// The active scene's HUD is the level's MainHUD.
        /// </summary>
        static MainHUD Hud => (MainHUD)Scene2d.Active.HUD;

        /// <summary>
        /// HUD controls are found by name in the HUD's private menu.
        /// </summary>
        static MenuObject HudObject(string name) => GameFixture.Field<GameMenu>(Hud, "m_menu").GetGameObjectByName(name);

        [Fact]
        public void MainHudShowsDistanceHealthFuelLightAndShakesOnACrash()
        {
            Level();
            // 12.34 travelled shows as 12 in KmInt and 3 in KmDec, its first decimal.
            GameInfo.Singleton.DistanceTravelled = 12.34f;
            GameInfo.Singleton.SandraHP = 70;
            // Fuel at 5 turns the fuel light on; at 50 it is off again.
            GameInfo.Singleton.Fuel = 5;
            fixture.Tick(0.01f);

            Assert.Equal(12, ((FloatTextControl)HudObject("KmInt")).Value);
            Assert.Equal(3, ((FloatTextControl)HudObject("KmDec")).Value);
            Assert.Equal(70, ((FloatTextControl)HudObject("HealthNumber")).Value);
            // At 70 HP the heart animation plays at 2.0, compared to 3 decimal places.
            Assert.Equal(2.0f, ((AnimatedObjectControl)HudObject("HealthHeart")).Animator.PlaySpeed, 3);
            Assert.True(HudObject("FuelLight").Visible);
            GameInfo.Singleton.Fuel = 50;
            fixture.Tick(0.01f);
            Assert.False(HudObject("FuelLight").Visible);

            Bus bus = Scene2d.Active.GetGameObjectsOfType<Bus>().Single();
            fixture.Frames(1); // the game catches up on the real time since its last frame
            bus.Crash(100);
            fixture.Tick(0.01f);
            fixture.Frames(1);
            // The index of the first gold pixel becomes (index % 480, index / 480); e.g. 4810
            // gives (10, 10). It must lie within one pixel of the bus position, 12 pixels up,
            // moved by the camera's shake offset.
            int corner = Array.IndexOf(Screen(), Color.Gold); // the bus's box, drawn moved by the shake
            Vector2 shaken = new Vector2((int)bus.Position.X, (int)bus.Position.Y - 12) + Hud.AttachedCam.ShakeOffset;
            Assert.InRange(Vector2.Distance(new Vector2(corner % 480, corner / 480), shaken), 0f, 1f);
        }

        [Fact]
        public void EventLinesLeadToTheirMinigameWhoseRewardGoesToTheNpc()
        {
            Level();
            NPC worker = new NPC { NPCT = NPC.NPCType.Worker };
            worker.Init();
            Hud.StartEvent(Events.Worker, worker);
            // At 2.9 s the event's line is still running and no pickup has appeared yet.
            fixture.Tick(2.9f);
            Assert.False(Hud.IsIdle);
            Assert.Null(Scene2d.Active.GetGameObjectsOfType<Pickup>().FirstOrDefault(p => p.Active));
            fixture.Tick(0.2f, 3); // the 3 s line ends; the DDR minigame starts

            // The first minigame's private button sequence, which the loop answers with the
            // matching keys.
            List<Buttons> sequence = GameFixture.Field<List<Buttons>>(GameFixture.Field<List<MiniGameBase>>(Hud, "m_minigames")[0], "m_keys");
            foreach (Buttons button in sequence.ToList())
            {
                Press(DDR_KEYS[button]);
            }
            // The finished sequence spawns one active fuel pickup at the right screen edge, on one
            // of the level's lanes, holding 30 fuel.
            Pickup tank = Scene2d.Active.GetGameObjectsOfType<Pickup>().Single(p => p.Active);
            Assert.Equal(Constants.GAME_SCREENSIZE.X, tank.Position.X);
            Assert.Contains(tank.Position.Y, TerminusContext.LANES);
            Assert.Equal(30, tank.Fuel);
            fixture.Tick(0.01f);
            Assert.True(Hud.IsIdle);

            // Sandra's event starts at 40 HP; winning the button mash raises it to 55. The loop
            // stops once the HUD goes idle, with at most 20 presses.
            GameInfo.Singleton.SandraHP = 40;
            NPC sandra = new NPC { NPCT = NPC.NPCType.Sandra };
            sandra.Init();
            Hud.StartEvent(Events.Sandra, sandra);
            fixture.Tick(0.01f);
            Press(Keys.K); // Accept ends the line; the button mash starts
            for (int i = 0; i < 20 && !Hud.IsIdle; i++)
            {
                Press(Keys.K);
            }
            Assert.Equal(55, GameInfo.Singleton.SandraHP);
        }

        [Fact]
        public void InstructionEventMarksTheInstructionsPlayedAndStartsNoMinigame()
        {
            Level();
            // Clearing the flag lets the instruction event play. The HUD stays busy through all
            // five Accepts and goes idle only after the last one.
            GameInfo.Singleton.PlayedInstructions = false;
            Hud.StartEvent(Events.Instruction, null);
            fixture.Tick(0.01f);
            for (int i = 0; i < 5; i++)
            {
                Assert.False(Hud.IsIdle);
                Press(Keys.K);
            }
            fixture.Tick(0.01f);
            Assert.True(Hud.IsIdle);
            Assert.True(GameInfo.Singleton.PlayedInstructions);
        }

        [Fact]
        public void DdrWrongButtonRestartsTheSequence()
        {
            DDRMinigame ddr = new DDRMinigame();
            ddr.Init();
            ddr.Reset();
            List<Buttons> sequence = GameFixture.Field<List<Buttons>>(ddr, "m_keys");
            // The sequence holds 8 buttons, each one of the four in DDR_KEYS.
            Assert.Equal(8, sequence.Count);
            Assert.All(sequence, b => Assert.Contains(b, DDR_KEYS.Keys));
            // Each tap is one tick with the key held, then a release; it returns the tick's
            // result, which is true only when the sequence completes.
            bool Tap(Buttons b)
            {
                GameFixture.Hold(new[] { DDR_KEYS[b] });
                bool done = ddr.Tick(0.01f);
                GameFixture.Hold(new Keys[0]);
                return done;
            }

            Assert.False(Tap(sequence[0]));
            Assert.False(Tap(sequence[1]));
            // A wrong third button sends the position back to the start.
            Assert.False(Tap(DDR_KEYS.Keys.First(b => b != sequence[2])));
            Assert.Equal(0, GameFixture.Field<int>(ddr, "m_currentCodePos"));
            Assert.False(ddr.Tick(0.01f)); // no button: no change
            // Run from the start, only the eighth tap completes the sequence.
            Assert.Equal(new[] { false, false, false, false, false, false, false, true }, sequence.Select(Tap));
        }

        [Fact]
        public void TapMeterWinsOnlyWhenMashingBeatsTheDrain()
        {
            TapMinigame tap = new TapMinigame();
            tap.Init();
            tap.Reset();
            // One press per tick. The tick length sets how much the meter drains between presses.
            bool Mash(float dt)
            {
                GameFixture.Hold(new[] { Keys.K });
                bool done = tap.Tick(dt);
                GameFixture.Hold(new Keys[0]);
                return done;
            }

            // At 0.5 s per press the drain outweighs the press, so 30 presses never win.
            Assert.DoesNotContain(true, Enumerable.Range(0, 30).Select(_ => Mash(0.5f))); // +10 against -15 a press
            int presses = 1;
            while (!Mash(0.1f)) presses++; // +10 against -3: 7 a press, then clamped at 100
            Assert.Equal(15, presses);
        }

        [Fact]
        public void BusHudNeedlesPointBySpeedAndFuel()
        {
            Level();
            // Dial centres on the screen, then rows of (speed, expected speed-needle angle, fuel,
            // expected fuel-needle angle). The fuel needle moves linearly: 50 fuel gives -135 +
            // 0.9 × 50 = -90 degrees.
            Vector2 speedDial = new Vector2(420, 240), fuelDial = new Vector2(460, 252);
            foreach ((float speed, float speedAngle, float fuel, float fuelAngle) in new[] { (0f, 180f, 0f, -135f), (25f, 225f, 50f, -90f), (50f, 270f, 100f, -45f), (70f, 360f, 100f, -45f), (90f, 369f, 0f, -135f) })
            {
                GameInfo.Singleton.Speed = speed;
                GameInfo.Singleton.Fuel = fuel;
                fixture.Frames(1); // the bus runs one frame: speed and fuel move a little
                Color[] pixels = Screen();
                bool Orange(Vector2 dial, float angle, float length)
                {
                    // The point length pixels from the dial along the angle, in screen coordinates
                    // with y pointing down. A 3 by 3 patch around it is searched for orange.
                    Vector2 p = dial + length * new Vector2(MathF.Cos(MathHelper.ToRadians(angle)), MathF.Sin(MathHelper.ToRadians(angle)));
                    return Enumerable.Range(-1, 3).Any(dx => Enumerable.Range(-1, 3).Any(dy => pixels[((int)p.Y + dy) * 480 + (int)p.X + dx] == Color.Orange));
                }
                // The needle must be found at its angle and missing on the opposite side. The fuel
                // check looks 90 degrees away instead.
                Assert.True(Orange(speedDial, speedAngle, 18) && !Orange(speedDial, speedAngle + 180, 18), "speed " + speed);
                Assert.True(Orange(fuelDial, fuelAngle, 8) && !Orange(fuelDial, fuelAngle + 90, 8), "fuel " + fuel);
            }
        }

        [Fact]
        public void EscapeOpensThePauseMenuAndItsEntriesWork()
        {
            TerminusContext level = Level();
            StartMenu menu = GameFixture.Field<StartMenu>(level, "startMenu");
            SelectionMenuControl main = (SelectionMenuControl)GameFixture.Field<GameMenu>(menu, "menu").GetGameObjectByName("StartMenuSelection");
            // Starts with double-tap roll off, so the options step below can show it turned on.
            PlayerController.AllowDoubleTapToRoll[0] = false;

            Press(Keys.Escape);
            Assert.NotNull(GameFixture.Field<Player>(level, "menuOwner"));
            Assert.True(main.Items[1].Hidden && main.Items[4].Hidden); // Leaderboards, Unlock Full Game
            Assert.True(main.Items[5].Disabled); // Leave Game: one local player, no session

            Press(Keys.S); // Achievements (the engine has none)
            Press(Keys.K);
            fixture.Tick(0.01f);
            // FSM state 1 means the achievements page is open.
            Assert.Equal(1, GameFixture.Field<FSM>(menu, "fsm").CurrentState); // its page opens
            // The button display's drawn height equals the height the renderer measures for an
            // empty string in the regular font.
            Assert.Equal(Renderer.Singleton.MeasureString((int)FontData.FontType.Regular, "").Y, GameFixture.Field<ButtonDisplay>(menu, "buttonDisplay").MeasureDrawArea().Y);
            MenuTextControl title = (MenuTextControl)GameFixture.Field<GameMenu>(menu, "menu").GetGameObjectByName("AchievementText");
            // At scale 2 the title's first column at row 28 is drawn white; the scale goes back to
            // 1 before the menu is used again.
            title.Scale = 2;
            fixture.Frames(1);
            Assert.Equal(Color.White, Screen()[28 * 480 + title.GetSelectionZone().X]); // the title is drawn as wide as its zone
            title.Scale = 1;
            // L is Cancel, back to the main list. S then K open Help & Options, and D changes
            // double-tap roll to Yes.
            Press(Keys.L);
            Press(Keys.S); // Help & Options: double-tap roll to Yes
            Press(Keys.K);
            Press(Keys.D);
            fixture.Tick(0.01f);
            Assert.True(PlayerController.AllowDoubleTapToRoll[0]);
            Press(Keys.L);
            Press(Keys.Escape); // Pause closes it
            fixture.Tick(0.01f);
            Assert.Null(GameFixture.Field<Player>(level, "menuOwner"));

            Press(Keys.Escape);
            Press(Keys.S);
            Press(Keys.S);
            Press(Keys.S); // Exit Game (Leave Game is skipped) → Yes: the local saves are asked for, the level is left
            // The first Accept picks Exit Game and the second confirms Yes.
            Press(Keys.K);
            Press(Keys.K);
            Assert.True(PlayerManager.Singleton.HostPlayer.Save.RequestSave);
            Assert.Null(GameFixture.Field<Player>(level, "menuOwner"));
            // 1.5 s lets the fade finish and the title screen take over.
            fixture.Tick(0.5f, 3);
            Assert.IsType<TitleScreen>(ContextManager.Singleton.CurrentContext);
        }

        [Fact]
        public void VibrationOptionShowsThePadsRumbleAndMovingOntoItKeepsIt()
        {
            Level();
            // A pad player with ID 1 drives its own StartMenu, ticked directly rather than through
            // the level.
            PlayerController pad = new PlayerController();
            pad.SetController(ParisInputType.Controller0);
            Player player = new Player { Controller = pad, PlayerInfo = new PlayerInfo { PlayerID = 1, IsLocalPlayer = true } };
            StartMenu menu = new StartMenu();
            menu.Init();
            menu.Show(player);
            // Each tap is one menu tick with the button held and one with it released, so it
            // counts as one press.
            void Tap(Buttons b)
            {
                GameFixture.Hold(new Keys[0], b);
                menu.Tick(player, 0.01f);
                GameFixture.Hold(new Keys[0]);
                menu.Tick(player, 0.01f);
            }
            // With rumble allowed for pad 0, the Vibration option must show 1 on arrival.
            InputManager.Singleton.AllowRumble[0] = true;

            Tap(Buttons.DPadDown);
            Tap(Buttons.DPadDown);
            Tap(Buttons.A); // Help & Options
            Tap(Buttons.DPadDown); // Vibration
            // Items[1] of the options list is Vibration.
            OptionSelectionItem vibration = (OptionSelectionItem)((SelectionMenuControl)GameFixture.Field<GameMenu>(menu, "menu").GetGameObjectByName("OptionsSelection")).Items[1];
            Assert.Equal(1, vibration.Value);
            Assert.True(InputManager.Singleton.AllowRumble[0]);
            // DPadLeft switches the option, and rumble, off; the original setting is then restored
            // for later tests.
            Tap(Buttons.DPadLeft);
            Assert.False(InputManager.Singleton.AllowRumble[0]);
            InputManager.Singleton.AllowRumble[0] = true;
        }
    }
}
