// Stand-in for the missing Paris engine: BaseController, the base of a player's controller (game controllers override it).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.System.Input;

namespace Paris.Engine.Controller
{
    /// <summary>A controller with no input source: nothing is pressed, every direction is zero.</summary>
    public class BaseController
    {
        public virtual void Tick(float deltaTime)
        {
        }

        public virtual void SetController(ParisInputType i_iControllerType)
        {
        }

        public virtual ParisInputType GetControllerType()
        {
            return ParisInputType.NONE;
        }

        public virtual GamePadButtonType GetButtonType()
        {
            return GamePadButtonType.Keyboard;
        }

        public virtual bool Disconnected()
        {
            return false;
        }

        #region Directions

        public virtual Vector2 GetDirection(bool i_bGetMouseDelta)
        {
            return Vector2.Zero;
        }

        public virtual Vector2 GetSmoothDirection(bool i_bGetMouseDelta)
        {
            return Vector2.Zero;
        }

        /// <summary>Menu direction: held (default) or just pressed.</summary>
        public virtual Vector2 GetMenuDirection(bool i_bJust = false)
        {
            return Vector2.Zero;
        }

        public virtual Vector2 GetQuickItemDirection(bool i_bJust)
        {
            return Vector2.Zero;
        }

        public virtual Vector2 GetRightDirection()
        {
            return Vector2.Zero;
        }

        public virtual bool JustPressedUp()
        {
            return false;
        }

        public virtual bool JustPressedDown()
        {
            return false;
        }

        public virtual bool JustPressedLeft()
        {
            return false;
        }

        public virtual bool JustPressedRight()
        {
            return false;
        }

        #endregion

        #region Buttons

        public virtual bool Accept()
        {
            return false;
        }

        public virtual bool Cancel()
        {
            return false;
        }

        public virtual bool MouseAccept()
        {
            return false;
        }

        public virtual bool Overwrite()
        {
            return false;
        }

        public virtual bool PressedStart()
        {
            return false;
        }

        public virtual bool FlipPageLeft(bool i_bHold)
        {
            return false;
        }

        public virtual bool FlipPageRight(bool i_bHold)
        {
            return false;
        }

        #endregion
    }
}
