/*
 * Sets up an infirmary object and draws its zone for debugging. On Reset it adopts the rectangle
 * of the first camera zone that contains its position. Outside the editor it then drops onto the
 * fixed collision below it. Tick keeps a timer that wraps every second. The debug view, and the
 * editor view while the object is selected, draw the stored zone as a translucent box.
 */
using System;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Scene;
using Paris.Engine.Physic;
using System.Linq;

namespace Paris.Game.Actor
{
    class Infirmary : GameObject2d
    {
        private float timer;
        private float regenHP;

        private Rectangle zone;

        public override string GetEditorTexture()
        {
            return "Editor\\Objects\\Infirmary";
        }

        public override void Reset()
        {
            base.Reset();
            this.timer = 0;
            this.regenHP = 0;

            // Takes the first CameraZoneTrigger whose zone contains this object's position. If
            // none does, zone keeps whatever value it already had.
            CameraZoneTrigger cZ = Scene2d.Active.GetGameObjectsOfType<CameraZoneTrigger>().FirstOrDefault(t => ParisMath.Contains(t.GetCameraZone(), Position2D));
            if (cZ != null)
            {
                this.zone = cZ.GetCameraZone();
            }

            if (!ContextManager.Singleton.EditorMode)
            {
                // Casts a ray 64 pixels straight down that tests only Fixed collision. On a hit
                // the object moves to the hit point; otherwise it stays where it is.
                RayCastInfo rayInfo = new RayCastInfo(this.Position2D, this.Position2D + Vector2.UnitY * 64, PlayfieldMask.IgnoreWidthCheck | PlayfieldMask.IgnoreCollision | PlayfieldMask.IgnoreOutsideWorld, CollisionMask.Fixed);
                Vector2 pos;
                if (Scene2d.Active.CollisionManager.RayCast(rayInfo, out pos))
                {
                    this.Position2D = pos;
                }
            }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            this.timer += deltaTime;
            if (this.timer >= 1.0f)
            {
                // Subtracting instead of zeroing keeps the leftover time. For example, 0.98 + 0.05
                // gives 1.03, which becomes 0.03.
                this.timer -= 1.0f;
            }
        }

        #region Debug Rendering

        public override void RenderDebug()
        {
            base.RenderDebug();

            this.RenderHealthZone();
        }

        public override void RenderEditor()
        {
            base.RenderEditor();

            if (this.Selected)
            {
                this.RenderHealthZone();
            }
        }

        private void RenderHealthZone()
        {
            Renderer.Singleton.DrawBox(this.zone, new Color(Color.BlueViolet, 0.2f));
        }
        #endregion
    }
}
