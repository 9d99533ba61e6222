// Stand-in for the missing Paris engine: the renderer (SpriteBatch into a fixed game-size back buffer scaled to the window).
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Paris.Engine.Graphics
{
    public class Renderer
    {
        public enum Alignment
        {
            Left,
            Center,
            Right,
            BottomLeft,
        }

        /// <summary>Size of the game screen, in game pixels; the window shows it scaled.</summary>
        public static readonly Point GameScreenSize = new Point(480, 270);

        /// <summary>Size of one glyph box: there are no font files, each character is drawn as a blank box.</summary>
        public static readonly Point GlyphSize = new Point(8, 8);

        public static Renderer Singleton { get; private set; }

        /// <summary>Window scale (game pixels to window pixels) forced by the command line; 0 = default.</summary>
        public static int ForcedScale { get; set; }

        Game game;
        SpriteBatch spriteBatch;
        RenderTarget2D screen;
        Texture2D white;

        public GraphicsDeviceManager GraphicsMgr { get; private set; }
        public Engine.ButtonRender ButtonRender { get; private set; }
        public Fontmanager Fontmanager { get; private set; } = new Fontmanager();
        public Color? ForcedTextColor { get; set; }

        public bool IsMouseVisible
        {
            get { return game.IsMouseVisible; }
            set { game.IsMouseVisible = value; }
        }

        public bool Fullscreen
        {
            get { return GraphicsMgr.IsFullScreen; }
            set
            {
                ApplySize(!value);
                GraphicsMgr.IsFullScreen = value;
                GraphicsMgr.ApplyChanges();
            }
        }

        Renderer(Game game, bool windowed)
        {
            this.game = game;
            GraphicsMgr = new GraphicsDeviceManager(game);
            GraphicsMgr.HardwareModeSwitch = false;
            GraphicsMgr.IsFullScreen = !windowed;
            ApplySize(windowed);
            ButtonRender = new Engine.ButtonRender(this);
        }

        public static Renderer CreateSingleton(Game game, bool windowed)
        {
            Singleton = new Renderer(game, windowed);
            return Singleton;
        }

        void ApplySize(bool windowed)
        {
            if (windowed)
            {
                int scale = ForcedScale > 0 ? ForcedScale : 2;
                GraphicsMgr.PreferredBackBufferWidth = GameScreenSize.X * scale;
                GraphicsMgr.PreferredBackBufferHeight = GameScreenSize.Y * scale;
            }
            else
            {
                DisplayMode mode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
                GraphicsMgr.PreferredBackBufferWidth = mode.Width;
                GraphicsMgr.PreferredBackBufferHeight = mode.Height;
            }
        }

        /// <summary>Makes the drawing objects once the graphics device exists. The menu keys are shown by
        /// ButtonRender as blank button boxes, like every other missing button art.</summary>
        public void Init(Keys[] menuKeyboardButtons)
        {
            GraphicsDevice device = game.GraphicsDevice;
            spriteBatch = new SpriteBatch(device);
            screen = new RenderTarget2D(device, GameScreenSize.X, GameScreenSize.Y);
            white = new Texture2D(device, 1, 1);
            white.SetData(new[] { Color.White });
        }

        /// <summary>Keeps the game's font table (one entry per font id) for Fontmanager.GetFontInfo.</summary>
        public void LoadFonts(IList fonts)
        {
            Fontmanager.Fonts = fonts;
        }

        public void Tick(float deltaTime)
        {
        }

        public void Begin(bool clear, Vector2 offset)
        {
            game.GraphicsDevice.SetRenderTarget(screen);
            if (clear)
            {
                game.GraphicsDevice.Clear(Color.Black);
            }
            StartBatch(offset);
        }

        /// <summary>The game's colours are not premultiplied: a colour's alpha is its opacity.</summary>
        void StartBatch(Vector2 offset)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, null, null, null,
                Matrix.CreateTranslation(offset.X, offset.Y, 0));
        }

        /// <summary>Draws what follows moved by offset (game pixels), in place of Begin's offset.</summary>
        public void SetOffset(Vector2 offset)
        {
            spriteBatch.End();
            StartBatch(offset);
        }

        public void End()
        {
            spriteBatch.End();
            GraphicsDevice device = game.GraphicsDevice;
            device.SetRenderTarget(null);
            device.Clear(Color.Black);
            Rectangle window = device.Viewport.Bounds;
            float scale = Math.Min((float)window.Width / GameScreenSize.X, (float)window.Height / GameScreenSize.Y);
            int w = (int)(GameScreenSize.X * scale), h = (int)(GameScreenSize.Y * scale);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.PointClamp);
            spriteBatch.Draw(screen, new Rectangle((window.Width - w) / 2, (window.Height - h) / 2, w, h), Color.White);
            spriteBatch.End();
        }

        /// <summary>Draws the part (sourcePos, sourceSize) of a texture at position, stretched to size;
        /// a zero source size means the whole texture, a zero size means the source size.</summary>
        public void DrawTexture(Texture2D texture, Vector2 sourcePos, Vector2 sourceSize, Vector2 position, Vector2 size, Color color)
        {
            DrawTexture(texture, sourcePos, sourceSize, position, size, 0f, Vector2.Zero, SpriteEffects.None, color, 0f);
        }

        public void DrawTexture(Texture2D texture, Vector2 sourcePos, Vector2 sourceSize, Vector2 position, Vector2 size,
            float rotation, Vector2 origin, SpriteEffects effects, Color color, float depth)
        {
            Rectangle source = sourceSize == Vector2.Zero ? texture.Bounds
                : new Rectangle((int)sourcePos.X, (int)sourcePos.Y, (int)sourceSize.X, (int)sourceSize.Y);
            if (size == Vector2.Zero)
            {
                size = new Vector2(source.Width, source.Height);
            }
            spriteBatch.Draw(texture, position, source, color, rotation, origin,
                new Vector2(size.X / source.Width, size.Y / source.Height), effects, depth);
        }

        public void DrawBox(Rectangle rect, Color color)
        {
            spriteBatch.Draw(white, rect, color);
        }

        public void DrawRectangle(Rectangle rect, Color color)
        {
            DrawBox(new Rectangle(rect.X, rect.Y, rect.Width, 1), color);
            DrawBox(new Rectangle(rect.X, rect.Bottom - 1, rect.Width, 1), color);
            DrawBox(new Rectangle(rect.X, rect.Y, 1, rect.Height), color);
            DrawBox(new Rectangle(rect.Right - 1, rect.Y, 1, rect.Height), color);
        }

        public void DrawLine(Vector2 from, Vector2 to, Color color)
        {
            DrawLine(from, to, 1, color, 0f);
        }

        public void DrawLine(Vector2 from, Vector2 to, int width, Color color)
        {
            DrawLine(from, to, width, color, 0f);
        }

        public void DrawLine(Vector2 from, Vector2 to, int width, Color color, float depth)
        {
            Vector2 d = to - from;
            spriteBatch.Draw(white, from, null, color, (float)Math.Atan2(d.Y, d.X), new Vector2(0f, 0.5f),
                new Vector2(d.Length(), width), SpriteEffects.None, depth);
        }

        public void DrawCircle(Vector2 center, int radius, Color color)
        {
            const int SEGMENTS = 24;
            for (int i = 0; i < SEGMENTS; i++)
            {
                float a = MathHelper.TwoPi * i / SEGMENTS, b = MathHelper.TwoPi * (i + 1) / SEGMENTS;
                DrawLine(center + radius * new Vector2((float)Math.Cos(a), (float)Math.Sin(a)),
                    center + radius * new Vector2((float)Math.Cos(b), (float)Math.Sin(b)), color);
            }
        }

        /// <summary>Text size: one glyph box per character, one glyph row per line.</summary>
        public Vector2 MeasureString(int font, string text)
        {
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            return new Vector2(longest * GlyphSize.X, lines.Length * GlyphSize.Y);
        }

        public Vector2 MeasureString(string text)
        {
            return MeasureString(0, text);
        }

        public void DrawText(Vector2 position, string text, Color color)
        {
            DrawTextAligned(0, position, text, color, Alignment.Left, 1f);
        }

        public void DrawText(int font, Vector2 position, string text)
        {
            DrawTextAligned(font, position, text, Color.White, Alignment.Left, 1f);
        }

        public void DrawText(int font, Vector2 position, string text, Color color)
        {
            DrawTextAligned(font, position, text, color, Alignment.Left, 1f);
        }

        public void DrawText(Enum font, Vector2 position, string text, Color color)
        {
            DrawTextAligned(Convert.ToInt32(font), position, text, color, Alignment.Left, 1f);
        }

        public void DrawTextAligned(Enum font, Vector2 position, string text, Color color, Alignment alignment)
        {
            DrawTextAligned(Convert.ToInt32(font), position, text, color, alignment, 1f);
        }

        public void DrawTextAligned(int font, Vector2 position, string text, Color color, Alignment alignment)
        {
            DrawTextAligned(font, position, text, color, alignment, 1f);
        }

        /// <summary>Draws each character but spaces as a blank box, line by line; Left/Center/Right place the
        /// top of the text at position.Y, BottomLeft its bottom.</summary>
        public void DrawTextAligned(int font, Vector2 position, string text, Color color, Alignment alignment, float scale)
        {
            Color c = ForcedTextColor ?? color;
            Vector2 glyph = new Vector2(GlyphSize.X, GlyphSize.Y) * scale;
            string[] lines = text.Split('\n');
            float y = alignment == Alignment.BottomLeft ? position.Y - lines.Length * glyph.Y : position.Y;
            foreach (string line in lines)
            {
                float x = position.X;
                if (alignment == Alignment.Center)
                {
                    x -= line.Length * glyph.X / 2;
                }
                else if (alignment == Alignment.Right)
                {
                    x -= line.Length * glyph.X;
                }
                for (int i = 0; i < line.Length; i++)
                {
                    if (!char.IsWhiteSpace(line[i]))
                    {
                        DrawBox(new Rectangle((int)(x + i * glyph.X), (int)y, (int)(glyph.X * 3 / 4), (int)(glyph.Y * 7 / 8)), c);
                    }
                }
                y += glyph.Y;
            }
        }
    }

    /// <summary>The game's font table, as given to Renderer.LoadFonts.</summary>
    public class Fontmanager
    {
        public IList Fonts { get; set; }

        /// <summary>The font entry (a game FontData) of a font id.</summary>
        public dynamic GetFontInfo(int font)
        {
            return Fonts[font];
        }
    }
}
