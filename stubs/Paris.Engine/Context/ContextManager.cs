// Stand-in for the missing Paris engine: runs the current context, switches contexts by type name, fades and loads content.
using System;
using Microsoft.Xna.Framework;
using Paris.Engine.Scene;

namespace Paris.Engine.Context
{
    /// <summary>Fade of the screen: Opaque = the context shows, Transparent = the screen is all fade colour.</summary>
    public enum FadeState
    {
        Opaque,
        FadingOut,
        Transparent,
        FadingIn,
    }

    /// <summary>Settings of the engine's message popup.</summary>
    public class Popup
    {
        public int FontType { get; set; }
    }

    public class ContextManager
    {
        static NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        public static ContextManager Singleton { get; private set; }

        /// <summary>Load contexts on a worker thread; this stand-in always loads them on the game thread.</summary>
        public static bool ThreadedLoad { get; set; }

        string pendingContext;
        float switchFadeTime;
        float fadeTime;
        float fadeTimer;
        Color fadeColor = Color.Black;

        public ContextManager(Microsoft.Xna.Framework.Game game)
        {
            Singleton = this;
        }

        public Context CurrentContext { get; private set; }
        public FadeState Fadestate { get; private set; }
        /// <summary>True once a context has been switched to and no switch is pending.</summary>
        public bool ContextLoaded { get; private set; }
        public bool EditorMode { get { return false; } }
        public bool ShouldExit { get; set; }
        public Popup Popup { get; } = new Popup();
        public ParisContentManager GlobalContentManager { get; set; }
        /// <summary>Textures (paths relative to Content) loaded by StartPreLoadingGlobalAssets.</summary>
        public string[] PreloadedGlobalAssetsNames { get; set; }

        public virtual void Init()
        {
        }

        public virtual void Uninit()
        {
            if (CurrentContext != null)
            {
                CurrentContext.Uninit();
                CurrentContext = null;
            }
        }

        public void StartPreLoadingGlobalAssets()
        {
            foreach (string name in PreloadedGlobalAssetsNames)
            {
                LoadContent<Microsoft.Xna.Framework.Graphics.Texture2D>(name);
            }
        }

        /// <summary>Loads from the global content manager (see ParisContentManager.Load).</summary>
        public T LoadContent<T>(string path)
        {
            return GlobalContentManager.Load<T>(path);
        }

        /// <summary>Fades out to colour over fadeTime, then runs Uninit on the current context and Init on a new
        /// context of the named type (assembly-qualified, or a full name searched in the loaded assemblies),
        /// which fades in over fadeTime. A request made while a switch is pending only changes its target.</summary>
        public void SwitchToContext(string name, float fadeTime, Color colour)
        {
            bool pending = pendingContext != null;
            pendingContext = name;
            if (!pending)
            {
                ContextLoaded = false;
                switchFadeTime = fadeTime;
                RequestFadeOut(fadeTime, colour);
            }
        }

        public void RequestFadeOut(float time, Color colour)
        {
            fadeColor = colour;
            StartFade(FadeState.FadingOut, time);
        }

        public void RequestFadeIn(float time)
        {
            StartFade(FadeState.FadingIn, time);
        }

        void StartFade(FadeState state, float time)
        {
            Fadestate = state;
            fadeTime = time;
            fadeTimer = 0f;
            UpdateFade(0f);
        }

        void UpdateFade(float deltaTime)
        {
            if (Fadestate == FadeState.FadingOut || Fadestate == FadeState.FadingIn)
            {
                fadeTimer += deltaTime;
                if (fadeTimer >= fadeTime)
                {
                    Fadestate = Fadestate == FadeState.FadingOut ? FadeState.Transparent : FadeState.Opaque;
                }
            }
        }

        /// <summary>Creates the context that a switch names.</summary>
        protected virtual Context CreateContext(string name)
        {
            Type type = Type.GetType(name) ?? GameObjectPoolManager.FindType(name, typeof(Context))
                ?? throw new ArgumentException("No context type named " + name);
            return (Context)Activator.CreateInstance(type);
        }

        public virtual void Tick(float deltaTime)
        {
            UpdateFade(deltaTime);
            if (pendingContext != null && Fadestate == FadeState.Transparent)
            {
                Context next = CreateContext(pendingContext);
                log.Info("Switching context {0} -> {1}", CurrentContext == null ? "none" : CurrentContext.GetType().Name, next.GetType().Name);
                pendingContext = null;
                if (CurrentContext != null)
                {
                    CurrentContext.Uninit();
                }
                CurrentContext = next;
                RequestFadeIn(switchFadeTime);
                next.Init();
                ContextLoaded = true;
            }
            if (CurrentContext != null)
            {
                CurrentContext.Tick(deltaTime);
            }
        }

        /// <summary>Fills the screen with the context's clear colour, renders the context, then the fade colour over it.</summary>
        public virtual void Render()
        {
            Graphics.Renderer renderer = Graphics.Renderer.Singleton;
            Rectangle screen = new Rectangle(Point.Zero, Graphics.Renderer.GameScreenSize);
            if (CurrentContext != null)
            {
                renderer.DrawBox(screen, CurrentContext.ClearColor);
                CurrentContext.Render();
            }
            float alpha = Fadestate == FadeState.Opaque ? 0f : Fadestate == FadeState.Transparent ? 1f
                : MathHelper.Clamp(fadeTimer / fadeTime, 0f, 1f);
            if (Fadestate == FadeState.FadingIn)
            {
                alpha = 1f - alpha;
            }
            renderer.DrawBox(screen, new Color(fadeColor, alpha));
        }
    }
}
