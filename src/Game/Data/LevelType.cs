/*
 * Level layout kinds; Count equals six and is hidden from property browsers by Browsable(false).
 */
using System.ComponentModel;

namespace Paris.Game.Data
{
	public enum LevelType
	{
		Corridor,
		Start,
		End,
		Junction,
		Battle,
		Boss,
		[Browsable(false)]
		Count
	}
}
