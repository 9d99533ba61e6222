/*
 * Base class for HUD sub-menus. It holds an optional GameMenu layout, a Yes/No confirm dialog
 * looked up by name in that layout, an FSM that subclasses fill through AddStates, and an
 * on-screen button legend. Tick turns the owning player's controller input into calls to virtual
 * handlers, with auto-repeat for held directions. The default handlers do nothing or return false,
 * so subclasses override the ones they use. A subclass must set menu before Init for the layout
 * and confirm dialog to be set up; Show then assigns the player and hides every layout object.
 */
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics;
using Paris.Engine.Menu;
using Paris.Game.Actor;
using Paris.Engine.Controller;
using Paris.Engine.Scene.HUD;
using Paris.Game.Menu.Control;
using Paris.System;
using Paris.System.FSM;
using Microsoft.Xna.Framework;
using Paris.Game.Controller;
using Paris.Engine.Menu.Control;
using Paris.Engine.System;
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Game.HUD.SubMenu
{
	public class HUDSubMenu : ParisObject
	{
		public static readonly Color		TEXT_COLOR = new Color(255, 255, 255);
		public static readonly Color		TEXT_COLOR_BLUE = new Color(0, 206, 255);
		public static readonly Color		TEXT_COLOR_GREYED = new Color(115, 115, 115);
		public static readonly Color		TEXT_COLOR_RED = new Color(255, 0, 0);
		public static readonly Color		TEXT_COLOR_GREEN = new Color(0, 255, 111);
		public static readonly Color		TEXT_COLOR_ORANGE = new Color(255, 166, 0);
		public static readonly Color		TEXT_COLOR_YELLOW = new Color(253, 255, 166);
		protected static readonly Vector2	DROP_SHADOW_OFFSET = new Vector2(1, 1);
		protected static readonly Color		DROP_SHADOW_COLOR = new Color(0, 0, 0);

		protected static readonly Vector2	WINDOW_TITLE_OFFSET = new Vector2(16, 0);
		protected static readonly Vector2	ARROW_OFFSET = new Vector2(70, -5);
		protected static readonly Vector2	CONFIRM_SELECTION_LIST_OFFSET = new Vector2(48, 0);
		protected static readonly Vector2	MAIN_WINDOW_MENU_SELECTION_OFFSET = new Vector2(0, 16);
		protected static readonly Vector2	MAIN_WINDOW_MENU_CURSOR_OFFSET = new Vector2(-13, 3);

		protected const string				LIST_ARROW = "Menu\\Generic\\ListArrow";
		protected const string				MAIN_WINDOW_MENU_CURSOR = "2d\\Animations\\Menu\\Cursor\\Cursor";

		protected GameMenu					menu = null;

		protected Player					player = null;
		/// <summary>
		/// Names looked up in the layout; either may be absent, leaving the field null.
		/// </summary>
		private const string				CONFIRM_WINDOW = "ConfirmWindow";
		private const string				CONFIRM_SELECTION = "ConfirmSelection";
		protected SelectionMenuControl		confirmSelection = null;
		protected MenuTextureControl		confirmWindow = null;
		protected FSM						fsm = new FSM();

		protected ButtonDisplay				buttonDisplay = new ButtonDisplay();

		protected MenuButtons ActiveButtons
		{
			get
			{
				return buttonDisplay.ActiveButtons;
			}
			set
			{
				buttonDisplay.ActiveButtons = value;
			}
		}

		public override void Init()
		{
			base.Init();

			// Legend icons start from the first player's controller type, if any player exists;
			// Show updates them for the player being shown.
			if (PlayerManager.Singleton.Players.Count > 0)
			{
				buttonDisplay.ButtonType = PlayerManager.Singleton.Players[0].Controller.GetButtonType();
			}

			// The FSM is initialised before AddStates, so subclass states are added to a machine
			// that is already set up.
			fsm.Init();
			AddStates();

			buttonDisplay.SetLocID(MenuButtons.Confirm, Data.LocID.mnuConfirm);
			buttonDisplay.SetLocID(MenuButtons.Cancel, Data.LocID.mnuBack);
			buttonDisplay.SetLocID(MenuButtons.Back, Data.LocID.mnuHelp);

			if (menu != null)
			{
				menu.Init();
				confirmWindow = (MenuTextureControl)menu.GetGameObjectByName(CONFIRM_WINDOW);
				confirmSelection = (SelectionMenuControl)menu.GetGameObjectByName(CONFIRM_SELECTION);
				
				if (confirmSelection != null)
				{
					// Yes is added before No, so it is the first entry in the selection.
					Game.Menu.Control.TextSelectionItem yesItem = new Game.Menu.Control.TextSelectionItem(Data.LocID.mnuYes, 0, TEXT_COLOR, TEXT_COLOR, TEXT_COLOR);
					yesItem.Case = Paris.Menu.TextCase.Uppercase;
					confirmSelection.Add(yesItem);

					Game.Menu.Control.TextSelectionItem noItem = new Game.Menu.Control.TextSelectionItem(Data.LocID.mnuNo, 0, TEXT_COLOR, TEXT_COLOR, TEXT_COLOR);
					noItem.Case = Paris.Menu.TextCase.Uppercase;
					confirmSelection.Add(noItem);
				}
			}
		}

		/// <summary>
		/// Hides every layout object after the reset, as Show does, leaving subclasses to reveal
		/// what they need.
		/// </summary>
		public virtual void Reset()
		{
			if (menu != null)
			{
				menu.Reset();
				foreach (MenuObject obj in menu.ObjectList)
				{
					obj.Visible = false;
				}
			}
		}

		protected void MoveConfirmDialog(Vector2 i_vNewPos)
		{
			// Keeps the selection's offset from the window. With the window at (100,50) and the
			// selection at (148,50), moving to (200,80) puts the selection at (248,80). Both
			// controls must be present.
			Vector2 parentOffset = confirmSelection.Position2D - confirmWindow.Position2D;
			confirmWindow.Position2D = i_vNewPos;
			confirmSelection.Position2D = i_vNewPos + parentOffset;
		}

		public virtual void Show(Player i_player)
		{
			player = i_player;

			if (menu != null)
			{
				foreach (MenuObject obj in menu.ObjectList)
				{
					obj.Visible = false;
				}
				menu.Ctrl = i_player.Controller;

				// With no controller, the previous button type is kept.
				if (i_player.Controller != null)
				{
					buttonDisplay.ButtonType = i_player.Controller.GetButtonType();
				}
			}
		}

		public virtual void Close()
		{
		}

		protected virtual void AddStates()
		{
		}

		public virtual bool GoBack()
		{
			return false;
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
		
		/// <summary>
		/// Repeat timing for held directions. A fresh press fires at once and sets the counter to
		/// -0.25, so the first repeat needs 0.41 s of holding; each later repeat resets the counter
		/// to 0 and fires every 0.16 s.
		/// </summary>
		const float				INITDELAY = -0.25f;
		const float				SCROLLDELAY = 0.16f;
		Vector2 previousDir = Vector2.Zero;
		float holdUpCounter = 0.0f;
		float holdDownCounter = 0.0f;
		float holdLeftCounter = 0.0f;
		float holdRightCounter = 0.0f;

		public virtual void Tick(Player i_owner, float deltaTime)
		{
			// The FSM ticks even without an owner; the menu and input are handled only when an
			// owner is given.
			fsm.Tick(deltaTime);
			
			if (i_owner != null)
			{
				Paris.Game.Controller.MainController controller = i_owner.Controller;
				if (menu != null)
				{
					menu.Tick(deltaTime);
				}
				if (controller != null)
				{
					Vector2 v = controller.GetMenuDirection();

					//Get Repeated Directions
					if (v.Y > 0 && previousDir.Y > 0)
					{
						holdUpCounter += deltaTime;
					}
					else
					{
						holdUpCounter = 0;
					}
					
					if (v.Y < 0 && previousDir.Y < 0)
					{
						holdDownCounter += deltaTime;
					}
					else
					{
						holdDownCounter = 0;
					}

					if (v.X < 0 && previousDir.X < 0)
					{
						holdLeftCounter += deltaTime;
					}
					else
					{
						holdLeftCounter = 0;
					}

					if (v.X > 0 && previousDir.X > 0)
					{
						holdRightCounter += deltaTime;
					}
					else
					{
						holdRightCounter = 0;
					}

					// Stored so the next tick can tell whether the direction was held across
					// ticks.
					previousDir = v;

					Vector2 vTrigger = controller.GetMenuDirection(true);
					// At most one action per tick, in priority order: up, down, left, right,
					// Accept, Cancel, page flips, then Help.
					if (vTrigger.Y > 0 || holdUpCounter >= SCROLLDELAY)
					{
						PressedUp();
						if (holdUpCounter <= 0)
						{
							holdUpCounter = INITDELAY;
						}
						else
						{
							holdUpCounter = 0;
						}
					}
					else if (vTrigger.Y < 0 || holdDownCounter >= SCROLLDELAY)
					{
						PressedDown();
						if (holdDownCounter <= 0)
						{
							holdDownCounter = INITDELAY;
						}
						else
						{
							holdDownCounter = 0;
						}
					}
					else if (vTrigger.X < 0 || holdLeftCounter >= SCROLLDELAY)
					{
						PressedLeft();
						if (holdLeftCounter <= 0)
						{
							holdLeftCounter = INITDELAY;
						}
						else
						{
							holdLeftCounter = 0;
						}
					}
					else if (vTrigger.X > 0 || holdRightCounter >= SCROLLDELAY)
					{
						PressedRight();
						if (holdRightCounter <= 0)
						{
							holdRightCounter = INITDELAY;
						}
						else
						{
							holdRightCounter = 0;
						}
					}
					else if (controller.Accept())
					{
						if (Accept())
						{
							return;
						}
					}
					else if (controller.Cancel())
					{
						if (Cancel())
						{
							return;
						}
					}
					else if (controller.FlipPageLeft(true))
					{
						if (FlipPageLeft())
						{
							return;
						}
					}
					else if (controller.FlipPageRight(true))
					{
						if (FlipPageRight())
						{
							return;
						}
					}	
					else if (controller.Help())
					{
						Help();
					}
				}
			}
		}

		/// <summary>
		/// The button legend draws last, after the layout and the FSM.
		/// </summary>
		public virtual void Render()
		{
			if (menu != null)
			{
				menu.Render();
			}
			fsm.Render();
			buttonDisplay.Render();
		}
		/// <summary>
		/// Hook for drawing over the drapes; the default draws nothing.
		/// </summary>
		public virtual void RenderOverDrapes()
		{
		}
		/// <summary>
		/// Direction handlers called from Tick, including auto-repeats; the defaults do nothing.
		/// </summary>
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
		/// <summary>
		/// Returns true when the press was handled; the defaults return false.
		/// </summary>
		protected virtual bool Accept()
		{
			return false;
		}
		protected virtual bool Cancel()
		{
			return false;
		}
		protected virtual void Help()
		{
		}
		protected virtual bool FlipPageLeft()
		{
			return false;
		}
		protected virtual bool FlipPageRight()
		{
			return false;
		}
	}
}
