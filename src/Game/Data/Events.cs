/*
 * Event kinds numbered from zero; the trailing Count equals five, their number.
 */
namespace Paris.Game.Data
{
	public enum Events
	{
		Instruction,
		Sandra,
		Thug,
		Driver,
		Worker,
		Count
	}
}
