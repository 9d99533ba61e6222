// Stand-in for the missing Paris engine: DateHelper (time without a time server) and GameRecorder (records nothing).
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
        public void Tick(float i_fDeltaTime)
        {
        }
    }
}
