// Stand-in for the missing Paris engine: MenuTextureControl, a texture (a window or an icon) placed in a menu layout.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Context;
using Paris.Engine.Graphics;

namespace Paris.Engine.Menu.Control
{
    public class MenuTextureControl : MenuObject
    {
        private Texture2D texture;

        /// <summary>Texture path under Content (layout property); loaded when set.</summary>
        public string TexturePath
        {
            set { texture = ContextManager.Singleton.LoadContent<Texture2D>(value); }
        }

        /// <summary>Drawn size; zero draws the texture at its own size.</summary>
        public Vector2 Size { get; set; }

        public Color Color { get; set; } = Color.White;

        public override void Render()
        {
            base.Render();
            if (texture != null)
            {
                Renderer.Singleton.DrawTexture(texture, Vector2.Zero, Vector2.Zero, Position2D, Size, Color);
            }
        }

        public override Rectangle GetSelectionZone()
        {
            Vector2 size = Size != Vector2.Zero || texture == null ? Size : new Vector2(texture.Width, texture.Height);
            return new Rectangle((int)Position.X, (int)Position.Y, (int)size.X, (int)size.Y);
        }
    }
}
