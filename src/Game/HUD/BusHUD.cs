/*
 * Adds a menu layer to the base game HUD. Init loads a GameMenu from content, and each tick and
 * camera HUD render forwards to that menu after the base class has run. Init must therefore run
 * before either Tick or RenderMainHUDForCamera.
 */
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Scene.HUD;

namespace Paris.Game.HUD
{
    class BusHUD : GameHUD
    {
        GameMenu m_menu;
        float m_fSpeed;

        public override void Init()
        {
            base.Init();
            m_menu = ContextManager.Singleton.LoadContent<GameMenu>("Menu/Project/BusHUD");
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            m_menu.Tick(deltaTime);
        }

        public override void RenderMainHUDForCamera()
        {
            base.RenderMainHUDForCamera();

            m_menu.Render();
        }
    }
}
