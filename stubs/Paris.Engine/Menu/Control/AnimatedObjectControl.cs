// Stand-in for the missing Paris engine: AnimatedObjectControl, an animation placed in a menu layout.
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics.Animations;

namespace Paris.Engine.Menu.Control
{
    public class AnimatedObjectControl : MenuObject
    {
        public AnimatedObject2d Animator { get; } = new AnimatedObject2d();

        /// <summary>Animation set of the Animator (layout property).</summary>
        public string AnimationSetPath
        {
            set { Animator.AnimationSetPath = value; }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            Animator.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();
            Animator.SetPosition(Position2D);
            Animator.Render();
        }

        public override Rectangle GetSelectionZone()
        {
            return Animator.GetCurrentFrameRect(true);
        }
    }
}
