/*
 * Renders a menu entry whose value cycles through a list of options with left and right presses,
 * drawing the current option beside the inherited label text. Options are either raw strings or
 * localisation IDs, which LocManager resolves at draw time. PressedLeft and PressedRight step
 * Value with wraparound and raise the Changed flag. The next Tick clears that flag, so callers
 * must read Changed after a press and before the following Tick. Render measures every option so
 * that two rotated arrows keep the same spacing whatever option is shown.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Context;
using Paris.Game.Data;
using Paris.Game.HUD.SubMenu;
using Paris.Engine.Graphics;
using Paris.Engine.System.Localisation;

namespace Paris.Game.Menu.Control
{
	public class OptionSelectionItem : TextSelectionItem
	{
		private const string ARROW_TEXTURE = "Menu\\Generic\\ListArrow";

		private const int ARROW_OFFSET_X = 4;

		private static readonly Vector2 ARROW_OFFSET_Y = new Vector2(0f, 8f);

		private int selectedOption;

		private Texture2D arrow;

		/// <summary>
		/// Horizontal distance in pixels from the item position to the anchor where the option text
		/// is drawn and around which the arrows are placed.
		/// </summary>
		private int optionOffset;

		private bool changed;

		private List<string> options = new List<string>();

		private List<LocID> optionsLocID = new List<LocID>();

		private bool displayArrows = true;

		private Renderer.Alignment optionAlignment = Renderer.Alignment.Right;

		/// <summary>
		/// The setter does no range check. Render draws the option only when Value lies in [0,
		/// Count), so an out-of-range value hides it.
		/// </summary>
		public int Value
		{
			get
			{
				return selectedOption;
			}
			set
            {
                selectedOption = value;
            }
		}

		public bool ShowArrows
		{
			get
			{
				return displayArrows;
			}
			set
			{
				displayArrows = value;
			}
		}

		public Renderer.Alignment AlignOptions
		{
			get
			{
				return optionAlignment;
			}
			set
			{
				optionAlignment = value;
			}
		}

		/// <summary>
		/// LocID options take precedence: once any LocID has been added, Count ignores the string
		/// list.
		/// </summary>
		public int Count
		{
			get
			{
				if (optionsLocID.Count > 0)
				{
					return optionsLocID.Count;
				}
				return options.Count;
			}
		}

		public bool Changed
		{
			get
			{
				return changed;
			}
		}

		/// <summary>
		/// Uses the default font and HUDSubMenu.TEXT_COLOR for the selected, unselected and
		/// disabled states, so this entry's colour does not change with selection.
		/// </summary>
		public OptionSelectionItem(string i_sName, int i_optionOffset) : base(i_sName, (int)FontData.FontType.Default, HUDSubMenu.TEXT_COLOR, HUDSubMenu.TEXT_COLOR, HUDSubMenu.TEXT_COLOR)
		{
			arrow = ContextManager.Singleton.LoadContent<Texture2D>("Menu\\Generic\\ListArrow");
			optionOffset = i_optionOffset;
		}

		public OptionSelectionItem(LocID i_locID, int i_gameFont, int i_optionOffset, Color i_selected, Color i_unselected, Color i_disabled) : base(i_locID, i_gameFont, i_selected, i_unselected, i_disabled)
		{
			arrow = ContextManager.Singleton.LoadContent<Texture2D>("Menu\\Generic\\ListArrow");
			optionOffset = i_optionOffset;
		}

		public void AddOption(string i_option)
		{
			options.Add(i_option);
		}

		public void AddOption(LocID i_option)
		{
			optionsLocID.Add(i_option);
		}

		public override void Tick(bool i_bSelected, float deltaTime)
		{
			base.Tick(i_bSelected, deltaTime);
            // Cleared after base.Tick, so Changed stays true only from a press until the next
            // Tick.
            changed = false;
		}

		public override void PressedLeft()
		{
			base.PressedLeft();
			// Wraps to the last option: with Count 3, Value 0 becomes -1 and then 2.
			Value--;
			if (Value < 0)
			{
				Value = Count - 1;
			}
			changed = true;
		}

		public override void PressedRight()
		{
			base.PressedRight();
			// Wraps to the first option: with Count 3, Value 2 becomes 3 and then 0.
			Value++;
			if (Value >= Count)
			{
				Value = 0;
			}
			changed = true;
		}

		/// <summary>
		/// Looks up string entries by index first, then LocID entries, and returns an empty string
		/// for an index beyond both lists. When both lists have entries, Count follows the LocID
		/// list, but indices covered by the string list still return strings.
		/// </summary>
		private string OptionValue(int i_value)
		{
			if (i_value < options.Count)
			{
				return options[i_value];
			}
			if (i_value < optionsLocID.Count)
			{
				return LocManager.Singleton.GetString((int)optionsLocID[i_value]);
			}
			return "";
		}

		public override void Render(Vector2 i_vPos, bool i_bSelected, bool i_bCentered)
		{
			base.Render(i_vPos, i_bSelected, i_bCentered);
			if (Value < Count && Value >= 0)
			{
				Vector2 position = i_vPos + base.Position2D;
				Renderer renderer = Renderer.Singleton;
				Color color = (i_bSelected ? selectedColor : unselectedColor);
				if (Disabled)
				{
					color = disabledColor;
				}
				Vector2 valueOffset = new Vector2(optionOffset, 0f);
				if (ShowArrows)
				{
					Vector2 arrowSize = new Vector2(arrow.Width, arrow.Height);
					// Measured over the whole list, not just the current option, so the arrow
					// spacing is the same for every selection.
					int maxWidth = 0;
					for (int i = 0; i < Count; i++)
					{
						int width = (int)Renderer.Singleton.MeasureString(fontID, OptionValue(i)).X;
						if (width > maxWidth)
						{
							maxWidth = width;
						}
					}
					// Each arrow sits half the widest option plus ARROW_OFFSET_X from the value
					// anchor. A widest option of 60 pixels puts the arrows 34 pixels to either
					// side.
					Vector2 arrowOffset = new Vector2(maxWidth / 2 + ARROW_OFFSET_X, 0f);
					// The arrow texture is rotated a quarter turn one way for the left arrow and
					// the other way for the right arrow, about its centre. Both are shifted down
					// by ARROW_OFFSET_Y.
					renderer.DrawTexture(arrow, Vector2.Zero, Vector2.Zero, position + valueOffset - arrowOffset + ARROW_OFFSET_Y, Vector2.Zero, -(float)Math.PI / 2f, arrowSize / 2f, SpriteEffects.None, color, 0f);
					renderer.DrawTexture(arrow, Vector2.Zero, Vector2.Zero, position + valueOffset + arrowOffset + ARROW_OFFSET_Y, Vector2.Zero, (float)Math.PI / 2f, arrowSize / 2f, SpriteEffects.None, color, 0f);
				}
				renderer.DrawTextAligned(fontID, position + valueOffset, OptionValue(Value), color, AlignOptions);
			}
		}
	}
}
