/*
 * Draws one row of the achievement list: the achievement's icon, its upper-cased name, a progress
 * bar, and a right-aligned caption. The caption is a localised string when the achievement is
 * unlocked and a current/required count otherwise.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Paris.Engine.Graphics;
using Paris.Engine;
using Paris.Engine.Menu;
using Paris.Engine.Menu.Control;
using Paris.Engine.System.Localisation;
using Paris.Engine.System.Achievements;
using Paris.Engine.Types;
using Paris.Game.Actor;
using Paris.Game.Data;
using Paris.Game.HUD.SubMenu;

namespace Paris.Game.Menu.Control
{
	public class AchievementSelectionItem : SelectionItem
	{
		public bool Unlocked { get; set; }
		private int achievementID;
		private int requirement;
		/// <summary>
		/// Holds the current count and renders it with the Format set in the constructor; for
		/// example, a requirement of 10 gives the format "{0}/10".
		/// </summary>
		private FloatString progression = new FloatString();
		
		public AchievementSelectionItem(int i_achievementID)
		{
			achievementID = i_achievementID;
			requirement = AchievementsData.ACHIEVEMENTINFO[achievementID].requirement;
			progression.Format = "{0}/" + requirement;
		}

		public void UpdateAchievement(Player i_player)
		{
		}

		public void UpdateAchievement(Player i_player, int i_value)
		{
		}

		public override void Render(Vector2 i_vPos, bool i_bSelected, bool i_bCentered)
		{
			base.Render(i_vPos, i_bSelected, i_bCentered);

			Renderer renderer = Renderer.Singleton;

			Vector2 vPos = i_vPos + Position2D;
			
			Achievement achievement = AchievementManager.Singleton.Achievements[achievementID];

			// Locked rows use the grey icon, drawn 8 pixels above the row; the name and the bar
			// start 36 pixels to the right.
			renderer.DrawTexture(Unlocked ? achievement.Icon : achievement.IconGrey, Vector2.Zero, Vector2.Zero, vPos - new Vector2(0, 8), Vector2.Zero, Color.White);

			renderer.DrawText(FontData.FontType.Default, vPos + new Vector2(36, 0), achievement.Name.ToUpper(), Unlocked ? HUDSubMenu.TEXT_COLOR : HUDSubMenu.TEXT_COLOR_GREYED);

            // The bar is a 136x8 outline around a 134x6 black interior, plus a 132x4 grey track
            // when locked. The fill uses the same 132-pixel track scaled by Value / requirement.
            renderer.DrawBox(new Rectangle((int)vPos.X + 36, (int)vPos.Y + 2, 136, 8), HUDSubMenu.TEXT_COLOR);
            renderer.DrawBox(new Rectangle((int)vPos.X + 37, (int)vPos.Y + 3, 134, 6), Color.Black);
            if (!Unlocked)
            {
                renderer.DrawBox(new Rectangle((int)vPos.X + 38, (int)vPos.Y + 4, 132, 4), HUDSubMenu.TEXT_COLOR_GREYED);
            }
			
            if (progression.Value > 0)
            {
                float ratio = progression.Value / requirement;
                int width = (int)(132f * ratio);
                renderer.DrawBox(new Rectangle((int)vPos.X + 38, (int)vPos.Y + 4, width, 4), HUDSubMenu.TEXT_COLOR_GREEN);
                if (!Unlocked)
                {
                    // On locked rows, a black line marks where the fill ends.
                    renderer.DrawLine(new Vector2(vPos.X + 38 + width, vPos.Y + 4), new Vector2(vPos.X + 38 + width, vPos.Y + 8), Color.Black);
                }
            }

			// The caption's right edge at x + 172 lines up with the bar's right edge (36 + 136).
			renderer.DrawTextAligned(FontData.FontType.Default, vPos + new Vector2(172, 20), Unlocked ? LocManager.Singleton.GetString(3561).ToUpper() : progression.StringValue, Unlocked ? HUDSubMenu.TEXT_COLOR : HUDSubMenu.TEXT_COLOR_GREYED, Renderer.Alignment.Right);
		}
	}
}
