/*
 * Base for settings-menu controls: it owns an animated label, a selection state and a change
 * notification that subclasses raise through ChangedValue. Tick clears JustChangedValue before
 * anything else. A subclass that calls base.Tick first and then changes its value therefore leaves
 * the flag set until the following Tick. Select and Unselect switch the label animation and the
 * Selected flag that the subclasses check before taking keyboard or controller input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Graphics;
using Paris.System.Input;
using Paris.Engine.Graphics.Animations;
using Paris.Game.Data;

namespace Paris.Game.Menu.Control
{
    public class SettingsControl
    {
        /// <summary>
        /// Horizontal offset from the label position to the value area. Subclasses add it only when
        /// a label animation set is present.
        /// </summary>
        protected const int SETTINGSCONTROL_SETTINGS_INFO_OFFSET_X = 135;

        protected AnimatedObject2d label = new AnimatedObject2d();
        private int textOffsetY = 0;

        private int fontType = 0;

        private bool selected = false;

        private bool justChanged = false;

        public delegate void SettingChanged();
        private SettingChanged valueChangedCallback = null;

        #region Accessors

        public virtual bool Visible
        {
            get { return label.Visible; }
            set { label.Visible = value; }
        }

        public bool JustChangedValue
        {
            get { return justChanged; }
            private set { justChanged = value; }
        }

        public virtual int CurrentAnimation
        {
            get { return label.CurrentAnimation; }
            set { label.CurrentAnimation = value; }
        }

        public int TextOffsetY
        {
            get { return textOffsetY; }
            set { textOffsetY = value; }
        }

        public int FontType
        {
            get { return fontType; }
            set { fontType = value; }
        }

        public bool Selected
        {
            get { return selected; }
            private set { selected = value; }
        }

        public SettingChanged Callback
        {
            set { valueChangedCallback = value; }
        }

        #endregion

        /// <summary>
        /// The base version ignores i_Width; subclasses keep it to lay out their value area.
        /// </summary>
        public virtual void Init(string i_sLabelPath, Vector2 i_vPos, int i_Width)
        {
            label.AnimationSetPath = i_sLabelPath;
            label.SetPosition(i_vPos);
        }

        public virtual void Tick(float deltaTime)
        {
            JustChangedValue = false;

            label.Tick(deltaTime);
        }

        public virtual void Render()
        {
            if (Visible)
            {
                // A control with an empty label path draws no label, and the subclasses then drop
                // the value-area offset.
                if (label.AnimationSetPath != "")
                {
                    label.Render();
                }
            }
        }

        public void Select()
        {
            label.CurrentAnimation = 3;
            Selected = true;
        }

        public void Unselect()
        {
            label.CurrentAnimation = 2;
            Selected = false;
        }

        /// <summary>
        /// Does nothing here; subclasses override it to apply a step of i_iDiff.
        /// </summary>
        protected virtual void ModifySetting(int i_iDiff) { }
        protected void ChangedValue()
        {
            JustChangedValue = true;

            // The callback runs synchronously inside the subclass's Tick or ModifySetting, after
            // the flag has been set.
            if(valueChangedCallback != null)
                valueChangedCallback();
        }
    }
}
