/*
 * Draws a shadow under an owner object by picking a frame of a paused animation from the owner's
 * height, so the picture changes with height rather than time. The constructor registers the
 * shadow with the active scene's object layer and loads the animation. Render then sets the frame
 * and position on each draw, but only while the owner is active.
 */
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Scene;

using Microsoft.Xna.Framework;

using Paris.Engine.Graphics;
using Paris.Game.Data;

namespace Paris.Game.Effects
{
    public class Shadow : GameObject2d
    {
        public Shadow(GameObject2d i_owner, string i_sAnimation, float i_fPeak)
        {
            Scene2d.Active.Playfield.GOLayer.AddGameObject(this);

            animatedObject.AnimationSetPath = i_sAnimation;
            animatedObject.Init();

            animatedObject.Paused = true;

            owner = i_owner;
            peak = i_fPeak;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            animatedObject.Tick(deltaTime);
        }

        public override void Render()
        {
            base.Render();

            if (owner != null && animatedObject != null && owner.Active == true)
            {
                Vector3 position = owner.Position;

                // Correct frame id
                int frames = animatedObject.CurrentAnimationFrameCount;
                float delta = position.Z - groundHeight;
                float frame_height = peak / ((float)frames);
                // Peak 64 over 8 frames gives 8 units per frame, so a height of 20 picks frame 2.
                // Heights below ground or beyond the peak clamp to frame 0 or frame 7.
                int frame_id = MathHelper.Clamp((int)(delta / frame_height), 0, frames - 1);
                animatedObject.CurrentFrameID = frame_id;

                // Add to rendering list
                animatedObject.SetPosition(owner.Position2D);
                animatedObject.Render(GetRenderPriority());
            }
        }
        
        GameObject2d owner;
        float groundHeight;
        float peak;

        AnimatedObject2d animatedObject = new AnimatedObject2d();
    }
}
