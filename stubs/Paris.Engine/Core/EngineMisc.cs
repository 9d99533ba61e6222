// Stand-in for the missing Paris engine: DateHelper (time without a time server) and GameRecorder (counts recorded time and frames).
using System;

namespace Paris.Engine
{
    public class DateHelper
    {
        /// <summary>The current UTC time. No time server is asked: the local clock answers.</summary>
        public static DateTime GetNistTime()
        {
            return DateTime.UtcNow;
        }
    }
}

namespace Paris.Engine.Input
{
    public class GameRecorder
    {
        private float mTime;
        private int mFrame;

        public void Tick(float i_fDeltaTime)
        {
            mTime += i_fDeltaTime;
            mFrame++;
        }
    }
}
