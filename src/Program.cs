/*
 * Starts the process: it hooks a crash logger, sets up logging, applies command-line switches,
 * marks the process DPI-aware and runs the game inside a using block. Three known startup failures
 * are logged and shown in a message box before Main returns; any other exception is logged and
 * rethrown, which then reaches the crash handler.
 */
using System;
using System.Runtime.InteropServices;
using NLog;
using System.Text;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Utilities;
using NLog.Config;
using Paris.Engine.Context;
using Paris.Engine.Audio;

namespace Paris
{
    static class Program
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern uint MessageBox(IntPtr hWnd, String text, String caption, uint type);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool SetProcessDPIAware();

        static void Main(string[] args)
        {
            // Registered before anything else runs, so later startup failures still reach
            // LogException.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CrashHandler);
            ParisXnaLogger.Init();

            // Must run before the Paris constructor, which reads StartWindowed.
            ParamManager.ParseParams(args);

            NLog.Logger log = LogManager.GetCurrentClassLogger();

            try
            {
                // A failure here only logs a warning, and startup continues.
                SetProcessDPIAware();
            }
            catch (Exception ex)
            {
                log.Warn(ex.Message);
            }

            try
            {
                using (Paris paris = new Paris())
                {
                    paris.Run();
                }
            }
            catch (OpenALInitException ex)
            {
                log.Fatal(ex.Message);
                // With a single string argument the non-params ShowMessage overload is chosen, so
                // the text is not passed through string.Format.
                ShowMessage("Could not initialize the sound engine, please make sure OpenAL redistributable are installed properly on your system.");
            }
            catch (Paris.VCRedistNotInstalledException ex)
            {
                log.Fatal(ex.Message);
                ShowMessage("Visual Studio C++ 2010 needs to be installed properly on your system. Check on Microsoft website to obtain them.");
            }
            catch (MonoGameUnsupportedGLExtension ex)
            {
                log.Fatal(ex.Message);
                ShowMessage("Your video card's OpenGL does not support the extension {0}. Please update your driver of contact your vendor for OpenGL 3.0 compliant drivers.", ex.ExtensionName);
            }
            catch (Exception ex)
            {
                log.Fatal("Unhandled {0} : {1}\n Stacktrace : \n{2}", ex.GetType().Name, ex.Message, ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// ExceptionObject need not be an Exception; in that case ex is null and nothing is logged.
        /// </summary>
        internal static void CrashHandler(object sender, UnhandledExceptionEventArgs e)
        {
            // Unhandled CLR exception 
            Exception ex = e.ExceptionObject as Exception;
            LogException(ex);
        }

        /// <summary>
        /// Logs one Fatal entry per exception in the InnerException chain, outermost first, reusing
        /// one builder that is cleared on each pass.
        /// </summary>
        internal static void LogException(Exception ex)
        {
            NLog.Logger log = LogManager.GetCurrentClassLogger();

            StringBuilder sb = new StringBuilder(512);
            while (ex != null)
            {
                sb.Clear();
                sb.AppendFormat("EXCEPTION : {0} - {1}{2}", ex.GetType().Name, ex.Message, Environment.NewLine);
                sb.AppendFormat("{0}", ex.StackTrace);
                log.Fatal(sb.ToString(), ex);
                ex = ex.InnerException;
            }
        }

        public static void ShowMessage(string message)
        {
            // Shows an "Error" box with no owner window.
            MessageBox(new IntPtr(0), message, "Error", 0U);
        }

        public static void ShowMessage(string message, params object[] args)
        {
            ShowMessage(string.Format(message, args));
        }
    }
}
