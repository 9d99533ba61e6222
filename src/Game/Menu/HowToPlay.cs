/*
 * Shows a looping set of how-to-play slides, one full-screen texture per entry in
 * HOWTOPLAY_SLIDES_CONTROLLER. Init loads every slide up front and picks a keyboard variant for
 * flagged entries when the controller is a keyboard. Left and right presses, or mouse clicks on
 * the arrow zones, step through the slides with wrap-around, and Render draws the current slide
 * beneath whatever the base menu draws. The mouse cursor is shown while the menu is open and
 * hidden again in Uninit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.System;
using Paris.Game.Menu.Control;
using Paris.System.Input;

namespace Paris.Game.Menu
{
    /// <summary>
    /// How to play menu.
    /// </summary>
    public class HowToPlay : MenuBase
    {
        #region Constants

        /// <summary>
        /// One flag per slide, in slide order; true marks a slide that has a separate keyboard
        /// texture, and the array length sets the number of slides.
        /// </summary>
        private static readonly bool[] HOWTOPLAY_SLIDES_CONTROLLER = {
                                                                             false,						// Moves
                                                                             false,						// Dash
                                                                             false,						// Slow Time
                                                                             true,                      // Controller 1/2
                                                                             true,                      // Controller 3/4
                                                                             true,                      // Controller 5/6
                                                                             true,                      // Controller 7/8
                                                                             false,						// Menu1
                                                                             false,                      // Menu2
                                                                             false,						// Menu3
                                                                             true,						// A1
                                                                             false,						// Menu4
                                                                             false,						// Menu5
                                                                             false,						// Menu6
                                                                             false,						// Ghosts
                                                                             false,						// Blue Eggman
                                                                             false,						// Targets
                                                                             false,						// Multipliers
                                                                             false,						// SS
                                                                             false						// Good Luck
                                                                     };

        /// <summary>
        /// Zone to swap to the previous item, relative to the menu's texture.
        /// </summary>
        private static readonly Rectangle HOWTOPLAY_LEFT_ARROW_ZONE = new Rectangle(168, 48, 8, 10);

        /// <summary>
        /// Zone to swap to the next item, relative to the menu's texture.
        /// </summary>
        private static readonly Rectangle HOWTOPLAY_RIGHT_ARROW_ZONE = new Rectangle(206, 48, 8, 10);

        #endregion

        #region Fields

        /// <summary>
        /// Loaded once in Init and indexed by currentSlideIndex.
        /// </summary>
        Texture2D[] slides;

        /// <summary>
        /// Index of the slide on screen, kept within 0 to slides.Length - 1 by the wrap-around in
        /// MoveLeft and MoveRight.
        /// </summary>
        int currentSlideIndex;

        #endregion

        #region Constructors

        public HowToPlay() : base(MenuButtons.Cancel, "") { }

        #endregion

        #region Context - Overrides

        public override void Init()
        {
            base.Init();

            if (controller.GetControllerType() >= 0)
            {
                controller.GetControllerType();
            }
            // Names are built from a one-based, two-digit index: slide i = 3 loads
            // Menu\HowToPlay\HowToPlay04, or HowToPlay04_Keyboard when its flag is set and the
            // controller type is Keyboard.
            slides = new Texture2D[HOWTOPLAY_SLIDES_CONTROLLER.Length];
            for (int i = 0; i < slides.Length; i++)
            {
                // Controller-specific slides have a keyboard version.
                slides[i] = ContextManager.Singleton.LoadContent<Texture2D>("Menu\\HowToPlay\\HowToPlay" + (i + 1).ToString("00")
                    + (HOWTOPLAY_SLIDES_CONTROLLER[i] && controller.GetControllerType() == ParisInputType.Keyboard ? "_Keyboard" : ""));
            }

            // The cursor is shown so the arrow zones can be clicked, and Uninit hides it again;
            // resetting the index starts on the first slide each time the menu opens.
            Renderer.Singleton.IsMouseVisible = true;
            currentSlideIndex = 0;
        }

        public override void Uninit()
        {
            base.Uninit();

            Renderer.Singleton.IsMouseVisible = false;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // A click counts when the left button is released: the mouse position, cast to
            // integers, is tested against the two arrow rectangles, and a release anywhere else
            // does nothing.
            if (Renderer.Singleton.IsMouseVisible)
            {
                if (InputManager.Singleton.IsMouseLeftJustReleased())
                {
                    Vector2 mousePosition = InputManager.Singleton.GetMousePosition();

                    if (HOWTOPLAY_LEFT_ARROW_ZONE.Contains((int)mousePosition.X, (int)mousePosition.Y))
                    {
                        MoveLeft();
                    }
                    else if (HOWTOPLAY_RIGHT_ARROW_ZONE.Contains((int)mousePosition.X, (int)mousePosition.Y))
                    {
                        MoveRight();
                    }
                }
            }
        }

        public override void Render()
        {
            // The slide is drawn before base.Render, so anything the base menu draws appears on
            // top of it.
            Renderer.Singleton.DrawTexture(slides[currentSlideIndex], Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero, Color.White);

            base.Render();
        }

        #endregion

        #region MenuBase - Methods

        protected override bool Cancel()
        {
            return base.Cancel();
        }

        protected override void PressedLeft()
        {
            base.PressedLeft();

            // A left press and a click on the left arrow share MoveLeft, so both wrap the same
            // way.
            MoveLeft();
        }

        private void MoveLeft()
        {
            currentSlideIndex--;

            // Wraps from the first slide to the last: with 20 slides, moving left from index 0
            // gives 19.
            if (currentSlideIndex < 0)
            {
                currentSlideIndex = slides.Length - 1;
            }

        }

        protected override void PressedRight()
        {
            base.PressedRight();

            MoveRight();
        }

        private void MoveRight()
        {
            currentSlideIndex++;

            // Wraps from the last slide back to the first.
            if (currentSlideIndex >= slides.Length)
            {
                currentSlideIndex = 0;
            }
        }
        #endregion
    }
}
