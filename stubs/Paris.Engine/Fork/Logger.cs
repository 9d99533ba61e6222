// Stand-in for the missing Paris engine: the MonoGame fork's logger hook (Logger.LoggerIntance receives the fork's log calls).
namespace Microsoft.Xna.Framework.Utilities
{
    public interface ILogger
    {
        void Debug(string format, params object[] args);
        void Info(string format, params object[] args);
        void Warn(string format, params object[] args);
        void Error(string format, params object[] args);
        void Trace(string format, params object[] args);
    }

    public static class Logger
    {
        /// <summary>The logger the fork writes to (the game sets it; spelling as the game uses it).</summary>
        public static ILogger LoggerIntance { get; set; }

        public static void Debug(string format, params object[] args)
        {
            LoggerIntance?.Debug(format, args);
        }

        public static void Info(string format, params object[] args)
        {
            LoggerIntance?.Info(format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            LoggerIntance?.Warn(format, args);
        }
    }
}
