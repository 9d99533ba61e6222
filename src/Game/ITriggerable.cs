/*
 * Implementers receive a Trigger at setup and again on each change, which also carries the
 * activating object.
 */
using Paris.Engine;

namespace Paris.Game
{
	interface ITriggerable
	{
		void OnTriggerSetup( Trigger trigger );
		void OnTriggerChange( Trigger trigger, GameObject2d activator );
	}
}
