// Stand-in for the missing Paris engine: rigid bodies (position, box, velocity), collision masks and the scene's collision pass.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics.Playfield;

namespace Paris.Engine.Physic
{
    [Flags]
    public enum CollisionMask
    {
        None = 0,
        TRIGGER = 1 << 0,
        ENEMY = 1 << 1,
        HERO = 1 << 2,
        VULNERABLE = 1 << 3,
        BULLET = 1 << 4,
        AI_WALL = 1 << 5,
        AngelCollider = 1 << 6,
        AngelSphere = 1 << 7,
        Static = 1 << 8,
        Special = 1 << 9,
        AnimatedEnemy = 1 << 10,
        PlayerAttack = 1 << 11,
        Platform = 1 << 12,
        Hazard = 1 << 13,
        IgnoreCollision = 1 << 14,
        ExplosionNoDmg = 1 << 15,
        TILE = 1 << 16,
        DAMAGE_VS_VULNERABLE = 1 << 17,
        LIMITS = 1 << 18,
        ActorObject = 1 << 19,
        Helper = 1 << 20,
        Fixed = 1 << 21,
        Playfield = 1 << 22,
    }

    /// <summary>Kinds of playfield tiles (the stand-in's scenes have no tiles).</summary>
    [Flags]
    public enum PlayfieldMask
    {
        None = 0,
        Complicated = 1 << 0,
        NeedsInstance = 1 << 1,
        Hookshot = 1 << 2,
        Throughable = 1 << 3,
        IgnoreWidthCheck = 1 << 4,
        IgnoreCollision = 1 << 5,
        IgnoreOutsideWorld = 1 << 6,
        FIELD = 1 << 7,
        LASER_WALL = 1 << 8,
        PIT = 1 << 9,
        Collidable = 1 << 10,
        Full = ~0,
    }

    [Flags]
    public enum DirectionTests
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
    }

    public interface IObjectWithBodyComponent
    {
        RigidBody BodyComponent { get; }
    }

    /// <summary>Velocity of a body: Speed goes to MaxSpeed by Acceleration per second on each axis (at once where Acceleration is 0).</summary>
    public class Displacement
    {
        public bool Enabled { get; set; } = true;
        public Vector3 Speed { get; set; }
        public Vector3 MaxSpeed { get; set; }
        public Vector3 Acceleration { get; set; }

        internal void Update(float deltaTime)
        {
            Vector3 step = Acceleration * deltaTime;
            Speed = new Vector3(Approach(Speed.X, MaxSpeed.X, step.X), Approach(Speed.Y, MaxSpeed.Y, step.Y), Approach(Speed.Z, MaxSpeed.Z, step.Z));
        }

        private static float Approach(float speed, float max, float step)
        {
            step = Math.Abs(step);
            if (step == 0)
            {
                return max;
            }
            return speed < max ? Math.Min(speed + step, max) : Math.Max(speed - step, max);
        }
    }

    public class RigidBody
    {
        public GameObject2d Owner { get; set; }

        /// <summary>Box relative to Position.</summary>
        public Rectangle CollisionRect { get; set; }

        public CollisionMask CollisionType { get; set; }

        /// <summary>Kinds of bodies this one touches; all unless told otherwise.</summary>
        public CollisionMask CollideWith { get; set; } = ~CollisionMask.None;

        public PlayfieldMask CollideWithTiles { get; set; }
        public PlayfieldMask PlayfieldType { get; set; }
        public bool Enabled { get; set; } = true;
        public bool FallThru { get; set; }

        /// <summary>Keep the bodies touched in the last step in LinkedBodies (a platform's passengers).</summary>
        public bool LinkWithCollidedObjects { get; set; }

        public List<RigidBody> LinkedBodies { get; } = new List<RigidBody>();
        public Displacement Displacement { get; } = new Displacement();
        public Vector3 Position { get; set; }
        public Vector3 PreviousPosition { get; set; }

        /// <summary>Playfield collision results of the last step.</summary>
        public bool HasCollidedWithPlayfieldOnX { get; internal set; }
        public bool HasCollidedWithPlayfieldOnY { get; internal set; }
        public Point PlayfieldCollision { get; internal set; }

        public RigidBody(GameObject2d owner, Rectangle collisionRect)
        {
            Owner = owner;
            CollisionRect = collisionRect;
            Position = owner.Position;
            PreviousPosition = Position;
        }

        public Rectangle GetCollisionAtWorldPos()
        {
            Rectangle r = CollisionRect;
            r.Offset((int)Position.X, (int)Position.Y);
            return r;
        }

        public void Reset()
        {
            Displacement.Speed = Vector3.Zero;
            PreviousPosition = Position;
            HasCollidedWithPlayfieldOnX = false;
            HasCollidedWithPlayfieldOnY = false;
            PlayfieldCollision = Point.Zero;
            LinkedBodies.Clear();
        }

        public void Destroy()
        {
            Enabled = false;
            LinkedBodies.Clear();
        }
    }

    public class RayCastInfo
    {
        public Vector2 Start { get; set; }
        public Vector2 End { get; set; }
        public CollisionMask CollideWith { get; set; }
        public bool IgnoreFallThru { get; set; } = true;

        public RayCastInfo(Vector2 start, Vector2 end, DirectionTests directions, PlayfieldMask playfieldMask, CollisionMask collideWith)
        {
            Start = start;
            End = end;
            CollideWith = collideWith;
        }

        public RayCastInfo(Vector2 start, Vector2 end, PlayfieldMask playfieldMask, CollisionMask collideWith)
            : this(start, end, DirectionTests.Horizontal | DirectionTests.Vertical, playfieldMask, collideWith)
        {
        }
    }

    /// <summary>Moves the bodies of a scene, reports their contacts and applies attack boxes to vulnerability boxes.</summary>
    public class CollisionManager
    {
        private readonly GameObjectLayer layer;

        internal CollisionManager(GameObjectLayer layer)
        {
            this.layer = layer;
        }

        /// <summary>Boxes are read afresh at each step: nothing is cached to refresh.</summary>
        public void InvalidateGameObject(GameObject2d gameObject)
        {
        }

        /// <summary>First point where the ray meets a body of info.CollideWith; false (and the ray's end) when none.</summary>
        public bool RayCast(RayCastInfo info, out Vector2 intersection)
        {
            float best = float.MaxValue;
            foreach (RigidBody body in Bodies())
            {
                if ((body.CollisionType & info.CollideWith) != 0 && Clip(info.Start, info.End, body.GetCollisionAtWorldPos(), out float t) && t < best)
                {
                    best = t;
                }
            }
            intersection = best <= 1 ? Vector2.Lerp(info.Start, info.End, best) : info.End;
            return best <= 1;
        }

        internal void Step(float deltaTime)
        {
            List<RigidBody> bodies = Bodies();
            foreach (RigidBody body in bodies)
            {
                body.HasCollidedWithPlayfieldOnX = false;
                body.HasCollidedWithPlayfieldOnY = false;
                body.LinkedBodies.Clear();
                if (body.Displacement.Enabled)
                {
                    body.Displacement.Update(deltaTime);
                    body.PreviousPosition = body.Position;
                    if (body.Displacement.Speed != Vector3.Zero)
                    {
                        body.Position += body.Displacement.Speed * deltaTime;
                        body.Owner.Position = body.Position;
                    }
                }
            }

            for (int i = 0; i < bodies.Count; i++)
            {
                for (int j = i + 1; j < bodies.Count; j++)
                {
                    RigidBody a = bodies[i];
                    RigidBody b = bodies[j];
                    bool touch = (a.CollideWith & b.CollisionType) != 0 || (b.CollideWith & a.CollisionType) != 0;
                    if (touch && a.CollisionRect.Surface() > 0 && b.CollisionRect.Surface() > 0
                        && a.GetCollisionAtWorldPos().Intersects(b.GetCollisionAtWorldPos()))
                    {
                        Touch(a, b);
                        Touch(b, a);
                    }
                }
            }

            List<GameObject2d> objects = layer.Objects.ConvertAll(d => d.gameObject);
            foreach (GameObject2d attacker in objects)
            {
                Rectangle box = attacker.GetAttackBox();
                if (!attacker.Active || attacker.attackBoxDmgInfo == null || box.Surface() == 0)
                {
                    continue;
                }
                CollisionMask type = attacker.GetAttackBoxType();
                foreach (GameObject2d victim in objects)
                {
                    if (victim != attacker && victim.Active && (type & victim.GetVulnerabilityType()) != 0
                        && box.Intersects(victim.GetVulnerabilityBox()) && victim.DoDamage(attacker, attacker.attackBoxDmgInfo))
                    {
                        attacker.AttackBoxCollided(victim);
                    }
                }
            }
        }

        private static void Touch(RigidBody body, RigidBody contact)
        {
            if (body.LinkWithCollidedObjects)
            {
                body.LinkedBodies.Add(contact);
            }
            body.Owner.OnCollision(contact);
            body.Owner.PostCollision(contact);
        }

        private List<RigidBody> Bodies()
        {
            List<RigidBody> bodies = new List<RigidBody>();
            foreach (GameObjectLayer.GameObjectData data in layer.Objects)
            {
                RigidBody body = (data.gameObject as IObjectWithBodyComponent)?.BodyComponent;
                if (body != null && body.Enabled && body.Owner != null && data.gameObject.Active)
                {
                    bodies.Add(body);
                }
            }
            return bodies;
        }

        private static bool Clip(Vector2 a, Vector2 b, Rectangle r, out float t)
        {
            float t1 = 1;
            t = 0;
            return ClipAxis(a.X, b.X - a.X, r.Left, r.Right, ref t, ref t1) && ClipAxis(a.Y, b.Y - a.Y, r.Top, r.Bottom, ref t, ref t1);
        }

        private static bool ClipAxis(float start, float delta, float min, float max, ref float t0, ref float t1)
        {
            if (delta == 0)
            {
                return start >= min && start <= max;
            }
            float u = (min - start) / delta;
            float v = (max - start) / delta;
            t0 = Math.Max(t0, Math.Min(u, v));
            t1 = Math.Min(t1, Math.Max(u, v));
            return t0 <= t1;
        }
    }
}
