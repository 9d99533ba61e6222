// Stand-in for the missing Paris engine: GameHUD, the base of a level's HUD (the scene ticks it and renders it
// under the game view and over each camera's view).
using Paris.Engine.Scene;

namespace Paris.Engine.Scene.HUD
{
    public class GameHUD : ParisObject
    {
        /// <summary>The camera this HUD is drawn for.</summary>
        public GameCamera2d AttachedCam { get; set; }

        public virtual void Tick(float deltaTime)
        {
        }

        public virtual void RenderUnderGame()
        {
        }

        public virtual void RenderMainHUDForCamera()
        {
        }
    }
}
