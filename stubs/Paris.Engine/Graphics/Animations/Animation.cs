// Stand-in for the missing Paris engine: an animation of an animation set (its frames) and a frame.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Paris.Engine.Graphics.Animations
{
    /// <summary>One animation of a set file (`<set>.json`: a JSON list of animations).</summary>
    public class Animation
    {
        /// <summary>Separator of the engine's content paths.</summary>
        public const string FsSeparator = "\\";

        public List<AnimationFrame> Frames { get; set; } = new List<AnimationFrame>();

        /// <summary>Whether the animation starts over after its last frame (otherwise it finishes there).</summary>
        public bool Loop { get; set; }
    }

    public class AnimationFrame
    {
        /// <summary>Texture path (relative to Content) and the part of it that the frame shows.</summary>
        public string Texture { get; set; }
        public Rectangle rect { get; set; }
        public float Duration { get; set; }
        /// <summary>Boxes relative to the object's position.</summary>
        public Rectangle AttackBox { get; set; }
        public Rectangle VulnerabilityBox { get; set; }
    }
}
