// Stand-in for the missing Paris engine: small system helpers (DebugStats frame counter, Helpers.PROJECT_NAME, Easing).
using System;
using NLog;

namespace Paris.System
{
    /// <summary>Counts frames and logs the frame rate once a second (trace level).</summary>
    public class DebugStats
    {
        private static Logger log = LogManager.GetCurrentClassLogger();
        private static int msFrames;
        private static float msTime;

        public static void Init()
        {
            msFrames = 0;
            msTime = 0.0f;
        }

        public static void Tick(float i_fDeltaTime)
        {
            msFrames++;
            msTime += i_fDeltaTime;
            if (msTime >= 1.0f)
            {
                log.Trace("FPS {0:0.0}", msFrames / msTime);
                Init();
            }
        }
    }
}

namespace Paris.System.Helper
{
    public class Helpers
    {
        public static string PROJECT_NAME { get; set; }
    }

    public enum EasingType
    {
        Sine,
    }

    public class Easing
    {
        /// <summary>Eases from start to end; i_fRatio in [0, 1].</summary>
        public static float EaseIn(float i_fStart, float i_fEnd, float i_fRatio, EasingType i_type)
        {
            float t = 1.0f - (float)Math.Cos(i_fRatio * Math.PI * 0.5);
            return i_fStart + (i_fEnd - i_fStart) * t;
        }
    }
}
