/*
 * Achievement identifiers; the only member is Count, whose value is zero.
 */
namespace Paris.Game.Data
{
	public enum AchievementID { Count = 0 };
}
