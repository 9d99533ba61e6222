/*
 * Runs a button-mashing minigame for the host player. A meter drains 30 units per second, each
 * Accept adds 10, and the game is won when the meter reaches its ceiling of 100. Render draws the
 * meter as a green bar scaled to the animation frame's width, next to a blinking A prompt.
 */
using Paris.System.Input;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.System;
using Paris.Game.Controller;
using Paris.Engine.Graphics;
using Microsoft.Xna.Framework;
using Paris.System.FSM;
using Paris.Engine.Graphics.Animations;
using Paris.Engine;

namespace Paris.Game.System.Minigames {
    public class TapMinigame : MiniGameBase {
        AnimatedObject2d m_anim = new AnimatedObject2d();
        /// <summary>
        /// Kept within 0 to 100 by Tick; exactly 100 signals completion.
        /// </summary>
        float m_tapMeter;

        private float m_fTimer = 0.2f;
        private bool m_bBlink;

        public override void Init() {
            base.Init();

            m_anim.AnimationSetPath = "2d\\Animations\\Actors\\MiniGames\\Minigames";
            m_anim.SetPosition(new Vector2(54, 122));
            m_anim.CurrentAnimation = 3;
        }

        public override void Reset() {
            base.Reset();

            m_tapMeter = 0;
            m_bBlink = false;
            m_fTimer = 0.2f;
        }

        public override bool Tick(float deltaTime) {
            base.Tick(deltaTime);

            PlayerController player = (PlayerController)PlayerManager.Singleton.HostPlayer.Controller;
             
            // Example: at 60 frames a second each tick drains 0.5, so one press is used up in
            // about 20 ticks. Filling the meter needs more than three presses per second on
            // average.
            m_tapMeter -= deltaTime * 30;

            m_anim.Tick(deltaTime);

            if (player.Accept()) {
                m_tapMeter += 10;
            }

            // Clamping after the press is added makes the equality test below reliable, because
            // any overshoot lands exactly on 100.
            m_tapMeter = ParisMath.Clamp(m_tapMeter, 0, 100);

            m_fTimer -= deltaTime;
            // The A prompt toggles every 0.2 seconds.
            if (m_fTimer <= 0) {
                m_fTimer = 0.2f;
                m_bBlink = !m_bBlink;
            }

            return m_tapMeter == 100;
        }


        public override void Render() {
            Color r = new Color(255, 255, 255, 200);
            Renderer R = Renderer.Singleton;
            Vector2 pos = new Vector2(34, 126);

            // Replaces the position set in Init before every draw.
            m_anim.SetPosition(new Vector2(44, 116));
            m_anim.Render();

            if (m_tapMeter > 0) {
                // Example: a meter of 50 and a frame 80 pixels wide give a 40-pixel bar.
                int width = (int)(m_tapMeter / 100 * m_anim.CurrentFrame.rect.Width);
                R.DrawBox(new Rectangle((int)pos.X + 8, (int)pos.Y - 10,
                    width,
                    m_anim.CurrentFrame.rect.Height), Color.Green);
            }

            if (!m_bBlink) {
                R.ButtonRender.Render(PlayerManager.Singleton.HostPlayer.Controller.GetButtonType(), 
                    ButtonRender.BRButtons.A,
                    0,
                    pos, Renderer.Alignment.BottomLeft, (m_bBlink) ? r : Color.White);
            }
                
            R.DrawTextAligned((int)Language.Character.Regular_384, new Vector2(88, 138), "MASH THAT BUTTON!", Color.White, Renderer.Alignment.Center);

            base.Render();
        }
    }

}
