// Stand-in for the missing Paris engine: Scene2d (a level: its objects, cameras, collisions and hit pause), GameCamera2d and the damage numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.Xna.Framework;
using Paris.Engine.GameObject;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
using Paris.Engine.Scene.HUD;

namespace Paris.Engine.Scene
{
    /// <summary>
    /// A level. Its file is Content/&lt;path&gt;.json: {"Objects": [object data as in GameObjectPoolManager, e.g.
    /// {"Type": "Paris.Game.Actor.NPC", "Position": {"X": 10, "Y": 20, "Z": 0}}], any other key: a property of the
    /// scene, e.g. "TypeOfLevel": "Hub"}. A scene with no file is an empty level.
    /// </summary>
    public class Scene2d
    {
        public enum LevelType
        {
            NORMAL_PLAY,
            Hub,
            Multi,
            MainMenu,
        }

        public static Scene2d Active { get; set; }

        public string PlayfieldPath { get; private set; }
        public LevelType TypeOfLevel { get; set; }
        public Playfield2d Playfield { get; } = new Playfield2d();
        public CollisionManager CollisionManager { get; }
        public DamageDisplay DmgDisplay { get; } = new DamageDisplay();

        /// <summary>Colour flashed over the scene; its alpha is 0 when there is no flash.</summary>
        public Color FlashColor { get; set; } = Color.Transparent;

        /// <summary>The level's HUD, hosted by the level's context.</summary>
        public GameHUD HUD { get; set; }

        public AnimatedGameObject PlayerSpawner { get; set; }

        /// <summary>Hit pause: for PauseDuration seconds the scene runs at PauseSpeedRatio of its speed.</summary>
        public float PauseDuration { get; set; }
        public float PauseSpeedRatio { get; set; }

        public List<GameObjectLayer.GameObjectData> GameObject2dList
        {
            get { return Playfield.GOLayer.Objects; }
        }

        /// <summary>The first active camera of the scene.</summary>
        public GameCamera2d CurrentCamera
        {
            get { return GetGameObjectsOfType<GameCamera2d>().FirstOrDefault(c => c.Active); }
        }

        /// <summary>Load the scene and make it the active one (its objects inited and reset).</summary>
        public static Scene2d Load(string path)
        {
            Scene2d scene = new Scene2d(path);
            scene.Init();
            return scene;
        }

        private Scene2d(string path)
        {
            PlayfieldPath = path;
            CollisionManager = new CollisionManager(Playfield.GOLayer);
            string file = Path.Combine(AppContext.BaseDirectory, "Content", path.Replace('\\', '/') + ".json");
            if (File.Exists(file))
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    GameObjectPoolManager.Apply(this, doc.RootElement);
                    if (doc.RootElement.TryGetProperty("Objects", out JsonElement objects))
                    {
                        foreach (JsonElement data in objects.EnumerateArray())
                        {
                            GameObject2d obj = GameObjectPoolManager.Create(data);
                            if (obj != null)
                            {
                                Playfield.GOLayer.AddGameObject(obj);
                            }
                        }
                    }
                }
            }
        }

        public List<T> GetGameObjectsOfType<T>()
        {
            return GameObject2dList.Select(d => d.gameObject).OfType<T>().ToList();
        }

        private void Init()
        {
            Active = this;
            foreach (GameObject2d obj in Objects())
            {
                obj.Init();
            }
            foreach (GameObject2d obj in Objects())
            {
                obj.Reset();
            }
        }

        public void Uninit()
        {
            foreach (GameObject2d obj in Objects())
            {
                obj.Uninit();
            }
            GameObjectPoolManager.Singleton.Clear();
            if (Active == this)
            {
                Active = null;
            }
        }

        public void Tick(float deltaTime)
        {
            if (PauseDuration > 0)
            {
                PauseDuration -= deltaTime;
                deltaTime *= PauseSpeedRatio;
            }
            foreach (GameObject2d obj in Objects().Where(o => o.Active))
            {
                obj.Tick(deltaTime);
            }
            CollisionManager.Step(deltaTime);
            foreach (GameObject2d obj in Objects().Where(o => o.Active))
            {
                obj.PostTick(deltaTime);
            }
            DmgDisplay.Tick(deltaTime);
        }

        /// <summary>Draw the active objects by render priority, then the damage numbers, moved by the camera's shake.</summary>
        public void Render()
        {
            GameCamera2d camera = CurrentCamera;
            Renderer.Singleton.SetOffset(camera == null ? Vector2.Zero : camera.ShakeOffset);
            foreach (GameObject2d obj in Objects().Where(o => o.Active).OrderBy(o => o.GetRenderPriority()))
            {
                obj.Render();
            }
            DmgDisplay.Render();
            Renderer.Singleton.SetOffset(Vector2.Zero);
        }

        /// <summary>Shake the active cameras that are within range of position.</summary>
        public void ApplyGeneralCameraShakeInRange(Vector2 position, int range, Vector2 amplitude, float duration)
        {
            foreach (GameCamera2d camera in GetGameObjectsOfType<GameCamera2d>())
            {
                if (camera.Active && Vector2.Distance(camera.Position2D, position) <= range)
                {
                    camera.ApplyCameraShake(amplitude, duration);
                }
            }
        }

        private GameObject2d[] Objects()
        {
            return GameObject2dList.Select(d => d.gameObject).ToArray();
        }
    }

    /// <summary>Damage numbers that rise over the scene for a second.</summary>
    public class DamageDisplay
    {
        private const float DURATION = 1.0f;
        private const float RISE_SPEED = 20.0f;

        private class Entry
        {
            public int Font;
            public Vector2 Position;
            public string Text;
            public Color Color;
            public float Time;
        }

        private readonly List<Entry> entries = new List<Entry>();

        public void Add(int playerID, int font, Vector2 position, int damage, Color color)
        {
            entries.Add(new Entry { Font = font, Position = position, Text = damage.ToString(), Color = color, Time = DURATION });
        }

        internal void Tick(float deltaTime)
        {
            foreach (Entry entry in entries)
            {
                entry.Time -= deltaTime;
                entry.Position.Y -= RISE_SPEED * deltaTime;
            }
            entries.RemoveAll(e => e.Time <= 0);
        }

        internal void Render()
        {
            foreach (Entry entry in entries)
            {
                Renderer.Singleton.DrawText(entry.Font, entry.Position, entry.Text, entry.Color);
            }
        }
    }

    /// <summary>Fades a camera's view to a colour.</summary>
    public class Fader
    {
        private float duration;

        /// <summary>0 = clear, 1 = fully the fade colour.</summary>
        public float Amount { get; private set; }

        public void StartFade(float duration, Color color)
        {
            this.duration = duration;
            Amount = duration <= 0 ? 1 : 0;
        }

        internal void Tick(float deltaTime)
        {
            if (duration > 0 && Amount < 1)
            {
                Amount = Math.Min(1, Amount + deltaTime / duration);
            }
        }
    }

    public class GameCamera2d : GameObject2d
    {
        private Vector2 shakeAmplitude;
        private float shakeDuration;
        private float shakeTime;
        private readonly Random random = new Random();

        public Fader Fader { get; } = new Fader();

        /// <summary>The HUD drawn for this camera.</summary>
        public GameHUD HUD { get; set; }

        /// <summary>The camera must keep the actors it follows in view.</summary>
        public bool MustFrameActor { get; set; }

        /// <summary>The camera starts faded out (see Fader).</summary>
        public bool StartFadedOut { get; set; }

        public List<Actor2d> Follows { get; } = new List<Actor2d>();

        /// <summary>Current shake offset of the view.</summary>
        public Vector2 ShakeOffset { get; private set; }

        public void RemoveFollow(Actor2d actor)
        {
            Follows.Remove(actor);
        }

        /// <summary>Shake the view by up to amplitude, fading out over duration seconds.</summary>
        public void ApplyCameraShake(Vector2 amplitude, float duration)
        {
            shakeAmplitude = amplitude;
            shakeDuration = duration;
            shakeTime = duration;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            Fader.Tick(deltaTime);
            shakeTime = Math.Max(0, shakeTime - deltaTime);
            float strength = shakeDuration > 0 ? shakeTime / shakeDuration : 0;
            ShakeOffset = shakeAmplitude * strength * new Vector2((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1);
        }
    }
}
