/*
 * Runs the network multiplayer menu as a small state machine. A two-item list offers hosting or
 * joining. Joining asks the network manager for sessions, waits until its list is ready, then
 * shows one selectable entry per session found. Input handlers and Render send each action to
 * whichever selection control matches the current state. Hosting and joining finish
 * asynchronously, so the menu polls the network manager on each tick and switches to the lobby
 * context with a fade to black once a hosted or joined game reports ready.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Paris;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Engine.System.Networking;
using Paris.Engine.Menu.Control;
using Paris.Game.Menu.Control;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.System.Input;
using Paris.Engine.System.Leaderboards;
using Paris.System.FSM;
using Paris.Game.System;

namespace Paris.Game.Menu {
#region Multiplayer Menu
    /// <summary>
    /// Multiplayer menu class - Creates and Goes to a multiplayer lobby
    /// </summary>
    public class MultiplayerMenu : MenuBase {
        //--------------------------------------------------------------------------------
        // Constants
        //--------------------------------------------------------------------------------
        /// <summary>Lobby context: "2d\Level\Scene2d\Gym\JF\GYM001"</summary>
        private const string LOBBY_CONTEXT = "2d\\Level\\Scene2d\\Gym\\JF\\GYM001";

        /// <summary>Offset of menu items</summary>
        private static readonly Vector2 MULTIMENU_ITEM_OFFSET = new Vector2(0, 16f);

        /// <summary>Position of the menu</summary>
        private static readonly Vector2 MULTIMENU_POS         = new Vector2(240f, 120f);

        /// <summary>Menu list for loc look up</summary>
        private static readonly int[] MULTIMENU_ITEMS_LOC = new int[] { 14, 15 };
        //--------------------------------------------------------------------------------
        // Context
        //--------------------------------------------------------------------------------
        private SelectionMenuControl menuControl = new SelectionMenuControl();
        /// <summary>
        /// Filled from the network manager's LobbyList; each item's Tag carries the lobby value
        /// that is later handed back to JoinGame.
        /// </summary>
        private SelectionMenuControl lobbyListControl = new SelectionMenuControl();

        //--------------------------------------------------------------------------------
        // Functions
        //--------------------------------------------------------------------------------
        public MultiplayerMenu() : base(MenuButtons.Confirm | MenuButtons.Back, "") {
            
        }
        /// <summary>
        /// The order matches the States enum values (MainMenu 0, ChoseLobby 1, FindingGames 2),
        /// which the rest of the class passes to the state machine.
        /// </summary>
        protected override void AddStates() {
            base.AddStates();
            fsm.AddState(new FSM.State(StateMainMenu));
            fsm.AddState(new FSM.State(StateChoseLobby));
            fsm.AddState(new FSM.State(StateFindingGames));
        }
        public override void Init() {
            base.Init();
            this.menuControl.Offset = MULTIMENU_ITEM_OFFSET;
            this.menuControl.Position2D = MULTIMENU_POS;
            // Builds one text item per NetworkMenuItems entry (Count is 2), taking each label
            // through MULTIMENU_ITEMS_LOC, so that array needs at least as many entries as the
            // enum has items.
            for (int i = 0; i < (int)NetworkMenuItems.Count; ++i) {
                this.menuControl.Add(new TextSelectionItem(
                    LocManager.Singleton.GetString(MULTIMENU_ITEMS_LOC[i]), 0,
                    Color.Red, Color.White, Color.Gray));
            }
            // Callbacks are bound by enum index, which relies on the items having been added in
            // enum order just above.
            this.menuControl.Items[(int)NetworkMenuItems.CreateGame].SelectCallback = this.CreateGame;
            this.menuControl.Items[(int)NetworkMenuItems.JoinGame].SelectCallback = this.GoToFindGame;

            // The lobby list reuses the main menu's position and spacing because Render only ever
            // draws one of the two.
            lobbyListControl.Offset = MULTIMENU_ITEM_OFFSET;
            lobbyListControl.Position2D = MULTIMENU_POS;
            
            // The menu always opens on the create/join choice.
            fsm.SetState((int)States.MainMenu);
        }
        public override void Tick(float deltaTime) {
            base.Tick(deltaTime);
            // Checked on every tick whatever the state, so a game started through CreateGame moves
            // to the lobby as soon as hosting reports ready.
            if (NetworkManagerBase.Singleton.IsCreateGameReady()) {
                ContextManager.Singleton.SwitchToContext(LOBBY_CONTEXT, MENU_TRANSITION_TIME, Color.Black);
            }
        }
        public override void Render() {
            base.Render();
            if (fsm.IsInState((int)States.MainMenu)) {
                this.menuControl.Render();
                return;
            }
            // In FindingGames neither control is drawn, only whatever the base menu renders.
            if (fsm.IsInState((int)States.ChoseLobby)) {
                if (lobbyListControl.Items.Count > 0) {
                    this.lobbyListControl.Render();
                } else {
                    Renderer.Singleton.DrawTextAligned(0, MULTIMENU_POS, "No Games Available",
                        Color.Red, Renderer.Alignment.Center);
                }
                return;
            }
        }
        protected override void PressedDown() {
            base.PressedDown();
            if (fsm.IsInState((int)States.MainMenu)) {
                this.menuControl.MoveDown();
            } else if (fsm.IsInState((int)States.ChoseLobby)) {
                this.lobbyListControl.MoveDown();
            }
        }
        protected override void PressedUp() {
            base.PressedUp();
            if (fsm.IsInState((int)States.MainMenu)) {
                this.menuControl.MoveUp();
            } else if (fsm.IsInState((int)States.ChoseLobby)) {
                this.lobbyListControl.MoveUp();
            }
        }
        /// <summary>
        /// In either menu state the confirm is reported as handled even if the base returned false;
        /// the selected item's callback does the real work.
        /// </summary>
        protected override bool Accept(bool i_bMouseClick) {
            bool bHandled = base.Accept(i_bMouseClick);
            if (fsm.IsInState((int)States.MainMenu)) {
                this.menuControl.Select();
                return true;
            } else if (fsm.IsInState((int)States.ChoseLobby)) {
                this.lobbyListControl.Select();
                return true;
            }
            return bHandled;
        }
        /// <summary>
        /// Back only has its own meaning on the lobby list, where it returns to the main menu;
        /// otherwise the base result stands.
        /// </summary>
        protected override bool Cancel() {
            bool bHandled = base.Cancel();
            if (fsm.IsInState((int)States.ChoseLobby)) {
                fsm.ChangeState((int)States.MainMenu);
                return true;
            }
            return bHandled;
        }
        private void CreateGame(SelectionItem i_selection) {
            NetworkManagerBase.Singleton.HostGame(NetworkGameType.MultiPlayerCoOp, GameInfo.GAMEINFO_MAX_NB_PLAYERS);
        }
        private void GoToFindGame(SelectionItem i_selection) {
            fsm.ChangeState((int)States.FindingGames);
        }
        /// <summary>
        /// Old entries are cleared before the search is issued, so a repeated search does not show
        /// earlier sessions while the new list is pending.
        /// </summary>
        private void FillLobbyList() {
            lobbyListControl.Clear();
            NetworkManagerBase.Singleton.FindGames();
        }
        /// <summary>
        /// Example: a lobby keyed "host1" becomes the item "Available session from host1", with its
        /// value kept in Tag for JoinSelectedGame.
        /// </summary>
        private void AddItemsToLobbyList() {
            Dictionary<string, object> lobbies = NetworkManagerBase.Singleton.LobbyList;
            foreach(KeyValuePair<string, object> lobby in lobbies) {
                string name = "Available session from " + lobby.Key;
                TextSelectionItem item = new TextSelectionItem(name, 0, Color.Red, Color.White, Color.Gray);
                item.Tag = lobby.Value;
                item.SelectCallback = this.JoinSelectedGame;
                lobbyListControl.Add(item);
            }
        }
        /// <summary>
        /// Only starts the join; StateChoseLobby notices completion by polling IsJoinGameReady.
        /// </summary>
        private void JoinSelectedGame(SelectionItem i_item) {
            NetworkManagerBase.Singleton.JoinGame(i_item.Tag);
        }

        //--------------------------------------------------------------------------------
        // FSM Callbacks Functions
        //--------------------------------------------------------------------------------
        public void StateMainMenu(FSM.StateStep stateStep, float deltaTime) {
            switch (stateStep) {
            case FSM.StateStep.Tick:
                this.menuControl.Tick(deltaTime);
                break;
            case FSM.StateStep.Enter:
            case FSM.StateStep.Exit:
            default:
                break;
            }
        }
        /// <summary>
        /// Enter starts the search. Each Tick then polls until the list is ready, fills the control
        /// once and moves to ChoseLobby, so entries are added only once per search.
        /// </summary>
        public void StateFindingGames(FSM.StateStep stateStep, float deltaTime) {
            switch (stateStep) {
            case FSM.StateStep.Enter:
                FillLobbyList();
                break;
            case FSM.StateStep.Tick:
                if (NetworkManagerBase.Singleton.IsLobbyListReady()) {
                    AddItemsToLobbyList();
                    fsm.ChangeState((int)States.ChoseLobby);
                }
                break;
            case FSM.StateStep.Exit:
            default:
                break;
            }
        }
        /// <summary>
        /// Ticks the lobby list and polls for join completion; a successful join switches to the
        /// same lobby context that hosting uses.
        /// </summary>
        public void StateChoseLobby(FSM.StateStep stateStep, float deltaTime) {
            switch (stateStep) {
            case FSM.StateStep.Tick:
                this.lobbyListControl.Tick(deltaTime);
                if (NetworkManagerBase.Singleton.IsJoinGameReady()) {
                    ContextManager.Singleton.SwitchToContext(LOBBY_CONTEXT, MENU_TRANSITION_TIME, Color.Black);
                }
                
                break;
            case FSM.StateStep.Enter:
            case FSM.StateStep.Exit:
            default:
                break;
            }
        }

        //--------------------------------------------------------------------------------
        // Enums
        //--------------------------------------------------------------------------------
        private enum NetworkMenuItems {
            CreateGame,
            JoinGame,
            Count
        }
        /// <summary>
        /// Custom shares Count's value (3), the first number past the states this class registers.
        /// </summary>
        protected enum States {
            MainMenu,
            ChoseLobby,
            FindingGames,
            Count,
            Custom = Count
        }
    }
    #endregion
}
