// Stand-in for the missing Paris engine: Dialog, a text box that types its text out letter by letter.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Context;
using Paris.Engine.Graphics;

namespace Paris.Engine.DialogSystem
{
    public class Dialog
    {
        private readonly List<string> lines = new List<string>();
        private int length;
        private float shown;
        private Action onEnd;
        private Texture2D boxTexture;

        public Vector2 Position { get; set; }
        public Vector2 BoxSize { get; set; }
        public string BoxTexture { get; set; }
        public string MoreArrowPath { get; set; }
        public int FontType { get; set; }
        public Color TextColor { get; set; } = Color.White;
        public int TextSound { get; set; }

        /// <summary>Letters per second; 0 shows the whole text at once.</summary>
        public float TextSpeed { get; set; }
        public Vector2 TextOffset { get; set; }
        public Vector2 LineOffset { get; set; }
        public Vector2 Offset { get; set; }
        public bool CenterText { get; set; }
        public Vector2 DropShadowOffset { get; set; }

        public bool IsPlaying { get; private set; }

        public void Init()
        {
            if (!string.IsNullOrEmpty(BoxTexture))
            {
                boxTexture = ContextManager.Singleton.LoadContent<Texture2D>(BoxTexture);
            }
        }

        /// <summary>Starts typing i_text, word-wrapped to the box; i_onEnd is called once it is all shown.</summary>
        public void Play(string i_text, Action i_onEnd)
        {
            lines.Clear();
            length = 0;
            shown = 0;
            onEnd = i_onEnd;
            float width = BoxSize.X - TextOffset.X * 2;
            foreach (string paragraph in (i_text ?? "").Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string longer = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && Renderer.Singleton.MeasureString(FontType, longer).X > width)
                    {
                        lines.Add(line);
                        length += line.Length;
                        longer = word;
                    }
                    line = longer;
                }
                lines.Add(line);
                length += line.Length;
            }
            IsPlaying = true;
            if (TextSpeed <= 0)
            {
                GoToEndOfBlock();
            }
        }

        public void GoToEndOfBlock()
        {
            shown = length;
            if (IsPlaying)
            {
                IsPlaying = false;
                onEnd?.Invoke();
            }
        }

        public void Stop()
        {
            lines.Clear();
            length = 0;
            IsPlaying = false;
        }

        public void Tick(float deltaTime)
        {
            if (IsPlaying)
            {
                shown += TextSpeed * deltaTime;
                if (shown >= length)
                {
                    GoToEndOfBlock();
                }
            }
        }

        public void Render()
        {
            Renderer r = Renderer.Singleton;
            if (boxTexture != null)
            {
                r.DrawTexture(boxTexture, Vector2.Zero, Vector2.Zero, Position, BoxSize, Color.White);
            }
            Vector2 pos = Position + Offset + TextOffset;
            if (CenterText)
            {
                pos.X = Position.X + Offset.X + BoxSize.X / 2;
            }
            Renderer.Alignment alignment = CenterText ? Renderer.Alignment.Center : Renderer.Alignment.Left;
            int left = (int)shown;
            foreach (string line in lines)
            {
                if (left <= 0)
                {
                    break;
                }
                string text = left < line.Length ? line.Substring(0, left) : line;
                left -= line.Length;
                if (DropShadowOffset != Vector2.Zero)
                {
                    r.DrawTextAligned(FontType, pos + DropShadowOffset, text, Color.Black, alignment);
                }
                r.DrawTextAligned(FontType, pos, text, TextColor, alignment);
                pos += new Vector2(0, r.MeasureString(FontType, "A").Y) + LineOffset;
            }
        }

        /// <summary>Editor view: the box outline when the control is selected.</summary>
        public void RenderEditor(bool i_bSelected)
        {
            if (i_bSelected)
            {
                Renderer.Singleton.DrawRectangle(new Rectangle((int)Position.X, (int)Position.Y, (int)BoxSize.X, (int)BoxSize.Y), Color.White);
            }
        }
    }
}
