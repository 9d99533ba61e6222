/*
 * Editor-placed 2D object that wraps one animated sprite, exposing the sprite's animation set,
 * animation id and visibility as editable properties and keeping the sprite at the object's
 * position. For the minimap it converts its position with the given scale and draws the sprite
 * only when it is visible and the converted point lies inside the zone.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using System.ComponentModel;

namespace Paris.Game.HUD
{
    public class MinimapIcon : GameObject2d
    {
        /// <summary>
        /// Sprite owned by this object; AnimationSet, AnimationID and Visible read and write it
        /// directly.
        /// </summary>
        AnimatedObject2d animatedObject = new AnimatedObject2d();
        

        [Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.EntityOnly), Description("Animation Set"), FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        public string AnimationSet
        { 
            get
            {
                return animatedObject.AnimationSetPath;
            }
            set
            {
                animatedObject.AnimationSetPath = value;
            }
        }

        [Description("Animation to play"), Category("Instance"), GameObjectAttributes(GameObjectAttributes.PropertyScope.EntityOnly)]
        public int AnimationID
        { 
            get
            {
                return animatedObject.CurrentAnimation;
            }
            set
            {
                animatedObject.CurrentAnimation = value;
            }
        }




        public override Microsoft.Xna.Framework.Vector3 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
                // Keeps the sprite at the object's world position whenever the position is set.
                animatedObject.SetPosition(value);
            }
        }

        public bool Visible
        {
            get
            {
                return animatedObject.Visible;
            }
            set
            {
                animatedObject.Visible = value;
            }
        }

        public override void Reset()
        {
            base.Reset();
            // Re-applies Position to the sprite after the base reset, which also undoes any
            // minimap position left by RenderMinimap.
            animatedObject.SetPosition(Position);
        }

        public override Rectangle GetSelectionZone()
        {

            Rectangle r = animatedObject.GetCurrentFrameRect(true);
            // A frame rect 2 pixels wide or less is replaced with 10x10, so the icon still has an
            // area that can be selected in the editor.
            if (r.Width <= 2) // Default values are borked. Super watchout.
            {
                r.Width = 10;
                r.Height = 10;
            }
            return r;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            animatedObject.Tick(deltaTime);
        }

        public override void RenderEditor()
        {
            base.RenderEditor();
            animatedObject.Render();
        }

        public override void RenderMinimap(Rectangle zone, float scale)
        {
            base.RenderMinimap(zone, scale);
            if (animatedObject.Visible)
            {
                Vector2 v = GetMinimapConvertedPos(scale);
                if (zone.Contains((int)v.X,(int)v.Y))
                {
                    // The sprite keeps this minimap position afterwards until Position is set or
                    // Reset runs.
                    animatedObject.SetPosition(v);
                    animatedObject.Render();
                }
            }
        }

    }
}
