/*
 * Plays a list of splash logos before switching to the title screen; each logo is either an
 * animation or a still texture, optionally with a sound. ContextManager's fade state drives the
 * flow: Init loads the first logo and fades in. While the state is Opaque, the logo ticks, its
 * sound starts once, and its timer counts down until it runs out or any input arrives; then the
 * screen fades out if another logo remains, or switches to TitleScreen after the last. When the
 * state reaches Transparent, the next logo is loaded and faded in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.System.Localisation;
using Paris.System.Input;

namespace Paris.Game.Menu
{
    public class LogoScreen : Paris.Engine.Context.Context
    {

        #region data
        /// <summary>
        /// Per-logo settings: content path, whether that path names an animation set, sound path
        /// (empty for none), draw position, display time and clear colour.
        /// </summary>
        private struct LogoInfo
        {
            public string path;
            public bool animated;
            public string sfx;
            public Vector2 position;
            public float duration;
            public Color clearColor;

            public LogoInfo(string i_sPath, bool i_bAnimated, string i_sSfx, Vector2 i_vPos, float i_fDuration, Color i_clearColor)
            {
                path = i_sPath;
                animated = i_bAnimated;
                position = i_vPos;
                duration = i_fDuration;
                clearColor = i_clearColor;
                sfx = i_sSfx;
            }
        }
        /// <summary>
        /// Shown in order; with this single entry, HasNextLogo is false once Init has loaded it, so
        /// the first timeout or input goes straight to TitleScreen.
        /// </summary>
        private static LogoInfo[] logos = new LogoInfo[] {
            new LogoInfo("Global\\Tribute\\Tribute", true, "Global\\TributeLogoSFX", new Vector2(0,30), 5.0f, new Color(255,255,255))
        };
		private const float LOGOSCREEN_SFX_VOLUME = 0.8f;
		#endregion

		#region members
		private Texture2D currentLogo = null;
        /// <summary>
        /// Index of the next entry to load, not the one on screen; LoadNextLogo increments it.
        /// </summary>
        private int nextLogoID = 0;
        private float logoTimer = 0.0f;
        private Vector2 logoPos = Vector2.Zero;
        private Color clearColor = Color.Black;
        private AnimatedObject2d animatedLogo = new AnimatedObject2d();
		private Microsoft.Xna.Framework.Audio.SoundEffectInstance sfx = null;
		/// <summary>
		/// Makes the sound start only once per logo; reset in LoadNextLogo.
		/// </summary>
		private bool startedSfx = false;

		#endregion

		#region methods
		#region API
		public LogoScreen() : base() 
        {
		}
		private bool HasNextLogo
        {
            get { return nextLogoID < logos.Length; }
        }
        public override Color ClearColor
        {
            get
            {
                return clearColor;
            }
        }
        public override void Init()
        {
            base.Init();
            nextLogoID = 0;
            LoadNextLogo();
            ContextManager.Singleton.RequestFadeIn(1.0f);
        }
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            Engine.Context.ContextManager contextMgr = Paris.Engine.Context.ContextManager.Singleton;
            if (contextMgr.Fadestate == FadeState.Opaque)
            {
				// Playback waits for the Opaque fade state, then starts once, with its volume
				// taken from the global sound setting.
				if (!startedSfx && sfx != null)
				{
					sfx.Play();
					sfx.Volume = AudioManager.Singleton.SoundVolume;
					startedSfx = true;
				}
                animatedLogo.Tick(deltaTime);
                if (logoTimer > 0)
                {
                    logoTimer -= deltaTime;
                }

				// Timer expiry or any input ends the logo, and a sound still playing is cut off.
				if (logoTimer <= 0
				    || InputManager.Singleton.SomeonePressedSomething()
					)
				{
					if (sfx != null && sfx.State == Microsoft.Xna.Framework.Audio.SoundState.Playing)
					{
						sfx.Stop();
					}
					if (HasNextLogo)
					{
						contextMgr.RequestFadeOut(1.0f, Color.Black);
					}
					else
                    {
						contextMgr.SwitchToContext(typeof(TitleScreen).AssemblyQualifiedName, 1.0f, Color.Black);
					}
				}
            }
            else if (contextMgr.Fadestate == FadeState.Transparent)
            {
                LoadNextLogo();
                contextMgr.RequestFadeIn(1.0f);
            }
        }
        public override void Uninit()
        {
            base.Uninit();
			if (sfx != null)
				sfx.Dispose();
        }
        public override void Render()
        {
            base.Render();

            // The animation takes precedence; a still logo hides it in LoadNextLogo so the texture
            // shows.
            if (animatedLogo.Visible)
            {
                animatedLogo.Render();
            }
            else if (currentLogo != null)
            {
                Paris.Engine.Graphics.Renderer.Singleton.DrawTexture(currentLogo, Vector2.Zero, Vector2.Zero, logoPos, Vector2.Zero, Color.White);
            }
        }

        #endregion
        /// <summary>
        /// Loads the entry at nextLogoID and advances the index; past the end it only clears
        /// currentLogo. A sound instance is created only when the entry has a sound path and sound
        /// is not disabled.
        /// </summary>
        public void LoadNextLogo()
        {
            currentLogo = null; 
            if (HasNextLogo)
            {
                Engine.Context.ContextManager contextMgr = Paris.Engine.Context.ContextManager.Singleton;
                logoPos = logos[nextLogoID].position;
                if (logos[nextLogoID].animated)
                {
                    animatedLogo.AnimationSetPath = logos[nextLogoID].path;
                    animatedLogo.CurrentAnimation = 0;
                    animatedLogo.SetPosition(logoPos);
                }
                else
                {
                    currentLogo = contextMgr.LoadContent<Texture2D>(logos[nextLogoID].path);
                    animatedLogo.Visible = false;
                }
				sfx = null;
				startedSfx = false;
				if (logos[nextLogoID].sfx != "" && !AudioManager.Singleton.NoSound)
				{
					Microsoft.Xna.Framework.Audio.SoundEffect sound = contextMgr.LoadContent<Microsoft.Xna.Framework.Audio.SoundEffect>(logos[nextLogoID].sfx);
					sfx = sound.CreateInstance();
				}
				logoTimer = logos[nextLogoID].duration;
                clearColor = logos[nextLogoID].clearColor;
                nextLogoID++;
            }
        }
		#endregion
	}
}
