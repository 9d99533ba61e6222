/*
 * Answers menu queries for one input type by asking the shared InputManager, and maps confirm and
 * cancel to Enter and Escape on the keyboard or to pad buttons.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.System.Input;

namespace Paris.Game.Controller
{
	public class MenuController
	{
		private ParisInputType controllerType;
		/// <summary>
		/// Starts true; the class only stores it for callers.
		/// </summary>
		private bool available = true;

		public MenuController(ParisInputType i_controllerType)
		{
			controllerType = i_controllerType;
		}

		public bool Available
		{
			get { return available; }
			set { available = value; }
		}

		public Vector2 GetDirection()
		{
			return InputManager.Singleton.GetDirection(controllerType, false);
		}

		public Vector2 GetNewDirection()
		{
			return InputManager.Singleton.GetDirectionJustPressed(controllerType);
		}

		public bool Select()
		{
			if (controllerType == ParisInputType.Keyboard)
				return InputManager.Singleton.IsKeyJustPressed(Keys.Enter);
			// Input types numbered 0 to 3 are read as gamepad indices; confirm is A or Start.
			if ((int)controllerType >= 0 && (int)controllerType <= 3)
				return
					InputManager.Singleton.IsButtonJustPressed((int)controllerType, Buttons.A) ||
					InputManager.Singleton.IsButtonJustPressed((int)controllerType, Buttons.Start);
			// Any other input type never confirms.
			return false;
		}

		public bool Back()
		{
			if (controllerType == ParisInputType.Keyboard)
				return InputManager.Singleton.IsKeyJustPressed(Keys.Escape);
			// Cancel on a pad is B or Back.
			if ((int)controllerType >= 0 && (int)controllerType <= 3)
				return
					InputManager.Singleton.IsButtonJustPressed((int)controllerType, Buttons.B) ||
					InputManager.Singleton.IsButtonJustPressed((int)controllerType, Buttons.Back);
			return false;
		}
	}
}
