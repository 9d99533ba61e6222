/*
 * Runs one player's in-game pause menu as a small state machine with four panels: the main list,
 * the achievement list, an exit confirmation and the player options. Init loads a menu layout,
 * looks up each control in it by name and fills the lists. AddStates registers one handler per
 * state; a handler's Enter shows its window and moves menu focus, and its Exit hides the window.
 * Accept and Cancel route input by the current state, which either switches state, closes the
 * menu, leaves the game or returns to the title screen. Show and Tick decide whether the Leave
 * Game entry is enabled, and a pause press on the owner's controller closes the menu.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Engine.Save;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Audio;
using Paris.Engine.System;
using Paris.Engine.System.Achievements;
using Paris.Engine.System.Networking;
using Paris.Engine.Controller;
using Paris.Engine.Menu.Control;
using Paris.Engine.System.Localisation;
using Paris.Engine.Types;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.Game.Menu.Control;
using Paris.Menu;
using Paris.System.FSM;
using Paris.System.Input;

namespace Paris.Game.HUD.SubMenu
{
    public class StartMenu : HUDSubMenu
    {
        #region Types

        /// <summary>
        /// Order must match MAINMENU_LOC_ID and the order Init adds the items, because Accept, Show
        /// and Tick index the selection list with these values.
        /// </summary>
        enum MainMenuItems
        {
            Resume,
            Leaderboards,
            Achievements,
            HelpAndOptions,
            UnlockFullGame,
            LeaveGame,
            ExitGame,
            Count
        }

        /// <summary>
        /// The values double as the byte state ids given to the FSM. Main, Achievements,
        /// WarningExit and Options get handlers in AddStates; Custom has none here and shares the
        /// value 4 with Count.
        /// </summary>
        protected enum StartStates
        {
            Main,
            Achievements,
            WarningExit,
            Options,
            Custom,
            Count = 4
        }

        /// <summary>
        /// Row indices in optionsSelection, in the same order Init adds the two option items.
        /// </summary>
        enum PlayerOptions
        {
            DoubleTapRoll,
            Vibration,
            Count,
        }
        #endregion

        #region Constants

        private const string GAME_MENU = @"Menu\Project\StartMenu";
        private const string MAIN_MENU = "MainMenu";

        private const string START_SELECTION = "StartMenuSelection";

        private const string ACHIEVEMENT_WINDOW = "AchievementWindow";
        private const string ACHIEVEMENT_SELECTION = "AchievementSelection";
        private const string ACHIEVEMENT_DESCRIPTION = "AchievementDesc";
        private const string ACHIEVEMENT_TEXT = "AchievementText";

        private const string EXITWARNING_WND = "WarningExit";
        private const string EXITWARNING_SEL = "WarningSelection";

        private const string OPTIONS_WINDOW = "OptionsWindow";
        private const string OPTIONS_SEL = "OptionsSelection";

        /// <summary>
        /// Only X is used; it is passed as an int to each OptionSelectionItem as its value offset.
        /// </summary>
        private static readonly Vector2 OPTIONS_VALUE_OFFSET = new Vector2(208, 0);

        /// <summary>
        /// Localised string ids for the main entries, one per MainMenuItems value and in the same
        /// order; Init reads exactly MainMenuItems.Count (7) of them.
        /// </summary>
        private static readonly int[] MAINMENU_LOC_ID = new int[] { 898, 901, 902, 3575, 904, 1266, 905 };
        #endregion

        #region Attributes
        MenuTextureControl mainWindow = null;
        SelectionMenuControl selection = null;

        MenuTextureControl achievementWindow = null;
        SelectionMenuControl achievementSelection = null;
        MenuTextControl achievementText = null;
        DialogControl achievementDescription = null;

        DialogControl exitWarningDialog = null;
        SelectionMenuControl exitWarningSelection = null;

        MenuTextureControl optionsWindow = null;
        // Warning!!: Items in the same order as enum PlayerOptions
        SelectionMenuControl optionsSelection = null;
        #endregion

        #region Properties
        #endregion

        #region Public Methods
        public override void Init()
        {
			// menu is assigned before base.Init runs, and every lookup below depends on it. Each
			// found object is cast to the control type it is expected to be.
			menu = ContextManager.Singleton.LoadContent<GameMenu>(GAME_MENU);            

            base.Init();

            mainWindow = (MenuTextureControl)menu.GetGameObjectByName(MAIN_MENU);
            selection = (SelectionMenuControl)menu.GetGameObjectByName(START_SELECTION);

            // Adds one upper-cased text item per main entry, so an item's index equals its
            // MainMenuItems value.
            for (int i = 0; i < (int)MainMenuItems.Count; ++i)
            {
                selection.Add(new TextSelectionItem(LocManager.Singleton.GetString(MAINMENU_LOC_ID[i]).ToUpper(), 0, TEXT_COLOR, TEXT_COLOR, TEXT_COLOR_GREYED));
            }
            // Both entries stay in the list but are hidden, which keeps the indices of the entries
            // after them in line with MainMenuItems.
            selection.Items[(int)MainMenuItems.UnlockFullGame].Hidden = true; // Not unlocked yet
            selection.Items[(int)MainMenuItems.Leaderboards].Hidden = true;


            achievementWindow = (MenuTextureControl)menu.GetGameObjectByName(ACHIEVEMENT_WINDOW);
            achievementDescription = (DialogControl)menu.GetGameObjectByName(ACHIEVEMENT_DESCRIPTION);
            achievementSelection = (SelectionMenuControl)menu.GetGameObjectByName(ACHIEVEMENT_SELECTION);
            achievementText = (MenuTextControl)menu.GetGameObjectByName(ACHIEVEMENT_TEXT);


            exitWarningDialog = (DialogControl)menu.GetGameObjectByName(EXITWARNING_WND);
            exitWarningSelection = (SelectionMenuControl)menu.GetGameObjectByName(EXITWARNING_SEL);

            // Yes is added first and so is selection 0, which Accept treats as confirming the
            // exit; No is selection 1.
            TextSelectionItem yesItem = new TextSelectionItem(LocID.mnuYes, 0, TEXT_COLOR, TEXT_COLOR, TEXT_COLOR);
            yesItem.Case = TextCase.Uppercase;
            exitWarningSelection.Add(yesItem);

            TextSelectionItem noItem = new TextSelectionItem(LocID.mnuNo, 0, TEXT_COLOR, TEXT_COLOR, TEXT_COLOR);
            noItem.Case = TextCase.Uppercase;
            exitWarningSelection.Add(noItem);

            exitWarningSelection.RefreshPositioning();

            // Options ////////////////////////////////////////////////////////
            optionsWindow = (MenuTextureControl)menu.GetGameObjectByName(OPTIONS_WINDOW);
            optionsSelection = (SelectionMenuControl)menu.GetGameObjectByName(OPTIONS_SEL);

            // Option value 0 is No and 1 is Yes, which is how StateOptions reads this row and
            // writes it back.
            OptionSelectionItem doubleTapOption = new OptionSelectionItem(LocID.mnuAllowDoubleTapToRoll, 2, (int)OPTIONS_VALUE_OFFSET.X, TEXT_COLOR_GREEN, Color.White, Color.Gray);
            doubleTapOption.ShowArrows = false;
            doubleTapOption.AlignOptions = Renderer.Alignment.Right;
            optionsSelection.Add(doubleTapOption);
            doubleTapOption.AddOption(LocID.mnuNo);
            doubleTapOption.AddOption(LocID.mnuYes);

            OptionSelectionItem vibrationOption = new OptionSelectionItem(LocID.mnuVibration, 2, (int)OPTIONS_VALUE_OFFSET.X, TEXT_COLOR_GREEN, Color.White, Color.Gray);
            vibrationOption.ShowArrows = false;
            vibrationOption.AlignOptions = Renderer.Alignment.Right;
            optionsSelection.Add(vibrationOption);
            // Value 0 is Off and 1 is On; StateOptions maps 1 to allowing rumble.
            vibrationOption.AddOption(LocUtils.GetText(LocID.mnuOff));
            vibrationOption.AddOption(LocUtils.GetText(LocID.mnuOn));

            // Adds one item per registered achievement, built with its index so the item can find
            // its own entry in AchievementManager.
            int achievementCount = AchievementManager.Singleton.Achievements.Count;
            for (int i = 0; i < achievementCount; ++i) achievementSelection.Items.Add(new AchievementSelectionItem(i));
        }

        public override void Reset()
        {
            base.Reset();

            // Clearing focus makes GoBack report true until a state's Enter sets focus again; the
            // FSM then restarts at Main.
            if (menu != null)
            {
                menu.Focus = null;
            }
            fsm.SetState((byte)StartStates.Main);
        }

        /// <summary>
        /// True only while no control has menu focus, as after Close or Reset.
        /// </summary>
        public override bool GoBack()
        {
            return menu.Focus == null;
        }

        #endregion

        #region Menu Action Management
        /// <summary>
        /// base.Accept runs first, and its result is returned for any state or entry not handled
        /// below, such as the Achievements and Options panels and the hidden Leaderboards and
        /// UnlockFullGame entries.
        /// </summary>
        protected override bool Accept()
        {
            bool result = base.Accept();
            switch ((StartStates)fsm.CurrentState)
            {
                default:
                    break;
                case StartStates.Main:
                    switch ((MainMenuItems)selection.Selection)
                    {
                        default:
                            break;
                        case MainMenuItems.Resume:
                            Close();
                            return true;

                        case MainMenuItems.Achievements:
                            fsm.ChangeState((byte)StartStates.Achievements);
                            return true;

                        case MainMenuItems.HelpAndOptions:
                            fsm.ChangeState((byte)StartStates.Options);
                            return true;

                        // In a connected session, leaving means disconnecting; otherwise this
                        // menu's player is removed from the active scene's spawner.
                        case MainMenuItems.LeaveGame:
                            if (NetworkManagerBase.Singleton.IsConnected)
                            {
                                NetworkManagerBase.Singleton.Disconnect();
                            }
                            else
                            {
                                PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
                                spawner.RemovePlayer(player);
                            }
                            Close();
                            return true;

                        case MainMenuItems.ExitGame:
                            fsm.ChangeState((byte)StartStates.WarningExit);
                            return true;
                    }
                    break;

                // Selection 0 is the Yes item that Init adds first.
                case StartStates.WarningExit:
                    if (exitWarningSelection.Selection == 0)
                    {
                        if (NetworkManagerBase.Singleton.IsConnected)
                        {
                            NetworkManagerBase.Singleton.Disconnect();
                        }

                        // Before returning to the title screen, every local player that has a save
                        // object is flagged with RequestSave; no save is written here.
                        foreach (var playerItem in PlayerManager.Singleton.Players)
                        {
                            if (playerItem.IsLocalPlayer && playerItem.Save != null)
                            {
                                playerItem.Save.RequestSave = true;
                            }
                        }

                        Close();
                        // Close runs before the context switch, so the menu is already hidden and
                        // unfocused. The title screen is then entered with a black transition
                        // lasting MENU_TRANSITION_TIME.
                        ContextManager.Singleton.SwitchToContext("Paris.Game.Menu.TitleScreen", Context.MENU_TRANSITION_TIME, Color.Black);
                    }
                    else
                    {
                        fsm.ChangeState((byte)StartStates.Main);
                    }

                    return true;
            }

            return result;
        }

        protected override bool Cancel()
        {
            bool result = base.Cancel();

            // Backing out of Main closes the menu, and the three sub-panels all return to Main.
            // Any other state returns base.Cancel's result.
            switch ((StartStates)fsm.CurrentState)
            {
                case StartStates.Main:
                    Close();
                    return true;

                case StartStates.Options:
                case StartStates.Achievements:
                case StartStates.WarningExit:
                    fsm.ChangeState((byte)StartStates.Main);
                    return true;
            }

            return result;
        }
        #endregion

        #region Menu State Management
        public override void Close()
        {
            base.Close();

            // Hiding the main window and clearing focus here applies whatever state was active, so
            // GoBack returns true after closing.
            mainWindow.Visible = false;
            menu.Focus = null;
        }
        #endregion

        public override void Show(Paris.Game.Actor.Player i_player)
        {
            base.Show(i_player);

            // Any backup?
            int localPlayerCount = 0;
            // Only local players in the active scene's spawner are counted.
            PlayerSpawner playerSpawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            foreach (var playerItem in playerSpawner.Players)
            {
                if (playerItem.PlayerInfo.IsLocalPlayer) ++localPlayerCount;
            }
            // Leave Game is disabled when there is at most one local player and the level is not a
            // Multi level with a live connection. For example, one local player in a connected
            // Multi level keeps it enabled; the same player in any other level type, or offline,
            // disables it.
            selection.Items[(int)MainMenuItems.LeaveGame].Disabled = (
                localPlayerCount <= 1
                && (Scene2d.Active.TypeOfLevel != Scene2d.LevelType.Multi
                || !NetworkManagerBase.Singleton.IsConnected));
            // The selection is reset after the disabled flag is set and before Main is entered.
            selection.ResetSelection();

            fsm.ChangeState((byte)StartStates.Main);
        }

        public override void Tick(Player i_owner, float deltaTime)
        {
            base.Tick(i_owner, deltaTime);

            // Any backup?
            if (!selection.Items[(int)MainMenuItems.LeaveGame].Disabled)
            {
                // This check runs only while the entry is enabled, so once Tick disables it, it
                // stays disabled until the next Show. Unlike Show, it counts every player in the
                // spawner, local or not.
                PlayerSpawner playerSpawner = (PlayerSpawner)Paris.Engine.Scene.Scene2d.Active.PlayerSpawner;
                selection.Items[(int)MainMenuItems.LeaveGame].Disabled = (
                    playerSpawner.Players.Count <= 1
                    && (Scene2d.Active.TypeOfLevel != Scene2d.LevelType.Multi
                    || !NetworkManagerBase.Singleton.IsConnected));
                // The selection is reset only on the tick the entry becomes disabled.
                if(selection.Items[(int)MainMenuItems.LeaveGame].Disabled) selection.ResetSelection();
            }

            // A pause press on the owning player's controller closes the menu; the owner and its
            // controller are null-checked first.
            if (i_owner != null && i_owner.Controller != null && i_owner.Controller.Pause())
            {
                Close();
            }            
        }
        #region States
        protected override void AddStates()
        {

            base.AddStates();

            // States are added in StartStates order (Main, Achievements, WarningExit, Options),
            // and SetState and ChangeState pass those same byte values.
            fsm.AddState(new FSM.State(StateMain));
            fsm.AddState(new FSM.State(StateAchievements));
            fsm.AddState(new FSM.State(StateWarningExit));
            fsm.AddState(new FSM.State(StateOptions));
        }

        public void StateMain(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // Main is the only state that turns Confirm on along with Cancel. WarningExit does
                // not set ActiveButtons, so it keeps this setting, since it is only reached from
                // Main.
                case FSM.StateStep.Enter:
                    mainWindow.Visible = true;
                    menu.Focus = selection;
                    ActiveButtons = MenuButtons.Confirm | MenuButtons.Cancel;
                    break;

                case FSM.StateStep.Tick:
                    break;

                // Main's window is hidden on exit, and WarningExit's Enter shows it again behind
                // the dialog.
                case FSM.StateStep.Exit:
                    mainWindow.Visible = false;
                    break;
            }
        }

        public void StateAchievements(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                // Only Cancel is active here, so the list is for browsing, and Accept falls
                // through to base.Accept.
                case FSM.StateStep.Enter:
                    ActiveButtons = MenuButtons.Cancel;
                    achievementWindow.Visible = true;

                    menu.Focus = achievementSelection;
                    achievementSelection.ResetSelection();
                    // The description is played only when the list has items, because Selection
                    // indexes the achievement list.
                    if (achievementSelection.Items.Count > 0) achievementDescription.Dlg.Play(AchievementManager.Singleton.Achievements[achievementSelection.Selection].Description, null);

                    // Init creates every item here as an AchievementSelectionItem, so the cast
                    // holds; each item is refreshed for this menu's player on entry.
                    foreach (SelectionItem item in achievementSelection.Items)
                    {
                        AchievementSelectionItem achievementItem = (AchievementSelectionItem)item;
                        achievementItem.UpdateAchievement(player);
                    }
                    break;

                case FSM.StateStep.Tick:
                    // The description is replayed only on ticks where the selection moved.
                    if (achievementSelection.Changed)
                    {
                        achievementDescription.Dlg.Play(AchievementManager.Singleton.Achievements[achievementSelection.Selection].Description, null);
                    }
                    break;

                case FSM.StateStep.Exit:
                    achievementWindow.Visible = false;
                    break;
            }
        }
        
        public void StateWarningExit(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    mainWindow.Visible = true;
                    exitWarningDialog.Visible = true;
                    // The yes/no selection takes focus and is reset each time the warning opens.
                    menu.Focus = exitWarningSelection;
                    exitWarningSelection.ResetSelection();
                    break;

                case FSM.StateStep.Tick:
                    break;

                // Only the dialog is hidden; the main window stays up, because Main shows it again
                // and Close hides it.
                case FSM.StateStep.Exit:
                    exitWarningDialog.Visible = false;
                    break;
            }
        }

        public void StateOptions(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    ActiveButtons = MenuButtons.Cancel;
                    optionsWindow.Visible = true;

                    menu.Focus = optionsSelection;
                    // After the reset, both rows are loaded from the current settings: double-tap
                    // from the array indexed by player id, and vibration as 1 only when the
                    // controller type is at most Controller3 and rumble is allowed for that type.
                    optionsSelection.ResetSelection();
                    ((OptionSelectionItem)optionsSelection.Items[(int)PlayerOptions.DoubleTapRoll]).Value = Controller.PlayerController.AllowDoubleTapToRoll[player.PlayerInfo.PlayerID] ? 1 : 0;
                    ((OptionSelectionItem)optionsSelection.Items[(int)PlayerOptions.Vibration]).Value = player.Controller.GetControllerType() <= ParisInputType.Controller3 && InputManager.Singleton.AllowRumble[(int)player.Controller.GetControllerType()] ? 1 : 0;
                    break;

                case FSM.StateStep.Tick:
                    {
                        // The double-tap row is written back every tick, so the setting follows
                        // the row at once.
                        Controller.PlayerController.AllowDoubleTapToRoll[player.PlayerInfo.PlayerID] = ((OptionSelectionItem)optionsSelection.Items[(int)PlayerOptions.DoubleTapRoll]).Value == 1;
                        // Vibration is written only while the cursor is on its row, and only for
                        // controller types up to Controller3, the ones AllowRumble is indexed with
                        // here.
                        if (optionsSelection.Selection == (int)PlayerOptions.Vibration)
                        {
                            bool controllerState = ((OptionSelectionItem)optionsSelection.Items[(int)PlayerOptions.Vibration]).Value == 1;
                            if (player.Controller.GetControllerType() <= ParisInputType.Controller3
                                && controllerState != InputManager.Singleton.AllowRumble[(int)player.Controller.GetControllerType()])
                            {
                                // Switching rumble on first starts a rumble on that controller
                                // type through SetRumble; switching it off only stores the flag.
                                if (controllerState)
                                {
                                    InputManager.Singleton.SetRumble(player.Controller.GetControllerType(), 0.15f, 0.4f);
                                }
                                InputManager.Singleton.AllowRumble[(int)player.Controller.GetControllerType()] = controllerState;
                            }
                        }
                    }
                    break;

                case FSM.StateStep.Exit:
                    optionsWindow.Visible = false;
                    break;
            }
        }
        #endregion
    }
}
