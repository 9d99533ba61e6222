/*
 * Planet size choices from Small to Large; the hidden Count equals three, their number.
 */
using System.ComponentModel;

namespace Paris.Game
{
	public enum PlanetSize
	{
		Small,
		Medium,
		Large,
		[Browsable( false )]
		Count
	}
}
