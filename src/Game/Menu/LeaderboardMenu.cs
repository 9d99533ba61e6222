/*
 * Shows one leaderboard at a time as a scrolling list of ten rows, with arrows and input to change
 * board, page through ranks and cycle the fetch filter. A small state machine drives it: Init asks
 * LeaderboardManagerBase to refresh the first board and waits, Idle handles keyboard, pad and
 * mouse input, and TurnPage starts a refresh or page fetch and waits until Refreshing clears
 * before returning to Idle. The idle flag follows the Idle state, so the input handlers and most
 * of Render do nothing while a fetch is in flight. showingLeaderBoard is the board drawn and
 * nextLeaderboard the one being loaded; TurnPage's exit makes them equal again after a board or
 * filter change.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.Game.Menu.Control;
using Paris.System.FSM;
using Paris.System.Input;
using Paris.Engine;

namespace Paris.Game.Menu
{
    /// <summary>
    /// selection and showingStart are indices into the HighScores list of the page currently
    /// fetched, not absolute ranks.
    /// </summary>
    class LeaderboardMenu : MenuBase
    {
        #region inner classes
        /// <summary>
        /// Custom equals Count so states added after these three can number on from where this
        /// menu's own states end.
        /// </summary>
        protected enum States
        {
            Idle = 0,
            Init,
            TurnPage,
            Count,
            
            Custom = Count
        }

        /// <summary>
        /// Values index both LEADERBOARD_ARROWS and LEADERBOARD_ARROWS_POS, so the three lists must
        /// keep the same order; StateIdle maps a clicked arrow index back to this enum.
        /// </summary>
        enum ArrowType
        {
            UpRanks = 0,
            DownRanks,
            LeftFilter,
            RightFilter,
            Count
        }
        #endregion

        #region datas
        private static readonly Vector2 LEADERBOARD_LEADERBOARD_FILTER_POS = new Vector2(150f, 56f);
        private static readonly Color LEADERBOARD_SELECTED_COLOR = new Color(0, 3, 81);
        private static readonly Color LEADERBOARD_HEADER_COLOR = new Color(255, 189, 64);

        private static readonly Vector2 LEADERBOARD_LEADERBOARD_TITLE = new Vector2(Constants.GAME_SCREENSIZE.X / 2, 46.0f);

        private static readonly Vector2 LEADERBOARD_LEADERBOARD_HEADER_RANK_POS = new Vector2(40.0f, 69.0f);
        private static readonly Vector2 LEADERBOARD_LEADERBOARD_HEADER_GAMERTAG_POS = new Vector2(60.0f, 69.0f);
        private static readonly Vector2 LEADERBOARD_LEADERBOARD_HEADER_SCORE_POS = new Vector2(356.0f, 69.0f);

        /// <summary>
        /// Mouse hit area for the ten visible rows: 90 pixels high, so each row gets 90 / 10 = 9
        /// pixels, matching LEADERBOARD_HIGHSCORE_OFFSET.Y.
        /// </summary>
        private static readonly Rectangle LEADERBOARD_SCORE_ZONE = new Rectangle(24, 80, 338, 90);
        private static readonly Vector2 LEADERBOARD_HIGHSCORE_START_POS = new Vector2(40.0f, 79.0f);
        /// <summary>
        /// Vertical step between rows; the selection bar also moves by this much per visible row.
        /// </summary>
        private static readonly Vector2 LEADERBOARD_HIGHSCORE_OFFSET = new Vector2(0.0f, 9.0f);
        private static readonly Vector2 LEADERBOARD_HIGHSCORE_GAMERTAG_OFFSET = new Vector2(20.0f, 0.0f);
        private static readonly Vector2 LEADERBOARD_HIGHSCORE_SCORE_OFFSET = new Vector2(316.0f, 0.0f);
        private static readonly Vector2 LEADERBOARD_SELECTION_BAR_POS = new Vector2(24.0f, 81.0f);
        private const string LEADERBOARD_SELECTION_BAR = "Menu\\Rankings\\selector";

        private static readonly Vector2 LEADERBOARD_FILTER_BUTTON_POS = new Vector2(167f, 185f);
        private const string LEADERBOARD_FILTER_BUTTON = "Menu\\ButtonX";
        private const string LEADERBOARD_FILTER_KEY = "Menu\\KeyN";
        private static readonly Vector2 LEADERBOARD_FILTER_TEXTOFFSET = new Vector2(1.0f, 12.0f);

        private static readonly string[] LEADERBOARD_ARROWS = new string[] {
            "Menu\\Rankings\\arrow_up",
            "Menu\\Rankings\\arrow_down",
            "Menu\\Rankings\\arrow_left",
            "Menu\\Rankings\\arrow_right" };
        private static readonly Vector2[] LEADERBOARD_ARROWS_POS = new Vector2[] {
            new Vector2(189f, 73f),
            new Vector2(189f, 172f),
            new Vector2(164f, 48f),
            new Vector2(216f, 48f) };

        /// <summary>
        /// The board being drawn; it starts at Count, which is out of range, until Init sets it to
        /// the first type.
        /// </summary>
        private LeaderboardData.LeaderboardType showingLeaderBoard = LeaderboardData.LeaderboardType.Count;
        /// <summary>
        /// Target board for TurnPage; equal to showingLeaderBoard except between a left/right input
        /// and the exit of the TurnPage it starts.
        /// </summary>
        private LeaderboardData.LeaderboardType nextLeaderboard = LeaderboardData.LeaderboardType.Count;
        /// <summary>
        /// True only while the Idle state runs (set on its Enter, cleared on its Exit); it gates
        /// input and the list drawing.
        /// </summary>
        private bool idle = false;
        private Texture2D filterButton = null;
        private Texture2D selectionBar = null;
        /// <summary>
        /// One texture per ArrowType, in ArrowType order; refilled by Init.
        /// </summary>
        private List<Texture2D> arrow = new List<Texture2D>();
        /// <summary>
        /// Index into HighScores of the top visible row; the window covers at most showingStart to
        /// showingStart + 9.
        /// </summary>
        private int showingStart = 0;
        private int selection = 0;
        private Vector2 filterTextPos = Vector2.Zero;
        /// <summary>
        /// Set by ChangeFilter so TurnPage refetches and reselects the user's row even when the
        /// board did not change.
        /// </summary>
        private bool changedFilter = false;
        /// <summary>
        /// Base rank asked for by a page turn; TurnPage compares it with the current
        /// FetchedBaseRank to choose the previous or next page.
        /// </summary>
        private int requestedBaseRank = 0;
        /// <summary>
        /// Set on TurnPage's Enter when fetching the previous page, so its Exit places the
        /// selection at the bottom instead of the top.
        /// </summary>
        private bool movedUp = false;
        /// <summary>
        /// Rank of the top row before paging back, used to find the matching row on the newly
        /// fetched page.
        /// </summary>
        private int previousRankSelection = -1;

        #endregion

        #region methods
        #region API
        public LeaderboardMenu()
            : base(MenuButtons.Cancel, "")
        {
            
        }
        
        /// <summary>
        /// Resets the view to the first board and top row, picks the filter icon for the input
        /// device and loads textures, then enters Init, which starts the first fetch.
        /// </summary>
        public override void Init()
        {
            base.Init();
            idle = false;
            changedFilter = false;
            movedUp = false;
            selection = 0;
            showingStart = 0;
            showingLeaderBoard = 0;
            nextLeaderboard = showingLeaderBoard;
            
            // Controller types 0 through Controller3 get the pad button icon; any other type gets
            // the keyboard key icon.
            if ((int)controller.GetControllerType() >= 0 && (int)controller.GetControllerType() <= (int)ParisInputType.Controller3)
            {
                filterButton = ContextManager.Singleton.LoadContent<Texture2D>(LEADERBOARD_FILTER_BUTTON);
            }
            else
            {
                filterButton = ContextManager.Singleton.LoadContent<Texture2D>(LEADERBOARD_FILTER_KEY);
            }
            // The label sits right of the icon: (167 + 1 + icon width, 185 + 12).
            filterTextPos = LEADERBOARD_FILTER_BUTTON_POS + LEADERBOARD_FILTER_TEXTOFFSET;
            filterTextPos.X += filterButton.Width;
            selectionBar = ContextManager.Singleton.LoadContent<Texture2D>(LEADERBOARD_SELECTION_BAR);
            // Cleared first so calling Init again does not append a second set of arrows.
            arrow.Clear();
            for (int arrowInd = 0; arrowInd < LEADERBOARD_ARROWS.Length; arrowInd++)
            {
                arrow.Add(ContextManager.Singleton.LoadContent<Texture2D>(LEADERBOARD_ARROWS[arrowInd]));
            }
            // The pointer is shown for this menu and hidden again in Uninit.
            Renderer.Singleton.IsMouseVisible = true;
            fsm.SetState((byte)States.Init);
        }

        protected override void AddStates()
        {
            base.AddStates();
            // Added in the same order as the States values Idle, Init, TurnPage that SetState and
            // ChangeState pass.
            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateInit));
            fsm.AddState(new FSM.State(StateTurnPage));
        }

        public override void Uninit()
        {
            base.Uninit();
            Renderer.Singleton.IsMouseVisible = false;
        }
        
        protected override bool Cancel()
        {
            base.Cancel();
            return true;
        }

        protected override void PressedLeft()
        {
            base.PressedLeft();
            // Board changes only happen while idle; presses during a fetch are dropped.
            if (idle)
            {
                nextLeaderboard--;
                UpdateFilter();
            }
        }

        protected override void PressedRight()
        {
            base.PressedRight();
            if (idle)
            {
                nextLeaderboard++;
                UpdateFilter();
            }
        }

        /// <summary>
        /// Wraps nextLeaderboard into 0..Count-1 and starts TurnPage: decrementing from 0 gives -1,
        /// which becomes Count - 1, and stepping past the last type gives 0.
        /// </summary>
        private void UpdateFilter()
        {
            if (nextLeaderboard < 0)
            {
                nextLeaderboard = LeaderboardData.LeaderboardType.Count - 1;
            }
            else if (nextLeaderboard >= LeaderboardData.LeaderboardType.Count)
            {
                nextLeaderboard = 0;
            }
            fsm.ChangeState((byte)States.TurnPage);
        }

        protected override void PressedDown()
        {
            base.PressedDown();
            if (idle)
            {
                MoveDownInRanks();
            }
        }

        /// <summary>
        /// Moves the highlight down one row within the fetched page, scrolling the ten-row window;
        /// on the last fetched row it asks TurnPage for the next page if one exists and otherwise
        /// does nothing.
        /// </summary>
        private void MoveDownInRanks()
        {
            LeaderboardManagerBase leaderboardManager = LeaderboardManagerBase.Singleton;
            if (selection + 1 >= leaderboardManager.Leaderboards[(int)showingLeaderBoard].HighScores.Count)
            {
                if (leaderboardManager.Leaderboards[(int)showingLeaderBoard].HasNextPage)
                {
                    // The next page starts PAGE_SIZE past the current base; being above
                    // FetchedBaseRank, it makes TurnPage call GetNextPage.
                    requestedBaseRank = leaderboardManager.Leaderboards[(int)showingLeaderBoard].FetchedBaseRank + LeaderboardBase.PAGE_SIZE;
                    fsm.ChangeState((byte)States.TurnPage);
                }
            }
            else
            {
                selection++;
                // Keeps the selection inside the window: moving from row 9 to 10 with showingStart
                // 0 gives 10 - 0 > 9, so showingStart becomes 1.
                if (selection - showingStart > 9)
                {
                    showingStart = selection - 9;
                }
            }
        }
        
        protected override void PressedUp()
        {
            base.PressedUp();
            if (idle)
            {
                MoveUpInRanks();
            }
        }

        /// <summary>
        /// Mirror of MoveDownInRanks: steps up one row, or from the top row asks for the previous
        /// page if there is one.
        /// </summary>
        private void MoveUpInRanks()
        {
            LeaderboardManagerBase leaderboardManager = LeaderboardManagerBase.Singleton;
            if (selection - 1 < 0)
            {
                if (leaderboardManager.Leaderboards[(int)showingLeaderBoard].HasPreviousPage)
                {
                    // Lower than FetchedBaseRank, so TurnPage takes the GetPreviousPage branch.
                    requestedBaseRank = leaderboardManager.Leaderboards[(int)showingLeaderBoard].FetchedBaseRank - LeaderboardBase.PAGE_SIZE;
                    fsm.ChangeState((byte)States.TurnPage);
                }
            }
            else
            {
                selection--;
                // Scrolls up so the selected row becomes the top visible one.
                if (showingStart > selection)
                {
                    showingStart = selection;
                }
            }
        }

        /// <summary>
        /// Title, column headers and all four arrows are always drawn; the filter prompt only while
        /// idle, and the rows only once the board has finished refreshing. Outside idle, localized
        /// string 12 is drawn at the first row position instead.
        /// </summary>
        public override void Render()
        {
            base.Render();
            Renderer renderer = Renderer.Singleton;
            renderer.DrawTextAligned(Fonts.Grobold, LEADERBOARD_LEADERBOARD_TITLE, LeaderboardManagerBase.Singleton.Leaderboards[(int)showingLeaderBoard].Name, Color.White, Renderer.Alignment.Center);
            renderer.DrawText(Fonts.Grobold, LEADERBOARD_LEADERBOARD_HEADER_GAMERTAG_POS, LocManager.Singleton.GetString(10), LEADERBOARD_HEADER_COLOR);
            renderer.DrawTextAligned(Fonts.Grobold, LEADERBOARD_LEADERBOARD_HEADER_SCORE_POS, LocManager.Singleton.GetString(11), LEADERBOARD_HEADER_COLOR, Renderer.Alignment.Right);
            for (int arrowInd = 0; arrowInd < arrow.Count; arrowInd++)
            {
                renderer.DrawTexture(arrow[arrowInd], Vector2.Zero, Vector2.Zero, LEADERBOARD_ARROWS_POS[arrowInd], Vector2.Zero, Color.White);
            }

            if (idle)
            {
                LeaderboardManagerBase leaderboardManager = LeaderboardManagerBase.Singleton;
                renderer.DrawTexture(filterButton, Vector2.Zero, Vector2.Zero, LEADERBOARD_FILTER_BUTTON_POS, Vector2.Zero, Color.White);
                renderer.DrawText(Fonts.Grobold, filterTextPos, LocManager.Singleton.GetString(9));

                if (!leaderboardManager.Leaderboards[(int)showingLeaderBoard].Refreshing)
                {
                    // Bar y = 81 + 9 times the visible row; for example selection 12 with
                    // showingStart 7 puts it at 81 + 45 = 126.
                    renderer.DrawTexture(selectionBar, Vector2.Zero, Vector2.Zero, LEADERBOARD_SELECTION_BAR_POS + (LEADERBOARD_HIGHSCORE_OFFSET * (selection - showingStart)), Vector2.Zero, Color.White);

                    Vector2 scorePos = LEADERBOARD_HIGHSCORE_START_POS;

                    // Draws at most ten rows, stopping early when the page has fewer entries.
                    for (int showingInd = showingStart, showingCap = Math.Min(leaderboardManager.Leaderboards[(int)showingLeaderBoard].HighScores.Count, (showingStart + 10)); showingInd < showingCap; showingInd++)
                    {
                        Color colorToUse = Color.White;
                        if (showingInd == selection)
                        {
                            colorToUse = LEADERBOARD_SELECTED_COLOR;
                        }
                        // Entries with a negative rank get one computed from their place on the
                        // page: FetchedBaseRank 20 and index 3 show as 24.
                        if (LeaderboardManagerBase.Singleton.Leaderboards[(int)showingLeaderBoard].HighScores[showingInd].rank >= 0)
                        {
                            renderer.DrawTextAligned(Fonts.Grobold, scorePos, LeaderboardManagerBase.Singleton.Leaderboards[(int)showingLeaderBoard].HighScores[showingInd].rank.ToString(), colorToUse, Renderer.Alignment.Center);
                        }
                        else
                        {
                            renderer.DrawTextAligned(Fonts.Grobold, scorePos, (leaderboardManager.Leaderboards[(int)showingLeaderBoard].FetchedBaseRank + showingInd + 1).ToString(), colorToUse, Renderer.Alignment.Center);
                        }
                        renderer.DrawText(Fonts.Grobold, scorePos + LEADERBOARD_HIGHSCORE_GAMERTAG_OFFSET, LeaderboardManagerBase.Singleton.Leaderboards[(int)showingLeaderBoard].HighScores[showingInd].name, colorToUse);
                        renderer.DrawTextAligned(Fonts.Grobold, scorePos + LEADERBOARD_HIGHSCORE_SCORE_OFFSET, LeaderboardManagerBase.Singleton.Leaderboards[(int)showingLeaderBoard].HighScores[showingInd].value.ToString(), colorToUse, Renderer.Alignment.Right);
                        scorePos += LEADERBOARD_HIGHSCORE_OFFSET;
                    }
                }
            }
            else
            {
                renderer.DrawText(LEADERBOARD_HIGHSCORE_START_POS + LEADERBOARD_HIGHSCORE_GAMERTAG_OFFSET, LocManager.Singleton.GetString(12), Color.White);
            }
        }

        /// <summary>
        /// Cycles CurrentFilter to the next FilterType, wrapping to the first after the last, and
        /// refetches the board now shown through TurnPage, with nextLeaderboard reset so the board
        /// stays the same.
        /// </summary>
        private void ChangeFilter()
        {
            nextLeaderboard = showingLeaderBoard;
            LeaderboardManagerBase leaderboardManager = LeaderboardManagerBase.Singleton;
            leaderboardManager.CurrentFilter = (LeaderboardManagerBase.FilterType)(((int)leaderboardManager.CurrentFilter + 1) % (int)LeaderboardManagerBase.FilterType.Count);
            changedFilter = true;
            fsm.ChangeState((byte)States.TurnPage);
        }

        /// <summary>
        /// Acts only for the Friends fetch type: it jumps to the row at UserPosition when that
        /// falls inside the fetched range and scrolls so up to five rows show above it, otherwise
        /// it goes to the top. Example: FetchedBaseRank 20, 25 entries and UserPosition 32 give
        /// selection 12 and showingStart 7. Other fetch types keep the current selection.
        /// </summary>
        private void SelectUserSelection()
        {
            LeaderboardBase leaderboard = LeaderboardManagerBase.Singleton.Leaderboards[(int)showingLeaderBoard];
            if (leaderboard.FetchType == LeaderboardManagerBase.FilterType.Friends)
            {
                selection = 0;
                showingStart = 0;
                if (leaderboard.UserPosition >= leaderboard.FetchedBaseRank && leaderboard.UserPosition < (leaderboard.FetchedBaseRank + leaderboard.HighScores.Count))
                {
                    selection = leaderboard.UserPosition - leaderboard.FetchedBaseRank;
                    showingStart = Math.Max(0, selection - 5);
                }
            }
        }
        #endregion

        #region state
        /// <summary>
        /// Starts a refresh of the displayed board on entry and polls Refreshing each tick; once it
        /// is done, the selection is placed and control passes to Idle.
        /// </summary>
        public void StateInit(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    LeaderboardManagerBase.Singleton.Refresh((int)showingLeaderBoard);
                    break;
                case FSM.StateStep.Tick:
                    if (!LeaderboardManagerBase.Singleton.Leaderboards[(int)showingLeaderBoard].Refreshing)
                    {
                        SelectUserSelection();
                        fsm.ChangeState((byte)States.Idle);
                    }
                    break;
                case FSM.StateStep.Exit:
                    break;
            }
        }

        /// <summary>
        /// Each tick, while the pointer is shown, a left-button release on an arrow acts like the
        /// matching key press, and otherwise pointer movement over the list moves the selection;
        /// the filter input is checked every tick.
        /// </summary>
        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    idle = true;
                    break;
                case FSM.StateStep.Tick:
                    if (Renderer.Singleton.IsMouseVisible)
                    {
                        Vector2 mousePos = InputManager.Singleton.GetMousePosition();
                        // Distance the mouse moved this tick; it is 0 without a controller, so
                        // hovering then never changes the selection.
                        float speedFactor = controller == null ? 0.0f : InputManager.Singleton.GetMouseDeltaPosition((int)controller.GetControllerType()).Length();
                        
                        if (InputManager.Singleton.IsMouseLeftJustReleased())
                        {
                            //Ranks Arrows
                            
                            for (int arrowInd = 0; arrowInd < (int)ArrowType.Count; arrowInd++)
                            {
                                // The hit box is the arrow texture's own size at its draw
                                // position.
                                Rectangle arrowRect = new Rectangle((int)LEADERBOARD_ARROWS_POS[arrowInd].X, (int)LEADERBOARD_ARROWS_POS[arrowInd].Y, arrow[arrowInd].Width, arrow[arrowInd].Height);
                                if (arrowRect.Contains((int)mousePos.X, (int)mousePos.Y))
                                {
                                    switch (arrowInd)
                                    {
                                        case (int)ArrowType.LeftFilter:
                                            nextLeaderboard--;
                                            UpdateFilter();
                                            break;
                                        case (int)ArrowType.RightFilter:
                                            nextLeaderboard++;
                                            UpdateFilter();
                                            break;
                                        case (int)ArrowType.UpRanks:
                                            MoveUpInRanks();
                                            break;
                                        case (int)ArrowType.DownRanks:
                                            MoveDownInRanks();
                                            break;
                                    }
                                    // Stops at the first arrow hit so one click triggers one
                                    // action.
                                    break;
                                }
                            }
                        }
                        else if (speedFactor > 1)
                        {
                            //HighScores
                            
                            if (LEADERBOARD_SCORE_ZONE.Contains((int)mousePos.X, (int)mousePos.Y))
                            {
                                // Row from the pointer height: y 100 gives (100 - 80) / 9 = 2.2,
                                // truncated to 2, so selection = showingStart + 2.
                                selection = showingStart + (int)((mousePos.Y - LEADERBOARD_SCORE_ZONE.Y) / (LEADERBOARD_SCORE_ZONE.Height / 10));
                                // Clamps to the last entry when the pointer is below the filled
                                // rows; with no entries the selection stays 0.
                                if (selection >= LeaderboardManagerBase.Singleton.Leaderboards[(int)showingLeaderBoard].HighScores.Count)
                                {
                                    selection = Math.Max(0, LeaderboardManagerBase.Singleton.Leaderboards[(int)showingLeaderBoard].HighScores.Count - 1);
                                }
                            }
                        }
                    }
                    if (controller.PressedFilter())
                    {
                        ChangeFilter();
                    }
                    break;
                case FSM.StateStep.Exit:
                    idle = false;
                    break;
            }
        }

        /// <summary>
        /// Enter picks one fetch: a full Refresh of nextLeaderboard when the filter or board
        /// changed, otherwise the previous or next page of the same board depending on
        /// requestedBaseRank. Tick waits on nextLeaderboard, the board being loaded, and Exit
        /// places the selection on the new data and commits the board switch.
        /// </summary>
        public void StateTurnPage(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    movedUp = false;
                    if (changedFilter || showingLeaderBoard != nextLeaderboard)
                    {
                        LeaderboardManagerBase.Singleton.Refresh((int)nextLeaderboard);
                    }
                    else if (requestedBaseRank < LeaderboardManagerBase.Singleton.Leaderboards[(int)nextLeaderboard].FetchedBaseRank)
                    {
                        movedUp = true;
                        // selection is 0 here because MoveUpInRanks only turns the page from the
                        // top row; it must be read before selection is reset below.
                        previousRankSelection = LeaderboardManagerBase.Singleton.Leaderboards[(int)nextLeaderboard].HighScores[selection].rank;
                        LeaderboardManagerBase.Singleton.Leaderboards[(int)nextLeaderboard].GetPreviousPage();
                    }
                    else
                    {
                        LeaderboardManagerBase.Singleton.Leaderboards[(int)nextLeaderboard].GetNextPage();
                    }
                    // New data starts at the top unless Exit adjusts it.
                    selection = 0;
                    showingStart = 0;
                    break;
                case FSM.StateStep.Tick:
                    if (!LeaderboardManagerBase.Singleton.Leaderboards[(int)nextLeaderboard].Refreshing)
                    {
                        fsm.ChangeState((byte)States.Idle);
                    }
                    break;

                case FSM.StateStep.Exit:
                    if (movedUp)
                    {
                        if (previousRankSelection >= 0)
                        {
                            // Scans back from the last entry to the last row whose rank is not
                            // greater than the old top rank, so the highlight ends on the row just
                            // above, or equal to, the old top row.
                            selection = LeaderboardManagerBase.Singleton.Leaderboards[(int)nextLeaderboard].HighScores.Count - 1;
                            while (selection >= 0 && LeaderboardManagerBase.Singleton.Leaderboards[(int)nextLeaderboard].HighScores[selection].rank > previousRankSelection)
                            {
                                selection--;
                            }
                        }
                        else
                        {
                            // With no rank to match, the last row of the previous page is
                            // selected.
                            selection = LeaderboardManagerBase.Singleton.Leaderboards[(int)nextLeaderboard].HighScores.Count - 1;
                        }
                        // Puts the selection at the bottom of the ten-row window.
                        showingStart = Math.Max(0, selection - 9);
                        movedUp = false;
                    }
                    // Only here does showingLeaderBoard follow nextLeaderboard, after the fetch
                    // has finished, so Render and the handlers use the old board until then.
                    if (changedFilter || showingLeaderBoard != nextLeaderboard)
                    {
                        showingLeaderBoard = nextLeaderboard;
                        SelectUserSelection();
                        changedFilter = false;
                    }
                    break;
            }
        }
        #endregion
        #endregion
    }
}
