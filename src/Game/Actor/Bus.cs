using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Messaging;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game.Actor.Objects;
using Paris.Payload;

namespace Paris.Game.Actor
{
    /// <summary>
    /// The bus: burns fuel to hold its speed (the run starts once it reaches MIN_SPEED), counts the distance,
    /// changes lane with the host's menu up/down and crashes into the road objects it reaches.
    /// Speed, Fuel, DistanceTravelled and GameStarted live in GameInfo.
    /// </summary>
    public class Bus : GameObject2d
    {
        /// <summary>Sent with PayloadType.SCREENSHAKE when the bus crashes.</summary>
        public class CrashExtraInfo : MessageExtraInfo
        {
            public float Weight { get; set; }
        }

        public const float MIN_SPEED = 50.0f;
        public const float ACCELERATION = 4.0f;
        public const float DECELERATION = 6.0f;
        public const float FUEL_PER_SECOND = 0.5f;
        /// <summary>Speed lost per unit of crash weight.</summary>
        public const float CRASH_SPEED_LOSS = 0.05f;
        public const int LENGTH = 48;

        public int Lane { get; set; } = 1;

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            GameInfo info = GameInfo.Singleton;

            // Fuel is checked before it is burned, so the last frame can leave it slightly below
            // zero. For example, 0.01 left with deltaTime 0.1 ends at -0.04, and every later frame
            // decelerates.
            if (info.Fuel > 0)
            {
                info.Speed += ACCELERATION * deltaTime;
                info.Fuel -= FUEL_PER_SECOND * deltaTime;
            }
            else
            {
                info.Speed -= DECELERATION * deltaTime;
            }
            // GameStarted is only ever set here, never cleared, so dropping back under MIN_SPEED
            // does not end the run.
            if (info.Speed >= MIN_SPEED)
            {
                info.GameStarted = true;
            }
            // Speed is treated as a per-hour rate and deltaTime as seconds. One second at 50 adds
            // 50 / 3600 ≈ 0.0139.
            info.DistanceTravelled += info.Speed * deltaTime / 3600.0f;

            PlayerInfo host = PlayerManager.Singleton.HostPlayer;
            if (host != null && host.Controller != null)
            {
                // Y is positive for up and is read as just pressed, so each press moves one lane.
                // Up lowers the lane index.
                float up = host.Controller.GetMenuDirection(true).Y;
                // The clamp keeps Lane a valid index into LANES. Pressing up in lane 0 leaves it
                // at 0.
                Lane = MathHelper.Clamp(Lane - global::System.Math.Sign(up), 0, TerminusContext.LANES.Length - 1);
            }
            // Y is snapped to the lane's row every tick, and the crash test below relies on that
            // exact row.
            Position = new Vector3(Position.X, TerminusContext.LANES[Lane], Position.Z);

            foreach (RunwayObject runwayObject in Scene2d.Active.GetGameObjectsOfType<RunwayObject>())
            {
                // The bus hits active objects in its own row (within 1 unit) whose X lies from the
                // bus's front edge to LENGTH ahead, inclusive at both ends.
                if (runwayObject.Active && global::System.Math.Abs(runwayObject.Position.Y - Position.Y) < 1.0f
                    && runwayObject.Position.X >= Position.X && runwayObject.Position.X <= Position.X + LENGTH)
                {
                    runwayObject.DoDamage(this, null);
                }
            }
        }

        /// <summary>Loses speed by the crash weight and shakes the screen.</summary>
        public void Crash(float i_weight)
        {
            // Crash weight 20 costs 20 × 0.05 = 1 unit of speed.
            GameInfo.Singleton.Speed -= i_weight * CRASH_SPEED_LOSS;
            SendMessage(null, (int)PayloadType.SCREENSHAKE, new CrashExtraInfo { Weight = i_weight });
        }

        public override void Render()
        {
            base.Render();
            // The box spans Y-12 to Y+4 and is LENGTH wide, the same X span the crash test uses.
            Renderer.Singleton.DrawBox(new Rectangle((int)Position.X, (int)Position.Y - 12, LENGTH, 16), Color.Gold);
        }
    }
}
