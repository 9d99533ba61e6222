/*
 * Runs a button-sequence minigame. Reset draws eight random face buttons. Tick checks the host
 * player's input against the next expected button, and Render shows the sequence with buttons
 * already entered drawn fully opaque. A wrong press sends progress back to the start; Tick returns
 * true once the whole sequence is entered.
 */
using System.Collections.Generic;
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
    public class DDRMinigame : MiniGameBase {
        private List<Buttons> m_keys = new List<Buttons>();

        /// <summary>
        /// Index of the next expected button, which is also the number already entered correctly.
        /// </summary>
        private int m_currentCodePos;

        public override void Reset() {
            base.Reset();

            m_keys.Clear();
            
            // The sequence length is fixed at eight; random values 0, 1, 2 and 3 map to A, B, X
            // and Y.
            for (int i = 0; i < 8; ++i) {
                int type = ParisMath.GetRandom(0, 3);
                switch (type) {
                case 0: m_keys.Add(Buttons.A); break;
                case 1: m_keys.Add(Buttons.B); break;
                case 2: m_keys.Add(Buttons.X); break;
                case 3: m_keys.Add(Buttons.Y); break;
                }
            }

            m_currentCodePos = 0;
        }

        public override bool Tick(float deltaTime) {
            base.Tick(deltaTime);

            bool bFinished = false;

            bool bIsCorrect = false;
            bool bWasInput = false;

            PlayerController player = (PlayerController)PlayerManager.Singleton.HostPlayer.Controller;

            // Any of the four actions counts as input, so a press that is not the expected one
            // resets progress.
            bWasInput = player.Accept() || player.Cancel() || player.Talk() || player.Help();

            switch(m_keys[m_currentCodePos]) {
            case Buttons.A:
                bIsCorrect = player.Accept();  break;
            case Buttons.B:
                bIsCorrect = player.Cancel();  break;
            case Buttons.X:
                bIsCorrect = player.Talk();  break;
            case Buttons.Y:
                bIsCorrect = player.Help();  break;
            }

            // Example: with the sequence A, B, X at position 1, pressing B moves to 2 while
            // pressing A resets to 0. Reaching position 8 returns true.
            if (bIsCorrect) {
                m_currentCodePos++;

                bFinished = m_currentCodePos == m_keys.Count;
            }
            else if (bWasInput) {
                m_currentCodePos = 0;
            }

            return bFinished;
        }

        public override void Render() {
            Color r = new Color(255,255,255,200);
            Renderer R = Renderer.Singleton;
            Vector2 pos = new Vector2(30, 125);

            for (int i = 0; i < m_keys.Count; ++i) {
                ButtonRender.BRButtons abutton = 0;
                switch (m_keys[i]) {
                case Buttons.A:
                    abutton = ButtonRender.BRButtons.A; break;
                case Buttons.B:
                    abutton = ButtonRender.BRButtons.B; break;
                case Buttons.X:
                    abutton = ButtonRender.BRButtons.X; break;
                case Buttons.Y:
                    abutton = ButtonRender.BRButtons.Y; break;
                }

                R.ButtonRender.Render(PlayerManager.Singleton.HostPlayer.Controller.GetButtonType(),
                    abutton,
                    0,
                    pos, Renderer.Alignment.BottomLeft, (i >= m_currentCodePos) ? r : Color.White);

                // Icons are spaced 16 pixels apart from x 30, so the eighth icon starts at x 142.
                pos.X += 16;
            }

            R.DrawTextAligned((int)Language.Character.Regular_384, new Vector2(88, 138), "ENTER SEQUENCE", Color.White, Renderer.Alignment.Center);

            base.Render();
        }
    }

}
