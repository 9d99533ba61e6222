/*
 * Draws a single line of menu text: OverrideString when non-empty, otherwise the localised string
 * for Text, then upper- or lower-cased per Case. Render draws an optional black drop shadow under
 * the main text, both scaled and aligned alike. GetSelectionZone measures the same processed
 * string so the editor box matches what is drawn.
 */
namespace Paris.Menu
{
    using global::System;
    using global::System.ComponentModel;
    using Microsoft.Xna.Framework;
    using Paris.Engine;
    using Paris.Engine.Graphics;
    using Paris.Engine.Menu.Control;
    using Paris.Game.Data;
    using Paris.Engine.System.Localisation;
    using Paris.Engine.Types;
    

    public class MenuTextControl : MenuObject
    {
        private FontData.FontType font;
        private LocID locId;
        private Renderer.Alignment alignment = Renderer.Alignment.Left;
        private TextCase textCase;

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Draw text with this font.")]
        public FontData.FontType TextFont 
        { 
            get{ return font; }
            set {font = value;}
        }
        
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Affects rendering of text")]
        public TextCase Case
        {
            get { return textCase; }
            set { textCase = value; }
        }

        private Color color = Color.White;

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Text color.")]
        public Color TextColor 
        { 
            get{ return color; }
            set {color = value;}
        }

        private float scale = 1;
        
        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Text scale.")]
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Text to draw.")]
        public LocID Text
        {
            get { return locId; }
            set { locId = value; }
        }

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Alignement of text.")]
        public Renderer.Alignment TextAlignement
        {
            get { return alignment; }
            set { alignment = value; }
        }

        private Vector2 dropShadow = Vector2.Zero;

        [Category("Instance")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Global)]
        [Description("Offset of drop shadow. (0,0 to have none")]
        public Vector2 DropShadowOffset
        {
            get { return dropShadow; }
            set { dropShadow = value; }
        }

        /// <summary>
        /// Non-empty text here replaces the localised string in both Render and GetSelectionZone.
        /// </summary>
        private string overrideString = "";

        public string OverrideString
        {
            get { return overrideString; }
            set { overrideString = value; }
        }

        public override Rectangle GetSelectionZone()
        {
            string s = OverrideString;
            // Only the exact empty string falls back to the localised text.
            if (s == "")
            {
                s = LocManager.Singleton.GetString((int)Text);
            }

            switch (Case)
            {
            case TextCase.Lowercase: s = s.ToLower(); break;
            case TextCase.Uppercase: s = s.ToUpper(); break;
            }
            // Case is applied before measuring because upper and lower case can differ in width.
            var size = Renderer.Singleton.MeasureString((int)TextFont, s) * Scale;

            // The box extends upward from Position by the text height, so Position marks the
            // text's bottom edge.
            Rectangle res = new Rectangle((int)Position.X, (int)(Position.Y - size.Y), (int)size.X, (int)size.Y);

            // Alignment moves the box left: half the width for centred text, all of it for
            // right-aligned text; left-aligned text starts at Position.
            if (alignment == Renderer.Alignment.Center)
            {
                res.X -= (int)((size.X) / 2);
            }
            else if (alignment == Renderer.Alignment.Right)
            {
                res.X -= (int)size.X;
            }

            return res;
        }

        public override void Render()
        {
            base.Render();

            Renderer r = Renderer.Singleton;

            string s = OverrideString;
            if (s == "")
            {
                s = LocManager.Singleton.GetString((int)Text);
            }

            switch (Case)
            {
                case TextCase.Lowercase: s = s.ToLower(); break;
                case TextCase.Uppercase: s = s.ToUpper(); break;
            }

            // A zero offset means no shadow.
            if (DropShadowOffset != Vector2.Zero)
            {
                // Any forced colour is cleared only for the shadow, so it stays black, then
                // restored before the main text is drawn.
                Color? forcedColor = r.ForcedTextColor;
                r.ForcedTextColor = null;
                r.DrawTextAligned((int)TextFont, Position2D + DropShadowOffset, s, Color.Black, TextAlignement, Scale);
                r.ForcedTextColor = forcedColor;
            }

            // Drawn after the shadow so the main text lies on top.
            r.DrawTextAligned((int)TextFont, Position2D, s, TextColor, TextAlignement, Scale);
        }
    }
}
