/*
 * A menu entry that draws a free string value, set through Value, next to its inherited label
 * text. Render picks the selected, unselected or disabled colour the same way the label does. It
 * then centres the value at the item position plus the offset given to the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Game.Data;
using Paris.Engine.Graphics;

namespace Paris.Game.Menu.Control
{
    public class StringValueSelectionItem : TextSelectionItem
    {
        private Vector2 valueOffset = Vector2.Zero;

        private string stringValue = "";
        #region Accessors
        public string Value
        {
            get { return stringValue; }
            set { stringValue = value; }
        }
        #endregion

        public StringValueSelectionItem(LocID i_locID, int i_fontID, Vector2 i_vValueOffset, Color i_selected, Color i_unselected, Color i_disabled)
            : base(i_locID, i_fontID, i_selected, i_unselected, i_disabled)
        {
            valueOffset = i_vValueOffset;
        }

        public override void Render(Vector2 i_vPos, bool i_bSelected, bool i_bCentered)
        {
            base.Render(i_vPos, i_bSelected, i_bCentered);

            // Disabled overrides selection, so a disabled item keeps disabledColor even when
            // highlighted.
            Color color = i_bSelected ? selectedColor : unselectedColor;

            if (Disabled)
            {
                color = disabledColor;
            }

            //Draw value in the middle
            Renderer.Singleton.DrawTextAligned(fontID, i_vPos + base.Position2D + valueOffset, Value, color, Renderer.Alignment.Center);
        }
    }
}
