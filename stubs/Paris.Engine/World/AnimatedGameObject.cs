// Stand-in for the missing Paris engine: AnimatedGameObject (a game object drawn by an animation, boxes from its frames) and FX.
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics.Animations;

namespace Paris.Engine.GameObject
{
    public class AnimatedGameObject : GameObject2d
    {
        public AnimatedObject2d Animator { get; } = new AnimatedObject2d();

        /// <summary>The boxes change with the frames.</summary>
        public virtual bool HasDynamicBoxes
        {
            get { return false; }
        }

        public override void Init()
        {
            Animator.Init();
            base.Init();
        }

        public override void Reset()
        {
            base.Reset();
            Animator.Reset();
            Animator.SetPosition(Position2D);
        }

        public override void Uninit()
        {
            base.Uninit();
            Animator.Uninit();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            Animator.SetPosition(Position2D);
            Animator.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();
            Animator.Render(GetRenderPriority());
        }

        public override Rectangle GetVisibilityZone()
        {
            return Animator.GetCurrentFrameRect(true);
        }

        public override Rectangle GetAttackBox()
        {
            return Animator.GetAttackBox();
        }

        public override Rectangle GetVulnerabilityBox()
        {
            return Animator.GetVulnerabilityBox();
        }
    }
}

namespace Paris.Engine.Effects
{
    /// <summary>A visual effect; it leaves the scene (and goes back to its pool) when stopped.</summary>
    public class FX : GameObject.AnimatedGameObject
    {
        /// <summary>Stop when the animation is finished.</summary>
        public bool DieOnFinish { get; set; } = true;

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            if (DieOnFinish && Animator.Finished)
            {
                Stop();
            }
        }

        public void Stop()
        {
            Active = false;
        }
    }
}
