/*
 * Shows a fixed sequence of full-screen slides, the intro set when DoIntro is true and the ending
 * set otherwise, each for its duration or until a player presses something. The fade state drives
 * the flow: Init loads the first slide and requests a fade-in; while the fade state is Opaque the
 * slide runs and its timer counts down, then a fade-out is requested; while the state is
 * Transparent, Tick loads the next slide through LoadNextLogo and requests a fade-in again. After
 * the last slide, the intro switches to TerminusContext and sets PlayedIntro, while the ending
 * switches to TitleScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using Paris.Engine.Graphics.Animations;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Audio;

using Paris.System.Input;


namespace Paris.Game.Menu
{
    public class CutsceneMenu : Context
    {
        #region Constants

        private const float LOGOSCREEN_SFX_VOLUME = 0.8f;

        #endregion
        #region Types

        /// <summary>
        /// Describes one slide: content path, whether it is an animation set or a single texture,
        /// optional sound path (empty for none), draw position, seconds on screen, and the clear
        /// color behind it.
        /// </summary>
        private struct LogoInfo
        {
            public LogoInfo(string i_sPath, bool i_bAnimated, string i_sSfx, Vector2 i_vPos, float i_fDuration, Color i_clearColor)
            {
                this.path = i_sPath;
                animated = i_bAnimated;
                position = i_vPos;
                duration = i_fDuration;
                clearColor = i_clearColor;
                sfx = i_sSfx;
            }

            public string path;
            public bool animated;
            public string sfx;
            public Vector2 position;
            public float duration;
            public Color clearColor;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Every intro and ending entry is a static texture with no sound, drawn at the origin for
        /// five seconds on a white clear color.
        /// </summary>
        private static LogoInfo[] intro =
        {
            new LogoInfo("Menu\\Intro\\Intro01",   false, "", Vector2.Zero, 5f, new Color(255, 255, 255)),
            new LogoInfo("Menu\\Intro\\Intro02",   false, "", Vector2.Zero, 5f, new Color(255, 255, 255)),
            new LogoInfo("Menu\\Intro\\Intro03",   false, "", Vector2.Zero, 5f, new Color(255, 255, 255)),
            new LogoInfo("Menu\\Intro\\Intro04",   false, "", Vector2.Zero, 5f, new Color(255, 255, 255))
        };

        private static LogoInfo[] ending =
        {
            new LogoInfo("Menu\\Ending\\Ending01",   false, "", Vector2.Zero, 5f, new Color(255, 255, 255)),
            new LogoInfo("Menu\\Ending\\Ending02",   false, "", Vector2.Zero, 5f, new Color(255, 255, 255)),
            new LogoInfo("Menu\\Ending\\Ending03",   false, "", Vector2.Zero, 5f, new Color(255, 255, 255)),
            new LogoInfo("Menu\\Ending\\Ending04",   false, "", Vector2.Zero, 5f, new Color(255, 255, 255)),
            new LogoInfo("Menu\\Ending\\Ending05",   false, "", Vector2.Zero, 5f, new Color(255, 255, 255))
        };

        /// <summary>
        /// Whether this cutscene will play the first time.
        /// </summary>
        public static bool DoIntro { get; set; }
        /// <summary>
        /// Set only when the intro finishes and switches to TerminusContext; it is static, so its
        /// value outlives this context.
        /// </summary>
        private static bool ms_bPlayedIntro = false;
        /// <summary>
        /// Whether this cutscene played the first time.
        /// </summary>
        public static bool PlayedIntro { get { return ms_bPlayedIntro; } }
        
        /// <summary>
        /// Position to render the current logo.
        /// </summary>
        private Vector2 logoPos = Vector2.Zero;

        private AnimatedObject2d animatedLogo = new AnimatedObject2d();
        private Texture2D currentLogo;
        private Color clearColor = Color.Black;

        /// <summary>
        /// ID of the current logo.
        /// </summary>
        private int nextLogoID;
        /// <summary>
        /// Seconds left on the current slide; set from the slide's duration when it loads and
        /// counted down only while the fade state is Opaque.
        /// </summary>
        private float logoTimer;

        /// <summary>
        /// Sound of the current slide, null when the slide has none or sound is off; startedSfx
        /// makes it play once, on the first Opaque tick.
        /// </summary>
        private SoundEffectInstance sfx;
        private bool startedSfx;

        #endregion

        #region Properties

        /// <summary>
        /// Whether there is another logo screen to show.
        /// </summary>
        private bool HasNextLogo { get { return nextLogoID < (DoIntro ? intro.Length : ending.Length); } }

        /// <summary>
        /// Reports the current slide's clear color, which is black until the first slide loads.
        /// </summary>
        public override Color ClearColor { get { return clearColor; } }

        #endregion

        #region Context - Overrides

        public override void Init()
        {
            base.Init();

            // nextLogoID is the index of the slide to load next, so setting it to 0 restarts the
            // sequence; LoadNextLogo then advances it to 1.
            nextLogoID = 0;
            LoadNextLogo();

            ContextManager.Singleton.RequestFadeIn(1.0f);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            ContextManager contextManager = ContextManager.Singleton;

            if (contextManager.Fadestate == FadeState.Opaque)
            {
                if (!startedSfx && sfx != null)
                {
                    sfx.Play();
                    // Volume is set from the global sound volume right after Play.
                    sfx.Volume = AudioManager.Singleton.SoundVolume;
                    startedSfx = true;
                }

                animatedLogo.Tick(deltaTime);

                if (logoTimer > 0.0f)
                {
                    logoTimer -= deltaTime;
                }

                // Any press ends the current slide early, just as the timer running out does.
                if (logoTimer <= 0.0f || InputManager.Singleton.SomeonePressedSomething())
                {
                    if (sfx != null && sfx.State == SoundState.Playing)
                    {
                        sfx.Stop();
                    }

                    // Another slide is shown only when one remains and SomeonePressedStart does
                    // not report ENTER; a start press reported as ENTER skips the remaining slides
                    // and leaves at once, so on the second of four intro slides it goes straight
                    // to TerminusContext.
                    if (HasNextLogo && InputManager.Singleton.SomeonePressedStart(false, true) != ParisInputType.ENTER)
                    {
                        contextManager.RequestFadeOut(1.0f, Color.Black);
                    }
                    else if (DoIntro)
                    {
                        ms_bPlayedIntro = true;
                        contextManager.SwitchToContext(typeof(TerminusContext).AssemblyQualifiedName, 1.0f, Color.Black);
                    }
                    else
                    {
                        contextManager.SwitchToContext(typeof(TitleScreen).AssemblyQualifiedName, 1.0f, Color.Black);
                    }
                }
            }
            else if (contextManager.Fadestate == FadeState.Transparent)
            {
                // In the Transparent state the next slide is loaded and a one-second fade-in is
                // requested.
                LoadNextLogo();
                contextManager.RequestFadeIn(1.0f);
            }
        }

        public override void Uninit()
        {
            base.Uninit();

            if (sfx != null)
            {
                // Disposes the sound instance held when the context closes.
                sfx.Dispose();
            }
        }

        public override void Render()
        {
            base.Render();

            // A visible animation takes priority; otherwise the static texture is drawn at the
            // slide position, and nothing is drawn when no texture is loaded.
            if (animatedLogo.Visible)
            {
                animatedLogo.Render();
            }
            else if (currentLogo != null)
            {
                Renderer.Singleton.DrawTexture(currentLogo, Vector2.Zero, Vector2.Zero, logoPos,
                    Vector2.Zero, Color.White);
            }
        }

        #endregion

        #region Called by System - Methods

        /// <summary>
        /// Tries to load the next logo.
        /// </summary>
        public void LoadNextLogo()
        {
            // Cleared first, so when no slide remains the texture stays null and Render draws no
            // texture.
            currentLogo = null;

            if (HasNextLogo)
            {
                LogoInfo[] infos = DoIntro ? intro : ending;

                ContextManager contextManager = ContextManager.Singleton;
                logoPos = infos[nextLogoID].position;
                if (infos[nextLogoID].animated)
                {
                    animatedLogo.AnimationSetPath = infos[nextLogoID].path;
                    animatedLogo.CurrentAnimation = 0;
                    animatedLogo.SetPosition(logoPos);
                }
                else
                {
                    currentLogo = contextManager.LoadContent<Texture2D>(infos[nextLogoID].path);
                    animatedLogo.Visible = false;
                }

                // The previous instance is dropped before a new one may be created; no instance is
                // made for an empty sound path or when sound is disabled.
                sfx = null;
                startedSfx = false;
                if (infos[nextLogoID].sfx != "" && !AudioManager.Singleton.NoSound)
                {
                    SoundEffect sound = contextManager.LoadContent<SoundEffect>(infos[nextLogoID].sfx);
                    sfx = sound.CreateInstance();
                }

                logoTimer = infos[nextLogoID].duration;
                clearColor = infos[nextLogoID].clearColor;

                // Incremented last, so HasNextLogo turns false once the final slide has loaded:
                // with five ending slides, loading the fifth sets this to 5, and the next timeout
                // leaves the cutscene.
                nextLogoID++;
            }
        }

        #endregion
    }
}
