/*
 * Language choices indexed from zero; the trailing Count equals three, their number.
 */
namespace Paris.Game.Data
{
	public enum Languages
	{
		English,
		French,
		Japanese,
		Count
	}
}
