/*
 * Hosts the game loop on the XNA Game class: the constructor builds content, contexts, renderer
 * and save registration, Initialize creates input and starts the context manager, and the first
 * Tick runs the deferred Init that loads localisation, fonts, the start screen, stats,
 * achievements, packets, saves and purchases. Later Ticks clamp the frame time, drive the managers
 * and advance contexts in fixed 0.0167-second steps, while Draw renders the current context.
 * Windows-specific code checks the C++ runtime registry entries, sets the thread execution state,
 * toggles fullscreen on Alt+Enter and loads or creates per-joystick pad configs as JSON files.
 */
using System;
using System.Linq;
using Paris.Engine;
using Paris.Game;
using Paris.Engine.Input;
using Paris.Engine.Context;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.System;
using Paris.System;
using Paris.System.Input;
using Microsoft.Xna.Framework;
using MonoGame;
using Microsoft.Xna.Framework.Audio;
using Paris.System.Helper;
using Paris.Game.Data;
using Paris.Engine.System.Serializer;
using Paris.Engine.Save;
using Paris.Engine.System.Networking;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using NLog;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.System.Leaderboards;
using Paris.Engine.System.Achievements;
using Microsoft.Xna.Framework.Utilities;
using NLog.Targets;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Paris
{
    /// <summary>
    /// Static settings at the top are written by ParamManager before construction; instance fields
    /// belong to the single game object that Program creates and runs.
    /// </summary>
    public class Paris : Microsoft.Xna.Framework.Game
    {
        private static NLog.Logger log = LogManager.GetCurrentClassLogger();

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern uint MessageBox(IntPtr hWnd, String text, String caption, uint type);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.U4)]
        public static extern uint SetThreadExecutionState(
            [param: MarshalAs(UnmanagedType.U4)] uint esFlags);

        /// <summary>
        /// Sent to SetThreadExecutionState when the platform starts; it includes the 0x80000000 bit
        /// that ForceContinous holds on its own.
        /// </summary>
        const uint NoSleep = 0x80000002;

        /// <summary>
        /// Sent on shutdown; passing only this bit replaces the state requested with NoSleep.
        /// </summary>
        const uint ForceContinous = 0x80000000;

        /// <summary>
        /// Pending fullscreen toggle, set by Alt+Enter or by other code through ShouldToggle, and
        /// cleared only when UpdateFullScreenToggle performs the switch.
        /// </summary>
        static bool shouldToggle = false;
        public static bool ShouldToggle 
        { 
            get { return Paris.shouldToggle; } 
            set { Paris.shouldToggle = value; }
        }

        /// <summary>
        /// Read by the constructor when it creates the renderer, so it must be set before the game
        /// object is built.
        /// </summary>
        public static bool StartWindowed = false;

        /// <summary>
        /// Any value other than this default makes Init add a keyboard player before switching to
        /// the named context.
        /// </summary>
        public static string StartContext = "Paris.Game.Menu.LogoScreen";

        /// <summary>
        /// How many active updates InitControllers waits for a plugged-in controller before adding
        /// the fallback player: with 10, the eleventh check that still finds none adds it.
        /// </summary>
        int inputRetry = 10;

        const string PAD_CONFIG_PATH = @"Config\{0}Ctrl.cfg";

        bool controllersInitialized = false;

        /// <summary>
        /// False until the first Tick has run Init; that Tick does nothing else.
        /// </summary>
        bool initialized = false;

        ParisContentManager content;

        global::Paris.Engine.Context.ContextManager contextManager;

        Renderer renderer;

        InputManager inputManager;

        MessageDispatcher dispatch = new MessageDispatcher();

        GameRecorder gameRecorder;

        /// <summary>
        /// Time not yet consumed by fixed update steps, carried from one frame to the next.
        /// </summary>
        float frameAccumulator;

        /// <summary>
        /// Picks French when the installed UI culture name starts with "fr" (for example "fr-CA")
        /// and English for any other; Init passes it to LocManager.
        /// </summary>
        private Languages DefaultLanguage
        {
            get
            {
                if (global::System.Globalization.CultureInfo.InstalledUICulture.Name.StartsWith("fr"))
                {
                    return Languages.French;
                }

                return Languages.English;
            }
        }

        /// <summary>
        /// Forces en-US as the thread culture so number and date formatting do not follow the
        /// user's locale, then creates content, contexts and renderer, and registers the settings
        /// save for loading before any other save is added.
        /// </summary>
        public Paris()
        {
            Engine.DateHelper.GetNistTime();

            var ci = new global::System.Globalization.CultureInfo("en-US", true);
            global::System.Threading.Thread.CurrentThread.CurrentCulture = ci;

            GameAnalytics.Singleton.Init();

            Exiting += new EventHandler<EventArgs>(Paris_Exiting);

            content = new ParisContentManager(Services, "Content");

            contextManager = new GameContextManager(this);

            renderer = Renderer.CreateSingleton(this, StartWindowed);

            InputManager.KeyboardCfg = new global::Paris.Game.Controller.PlayerController.MKKeyboardConfig();

            SaveSystemBase.Singleton.Init("Example Studio", "SpeedTheGame");
            SaveSystemBase.Singleton.AddSave(new SettingsSaveGame());
            // Count - 1 addresses the SettingsSaveGame just added, flagging it to be loaded and
            // marked as used.
            SaveSystemBase.Singleton.Saves[SaveSystemBase.Singleton.Saves.Count - 1].RequestLoad = true;
            SaveSystemBase.Singleton.Saves[SaveSystemBase.Singleton.Saves.Count - 1].Used = true;
        
            gameRecorder = new GameRecorder();

            renderer.IsMouseVisible = false;

            // Stores the save type and the local and network controller types that PlayerManager
            // works with.
            PlayerManager.SaveGameType = typeof(SaveGame);
            PlayerManager.LocalControllerType = typeof(global::Paris.Game.Controller.PlayerController);
            PlayerManager.NetworkControllerType = typeof(global::Paris.Game.Controller.NetworkController);
        }

        bool disposed = false;
        /// <summary>
        /// The disposed flag makes the teardown run once even though both the Exiting handler and
        /// Program's using block dispose the game; base.Dispose still runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;

                if (AudioManager.Singleton != null)
                {
                    AudioManager.Singleton.Dispose();
                }

                if ( ContextManager.Singleton != null )
                {
                    ContextManager.Singleton.Uninit();
                }

				if ( NetworkManagerBase.Singleton != null )
                {    
					NetworkManagerBase.Singleton.Dispose();
                }

                GameAnalytics.Singleton.Uninit();

                UninitPlatform();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Releases achievements first, then calls Game.Dispose, which reaches the Dispose override
        /// above and runs the rest of the teardown.
        /// </summary>
        void Paris_Exiting(object sender, EventArgs e)
        {
            AchievementManager.Singleton.Uninit();
            base.Dispose();
        }

        /// <summary>
        /// Called by the framework before the first Update; the heavier setup is left to Init,
        /// which the first Tick runs.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            inputManager = new InputManager();
            contextManager.GlobalContentManager = content;
            contextManager.Init();

            renderer.Init(GameKeysData.MENU_KEYBOARD_BUTTONS);
        }

        /// <summary>
        /// Runs once from the first Tick. InitPlatform can throw VCRedistNotInstalledException
        /// before any font or context loads, which ends Run and is reported by Program. Player
        /// saves are added here, after the settings save registered in the constructor.
        /// </summary>
        void Init()
        {
            ParisMath.Randomize((int)DateTime.Now.Ticks);

            Helpers.PROJECT_NAME = "SpeedTheGame";
            contextManager.PreloadedGlobalAssetsNames = ParisPreloadedGlobalAssets.Assets;
            contextManager.Popup.FontType = (int)FontData.FontType.Default;
            LocManager.Singleton.Init(LocData.LANGUAGES, LocData.LANGUAGES_NAMES, LocData.LANGAGES_FONT_LIST, FontData.FONT_LIST, (int)DefaultLanguage);
            global::Paris.System.DebugStats.Init();

            InitPlatform();

            #region AddFonts

            renderer.LoadFonts(FontData.RENDERER_FONT_LIST);

            #endregion

            contextManager.StartPreLoadingGlobalAssets();

            if (StartContext != "Paris.Game.Menu.LogoScreen")
            {
                // A -context screen starts with the keyboard player joined, as the title screen's Start does.
                PlayerManager.Singleton.AddPlayer(ParisInputType.Keyboard);
            }
            contextManager.SwitchToContext(StartContext, 0.0f, Color.Black);

            InitLeaderboards();

            //Add Game Stats
            StatsManagerBase.Singleton.AddStats(GameStats.GAMESTAT_INFO);

            StatsManagerBase.Singleton.Init();


            //Add Achievements

            foreach (var item in AchievementsData.ACHIEVEMENTINFO)
            {
                AchievementManager.Singleton.Add(item.name, item.description, item.points, item.icon, item.id);
            }
            AchievementManager.Singleton.Init(13);

            NetworkManagerBase.Singleton.PacketMan.AddGamePackets(GamePacketData.GAMEPACKETS);

            LoadAllSaves();

            InitInAppPurchases();

            InitPriorityList();

            initialized = true;
        }

        /// <summary>
        /// Registers every IAP_INFO entry with the manager and then initialises it; the singleton
        /// is used through its InAppPurchaseManager type.
        /// </summary>
        void InitInAppPurchases()
        {
            InAppPurchaseManager iapMan = InAppPurchaseManagerBase.Singleton as InAppPurchaseManager;

            foreach (var iap in IAPData.IAP_INFO)
            {
                iapMan.AddIAP(iap.name, iap.iapType, iap.id);
            }

            iapMan.Init();
        }

        /// <summary>
        /// Adds GAMEINFO_MAX_NB_PLAYERS × 3 saves, one per player index and slot 0 to 2, each
        /// flagged to load with saving disabled.
        /// </summary>
        void LoadAllSaves()
        {
            for (int i = 0; i < GameInfo.GAMEINFO_MAX_NB_PLAYERS; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    SaveGame save = new SaveGame(i);
                    save.SaveSlot = j;
                    save.SaveDisabled = true;
                    save.RequestLoad = true;
                    SaveSystemBase.Singleton.AddSave(save);
                }
            }
        }

        void InitPriorityList()
        {
        }

        protected override void Update(GameTime i_gameTime)
        {
            Tick((float)i_gameTime.ElapsedGameTime.TotalSeconds);
            base.Update(i_gameTime);
        }

        /// <summary>
        /// Advances one frame. The clamp limits how much time a single stall adds: a 0.1 s frame
        /// counts as 0.05 s, which runs two 0.0167 s context steps and carries 0.0166 s over. The
        /// save system and audio receive the unclamped deltaTime, while renderer, input, recorder,
        /// network and players receive the clamped value.
        /// </summary>
        protected void Tick(float deltaTime)
        {
            if (!initialized)
            {
                Init();
                return;
            }

            float newTime = deltaTime;

            // Clamp time step to 50 msec (20 fps lowest)
            if (newTime > 0.050f)
            {
                newTime = 0.050f;
            }

            frameAccumulator += newTime;
            renderer.Tick(newTime);

            DebugStats.Tick(newTime);

            SaveSystemBase.Singleton.Tick(deltaTime);

            inputManager.GameActive = IsActive;
            inputManager.Tick(newTime);

            gameRecorder.Tick(newTime);

            // Fixed step constant for the update
            const float deltaUp = 0.0167f;
            // Contexts only ever see the fixed step, which runs zero or more times per frame
            // depending on the accumulated time.
            while (frameAccumulator >= deltaUp)
            {
                contextManager.Tick(deltaUp);
                frameAccumulator -= deltaUp;
            }

            UpdatePlatform(newTime);

            InAppPurchaseManagerBase.Singleton.Tick();

            AudioManager.Singleton.Tick(deltaTime, IsActive);

            NetworkManagerBase.Singleton.Tick(newTime);

            PlayerManager.Singleton.Tick(newTime);

            // Restores the thread execution state before asking the framework to exit.
            if (contextManager.ShouldExit)
            {
                UninitPlatform();
                Exit();
            }
        }

        /// <summary>
        /// Ignores the GameTime; what is drawn depends only on the current context state.
        /// </summary>
        protected override void Draw(GameTime i_gameTime)
        {
            Render();
        }

        /// <summary>
        /// Begin must come before and End after all drawing, with platform drawing placed after the
        /// context.
        /// </summary>
        protected void Render()
        {
            renderer.Begin(true, Vector2.Zero);

            contextManager.Render();

            RenderPlatform();

            renderer.End();
        }

        #region Platform-Specific Code

        /// <summary>
        /// Thrown by InitPlatform and caught by Program.Main, which shows an install prompt instead
        /// of letting the exception escape.
        /// </summary>
        internal class VCRedistNotInstalledException : Exception
        {
            public VCRedistNotInstalledException(String message)
                : base(message)
            {

            }
        }

        /// <summary>
        /// Registry.GetValue returns null when the key is missing and the 0 default when the value
        /// is missing; the exception is thrown only when neither the x64 nor the x86 entry reads 1.
        /// A failing SetThreadExecutionState call is ignored so startup continues, and controllers
        /// then get their first setup attempt.
        /// </summary>
        private void InitPlatform()
        {
            object val1 = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\VisualStudio\\10.0\\VC\\VCRedist\\x64", "Installed", 0);
            object val2 = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\VisualStudio\\10.0\\VC\\VCRedist\\x86", "Installed", 0);

            int installed = val1 != null ? (int)val1 : 0;
            int installedx86 = val2 != null ? (int)val2 : 0;


            if (installed != 1 && installedx86 != 1)
                throw new VCRedistNotInstalledException("Visual C++ 2010 Redistributable Package is not installed.");

            try
            {
                SetThreadExecutionState(NoSleep);
            }
            catch (Exception)
            {
            }

            InitControllers();
        }

        /// <summary>
        /// Adds one leaderboard per LeaderboardType below Count, reading LEADERBOARDINFO by the
        /// same index, so that table needs at least that many entries in matching order.
        /// </summary>
        private void InitLeaderboards()
        {
            LeaderboardManager l_Manager = new LeaderboardManager();
            l_Manager.Init("YOUR_LEADERBOARD_APP_ID",
                           "YOUR_LEADERBOARD_SECRET"
                           );

            for (int i = 0; i < (int)LeaderboardData.LeaderboardType.Count; i++)
            {
                l_Manager.Add(new Leaderboard(LeaderboardData.LEADERBOARDINFO[i].name,
                                              LeaderboardData.LEADERBOARDINFO[i].key,
                                              LeaderboardData.LEADERBOARDINFO[i].sortMode,
                                              LeaderboardData.LEADERBOARDINFO[i].displayType)
                            );
            }
        }

        /// <summary>
        /// Can run twice, from Tick when the context manager asks to exit and again from Dispose;
        /// any failure is ignored.
        /// </summary>
        private void UninitPlatform()
        {
            try
            {
                SetThreadExecutionState(ForceContinous);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs every frame; InitControllers returns at once after controller setup has finished.
        /// </summary>
        private void UpdatePlatform(float deltaTime)
        {
            InitControllers();
            UpdateFullScreenToggle();
            LeaderboardManager.Singleton.Tick();
        }

        private void RenderPlatform()
        {
        }

        /// <summary>
        /// Alt+Enter only sets the flag; the switch waits until the graphics manager exists and a
        /// context is loaded, so the request stays pending across frames until then. The flag is
        /// cleared before flipping, so a switch that throws is not retried.
        /// </summary>
        private void UpdateFullScreenToggle()
        {
            // Full screen toggles
            if (inputManager.IsKeyJustPressed(Keys.Enter))
            {
                if (inputManager.IsKeyPressed(Keys.LeftAlt) ||
                     inputManager.IsKeyPressed(Keys.RightAlt))
                {
                    Paris.shouldToggle = true;
                }
            }

            // Perform fullscreen/windowed toggle as needed
            if (Paris.ShouldToggle)
            {
                if (renderer.GraphicsMgr != null &&
                     ContextManager.Singleton.ContextLoaded)
                {
                    try
                    {
                        Paris.shouldToggle = false;
                        renderer.Fullscreen = !renderer.Fullscreen;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Runs only while the window is active and gamepad settings exist. Each of the four pad
        /// slots with settings loads its saved config, or writes the current one when none can be
        /// read. A plugged-in controller (non-negative type) becomes the first player; otherwise
        /// the call retries on later frames, reloading the pad configs each time, until inputRetry
        /// runs out and a player is added with ControllerSchemeNames.Count as its input type.
        /// </summary>
        private void InitControllers()
        {
            if (!controllersInitialized && GamePad.Settings != null && IsActive)
            {
                int l_i;

                for (l_i = 0; l_i < 4; l_i++)
                {
                    if (GamePad.Settings[l_i] != null)
                    {
                        if (LoadConfig(l_i) == false)
                        {
                            SaveConfig(l_i);
                        }
                    }
                }


                var ctrlType = global::Paris.System.Input.InputManager.Singleton.HasPluggedInController();
                if (ctrlType >= 0)
                    PlayerManager.Singleton.AddPlayer((ParisInputType)ctrlType);
                else
                {
                    if (inputRetry <= 0)
                        PlayerManager.Singleton.AddPlayer((ParisInputType)ControllerSchemeNames.Count);
                    else
                    {
                        inputRetry--;
                        return;
                    }
                }

                controllersInitialized = true;
            }
        }

        /// <summary>
        /// Configs live in a Configs directory nested by studio and project name under the user's
        /// Personal folder.
        /// </summary>
        private static string GetConfigBasePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                "Example Studio",
                                "SpeedTheGame",
                                "Configs");
        }

        /// <summary>
        /// Returns true only when the file exists and deserialises to a non-null object of type T;
        /// a missing file gives false, and any read, parse or cast error is logged and gives false
        /// with settings left null.
        /// </summary>
        static private bool LoadConfig<T>(string name, out T settings) where T : class
        {
            settings = null;
            try
            {
                name = PathManager.RemoveInvalidCharacters(name);
                string path = Path.Combine(GetConfigBasePath(), name + ".cfg");
                if (File.Exists(path))
                {
                    object settingsObject;
                    using (var file = File.OpenRead(path))
                    {
                        JsonSerializerHelper.Deserialize(out settingsObject, file);
                        settings = (T)settingsObject;
                        file.Close();
                    }
                    return settingsObject != null;
                }
            }
            catch (Exception ex)
            {
                log.Error("Could not read config file '{0}' : {1}", name, ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Replaces the slot's settings with the loaded ones but puts back the live device's Index
        /// and JoystickName, so a stored file cannot move the pad to another index or rename it.
        /// </summary>
        static private bool LoadConfig(int l_iConfigIndex)
        {
            string name = GamePad.Settings[l_iConfigIndex].JoystickName;
            PadConfig settings;
            if (LoadConfig<PadConfig>(name, out settings))
            {
                if (settings != null)
                {
                    int index = GamePad.Settings[l_iConfigIndex].Index;
                    GamePad.Settings[l_iConfigIndex] = settings;
                    GamePad.Settings[l_iConfigIndex].Index = index;
                    GamePad.Settings[l_iConfigIndex].JoystickName = name;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the config directory when needed and overwrites any existing file of that name;
        /// errors are logged, not thrown.
        /// </summary>
        static void SaveConfig<T>(string name, T config)
        {
            try
            {
                name = PathManager.RemoveInvalidCharacters(name);
                string path = Path.Combine(GetConfigBasePath(), name + ".cfg");
                FileInfo fileinfo = new FileInfo(path);
                if (fileinfo.Directory == null) return;
                if (!Directory.Exists(fileinfo.Directory.FullName))
                {
                    Directory.CreateDirectory(fileinfo.Directory.FullName);
                }
                var file = File.Create(path);
                JsonSerializerHelper.Serialize(config, file);
                file.Close();
            }
            catch (Exception ex)
            {
                log.Error("Could not save configuration file '{0}' : {1}", name, ex.Message);
            }
        }

        /// <summary>
        /// Writes the slot's current settings under its joystick name, which is the file LoadConfig
        /// looks for on the next start.
        /// </summary>
        static private void SaveConfig(int l_iConfigIndex)
        {
            string name = GamePad.Settings[l_iConfigIndex].JoystickName;
            PadConfig settings = GamePad.Settings[l_iConfigIndex];

            SaveConfig<PadConfig>(name, settings);
        }

        #endregion

        public static void ShowMessage(Exception ex)
        {
        }

    }

}
