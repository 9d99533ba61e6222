/*
 * Draws a player's health bar as a left cap, a row of repeated body tiles and a right cap, each
 * overlaid with a red fill clipped to the current HP, then prints the HP number on top. Render
 * reads MaxHP and HP from Owner, or uses 75 of 100 when no owner is set, and converts HP into a
 * pixel width along the bar. GetSelectionZone repeats the same section count to size the editor
 * hit box. Init must run before either, since both read the loaded textures' widths.
 */
namespace Paris.Game.Menu.Control
{
    using global::System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Paris.Engine;
    using Paris.Engine.Context;
    using Paris.Engine.Graphics;
    using Paris.Engine.Menu.Control;
    using Paris.Engine.Types;
    using Paris.Game.Actor;

    public class HPControl : MenuObject
    {
        /// <summary>
        /// The fill-start width is the start texture width minus this X, so the start cap later
        /// drawn at fillStart + 4 spans the whole texture once the bar is wide enough.
        /// </summary>
        private static readonly Vector2 HUD_HP_FILL_START_OFFSET = new Vector2(4, 0);
        private static readonly Vector2 HUD_HP_FILL_END_OFFSET = new Vector2(6, 0);
        private static readonly Vector2 HUD_TEXT_OFFSET = new Vector2(14, 14);
        private static readonly Color HUD_BAR_HP_ON_COLOR = new Color(255, 0, 0);
        private static readonly Color HUD_BAR_HP_OFF_COLOR = new Color(51, 51, 51);
        /// <summary>
        /// Each 10 points of max HP adds one body tile of bar width; Render and GetSelectionZone
        /// both clamp this to at least one tile, so a max below 10 still shows a bar.
        /// </summary>
        private const int HUD_HP_PER_SECTION = 10;
        private const int HUD_BAR_HP_HEIGHT = 21;

        private const string HUD_BAR = "HUD\\HealthEmptyMid";
        private const string HUD_BAR_START = "HUD\\HealthEmptyLeft";
        private const string HUD_BAR_END = "HUD\\HealthEmptyRight";
        private const string HUD_FILL = "HUD\\HealthFillMid";
        private const string HUD_FILL_START = "HUD\\HealthFillLeft";
        private const string HUD_FILL_END = "HUD\\HealthFillRight";

        private Texture2D hpBarTexture;
        private Texture2D hpBarStartTexture;
        private Texture2D hpBarEndTexture;
        private Texture2D hpFillTexture;
        private Texture2D hpFillStartTexture;
        private Texture2D hpFillEndTexture;

        private IntString hpValue = new IntString();

        private Player player;
        public Player Owner
        {
            get { return player; }
            set { player = value; }
        }

        public override void Init()
        {
            base.Init();

            ContextManager cm = ContextManager.Singleton;
            hpBarTexture		= cm.LoadContent<Texture2D>(HUD_BAR);
            hpBarStartTexture	= cm.LoadContent<Texture2D>(HUD_BAR_START);
            hpBarEndTexture		= cm.LoadContent<Texture2D>(HUD_BAR_END);
            hpFillTexture		= cm.LoadContent<Texture2D>(HUD_FILL);
            hpFillStartTexture	= cm.LoadContent<Texture2D>(HUD_FILL_START);
            hpFillEndTexture	= cm.LoadContent<Texture2D>(HUD_FILL_END);
        }

        public override void Render()
        {
            base.Render();

            Renderer r = Renderer.Singleton;
            // These defaults only show when Owner is null, giving a three-quarter-full preview
            // bar.
            int maxHP = 100;
            int hp = 75;
            if (player != null)
            {
                maxHP = player.MaxHP;
                hp = player.HP;
            }
            int halves = Math.Max(maxHP / HUD_HP_PER_SECTION, 1);

            int barWidth	= hpBarTexture.Width * halves;
            // Scales HP into pixels along the bar; e.g. max 100 with an 8 px tile gives 10 tiles
            // and 80 px, and 75 HP gives barHP 60.
            int barHP		= hp * barWidth / maxHP;
            // Both caps are clamped so that on a very short bar their sum never exceeds barWidth,
            // which keeps fillBody from going negative.
            int fillStart	= Math.Min(hpFillStartTexture.Width - (int)HUD_HP_FILL_START_OFFSET.X,barWidth);
            int fillEnd		= Math.Min(hpFillEndTexture.Width - (int)HUD_HP_FILL_END_OFFSET.X, barWidth - fillStart);
            int fillBody	= barWidth - fillStart - fillEnd;

            Vector2 pos = Position2D;

            // Body tiles start just right of the start cap, which is drawn afterwards at the
            // unshifted position.
            pos.X += (fillStart + HUD_HP_FILL_START_OFFSET.X);
            int i;
            Vector2 fillBar;

            // Only whole tiles that fit inside fillBody are drawn; e.g. fillBody 70 with 8 px
            // tiles draws 8 tiles (i = 0 to 56), and the end cap follows at the advanced position.
            for(i=0;i<=fillBody-hpBarTexture.Width;i+=hpBarTexture.Width)
            {
                // A tile lies wholly under the HP width when the HP pixels past the start cap
                // reach its right edge; it then gets the full fill texture.
                if(barHP-fillStart>=(i+hpBarTexture.Width))
                {
                    r.DrawTexture(hpFillTexture, Vector2.Zero, Vector2.Zero, pos, Vector2.Zero, Color.White);
                }
                else
                {
                    r.DrawTexture(hpBarTexture, Vector2.Zero, Vector2.Zero, pos, Vector2.Zero, Color.White);

                    // The tile containing the HP boundary gets a fill of only the remaining
                    // pixels, capped at one tile; tiles past the boundary stay empty.
                    if(barHP-fillStart>=i)
                    {
                        fillBar = new Vector2(Math.Min(barHP-fillStart-i,hpBarTexture.Width), hpFillEndTexture.Height);
                        r.DrawTexture(hpFillTexture, Vector2.Zero, fillBar, pos, fillBar, Color.White);
                    }
                }
                pos.X += hpBarTexture.Width;
            }
            Vector2 end, endOffset;
            // The end cap is trimmed to fillEnd + 6 px, and endOffset shifts the source to the
            // texture's right-hand part, so the visible edge keeps its outer shape.
            end = new Vector2(Math.Min(fillEnd + HUD_HP_FILL_END_OFFSET.X, hpFillEndTexture.Width), hpFillEndTexture.Height);
            endOffset = new Vector2(Math.Max(hpFillEndTexture.Width - end.X, 0), 0);
            r.DrawTexture(hpBarEndTexture, endOffset, end, pos, end, Color.White);
            // The end fill shows only when HP reaches past the body, and is limited to the
            // leftover HP pixels or fillEnd, whichever is smaller.
            if(barHP>(fillStart+fillBody))
            {
                fillBar = new Vector2(Math.Min(barHP - fillBody - fillStart, fillEnd), hpFillEndTexture.Height);
                r.DrawTexture(hpFillEndTexture, endOffset, fillBar, pos, fillBar, Color.White);
            }

            pos = Position2D;
            Vector2 start = new Vector2(fillStart + HUD_HP_FILL_START_OFFSET.X, hpFillStartTexture.Height);

            r.DrawTexture(hpBarStartTexture, Vector2.Zero, start, pos, start, Color.White);
            if(barHP>0)
            {
                // The start fill gets the same extra 4 px as the cap, so even 1 HP pixel shows the
                // cap's leading edge filled.
                Vector2 fillStartV2 = new Vector2(Math.Min(barHP, fillStart) + HUD_HP_FILL_START_OFFSET.X, hpFillStartTexture.Height);
                r.DrawTexture(hpFillStartTexture, Vector2.Zero, fillStartV2, pos, fillStartV2, Color.White);
            }
            

            // The number shows raw HP and not the scaled barHP.
            hpValue.Value = hp;
            r.DrawText((int)FontData.FontType.Small, Position2D + HUD_TEXT_OFFSET, hpValue.StringValue, Color.White);
        }
        public override Rectangle GetSelectionZone()
        {
            int maxHP = 100;
            if (player != null)
            {
                maxHP = player.MaxHP;
            }

            // Mirrors Render's width: tiles times tile width, plus the 4 and 6 px cap margins, at
            // the fixed 21 px bar height.
            int width = Math.Max(maxHP / HUD_HP_PER_SECTION, 1) * hpBarTexture.Width + (int)HUD_HP_FILL_START_OFFSET.X + (int)HUD_HP_FILL_END_OFFSET.X;

            return new Rectangle((int)Position.X, (int)Position.Y, width, HUD_BAR_HP_HEIGHT);
        }
    }
}
