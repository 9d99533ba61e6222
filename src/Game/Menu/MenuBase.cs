/*
 * A base screen for menus. Init finds the host player's controller, loads the menu layout from its
 * path unless a subclass has already set one, and initialises the state machine before AddStates
 * runs. Each tick runs the menu and the state machine, then turns at most one input into a call to
 * PressedUp, PressedDown, PressedLeft, PressedRight, Accept or Cancel, checked in that order. A
 * Cancel that returns true switches to the title screen; subclasses override these hooks to act on
 * input.
 */
using Microsoft.Xna.Framework;
using Paris.Engine.Context;
using Paris.Engine.System;
using Paris.Game.Controller;
using Paris.Game.Data;
using Paris.Game.Menu.Control;
using Paris.System.FSM;

namespace Paris.Game.Menu
{
    /// <summary>
    /// A menu screen: an optional menu layout, a state machine and the host player's controller, whose menu
    /// directions, Accept and Cancel it passes to the Pressed*/Accept/Cancel methods. Cancel returning true
    /// leaves the screen for the title screen.
    /// </summary>
    public class MenuBase : Context
    {
        private const string BACK_CONTEXT = "Paris.Game.Menu.TitleScreen";

        protected GameMenu menu;
        protected FSM fsm = new FSM();
        protected PlayerController controller;

        private ButtonDisplay buttonDisplay = new ButtonDisplay();
        private string menuPath;

        public MenuBase(MenuButtons i_buttons, string i_menuPath)
        {
            buttonDisplay.ActiveButtons = i_buttons;
            buttonDisplay.SetLocID(MenuButtons.Confirm, LocID.mnuConfirm);
            buttonDisplay.SetLocID(MenuButtons.Cancel, LocID.mnuBack);
            buttonDisplay.SetLocID(MenuButtons.Back, LocID.mnuHelp);
            menuPath = i_menuPath;
        }

        public override void Init()
        {
            base.Init();
            FindController();
            // A subclass may assign menu before this runs, which skips loading; an empty menuPath
            // gives a screen with no layout.
            if (menu == null && menuPath != "")
            {
                menu = ContextManager.Singleton.LoadContent<GameMenu>(menuPath);
            }
            if (menu != null)
            {
                // Keeps a controller already set on the menu and otherwise gives it the host's,
                // which is still null here when no host exists yet.
                menu.Ctrl = menu.Ctrl ?? controller;
                menu.Init();
            }
            // AddStates runs after fsm.Init, so subclasses add their states to an initialised
            // machine.
            fsm.Init();
            AddStates();
        }

        public override void Uninit()
        {
            base.Uninit();
            fsm.Uninit();
            if (menu != null)
            {
                menu.Uninit();
            }
        }

        private void FindController()
        {
            PlayerInfo host = PlayerManager.Singleton.HostPlayer;
            // A host whose controller is not a PlayerController leaves controller null, just as
            // having no host does, and the screen then ignores input.
            controller = host == null ? null : host.Controller as PlayerController;
            if (controller != null)
            {
                // The button hints follow the controller's button type; with no controller they
                // keep their default.
                buttonDisplay.ButtonType = controller.GetButtonType();
            }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            // Retries on each tick until a host with a PlayerController exists, and sets the
            // button type at that point.
            if (controller == null)
            {
                FindController();
            }
            if (menu != null)
            {
                menu.Tick(deltaTime);
            }
            fsm.Tick(deltaTime);

            if (controller == null)
            {
                return;
            }
            // Only the first match is handled each tick: vertical before horizontal, then Accept,
            // then MouseAccept, then Cancel; a diagonal of (X -1, Y 1) calls only PressedUp.
            Vector2 direction = controller.GetMenuDirection(true);
            if (direction.Y > 0)
            {
                PressedUp();
            }
            else if (direction.Y < 0)
            {
                PressedDown();
            }
            else if (direction.X < 0)
            {
                PressedLeft();
            }
            else if (direction.X > 0)
            {
                PressedRight();
            }
            else if (controller.Accept())
            {
                Accept(false);
            }
            else if (controller.MouseAccept())
            {
                Accept(true);
            }
            else if (controller.Cancel() && Cancel())
            {
                // Cancel() runs only after controller.Cancel() is true, because && short-circuits;
                // the default Cancel returns true, so a screen that keeps it always returns to the
                // title screen.
                ContextManager.Singleton.SwitchToContext(BACK_CONTEXT, MENU_TRANSITION_TIME, Color.Black);
            }
        }

        public override void Render()
        {
            base.Render();
            if (menu != null)
            {
                menu.Render();
            }
            fsm.Render();
            // Button hints are drawn last, over the menu and the states.
            buttonDisplay.Render();
        }

        protected virtual void AddStates()
        {
        }

        /// <summary>Returns true when the press was handled.</summary>
        protected virtual bool Accept(bool i_bMouseClick)
        {
            // The default ignores the press; Tick discards the returned value.
            return false;
        }

        /// <summary>Returns true to leave the screen.</summary>
        protected virtual bool Cancel()
        {
            return true;
        }

        protected virtual void PressedUp()
        {
        }

        protected virtual void PressedDown()
        {
        }

        protected virtual void PressedLeft()
        {
        }

        protected virtual void PressedRight()
        {
        }
    }
}
