/*
 * Combinable direction bits, each a distinct power of two from 2 to 16.
 */
using System;

namespace Paris.Game.Data
{
	[Flags]
	public enum DirectionFlags
	{
		Right			= 2,
		Left			= 4,
		Up				= 8,
		Down			= 16
	}
}
