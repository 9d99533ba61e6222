/*
 * Draws a 2 px orange needle from the control position, 10 px long for fuel or 24 px for speed.
 * Fuel 0 to 100 maps to -135 to -45 degrees; speed below 50 maps 0 to 180 degrees and 50 to 270,
 * and above 50 each 20 more adds 90, so 70 gives 360.
 */
namespace Paris.Game.Menu.Control
{
    using global::System.ComponentModel;
    using Microsoft.Xna.Framework;
    using Paris.Engine;
    using Paris.Engine.Graphics;
    using Paris.Engine.Menu.Control;

    internal class OdometerControl : MenuObject
    {
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        public bool IsFuelGauge { get; set; }

        public override void Render()
        {
            base.Render();

            Renderer r = Renderer.Singleton;

            float ang = 0;
            if (IsFuelGauge)
            {
                ang = 90.0f * (GameInfo.Singleton.Fuel / 100.0f) - 135.0f;
            }
            else
            {
                if (GameInfo.Singleton.Speed >= 50)
                    ang = 90.0f * ((GameInfo.Singleton.Speed - 50) / 20) + 270.0f;
                else
                    ang = 180.0f * (GameInfo.Singleton.Speed / 100.0f) + 180.0f;
            }

            Vector2 center = Position2D;

            Vector2 end = ParisMath.Vector2FromAngle(ParisMath.DegreeToRadian(ang)) * (IsFuelGauge ? 10 : 24) + center;

            r.DrawLine(center, end, 2, Color.Orange);
        }
    }
}
