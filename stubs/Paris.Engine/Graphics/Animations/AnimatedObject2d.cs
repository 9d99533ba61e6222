// Stand-in for the missing Paris engine: an animated sprite playing the animations of an animation set.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Context;

namespace Paris.Engine.Graphics.Animations
{
    public class AnimatedObject2d
    {
        public enum BlinkTypes
        {
            None,
            FlickeringFading,
        }

        static readonly AnimationFrame NO_FRAME = new AnimationFrame();

        List<Animation> animations = new List<Animation>();
        string animationSetPath;
        int currentAnimation;
        int currentFrameID;
        float frameTimer;
        bool finished;
        float blinkTimer;
        bool blinkHidden;

        public AnimatedObject2d()
        {
            Visible = true;
            PlaySpeed = 1f;
        }

        /// <summary>Setting it loads the set (no file: an empty set, which draws nothing).</summary>
        public string AnimationSetPath
        {
            get { return animationSetPath; }
            set
            {
                animationSetPath = value;
                animations = ContextManager.Singleton.LoadContent<List<Animation>>(value);
                CurrentAnimation = 0;
            }
        }

        public int AnimationCount { get { return animations.Count; } }

        /// <summary>Setting it (even to the same value) restarts that animation.</summary>
        public int CurrentAnimation
        {
            get { return currentAnimation; }
            set
            {
                currentAnimation = value;
                CurrentFrameID = 0;
                CurrentTimeInAnimation = 0f;
                finished = false;
            }
        }

        public int CurrentFrameID
        {
            get { return currentFrameID; }
            set
            {
                currentFrameID = value;
                frameTimer = 0f;
            }
        }

        public int CurrentAnimationFrameCount
        {
            get { return currentAnimation < animations.Count ? animations[currentAnimation].Frames.Count : 0; }
        }

        public AnimationFrame CurrentFrame
        {
            get { return currentFrameID < CurrentAnimationFrameCount ? animations[currentAnimation].Frames[currentFrameID] : NO_FRAME; }
        }

        /// <summary>Palette (texture variant) index; the frames here have a single texture.</summary>
        public int CurrentAnimationTexture { get; set; }
        public float CurrentTimeInAnimation { get; private set; }
        /// <summary>Restart at the first frame after the last one, even for an animation that does not loop.</summary>
        public bool CycleOnLastFrame { get; set; }
        /// <summary>True once a non-looping animation has shown its last frame; an empty animation is always finished.</summary>
        public bool Finished { get { return finished || CurrentAnimationFrameCount == 0; } }
        public bool HasJustChangedFrame { get; private set; }
        public bool HorizontalFlipped { get; set; }
        public bool VerticalFlipped { get; set; }
        public bool Paused { get; set; }
        public float PlaySpeed { get; set; }
        public Vector2 Position2D { get; set; }
        public float Rotation { get; set; }
        public bool Visible { get; set; }
        public BlinkTypes BlinkType { get; set; }
        /// <summary>Time the object stays shown, then hidden, while it blinks.</summary>
        public float BlinkTime { get; set; }

        public void SetPosition(Vector2 position)
        {
            Position2D = position;
        }

        public void SetPosition(Vector3 position)
        {
            Position2D = new Vector2(position.X, position.Y);
        }

        public void Init()
        {
            CurrentAnimation = 0;
            Visible = true;
        }

        public void Reset()
        {
            CurrentAnimation = currentAnimation;
        }

        public void Uninit()
        {
            animations = new List<Animation>();
        }

        public void Tick(float deltaTime)
        {
            HasJustChangedFrame = false;
            blinkTimer += deltaTime;
            if (blinkTimer >= BlinkTime)
            {
                blinkTimer = 0f;
                blinkHidden = !blinkHidden;
            }
            if (Paused || Finished)
            {
                return;
            }
            float dt = deltaTime * PlaySpeed;
            CurrentTimeInAnimation += dt;
            frameTimer += dt;
            float duration = Math.Max(CurrentFrame.Duration, 1f / 60f);
            while (frameTimer >= duration && !finished)
            {
                frameTimer -= duration;
                if (currentFrameID + 1 < CurrentAnimationFrameCount)
                {
                    currentFrameID++;
                    HasJustChangedFrame = true;
                }
                else if (animations[currentAnimation].Loop || CycleOnLastFrame)
                {
                    currentFrameID = 0;
                    HasJustChangedFrame = true;
                }
                else
                {
                    finished = true;
                }
                duration = Math.Max(CurrentFrame.Duration, 1f / 60f);
            }
        }

        /// <summary>The current frame's rectangle, placed at the object's position when inWorld.</summary>
        public Rectangle GetCurrentFrameRect(bool inWorld)
        {
            Rectangle r = new Rectangle(0, 0, CurrentFrame.rect.Width, CurrentFrame.rect.Height);
            if (inWorld)
            {
                r.Offset((int)Position2D.X, (int)Position2D.Y);
            }
            return r;
        }

        public Rectangle GetAttackBox()
        {
            return ToWorld(CurrentFrame.AttackBox);
        }

        public Rectangle GetVulnerabilityBox()
        {
            return ToWorld(CurrentFrame.VulnerabilityBox);
        }

        Rectangle ToWorld(Rectangle box)
        {
            if (!box.IsEmpty)
            {
                box.Offset((int)Position2D.X, (int)Position2D.Y);
            }
            return box;
        }

        public void Render()
        {
            Render(Position2D, 0f, currentAnimation, currentFrameID, 1f, HorizontalFlipped, VerticalFlipped, Color.White);
        }

        public void Render(float renderPriority)
        {
            Render(Position2D, renderPriority, currentAnimation, currentFrameID, 1f, HorizontalFlipped, VerticalFlipped, Color.White);
        }

        public void Render(float renderPriority, int animation, int frame, float scale, Color color)
        {
            Render(Position2D, renderPriority, animation, frame, scale, HorizontalFlipped, VerticalFlipped, color);
        }

        /// <summary>Draws one frame of the set; draws nothing when the object is hidden or the frame does not exist.</summary>
        public void Render(Vector2 position, float renderPriority, int animation, int frame, float scale,
            bool horizontalFlipped, bool verticalFlipped, Color color)
        {
            if (!Visible || (BlinkType != BlinkTypes.None && blinkHidden)
                || animation >= animations.Count || frame >= animations[animation].Frames.Count)
            {
                return;
            }
            AnimationFrame f = animations[animation].Frames[frame];
            Texture2D texture = ContextManager.Singleton.LoadContent<Texture2D>(f.Texture);
            SpriteEffects effects = (horizontalFlipped ? SpriteEffects.FlipHorizontally : SpriteEffects.None)
                | (verticalFlipped ? SpriteEffects.FlipVertically : SpriteEffects.None);
            Renderer.Singleton.DrawTexture(texture, new Vector2(f.rect.X, f.rect.Y), new Vector2(f.rect.Width, f.rect.Height),
                position, new Vector2(f.rect.Width, f.rect.Height) * scale, Rotation, Vector2.Zero, effects, color, renderPriority);
        }
    }
}
