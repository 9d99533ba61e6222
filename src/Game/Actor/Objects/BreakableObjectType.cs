using Microsoft.Xna.Framework;
using Paris.Engine;

namespace Paris.Game.Actor.Objects
{
	/// <summary>
	/// Types of breakable objects in the game.
	/// </summary>
	public enum BreakableObjectType
	{
		Barricade,
		Transceiver,
		Antenna,
		Obstacle,
		FuelTank,
		HEATMissile,
		Storage,
		Reactor,
		Radio,
		Generator,
		BrokenSteelSoldier,
		KeroseneTank,
		DoomsdayPrototype,
		StoneGate,
		Bomb,
		/// <summary>
		/// Computer security terminal.
		/// </summary>
		SecurityTerminal,
		CloningTube,
		Rocket,
		WeatherControlUnit,
		/// <summary>
		/// None is the last member, so adding a type above it changes None's numeric value.
		/// </summary>
		None
	}
}
