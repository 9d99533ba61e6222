using Microsoft.Xna.Framework;
using Paris.Engine.Context;
using Paris.Engine.Scene;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.HUD.SubMenu;

namespace Paris
{
    /// <summary>
    /// A single-player level: runs its scene, and opens the pause menu (StartMenu) for the player whose controller
    /// presses Pause, ticking and rendering the menu instead of the level while it is shown.
    /// </summary>
    public class SPGameContext : Context
    {
        protected Scene2d scene;

        private StartMenu startMenu;
        private Player menuOwner;
        private string scenePath;

        public SPGameContext()
        {
        }

        public SPGameContext(string i_scenePath)
        {
            scenePath = i_scenePath;
        }

        /// <summary>The scene of the level: the scene path it was opened with, else the current planet's environment.</summary>
        protected virtual string ScenePath
        {
            get
            {
                GameInfo info = GameInfo.Singleton;
                return scenePath ?? "2d\\Level\\Scene2d\\Planets\\" + info.Planets[info.CurrentPlanetID].Environment;
            }
        }

        public override void Init()
        {
            base.Init();
            scene = Scene2d.Load(ScenePath);
            startMenu = new StartMenu();
            startMenu.Init();
        }

        public override void Uninit()
        {
            base.Uninit();
            startMenu.Uninit();
            scene.Uninit();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            if (menuOwner != null)
            {
                startMenu.Tick(menuOwner, deltaTime);
                if (startMenu.GoBack())
                {
                    menuOwner = null;
                }
                return;
            }

            TickLevel(deltaTime);

            PlayerSpawner spawner = scene.PlayerSpawner as PlayerSpawner;
            if (spawner != null)
            {
                foreach (Player player in spawner.Players)
                {
                    if (player.Controller != null && player.Controller.Pause())
                    {
                        menuOwner = player;
                        startMenu.Show(player);
                        break;
                    }
                }
            }
        }

        /// <summary>Runs the level for one step (not while the pause menu is shown).</summary>
        protected virtual void TickLevel(float deltaTime)
        {
            scene.Tick(deltaTime);
        }

        /// <summary>Draws the level (under the pause menu).</summary>
        protected virtual void RenderLevel()
        {
            scene.Render();
        }

        public override void Render()
        {
            base.Render();
            RenderLevel();
            if (menuOwner != null)
            {
                startMenu.Render();
            }
        }
    }
}
