using Microsoft.Xna.Framework;

namespace Paris.Game.Actor
{
    /// <summary>
    /// A trigger whose zone bounds the camera.
    /// </summary>
    public class CameraZoneTrigger : Trigger
    {
        /// <summary>The zone, in world coordinates.</summary>
        public Rectangle GetCameraZone()
        {
            Rectangle zone = Zone;
            zone.Offset((int)Position.X, (int)Position.Y);
            return zone;
        }
    }
}
