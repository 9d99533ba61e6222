/*
 * An animated object whose visibility is decided on each Reset by a condition set in the editor.
 * With OnlyKeyboard it hides when the first player uses a gamepad. With OnlyFrench it shows only
 * when the current language is French. With None it always shows. In editor mode Reset leaves
 * visibility as the base class set it.
 */
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Game.Actor;
using Paris.Game.Controller;
using Microsoft.Xna.Framework;
using Paris.Engine;

namespace Paris.Game.Actor.Objects
{
    public class ConditionnalObject : Paris.Engine.GameObject.AnimatedGameObject
    {
        public enum VisibleCondition
        {
            None,
            OnlyKeyboard,
            OnlyFrench,
        }

        #region Private Members
        private VisibleCondition visibilityCondition;
        #endregion

        public ConditionnalObject()
        {
        }

        #region Public Properties
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.Class)]
        [global::System.ComponentModel.Category("Class")]
        [global::System.ComponentModel.Description("Condition for object to be visible")]
        public VisibleCondition VisibilityCondition
        {
            get
            {
                return this.visibilityCondition;
            }
            set
            {
                this.visibilityCondition = value;
            }
        }
        #endregion

        public override void Reset()
        {
            base.Reset();

            if (ContextManager.Singleton.EditorMode)
                return;

            switch (this.visibilityCondition)
            {
                case VisibleCondition.OnlyKeyboard:
                    // Only the first player's controller decides, and it must be a
                    // PlayerController for this cast to succeed.
                    PlayerController controller = (PlayerController)PlayerManager.Singleton.Players[0].Controller;
                    // Controller types with numeric values 0 to 3 count as gamepads and hide the
                    // object. Any other value, including negative ones, shows it.
                    bool isGamePad = (int)controller.GetControllerType() <= 3 && (int)controller.GetControllerType() >= 0 ;
                    this.Animator.Visible = !isGamePad;
                    break;
                case VisibleCondition.OnlyFrench:
                    this.Animator.Visible = LocManager.Singleton.CurrentLanguage == (int)Data.Languages.French;
                    break;
                case VisibleCondition.None:
                    this.Animator.Visible = true;
                    break;
            }
        }
    }
}
