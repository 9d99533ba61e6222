// Stand-in for the missing Paris engine: base class of the game's contexts (screens), run by ContextManager.
using Microsoft.Xna.Framework;

namespace Paris.Engine.Context
{
    /// <summary>Init and Uninit (inherited from ParisObject) run when ContextManager switches to and away from the context.</summary>
    public class Context : ParisObject
    {
        /// <summary>Duration of a fade between menus, in seconds.</summary>
        public const float MENU_TRANSITION_TIME = 1.0f;

        /// <summary>Colour the screen is filled with before the context renders.</summary>
        public virtual Color ClearColor
        {
            get { return Color.Black; }
        }

        public virtual void Tick(float deltaTime)
        {
        }

        public virtual void Render()
        {
        }
    }
}
