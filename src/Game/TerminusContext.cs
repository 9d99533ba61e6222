/*
 * Runs the Terminus level. Init resets the level info, loads the scene through the base class,
 * creates a pool of four fuel tanks, places the bus in its lane with a player spawner at the same
 * point, and attaches both HUDs to the scene camera, creating a camera if the scene has none. Each
 * level tick passes on to both HUDs, and rendering wraps the scene with MainHUD drawn under it and
 * both HUDs over it.
 */
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.Game.HUD;

namespace Paris.Game
{
    /// <summary>
    /// The Terminus level: the bus on a road of lanes, the level HUD (MainHUD) and the bus gauges (BusHUD).
    /// </summary>
    public class TerminusContext : SPGameContext
    {
        /// <summary>Y of each lane of the road, top to bottom.</summary>
        public static readonly float[] LANES = new float[] { 206.0f, 228.0f, 250.0f };

        private const string SCENE = "2d\\Level\\Scene2d\\Terminus\\Terminus";
        private const string FUEL_TANK = "FuelTank";
        private const float BUS_X = 64.0f;

        private MainHUD mainHUD;
        private BusHUD busHUD;

        protected override string ScenePath
        {
            get { return SCENE; }
        }

        public override void Init()
        {
            GameInfo.Singleton.ResetLevel();
            base.Init();

            GameObjectPoolManager.Singleton.AddPool(FUEL_TANK, 4);

            Bus bus = new Bus();
            // Lane indexes LANES, so it must be 0 to 2; lane 1 puts the bus at (64, 228).
            bus.Position = new Vector3(BUS_X, LANES[bus.Lane], 0);
            AddToScene(bus);
            AddToScene(new PlayerSpawner { Position = bus.Position });

            GameCamera2d camera = scene.CurrentCamera;
            if (camera == null)
            {
                camera = new GameCamera2d();
                AddToScene(camera);
            }

            mainHUD = new MainHUD();
            mainHUD.AttachedCam = camera;
            // Only mainHUD becomes the scene's HUD; this class ticks and renders busHUD itself.
            scene.HUD = mainHUD;
            mainHUD.Init();

            busHUD = new BusHUD();
            busHUD.AttachedCam = camera;
            busHUD.Init();
        }

        public override void Uninit()
        {
            base.Uninit();
            mainHUD.Uninit();
            busHUD.Uninit();
        }

        private void AddToScene(GameObject2d i_object)
        {
            scene.Playfield.GOLayer.AddGameObject(i_object);
            i_object.Init();
            // Each object is added to the game-object layer first, then initialised and reset in
            // that order.
            i_object.Reset();
        }

        protected override void TickLevel(float deltaTime)
        {
            base.TickLevel(deltaTime);
            mainHUD.Tick(deltaTime);
            busHUD.Tick(deltaTime);
        }

        protected override void RenderLevel()
        {
            // MainHUD's under-game layer is drawn before the scene; both overlays come after it,
            // with the bus gauges on top.
            mainHUD.RenderUnderGame();
            base.RenderLevel();
            mainHUD.RenderMainHUDForCamera();
            busHUD.RenderMainHUDForCamera();
        }

        /// <summary>Spawns a pool object at the far end of a random lane.</summary>
        public void SpawnItemInRandomLane(string i_template)
        {
            // The spawn X is GAME_SCREENSIZE.X, 480, the screen's width, so objects appear at its
            // right edge; GetRandom gets 0 and LANES.Length - 1, which is 2.
            float lane = LANES[ParisMath.GetRandom(0, LANES.Length - 1)];
            GameObjectPoolManager.Singleton.SpawnObject(i_template, new Vector3(Constants.GAME_SCREENSIZE.X, lane, 0));
        }
    }
}
