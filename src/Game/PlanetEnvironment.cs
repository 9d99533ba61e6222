/*
 * Planet environments; Mine shares RandomStart's value of one, so Biodome is four and Count is
 * five.
 */
using System.ComponentModel;

namespace Paris.Game
{
	public enum PlanetEnvironment
	{
		MoonBase,
		RandomStart, Mine = RandomStart,
		GhostShip,
		TreasureChest,
		Biodome,
		[Browsable( false )]
		Count
	}
}
