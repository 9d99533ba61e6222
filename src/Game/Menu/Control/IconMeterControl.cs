/*
 * Draws a row of icons for a count out of a maximum: Value full icons, then MaxValue minus Value
 * empty icons, then optional left and right edge pieces framing the row. The editor-exposed path
 * properties load their textures as soon as they are set, and an empty path clears the texture.
 * Render stops early without a full-icon texture, so that texture is the one required. Value and
 * MaxValue act as preview values in the editor and can be changed while the game runs.
 * GetSelectionZone sizes its box from the full icon alone.
 */
namespace Paris.Game.Menu.Control
{
    using global::System.ComponentModel;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Paris.Engine;
    using Paris.Engine.Context;
    using Paris.Engine.Graphics;
    using Paris.Engine.Input;
    using Paris.Engine.Menu.Control;
    using Paris.Game;

    internal class IconMeterControl : MenuObject
    {
        private Texture2D   leftEdgeTexture;
        private Texture2D   rightEdgeTexture;
        private Texture2D   emptyIconTexture;
        private Texture2D   fullIconTexture;

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Positioning of left edge piece")]
        public Vector2 LeftEdgeOffset { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Positioning of right edge piece")]
        public Vector2 RightEdgeOffset { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("+/- spacing between icons")]
        public int Spacing { get; set; }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Value (preview only - may be modified dynamically in-game)")]
        public int Value { get; set; }
        
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Max value (preview only - may be modified dynamically in-game)")]
        public int MaxValue { get; set; }

        /// <summary>
        /// An empty path means no texture, and each setter relies on that to skip loading.
        /// </summary>
        private string leftEdgePath = "";
        private string rightEdgePath = "";
        private string emptyIconPath = "";
        private string fullIconPath = "";

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Path to empty icon spritesheet.")]
        [FilePath("HUD", "PNG (.png)|*.png")]
        public string LeftEdgePath
        {
            get { return leftEdgePath; }
            set
            {
                leftEdgePath = value;
                // Assigning a path reloads the texture at once, so the texture always follows the
                // last path set; the empty string leaves it null.
                leftEdgeTexture = (value.Length == 0) ? null : ContextManager.Singleton.LoadContent<Texture2D>(value);
            }
        }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Path to empty icon spritesheet.")]
        [FilePath("HUD", "PNG (.png)|*.png")]
        public string EmptySheetPath
        {
            get { return emptyIconPath; }
            set
            {
                emptyIconPath = value;
                emptyIconTexture = (value.Length == 0) ? null : ContextManager.Singleton.LoadContent<Texture2D>(value);
            }
        }
        
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Path to full icon spritesheet.")]
        [FilePath("HUD", "PNG (.png)|*.png")]
        public string FullIconPath
        {
            get { return fullIconPath; }
            set
            {
                fullIconPath = value;
                fullIconTexture = (value.Length == 0) ? null : ContextManager.Singleton.LoadContent<Texture2D>(value);
            }
        }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Path to empty icon spritesheet.")]
        [FilePath("HUD", "PNG (.png)|*.png")]
        public string RightEdgePath
        {
            get { return rightEdgePath; }
            set
            {
                rightEdgePath = value;
                rightEdgeTexture = (value.Length == 0) ? null : ContextManager.Singleton.LoadContent<Texture2D>(value);
            }
        }

        /// <summary>
        /// A spacing of -2 makes neighbouring icons overlap by 2 px; 3 of 6 gives a half-full
        /// preview.
        /// </summary>
        public IconMeterControl()
        {
            Spacing = -2;
            Value = 3;
            MaxValue = 6;
        }

        /// <summary>
        /// Textures come from the path setters, so nothing is loaded here.
        /// </summary>
        public override void Init()
        {
        }

        public override void Render()
        {
            base.Render();

            Renderer r = Renderer.Singleton;

            Vector2 pos = new Vector2(Position2D.X, Position2D.Y);

            // Without a full icon there is nothing to measure or anchor, so nothing at all is
            // drawn, edges included.
            if(fullIconTexture==null)
                return;

            // Draw full icons.
            for (int i = 0, imax = Value; i < imax; ++i)
            {
                r.DrawTexture(fullIconTexture, Vector2.Zero, Vector2.Zero, pos, Vector2.Zero, Color.White);
                // Each icon advances the pen by its own width plus Spacing; e.g. a 16 px icon with
                // -2 spacing steps 14 px.
                pos.X += fullIconTexture.Width + Spacing;
            }

            // Draw empty icons.
            if (emptyIconTexture != null)
            {
                // Empty icons continue from where the full ones stopped, so the row reads full
                // first, then empty.
                for (int i = 0, imax = MaxValue - Value; i < imax; ++i)
                {
                    r.DrawTexture(emptyIconTexture, Vector2.Zero, Vector2.Zero, pos, Vector2.Zero, Color.White);
                    pos.X += emptyIconTexture.Width + Spacing;
                }
            }

            // Draw left edge.
            if (Value > 0 || (Value == 0 && (emptyIconTexture != null)))
            {
                if (leftEdgeTexture != null)
                {
                    // The left edge is anchored to the control position, not to the first icon.
                    r.DrawTexture(leftEdgeTexture, Vector2.Zero, Vector2.Zero, Position2D + LeftEdgeOffset, Vector2.Zero, Color.White);
                }
            }

            // Draw right edge.
            if (Value > 0 || (Value == 0 && (emptyIconTexture != null)))
            {
                if (rightEdgeTexture != null)
                {
                    // pos has already moved past the last drawn icon, so the right edge follows
                    // the row's actual length.
                    r.DrawTexture(rightEdgeTexture, Vector2.Zero, Vector2.Zero, pos + RightEdgeOffset, Vector2.Zero, Color.White);
                }
            }
        }

        public override Rectangle GetSelectionZone()
        {
            // Width counts MaxValue full-icon steps including Spacing; e.g. 16 px icons, -2
            // spacing and max 6 give 84 px.
            Rectangle res = new Rectangle((int)Position2D.X, (int)Position2D.Y, ((fullIconTexture != null ? fullIconTexture.Width : 0) + Spacing) * MaxValue, (fullIconTexture != null ? fullIconTexture.Height : 0));

            // With no full texture the width is negative or zero (e.g. (0 - 2) * 6 = -12), so a 10
            // by 10 box keeps the control selectable in the editor.
            if (res.Width <= 2 || res.Height <= 2)
            {
                res.Width = 10;
                res.Height = 10;
            }

            return res;
        }
    }
}
