/*
 * Routes MonoGame's logger calls into NLog without writing on the calling thread: each call builds
 * a log event and queues it, and a timer drains the queue to the "XnaLogger" logger every 500 ms.
 * Init must run first, since it loads the NLog configuration, logs startup details and installs
 * this logger as the framework's logger.
 */
using System;
using System.Collections.Generic;
using NLog;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Utilities;
using NLog.Config;
using System.Collections;

namespace Paris
{
    class ParisXnaLogger : Microsoft.Xna.Framework.Utilities.ILogger
    {
        global::System.Timers.Timer mTimer = new global::System.Timers.Timer();

        NLog.Logger mXnaLogger = NLog.LogManager.GetLogger("XnaLogger");

        global::System.Collections.Concurrent.ConcurrentQueue<LogEventInfo> mLogQueue = new global::System.Collections.Concurrent.ConcurrentQueue<LogEventInfo>();

        public ParisXnaLogger()
        {
            mTimer.Interval = 500;
            mTimer.Elapsed += new global::System.Timers.ElapsedEventHandler(Log);
            // AutoReset keeps the timer firing every interval rather than once.
            mTimer.AutoReset = true;
            mTimer.Start();
        }

        /// <summary>
        /// Runs on a timer thread and drains everything queued, including entries added while it
        /// runs.
        /// </summary>
        void Log(object sender, global::System.Timers.ElapsedEventArgs e)
        {
            while (mLogQueue.Count > 0)
            {
                LogEventInfo logEvent;
                if (mLogQueue.TryDequeue(out logEvent))
                {
                    mXnaLogger.Log(logEvent);
                }
            }
        }

        /// <summary>
        /// The timestamp and stack trace are captured here, on the caller's thread, because the
        /// entry is written up to half a second later from another thread.
        /// </summary>
        void AddLog(LogLevel level, string format, params object[] args)
        {
            LogEventInfo entryInfo = new LogEventInfo(level, null, string.Format(format, args));

            entryInfo.TimeStamp = DateTime.Now;
            entryInfo.SetStackTrace(new global::System.Diagnostics.StackTrace(3), 3);

            mLogQueue.Enqueue(entryInfo);
        }

        public void Trace(string format, params object[] args)
        {
            AddLog(LogLevel.Trace, format, args);
        }

        public void Info(string format, params object[] args)
        {
            AddLog(LogLevel.Info, format, args);
        }

        public void Debug(string format, params object[] args)
        {
            AddLog(LogLevel.Debug, format, args);
        }

        public void Warn(string format, params object[] args)
        {
            AddLog(LogLevel.Warn, format, args);
        }

        public void Error(string format, params object[] args)
        {
            AddLog(LogLevel.Error, format, args);
        }

        /// <summary>
        /// Loads NLog.Retail.config from the executable's folder, logs the build version, OS,
        /// command line and every environment variable, then installs the queueing logger.
        /// </summary>
        internal static void Init()
        {
            string configPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            configPath = Path.Combine(configPath, @"NLog.Retail.config");

            LogManager.Configuration = new XmlLoggingConfiguration(configPath);

            NLog.Logger log = LogManager.GetCurrentClassLogger();
            log.Info("Starting {0} build {1}", "SpeedTheGame", Assembly.GetExecutingAssembly().GetName().Version.ToString());
            log.Info("OS : {0}", Environment.OSVersion);
            log.Info("Command Line : {0}", Environment.CommandLine);
            IDictionary CurEnv = Environment.GetEnvironmentVariables();
            foreach (string key in CurEnv.Keys)
            {
                log.Info("Env {0} : {1}", key, CurEnv[key]);
            }

            Microsoft.Xna.Framework.Utilities.Logger.LoggerIntance = new ParisXnaLogger();
        }
    }
}
