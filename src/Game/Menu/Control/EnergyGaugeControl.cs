/*
 * Draws a horizontal gauge 100 pixels wide, laid out around the object's X and filled in
 * proportion to Value over Max. Init loads the cap and bar textures whose sizes Render reads, so
 * Init has to run before Render. Tick toggles a blink state once Value reaches Max, and Render
 * then paints the bar white on alternate phases.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris;
using Paris.Engine;
using Paris.Engine.Context;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Game.Data;

namespace Paris.Game.Menu.Control
{
    public class EnergyGaugeControl : MenuObject
    {
        private static readonly Vector2 HUD_HP_START_OFFSET = new Vector2(8, 0);
        private static readonly Vector2 HUD_HP_BARS_START_OFFSET = new Vector2(4, 0);
        private const int WIDTH = 100;
        private const int HUD_BAR_HP_HEIGHT = 10;

        private static readonly Color HUD_BAR_HP_ON_COLOR = new Color(255, 210, 25);
        private static readonly Color HUD_BAR_HP_OFF_COLOR = new Color(51, 51, 51);

        // Bar elements
        private const string HUD_BAR = @"HUD\HudEnergyBar";
        private const string HUD_BAR_START = @"HUD\HudHealthCapLeft";
        private const string HUD_BAR_END = @"HUD\HudHealthCap";

		private Texture2D hpBarTexture;
		private Texture2D hpBarStartTexture;
		private Texture2D hpBarEndTexture;

        private float blinkTimer = 0;
        private bool blinked = false;

        /// <summary>
        /// The defaults give a half-filled gauge: Value 1 over Max 2.
        /// </summary>
        private int max = 2;
        private int value = 1;

        public int Max { get { return max; } set { max = value; } }

        public int Value { get { return value; } set { this.value = value; } }

        public bool ReadyToDeploy { get { return Value >= Max; } }

		public override void Init()
		{
			base.Init();

			ContextManager contextManager = ContextManager.Singleton;
			
			hpBarTexture = contextManager.LoadContent<Texture2D>(HUD_BAR);
			hpBarStartTexture = contextManager.LoadContent<Texture2D>(HUD_BAR_START);
			hpBarEndTexture = contextManager.LoadContent<Texture2D>(HUD_BAR_END);
		}

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            // While the gauge is full, the blink state flips each time the timer runs out, and the
            // timer resets to 0.03 seconds. Below full, the state stays off so the bar shows its
            // normal colours.
            if (ReadyToDeploy)
            {
                // blink it.
                blinkTimer -= deltaTime;

                if (blinkTimer < 0.0f)
                {
                    blinkTimer = 0.03f;
                    blinked = !blinked;
                }

            }
            else
            {
                blinked = false;
            }
        }

        public override void Render()
        {
            base.Render();

			// Bar elements.
			Renderer renderer = Renderer.Singleton;

			// The fill fraction is clamped to 0..1, so a Value above Max still draws a full bar.
			// Example: Value 1 and Max 2 give 0.5 and a 50-pixel filled part.
			float hpPercent = ParisMath.Clamp((float)Value / (float)Max, 0.0f, 1.0f);

			int maxHealthWidth = EnergyGaugeControl.WIDTH;
			int currentBarWith = (int)(hpPercent * maxHealthWidth);

			if (currentBarWith < maxHealthWidth)
			{
				// The empty part starts where the filled part ends. With 50 pixels filled, it
				// spans Position.X - 4 to Position.X + 46, and the filled part spans Position.X -
				// 54 to Position.X - 4.
				Rectangle barOff = new Rectangle(
					(int)(Position.X + currentBarWith - 50 - HUD_HP_BARS_START_OFFSET.X),
					(int)(Position.Y + HUD_HP_BARS_START_OFFSET.Y),
					maxHealthWidth - currentBarWith,
					HUD_BAR_HP_HEIGHT);
				renderer.DrawBox(barOff, (blinked) ? Color.White : HUD_BAR_HP_OFF_COLOR);
			}

			if (currentBarWith > 0)
			{
				Rectangle barOn = new Rectangle(
					(int)(Position.X - 50 - HUD_HP_BARS_START_OFFSET.X),
					(int)(Position.Y + HUD_HP_BARS_START_OFFSET.Y),
					currentBarWith,
					HUD_BAR_HP_HEIGHT);
				renderer.DrawBox(barOn, (blinked) ? Color.White : HUD_BAR_HP_ON_COLOR);
			}

			Vector2 vBarRenderPos = Position2D;
			// The frame is drawn after the boxes, so it sits on top of them. The left cap ends 50
			// pixels left of Position2D.X, the main bar is stretched to 100 - 8 = 92 pixels wide,
			// and the right cap follows at its own size.
			int barOffset = 50 + hpBarStartTexture.Width;
			vBarRenderPos.X -= barOffset;

			// Start Bar
			renderer.DrawTexture(hpBarStartTexture, Vector2.Zero, Vector2.Zero, vBarRenderPos, Vector2.Zero, Color.White);
			vBarRenderPos.X += hpBarStartTexture.Width;

			// Main Bar
			renderer.DrawTexture(hpBarTexture, Vector2.Zero, Vector2.Zero, vBarRenderPos, new Vector2(EnergyGaugeControl.WIDTH - (HUD_HP_BARS_START_OFFSET.X * 2), hpBarTexture.Height), Color.White);
			vBarRenderPos.X += EnergyGaugeControl.WIDTH - (HUD_HP_BARS_START_OFFSET.X * 2);

			// End Bar
			renderer.DrawTexture(hpBarEndTexture, Vector2.Zero, Vector2.Zero, vBarRenderPos, Vector2.Zero, Color.White);
        }
    }
}
