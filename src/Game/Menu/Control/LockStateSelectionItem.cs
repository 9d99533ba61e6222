/*
 * Renders a localised menu entry whose lock state decides its look and whether it can be chosen.
 * Setting State shows or hides an animated marker icon, picks its animation and toggles Disabled.
 * Tick clears the New state once the item is selected, and Render draws the marker beside
 * unselected items, then the localised text in a colour chosen by disabled and selected flags.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics;
using Paris.Engine.Menu.Control;
using Paris.Engine.System.Localisation;

namespace Paris.Game.Menu.Control
{
    using Paris.Game.Data;
    using Paris.Menu;
    public class LockStateSelectionItem : SelectionItem
    {
        protected static readonly Vector2 ITEM_ICON_OFFSET = new Vector2(12, 8);
        private const string STATE_ICON = "2d\\Animations\\Menu\\MenuItemIcon\\Menuitemicon";

        private FontData.FontType font;
        private TextCase textCase;

        private LocID name = LocID.Count;

        private AnimatedObject2d stateIcon = new AnimatedObject2d();

        private LockState lockState = LockState.Normal;

        protected Color selectedColor = Color.White;
        protected Color unselectedColor = Color.White;
        /// <summary>
        /// Greyed text from the submenu HUD is the disabled colour unless the second constructor
        /// supplies one.
        /// </summary>
        protected Color disabledColor = HUD.SubMenu.HUDSubMenu.TEXT_COLOR_GREYED;

        private Vector2 iconOffset = ITEM_ICON_OFFSET;

        public Vector2 IconOffset
        {
            get { return iconOffset; }
            set { iconOffset = value; }
        }

        public LockStateSelectionItem(LocID i_text)
        {
            name = i_text;

            // Every item starts Hidden, and therefore disabled, until a caller sets another state.
            State = LockState.Hidden;

            stateIcon.AnimationSetPath = STATE_ICON;
        }

        public LockStateSelectionItem(LocID i_text, FontData.FontType i_font, Color l_selected, Color l_unselected, Color l_disabled, TextCase i_case)
            : this(i_text)
        {
            font = i_font;
            selectedColor = l_selected;
            unselectedColor = l_unselected;
            disabledColor = l_disabled;
            textCase = i_case;
        }

        public LockState State
        {
            get { return lockState; }
            set
            {
                lockState = value;
                // Each set starts from visible and enabled, so only the Hidden case leaves the
                // item disabled; unlisted states keep the icon visible with its current animation.
                stateIcon.Visible = true;
                Disabled = false;
                switch (lockState)
                {
                    default:
                        {
                            break;
                        }

                    case LockState.Normal:
                        {
                            stateIcon.Visible = false;
                            break;
                        }

                    case LockState.New:
                        {
                            stateIcon.CurrentAnimation = 1;
                            break;
                        }

                    case LockState.Hidden:
                        {
                            stateIcon.CurrentAnimation = 0;
                            Disabled = true;
                            break;
                        }
                }
            }
        }

        public override void Tick(bool i_bSelected, float deltaTime)
        {
            base.Tick(i_bSelected, deltaTime);

            // Highlighting a New item marks it seen, which hides its icon for later frames.
            if (i_bSelected && (State == LockState.New))
            {
                State = LockState.Normal;
            }

            stateIcon.Tick(deltaTime);
        }

        public override void Render(Vector2 i_vPos, bool i_bSelected, bool i_bCentered)
        {
            base.Render(i_vPos, i_bSelected, i_bCentered);

            // Disabled wins over selection, so a Hidden item stays greyed even while highlighted.
            Color color = Disabled ? disabledColor : (i_bSelected ? selectedColor : unselectedColor);

            // The icon is drawn only on unselected rows, offset up and left by iconOffset, (12, 8)
            // by default.
            if (!i_bSelected && stateIcon.Visible)
            {
                stateIcon.SetPosition(i_vPos + Position2D - iconOffset);
                stateIcon.Render();
            }

            var text = LocManager.Singleton.GetString((int)name);

            switch (textCase)
            {
                case TextCase.Lowercase: text = text.ToLower(); break;
                case TextCase.Uppercase: text = text.ToUpper(); break;
            }

            Renderer.Singleton.DrawTextAligned((int)font, i_vPos + Position2D, text, color, i_bCentered ? Renderer.Alignment.Center : Renderer.Alignment.Left);
        }
    }
}
