// Stand-in for the missing Paris engine: GameObject2d, an object of a scene (position, activity, boxes, hits, messages).
using System;
using Microsoft.Xna.Framework;
using Paris.Damage;
using Paris.Engine.Physic;

namespace Paris.Engine
{
    public class GameObject2d : Graphics.Playfield.GameObject
    {
        /// <summary>Width and height of a sector of the level, in pixels (see sectorPos).</summary>
        public const int SECTOR_SIZE = 512;

        private const int HIT_MEMORY_SIZE = 10;

        private Vector3 position;
        private readonly int[] processedHits = new int[HIT_MEMORY_SIZE];
        private int nextHit;

        public string Name { get; set; }

        public virtual bool Active { get; set; } = true;

        /// <summary>Whether Reset makes the object active.</summary>
        public bool StartActive { get; set; } = true;

        public bool Initialized { get; private set; }

        /// <summary>Selected in the level editor.</summary>
        public bool Selected { get; set; }

        public virtual Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector2 Position2D
        {
            get { return new Vector2(Position.X, Position.Y); }
            set { Position = new Vector3(value, Position.Z); }
        }

        /// <summary>The sector (SECTOR_SIZE square) of the level the object is in.</summary>
        public Vector2 sectorPos
        {
            get { return new Vector2((float)Math.Floor(Position.X / SECTOR_SIZE), (float)Math.Floor(Position.Y / SECTOR_SIZE)); }
        }

        public virtual GameRenderPriority.GamePriority GamePriority
        {
            get { return default(GameRenderPriority.GamePriority); }
        }

        /// <summary>Damage dealt to the objects the attack box touches.</summary>
        public DamageInfo attackBoxDmgInfo { get; set; }

        public override void Init()
        {
            Initialized = true;
        }

        public virtual void Reset()
        {
            Active = StartActive;
            Array.Clear(processedHits);
        }

        public virtual void Tick(float deltaTime)
        {
        }

        /// <summary>Called after the scene moved the bodies.</summary>
        public virtual void PostTick(float deltaTime)
        {
        }

        public virtual void Render()
        {
        }

        public virtual void RenderDebug()
        {
        }

        public virtual void RenderEditor()
        {
        }

        public virtual void RenderMinimap(Rectangle zone, float scale)
        {
        }

        public virtual float GetRenderPriority()
        {
            return (float)GamePriority;
        }

        public Vector2 GetMinimapConvertedPos(float scale)
        {
            return Position2D * scale;
        }

        public virtual Rectangle GetVisibilityZone()
        {
            return new Rectangle((int)Position.X, (int)Position.Y, 0, 0);
        }

        public virtual Rectangle GetSelectionZone()
        {
            return GetVisibilityZone();
        }

        public virtual Vector2 GetHookPoint()
        {
            return Position2D;
        }

        /// <summary>Editor icon; null when the object has none.</summary>
        public virtual string GetEditorTexture()
        {
            return null;
        }

        /// <summary>Editor link of a property to a point or an object; true when the property was edited.</summary>
        public virtual bool EditProperty(string propertyName, Vector2 mousePos, GameObjectHandle linkedObject)
        {
            return false;
        }

        /// <summary>World box that hurts the objects it touches (see attackBoxDmgInfo).</summary>
        public virtual Rectangle GetAttackBox()
        {
            return Rectangle.Empty;
        }

        public virtual CollisionMask GetAttackBoxType()
        {
            return CollisionMask.None;
        }

        /// <summary>World box where attacks hurt the object.</summary>
        public virtual Rectangle GetVulnerabilityBox()
        {
            return Rectangle.Empty;
        }

        public virtual CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.None;
        }

        /// <summary>Take the damage of an attack box; true when it was taken.</summary>
        public virtual bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            return false;
        }

        /// <summary>The attack box hurt attackee.</summary>
        public virtual void AttackBoxCollided(GameObject2d attackee)
        {
        }

        /// <summary>The body of this object touched bodyContact.</summary>
        public virtual bool OnCollision(RigidBody bodyContact)
        {
            return false;
        }

        public virtual void PostCollision(RigidBody contact)
        {
        }

        public bool HitAlreadyProcessed(int damageID)
        {
            return Array.IndexOf(processedHits, damageID) >= 0;
        }

        public void AddHitToProcessed(int damageID)
        {
            processedHits[nextHit] = damageID;
            nextHit = (nextHit + 1) % HIT_MEMORY_SIZE;
        }
    }

    /// <summary>Scope of an object property in the level editor.</summary>
    public class GameObjectAttributes : Attribute
    {
        public enum PropertyScope
        {
            Class,
            OnlyClass,
            Instance,
            OnlyInstance,
            Global,
            FX,
            This,
            EntityOnly,
        }

        public GameObjectAttributes(PropertyScope scope)
        {
        }
    }

    /// <summary>Editor file picker of a property: folder and filter.</summary>
    public class FilePath : Attribute
    {
        public FilePath(string folder, string filter)
        {
        }
    }

    public static class RectangleExtensions
    {
        public static int Surface(this Rectangle r)
        {
            return r.Width * r.Height;
        }
    }
}
