/*
 * Menu option that draws a single line of text in one of three colours, for selected, unselected
 * and disabled. The text comes either from a literal string or from a localization ID. ToString
 * resolves the text and applies the chosen letter case, and Render draws that result, so code
 * reading ToString gets the string that is shown.
 */
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.Engine.Menu.Control;

namespace Paris.Game.Menu.Control
{
    public class TextSelectionItem : SelectionItem
    {
        protected int fontID;
        Paris.Menu.TextCase textCase;

        Renderer.Alignment alignment;

        protected Color selectedColor = Color.White;
        protected Color unselectedColor = Color.White;
        protected Color disabledColor = Color.White;
        string text = "";
        /// <summary>
        /// LocID.Count means no localization ID is set, so the literal text is used.
        /// </summary>
        LocID locID = LocID.Count;


        public TextSelectionItem(string i_sText, int i_fontID, Color i_selected, Color i_unselected, Color i_disabled)
        {
            text = i_sText;
            fontID = i_fontID;
            selectedColor = i_selected;
            unselectedColor = i_unselected;
            disabledColor = i_disabled;
        }


        /// <summary>
        /// Chains to the text constructor with an empty string, so ToString falls back to an empty
        /// string if the ID is later set back to LocID.Count.
        /// </summary>
        public TextSelectionItem(LocID i_locID, int i_fontID, Color i_selected, Color i_unselected, Color i_disabled ) : this("",i_fontID,i_selected,i_unselected,i_disabled)
        {
            locID = i_locID;
        }

        public string Text { get { return text; } set { text = value; } }
        public Color SelectedColor { get { return selectedColor; } set { selectedColor = value; } }
        public Color UnselectedColor { get { return unselectedColor; } set { unselectedColor = value; } }
        public LocID TextLocId { get { return locID; } set { locID = value; } }
        public Renderer.Alignment Alignement { get { return alignment; } set { alignment = value; } }

        public Paris.Menu.TextCase Case { get { return textCase; } set { textCase = value; } }

        public override void Render(Vector2 i_vPos, bool i_bSelected, bool i_bCentered)
        {
            base.Render(i_vPos, i_bSelected, i_bCentered);

            Color displayColor = i_bSelected ? selectedColor : unselectedColor;

            // Disabled overrides both the selected and the unselected colour.
            if (Disabled)
            {
                displayColor = disabledColor;
            }

            // A centred list forces centre alignment and ignores Alignement.
            Renderer.Singleton.DrawTextAligned(fontID, i_vPos + Position2D, ToString(), displayColor, i_bCentered ? Renderer.Alignment.Center : Alignement);
        }

        public override string ToString()
        {
			// The localized string is looked up on every call, not cached.
			string value = TextLocId == LocID.Count ? (text) : (LocManager.Singleton.GetString((int)locID));

			switch(Case)
			{
				case Paris.Menu.TextCase.Lowercase:
					return value.ToLower();
				case Paris.Menu.TextCase.Uppercase:
					return value.ToUpper();
			}

			return value;
        }
    }
}
