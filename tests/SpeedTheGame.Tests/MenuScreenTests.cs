/*
 * Starts each menu screen by context name through the fixture and steps it with the keyboard
 * player's default keys. Each test checks the context that follows, private fields read by name,
 * and shared singletons such as the leaderboard and network managers. Press makes one distinct key
 * press out of two game steps, one held and one released. Leave ticks long enough for a fade-out
 * and its context switch to finish before CurrentContext is read. Tests still call Leave after
 * leaving a screen, so the next test starts after the switch.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris;
using Paris.Engine.Context;
using Paris.Engine.Menu.Control;
using Paris.Engine.System;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.System.Networking;
using Paris.Game;
using Paris.Game.Controller;
using Paris.Game.Menu;
using Paris.System.Input;
using Xunit;

namespace SpeedTheGame.Tests
{
    /// <summary>The MenuBase screens started by name (as -context= does) and driven with the keyboard player's keys.</summary>
    [Collection("Game")]
    public class MenuScreenTests
    {
        /// <summary>
        /// About one 60 Hz frame.
        /// </summary>
        const float STEP = 0.0167f;
        readonly GameFixture fixture;

        public MenuScreenTests(GameFixture fixture)
        {
            this.fixture = fixture;
            // A keyboard player to drive the menus, with nothing held at the start.
            PlayerManager.Singleton.AddPlayer(ParisInputType.Keyboard);
            GameFixture.Hold(new Keys[0]);
        }

        /// <summary>Presses the keys for one game step, then releases them for one.</summary>
        void Press(params Keys[] keys)
        {
            GameFixture.Hold(keys);
            fixture.Tick(STEP);
            GameFixture.Hold(new Keys[0]);
            fixture.Tick(STEP);
        }

        /// <summary>Runs the 1 s fade out and the switch it ends with.</summary>
        Context Leave()
        {
            // Twelve ticks of 0.1 s make 1.2 s, longer than the 1 s fade.
            fixture.Tick(0.1f, 12);
            return ContextManager.Singleton.CurrentContext;
        }

        void RunCommand(string text)
        {
            foreach (char c in text)
            {
                // A lowercase letter maps to the key its offset from 'a' gives, e.g. 'd' to
                // Keys.D; a space maps to Space. After Enter, 4 s of ticks let the command's
                // output appear.
                Press(c == ' ' ? Keys.Space : Keys.A + (c - 'a'));
            }
            Press(Keys.Enter);
            fixture.Tick(0.2f, 20);
        }

        [Fact]
        public void SaveWarningLeavesForTheLevelAfterSixSecondsOrAKey()
        {
            fixture.SwitchTo("SaveWarningScreen");
            // At 5.5 s the warning is still up; 0.6 s more passes six seconds, and Leave completes
            // the switch. Any key, here Q, leaves early.
            fixture.Tick(0.1f, 55);
            Assert.IsType<SaveWarningScreen>(ContextManager.Singleton.CurrentContext);
            fixture.Tick(0.1f, 6);
            Assert.IsType<TerminusContext>(Leave());

            fixture.SwitchTo("SaveWarningScreen");
            Press(Keys.Q);
            Assert.IsType<TerminusContext>(Leave());
        }

        [Fact]
        public void CreditsListTheBackersRotateTheTeamAndCancelLeaves()
        {
            CreditsMenu credits = (CreditsMenu)fixture.SwitchTo("CreditsMenu");
            // The credits screen suspends the keyboard controller while it is open, and leaving
            // restores it.
            Assert.True(PlayerController.SuspendKeyboardController);
            fixture.Tick(0.2f, 10);
            Assert.Equal(new[] { "dir", "Team\\", " \u0080Example Studio", "", "Thanks\\", " \u0080MonoGame", " \u0080Our Backers", "3 Found" },
                GameFixture.Field<List<string>>(credits, "terminalStringsToDisplay"));

            // By 5.4 s the shown team category has moved on; 7 s later it has come back round to
            // the first.
            fixture.Tick(0.1f, 54); // fade in 1 s, idle 5 s, fade out 1 s (from the start)
            Assert.Equal(1, GameFixture.Field<int>(credits, "currentNameCatefory"));
            fixture.Tick(0.1f, 70);
            Assert.Equal(0, GameFixture.Field<int>(credits, "currentNameCatefory"));
            fixture.Frames(1);

            Press(Keys.Escape);
            Assert.IsType<TitleScreen>(Leave());
            Assert.False(PlayerController.SuspendKeyboardController);
        }

        [Fact]
        public void CreditsTerminalRunsTypedCommandsSixteenLinesAtMost()
        {
            CreditsMenu credits = (CreditsMenu)fixture.SwitchTo("CreditsMenu");
            List<string> lines = GameFixture.Field<List<string>>(credits, "terminalStringsToDisplay");
            // cls empties the terminal, so the lists below hold only later commands.
            RunCommand("cls");
            Assert.Empty(lines);
            RunCommand("dir mono");
            Assert.Equal(new[] { "dir mono", "Thanks\\", " \u0080MonoGame", "1 Found" }, lines);
            RunCommand("dir nobody");
            RunCommand("help");
            RunCommand("xyz");
            Assert.Equal(new[] { "dir mono", "Thanks\\", " \u0080MonoGame", "1 Found", "dir nobody", "0 Found",
                "help", "dir [name]: List files and folders.", "cls: Clears screen.", "xyz", "Invalid Command" }, lines);
            // A full dir pushes past 16 lines; only the newest 16 are kept, ending with the count
            // line.
            RunCommand("dir");
            Assert.Equal(16, lines.Count);
            Assert.Equal("3 Found", lines[15]);
            Press(Keys.Escape);
            Leave();
        }

        [Fact]
        public void HowToPlayLoadsEverySlideAndWrapsRound()
        {
            HowToPlay howTo = (HowToPlay)fixture.SwitchTo("HowToPlay");
            Assert.All(GameFixture.Field<Texture2D[]>(howTo, "slides"), Assert.NotNull);
            // A from slide 0 wraps to 19; two Ds go from 19 to 0 and then to 1.
            Press(Keys.A);
            Assert.Equal(19, GameFixture.Field<int>(howTo, "currentSlideIndex"));
            Press(Keys.D);
            Press(Keys.D);
            Assert.Equal(1, GameFixture.Field<int>(howTo, "currentSlideIndex"));
            fixture.Frames(1);
            // L is Cancel, back to the title screen.
            Press(Keys.L);
            Assert.IsType<TitleScreen>(Leave());
        }

        /// <summary>
        /// Clears board 0 under the global filter and posts scores 1 to count, named player1 to
        /// playerN.
        /// </summary>
        LeaderboardBase BoardWithScores(int count)
        {
            LeaderboardManagerBase.Singleton.CurrentFilter = LeaderboardManagerBase.FilterType.Global;
            LeaderboardBase board = LeaderboardManagerBase.Singleton.Leaderboards[0];
            board.Scores.Clear();
            for (int i = 1; i <= count; i++)
            {
                board.PostScore("player" + i, i);
            }
            return board;
        }

        [Fact]
        public void LeaderboardShowsTheBoardRowsAndCancelLeaves()
        {
            BoardWithScores(3);
            object menu = fixture.SwitchTo("LeaderboardMenu");
            Assert.True(GameFixture.Field<bool>(menu, "idle"));
            fixture.Frames(1);
            ((Context)menu).Uninit(); // opened again: the same arrows are drawn
            ((Context)menu).Init();
            fixture.Frames(1);
            Press(Keys.Escape);
            Assert.IsType<TitleScreen>(Leave());
        }

        [Fact]
        public void LeaderboardPagesFiftyRanksAtTheEndsOfTheList()
        {
            LeaderboardBase board = BoardWithScores(60);
            object menu = fixture.SwitchTo("LeaderboardMenu");
            // After 49 downs, selection 49 sits in a shown window starting at rank 40.
            for (int i = 0; i < 49; i++)
            {
                Press(Keys.S);
            }
            Assert.Equal(49, GameFixture.Field<int>(menu, "selection"));
            Assert.Equal(40, GameFixture.Field<int>(menu, "showingStart"));
            // One more down moves past the fetched page. Ranks from 50 are fetched, leaving 10 of
            // the 60 scores, and the selection returns to 0.
            Press(Keys.S);
            fixture.Tick(STEP);
            Assert.Equal(50, board.FetchedBaseRank);
            Assert.Equal(10, board.HighScores.Count);
            Assert.Equal(0, GameFixture.Field<int>(menu, "selection"));

            // Up from the top of that page fetches ranks from 0 again and selects the last of the
            // first 50.
            Press(Keys.W);
            fixture.Tick(STEP);
            Assert.Equal(0, board.FetchedBaseRank);
            Assert.Equal(49, GameFixture.Field<int>(menu, "selection"));
            Press(Keys.Escape);
            Leave();
        }

        [Fact]
        public void LeaderboardBoardAndFilterWrapRound()
        {
            BoardWithScores(3);
            object menu = fixture.SwitchTo("LeaderboardMenu");
            // With one board shown, both D and A wrap back to board 0.
            Press(Keys.D);
            fixture.Tick(STEP);
            Assert.Equal(0, GameFixture.Field<int>(menu, "showingLeaderBoard"));
            Press(Keys.A);
            fixture.Tick(STEP);
            Assert.Equal(0, GameFixture.Field<int>(menu, "showingLeaderBoard"));
            Assert.True(GameFixture.Field<bool>(menu, "idle"));

            // Space toggles the filter between Global and Friends.
            Press(Keys.Space);
            fixture.Tick(STEP);
            Assert.Equal(LeaderboardManagerBase.FilterType.Friends, LeaderboardManagerBase.Singleton.CurrentFilter);
            Press(Keys.Space);
            fixture.Tick(STEP);
            Assert.Equal(LeaderboardManagerBase.FilterType.Global, LeaderboardManagerBase.Singleton.CurrentFilter);
            Press(Keys.Escape);
            Leave();
        }

        [Fact]
        public void MultiplayerCreateHostsAndOpensTheLobbyJoinFindsNoGames()
        {
            fixture.SwitchTo("MultiplayerMenu");
            // Enter on the first entry hosts a game and opens the lobby context. Disconnecting
            // lets the join test start unconnected.
            Press(Keys.Enter);
            Assert.True(NetworkManagerBase.Singleton.IsHost);
            Context lobby = Leave();
            Assert.IsType<SPGameContext>(lobby);
            NetworkManagerBase.Singleton.Disconnect();

            MultiplayerMenu menu = (MultiplayerMenu)fixture.SwitchTo("MultiplayerMenu");
            // S then Enter chooses the second entry. Two steps later the lobby list is empty and
            // nothing is connected.
            Press(Keys.S);
            Press(Keys.Enter);
            fixture.Tick(STEP, 2);
            Assert.Empty(GameFixture.Field<SelectionMenuControl>(menu, "lobbyListControl").Items);
            Assert.False(NetworkManagerBase.Singleton.IsConnected);
            fixture.Frames(1);
            Press(Keys.Escape);
            Assert.IsType<TitleScreen>(Leave());
        }
    }
}
