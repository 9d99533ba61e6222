/*
 * Menu option that shows a label on the left and an adjustable number drawn right-aligned at an
 * offset from it. Left and right presses step the number by Increment. At either end of the range
 * the number wraps around instead of stopping.
 */
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.Engine.System.Localisation;
using Paris.Game.Data;
using Paris.Engine.Types;

namespace Paris.Game.Menu.Control
{
    public class FloatValueSelectionItem : TextSelectionItem
    {

        /// <summary>
        /// Lower end of the wrap range; it has no setter and keeps its default of 0.
        /// </summary>
        float min;
        Vector2 valueOffset = Vector2.Zero;

        FloatString floatValue = new FloatString();
        

		private float increment = 5.0f;
		public float Increment
		{
			get { return increment; }
			set {increment = value;}
		}

		private float max = 100.0f;
		public float Max
		{
			get { return max; }
			set { max = value; }
		}

        public FloatValueSelectionItem(LocID i_locID, int i_fontID, Vector2 i_vValueOffset, string i_format, Color i_selected, Color i_unselected, Color i_disabled)
            : base(i_locID,i_fontID,i_selected,i_unselected,i_disabled)
        {
            valueOffset = i_vValueOffset;
            floatValue.Format = i_format;
        }


        public float Value { get { return floatValue.Value; } set { floatValue.Value = value; } }


        public override void PressedLeft()
        {
            base.PressedLeft();

            float newValue = floatValue.Value - increment;

            // Stepping past the bottom wraps to max: Value 2 with Increment 5 gives -3, which is
            // below 0, so the value becomes Max.
            if (newValue < min)
            {
                newValue = max;
            }

            floatValue.Value = newValue;

        }

        public override void PressedRight()
        {
            base.PressedRight();

            float newValue = floatValue.Value + increment;

            // Value 100 plus 5 is above the default Max of 100, so it wraps to min.
            if (newValue > max)
            {

                newValue = min;
            }

            floatValue.Value = newValue;

        }


        public override void Render(Vector2 i_vPos, bool i_bSelected, bool i_bCentered)
        {
            base.Render(i_vPos,i_bSelected,i_bCentered);

            Color displayColor = i_bSelected ? selectedColor : unselectedColor;

            if (Disabled)
            {
                displayColor = disabledColor;
            }

            // The number uses the same colour rules as the label.
            Renderer.Singleton.DrawTextAligned(fontID, i_vPos + Position2D + valueOffset, floatValue.StringValue, displayColor, Renderer.Alignment.Right);
        }
    }
}
