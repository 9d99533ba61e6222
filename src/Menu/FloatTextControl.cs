/*
 * Editor-placed menu object that draws a float as text, formatted through a FloatString whose
 * format can come from a localized string. The value, the format and the resulting string are all
 * exposed. Case, Scale, TextOffset and TextAlignement shape how the text is drawn.
 * GetSelectionZone measures the same cased, scaled string that Render draws, so both have to apply
 * case the same way to stay in step.
 */
using System.ComponentModel;
using Paris.Engine;
using Paris.Game.Data;
using Paris.Engine.Types;
using Paris.Engine.System.Localisation;
using Microsoft.Xna.Framework;
using  Paris.Engine.Graphics;

namespace Paris.Menu
{
    class FloatTextControl : MenuObject
    {
        /// <summary>
        /// Letter case applied to the formatted string just before it is measured or drawn.
        /// </summary>
        public enum TextCase
        {
            Normal,
            Lowercase,
            Uppercase,
        }

        Color color = Color.White;

        /// <summary>
        /// Cast to int to index the renderer's fonts.
        /// </summary>
        FontData.FontType font;
        LocID formatLocId = LocID.Count;
        
        Renderer.Alignment alignment;

        TextCase textCase;

        Vector2 dropShadow = Vector2.Zero;
        Vector2 textOffset = Vector2.Zero;

        /// <summary>
        /// Holds the value and the format; StringValue is read from it whenever text is drawn or
        /// measured.
        /// </summary>
        FloatString floatString = new FloatString();

        /// <summary>
        /// Multiplies both the drawn text size and the measured selection zone.
        /// </summary>
        float scale = 1;

        [global::System.ComponentModel.Description("Draw text with this font.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public FontData.FontType TextFont { get { return font; } set { font = value; } }


        [Description("Affects rendering of text")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public TextCase Case { get { return textCase; } set { textCase = value; } }


        [Description("Text color.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public Color TextColor { get { return color; } set { color = value; } }

        [Description("Alignement of text.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public Renderer.Alignment TextAlignement { get { return alignment; } set { alignment = value; } }

        /// <summary>
        /// This loc id is used to format the float value.
        /// </summary>       
        [Description("Formating text.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public LocID FormatLocID 
        { 
            get 
            { 
                return formatLocId; 
            }  
            set 
            { 
                formatLocId = value;

                // LocID.Count falls back to a plain "{0}" format. Any other ID replaces the format
                // with its localized string, which is read once, here, when the property is set.
                if (formatLocId == LocID.Count)
                {
                    floatString.Format = "{0}";
                }
                else
                {
                    floatString.Format = LocManager.Singleton.GetString((int)FormatLocID);
                }
            } 
        }

        [Description("Offset of drop shadow. (0,0 to have none)")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public Vector2 DropShadowOffset { get { return dropShadow; } set { dropShadow = value; } }
        
        [Description("Offset of text. (0,0 to have none)")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public Vector2 TextOffset { get { return textOffset; } set { textOffset = value; } }

        public float Value { get { return floatString.Value; } set { floatString.Value = value; } }

        public string Format { get { return floatString.Format; } set { floatString.Format = value; } }

        public string StringValue { get { return floatString.StringValue; } set { floatString.StringValue = value; } }

        [Description("Scale of text. 1 = normal scale, 2 = double size, 0.5 = half, etc")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public float Scale { get { return scale; } set { scale = value; } }

        /// <summary>
        /// Returns the text's box in screen space, sitting above the anchor with its bottom edge at
        /// Position.Y + TextOffset.Y. The drop shadow offset is not included.
        /// </summary>
        public override Rectangle GetSelectionZone()
        {
            string value = floatString.StringValue;
            	
            Renderer renderer = Renderer.Singleton;
			
			switch (Case)
			{
				case TextCase.Lowercase:
					value = value.ToLower();
					break;
				case TextCase.Uppercase:
					value = value.ToUpper();
					break;
			}

            // Example: text measuring 20 by 8 at Scale 2 gives a 40 by 16 zone.
            Vector2 textSize = renderer.MeasureString((int)TextFont, value) * scale;

            FontData fontInfo = renderer.Fontmanager.GetFontInfo((int)TextFont);

            Rectangle drawZone = new Rectangle((int)(Position.X + TextOffset.X), (int)(Position.Y + TextOffset.Y - textSize.Y), (int)textSize.X, (int)textSize.Y);

            // Change position depending on alignement
            if (alignment == Renderer.Alignment.Center)
            {
                // Centre alignment moves the zone left by half its width, 20 for a 40-wide text;
                // right alignment moves it left by the full width.
                drawZone.X -= (int)(textSize.X / 2);
            }
            else if (alignment == Renderer.Alignment.Right)
            {
                drawZone.X -= (int)(textSize.X);
            }


            return drawZone;
        }

        public override void Render()
        {
            base.Render();
            
            Renderer renderer = Renderer.Singleton;

            // The text is read from the FloatString on every call, so a Value change shows on the
            // next Render.
            string value = floatString.StringValue;

            switch (Case)
            {
                case TextCase.Lowercase:
                    value = value.ToLower();
                    break;
                case TextCase.Uppercase:
                    value = value.ToUpper();
                    break;
            }

            // The shadow is drawn first, in black, so the main text covers it; a zero offset skips
            // the shadow pass.
            if (DropShadowOffset != Vector2.Zero)
            {
                renderer.DrawTextAligned((int)TextFont, Position2D + TextOffset + DropShadowOffset, value, Color.Black, TextAlignement, scale);
            }
            
            renderer.DrawTextAligned((int)TextFont, Position2D + TextOffset, value, TextColor, TextAlignement, scale); 
        }
    }
}
