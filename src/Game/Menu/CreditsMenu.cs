/*
 * Runs a credits screen with two independent parts, both driven from Tick and Render. A text
 * terminal accepts typed commands: DoCommand turns each command into a queue of output lines,
 * TickTerminal moves one queued line every 0.2 seconds into a display list capped at 16 lines, and
 * Render draws that list upward from the input box. Separately, a three-state machine (fade in,
 * idle, fade out) cycles through the CreditsData.TEAM categories, and RenderMainCredits works out
 * the text alpha from the shared localTimer. Init starts the machine and runs "dir", so the full
 * backer listing scrolls in as soon as the screen opens.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.System;
using Paris.Game.HUD.SubMenu;
using Paris.Game.Menu.Control;
using Paris.System.Input;
using Paris.System.FSM;
using Paris.Game.Data;
using Paris.Engine.Graphics;
using Paris.Game.Controller;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Paris.Game.Menu
{
    /// <summary>
    /// Credits menu
    /// </summary>
    public class CreditsMenu : MenuBase
    {
        #region Constants

        /// <summary>
        /// Name of the game menu.
        /// </summary>
        private const string GAME_MENU = "Menu\\Project\\Credits";

        /// <summary>
        /// Terminal name.
        /// </summary>
        private const string TERMINAL = "TerminalInput";

        /// <summary>
        /// Font used for the terminal lines.
        /// </summary>
        private const int TERMINAL_FONT = 5;

        /// <summary>
        /// Font used for the credits text.
        /// </summary>
        private const int CREDITS_FONT = 2;

        /// <summary>
        /// Position of the big Credits text.
        /// </summary>
        private static readonly Vector2 CREDITS_POS = new Vector2(114, 87);

        /// <summary>
        /// Position of the category title.
        /// </summary>
        private static readonly Vector2 CATEGORY_POS = new Vector2(114, 112);

        /// <summary>
        /// Offset of names.
        /// </summary>
        private static readonly Vector2 NAME_OFFSET = new Vector2(0, 13);

        #endregion

        #region Fields

        /// <summary>
        /// Text edit control.
        /// </summary>
        private TextEditControl terminal;

        /// <summary>
        /// Queue of text to be displayed in terminal.
        /// </summary>
        private List<string> terminalStringsQueue = new List<string>();

        /// <summary>
        /// Texts currently being displayed in the terminal.
        /// </summary>
        private List<string> terminalStringsToDisplay = new List<string>();

        /// <summary>
        /// Timer between new system messages.
        /// </summary>
        private float terminalTimer;

        /// <summary>
        /// Timer used during the fade in/fade out/idle states.
        /// </summary>
        private float localTimer;

        /// <summary>
        /// Index of the credit category that is currently being shown.
        /// </summary>
        private int currentNameCatefory;

        #endregion

        #region Constructors

        /// <summary>
        /// Passes only the Cancel button and an empty string to the base menu; all other setup
        /// happens in Init.
        /// </summary>
        public CreditsMenu()
            : base(MenuButtons.Cancel, "")
        {
        }

        #endregion

        #region Context - Overrides

        public override void Init()
        {
            // Loads the menu layout and binds it to the first player's controller, so input for
            // this screen is read through that controller.
            menu = ContextManager.Singleton.LoadContent<GameMenu>(GAME_MENU);
            menu.Ctrl = PlayerManager.Singleton.Players[0].Controller;

            // The cast expects the object named TerminalInput to be a TextEditControl; giving it
            // focus routes typed text into it, and PushCommand later reads that text.
            terminal = (TextEditControl)menu.GetGameObjectByName(TERMINAL);
            menu.Focus = terminal;

            base.Init();


            // Queues the complete listing, because an empty search term matches every non-empty
            // name; the lines then appear one by one through TickTerminal.
            DoCommand("dir");

            // Suspended here and released in Uninit, so the suspension lasts only as long as this
            // menu is active.
            PlayerController.SuspendKeyboardController = true;
            // FadeIn's Enter step sets localTimer to FADE_DURATION, so the first TEAM category
            // starts fully transparent.
            fsm.SetState((byte)States.FadeIn);
        }


        public override void Uninit()
        {
            base.Uninit();

            // Undoes the keyboard suspension set in Init.
            PlayerController.SuspendKeyboardController = false;
        }

        #endregion

        #region MenuBase - Methods

        protected override void AddStates()
        {
            // Adds the fade-in, idle and fade-out handlers that cycle the credit categories on top
            // of the base states.
            base.AddStates();

            fsm.AddState(StateFadeIn);
            fsm.AddState(StateIdle);
            fsm.AddState(StateFadeOut);
        }

        protected override bool Cancel()
        {
            // Returns true after the base handling, so the cancel is reported as handled in every
            // case.
            base.Cancel();
            
            return true;
        }

        protected override bool Accept(bool i_bMouseClick)
        {
            // The result depends only on PushCommand: true when the terminal held text that was
            // run, false for an empty line.
            base.Accept(i_bMouseClick);

            return PushCommand();
        }

        /// <summary>
        /// Runs a command and pushes its result to the terminal.
        /// </summary>
        /// <param name="i_sCommand">Command.</param>
        private void DoCommand(string i_sCommand)
        {
            // Clearing first drops any lines of the previous command that were not yet revealed,
            // while lines already on screen stay until they scroll off or cls runs. The command
            // itself is echoed as the first queued line, in the case it was typed.
            terminalStringsQueue.Clear();
            terminalStringsQueue.Add(i_sCommand);

            // Matching compares the lowercased command with lowercased category and credit names,
            // so searches ignore case; the echoed line above keeps the typed case.
            string command = i_sCommand.ToLower();
            int quantity = 0;
            #region dir
            if (command.StartsWith("dir"))
            {
                // Strips the first four characters ("dir" and one separator) to get the search
                // term; "dir" alone or "dir " leaves an empty term, and "dir ana" searches for
                // "ana".
                string name = command.Length > 4 ? command.Remove(0, 4) : "";
                foreach (var category in CreditsData.BACKERS)
                {
                    bool firstMatch = false;
                    // When the category name contains the term, every name in that category is
                    // listed, whatever its own text.
                    bool categoryMatches = ShouldBeIncluded(name, category.CategoryName.ToLower());
                    foreach (var credit in category.Names)
                    {
                        bool nameMatches = categoryMatches || ShouldBeIncluded(name, credit.ToLower());
                        if (nameMatches)
                        {
                            // The category header is written once, before its first matching name;
                            // a blank line separates it from earlier output whenever the queue
                            // already holds more than the echoed command.
                            if (!firstMatch)
                            {
                                firstMatch = true;
                                if (terminalStringsQueue.Count > 1)
                                {
                                    terminalStringsQueue.Add("");
                                }
                                terminalStringsQueue.Add(category.CategoryName + "\\");
                            }

                            // Each name line is a space, the character with code 128, then the
                            // name as stored.
                            char character = Convert.ToChar(128);
                            terminalStringsQueue.Add(" " + character + credit);
                            quantity++;
                        }
                    }
                }
                // Example: a term matching two names in one category and one name in another
                // queues the echo, a header, two names, a blank line, a header, one name and "3
                // Found".
                terminalStringsQueue.Add(quantity + " Found");
            }
            #endregion
            #region help
            else if (command == "help")
            {
                terminalStringsQueue.Add("dir [name]: List files and folders.");
                terminalStringsQueue.Add("cls: Clears screen.");
            }
            #endregion
            #region cls
            else if (command == "cls")
            {
                // Clears both lists, including the echo just added, so the screen empties at once.
                terminalStringsQueue.Clear();
                terminalStringsToDisplay.Clear();
            }
            #endregion
            else
            {
                // Any other text is shown as its echo followed by this single line.
                terminalStringsQueue.Add("Invalid Command");
            }
        }

        /// <summary>
        /// Checks if the word should be included in the search, but does not include it, it matches any substring.
        /// </summary>
        /// <param name="i_sCommand">Word being searched for.</param>
        /// <param name="i_sName">Text where the check will be done.</param>
        /// <returns>True if the name should be included, false if it should not.</returns>
        private bool ShouldBeIncluded(string i_sCommand, string i_sName)
        {
            // Contains with an empty search term returns true, so an empty term matches every
            // non-empty name; an empty name never matches, even for an empty term.
            return i_sName.Length > 0 ? i_sName.Contains(i_sCommand) : false;
        }

        private bool PushCommand()
        {
            // Empty input is ignored and reported as unhandled; otherwise the text is run and the
            // input box is cleared for the next command.
            if (terminal.Value.Length > 0)
            {
                DoCommand(terminal.Value);
                terminal.Value = "";
                return true;
            }

            return false;
        }

        #endregion

        #region Tick

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // The terminal advances every frame, whichever credits state is active.
            TickTerminal(deltaTime);
        }

        private void TickTerminal(float deltaTime)
        {
            ParisInputType controllerType = menu.Ctrl.GetControllerType();

            // Lines are revealed one at a time: the timer starts at zero, so the first queued line
            // appears on the next tick and each later one 0.2 seconds after the previous; a
            // 20-line listing takes about 3.8 seconds.
            if (terminalStringsQueue.Count > 0)
            {
                terminalTimer -= deltaTime;

                if (terminalTimer <= 0.0f)
                {
                    terminalTimer = 0.2f;

                    terminalStringsToDisplay.Add(terminalStringsQueue[0]);
                    terminalStringsQueue.RemoveAt(0);

                    // Only the newest 16 lines are kept; the oldest are dropped from the front as
                    // new ones arrive.
                    while (terminalStringsToDisplay.Count > 16)
                    {
                        terminalStringsToDisplay.RemoveAt(0);
                    }
                }
            }
        }

        #endregion

        #region Render

        public override void Render()
        {
            base.Render();

            Renderer renderer = Renderer.Singleton;

            // Lines are drawn from newest to oldest, starting 26 pixels above the input box and
            // moving up 8 pixels each time, so the latest line sits just above the input and 16
            // lines span 128 pixels.
            Vector2 point = terminal.Position2D - new Vector2(0, 26f);
            for (int i = terminalStringsToDisplay.Count - 1; i >= 0; i--)
            {
                renderer.DrawText(TERMINAL_FONT, point, terminalStringsToDisplay[i], Color.White);
                point -= new Vector2(0, 8f);
            }


            RenderMainCredits();
            
        }

        /// <summary>
        /// Renders the Credits text and the current category and names.
        /// </summary>
        private void RenderMainCredits()
        {
            Color nameColor = Color.White;
            Color titleColor = HUDSubMenu.TEXT_COLOR_ORANGE;
            float alpha = 1f;

            // localTimer counts down from FADE_DURATION in both fade states, so alpha rises from 0
            // to 1 during FadeIn, falls from 1 to 0 during FadeOut and stays at 1 in Idle.
            // Example: 0.25 s into FadeIn the timer is 0.75, which gives alpha 0.25 and A = 63.
            if (fsm.IsInState((byte)States.FadeIn))
            {
                alpha = 1f - localTimer / FADE_DURATION;
            }
            else if (fsm.IsInState((byte)States.FadeOut))
            {
                alpha = localTimer / FADE_DURATION;
            }

            nameColor.A = (byte)(255.0f * alpha);
            titleColor.A = (byte)(255.0f * alpha);

            Renderer renderer = Renderer.Singleton;
            // The "CREDITS" heading is drawn in opaque white and does not fade.
            renderer.DrawTextAligned(CREDITS_FONT, CREDITS_POS, "CREDITS", Color.White, Renderer.Alignment.Center);

            Vector2 point = CATEGORY_POS;
            // The category title and each entry are stacked 13 pixels apart below CATEGORY_POS;
            // entries flagged as titles use the orange title color, and the others use white.
            renderer.DrawTextAligned(CREDITS_FONT, point, CreditsData.TEAM[currentNameCatefory].CategoryName, titleColor, Renderer.Alignment.Center);

            foreach (var nameInfo in CreditsData.TEAM[currentNameCatefory].Info)
            {
                point += NAME_OFFSET;
                renderer.DrawTextAligned(CREDITS_FONT, point, nameInfo.Name, nameInfo.Title ? titleColor : nameColor, Renderer.Alignment.Center);
            }
        }
        #endregion

        #region States

        /// <summary>
        /// State machine function. Modifies alpha up to 100%.
        /// </summary>
        public void StateFadeIn(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // Sets the countdown that RenderMainCredits reads to compute the rising alpha.
                    localTimer = FADE_DURATION;
                    break;
                case FSM.StateStep.Tick:
                    localTimer -= deltaTime;
                    if (localTimer <= 0.0f)
                    {
                        // Idle's Enter step then reloads localTimer with IDLE_DURATION.
                        fsm.ChangeState((byte)States.Idle);
                    }
                    break;
            }
        }

        /// <summary>
        /// State machine function.
        /// </summary>
        public void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // Holds the current category at full alpha for five seconds.
                    localTimer = IDLE_DURATION;
                    break;
                case FSM.StateStep.Tick:
                    localTimer -= deltaTime;
                    if (localTimer <= 0.0f)
                    {
                        fsm.ChangeState((byte)States.FadeOut);
                    }
                    break;
            }
        }

        /// <summary>
        /// State machine function. Lerps alpha to 0%.
        /// </summary>
        public void StateFadeOut(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    localTimer = FADE_DURATION;
                    break;
                case FSM.StateStep.Tick:
                    localTimer -= deltaTime;
                    if (localTimer <= 0.0f)
                    {
                        // Moves to the next TEAM category only once the text is fully faded out,
                        // and wraps to the first category after the last, so the categories loop
                        // for as long as the menu is open.
                        currentNameCatefory++;

                        if (currentNameCatefory >= CreditsData.TEAM.Length)
                        {
                            currentNameCatefory = 0;
                        }

                        fsm.ChangeState((byte)States.FadeIn);
                    }
                    break;
            }
        }
        #endregion

        #region Private types

        /// <summary>
        /// State machine states.
        /// </summary>
        private enum States
        {
            /// <summary>
            /// Values are cast to byte for the state machine calls; FadeIn, Idle and FadeOut follow
            /// one another in that order.
            /// </summary>
            FadeIn,
            Idle,
            FadeOut,

            Count
        }

        #endregion

        #region Constants

        /// <summary>
        /// Duration of the fade out and fade in.
        /// </summary>
        private const float FADE_DURATION = 1.0f;

        /// <summary>
        /// Duration of the time the idle state is active.
        /// </summary>
        private const float IDLE_DURATION = 5.0f;

        #endregion
    }
}
