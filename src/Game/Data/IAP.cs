/*
 * Purchasable item identifiers; the trailing Count equals two, the number of items.
 */
namespace Paris.Game.Data
{
	public enum IAP
	{
		BackerKnife,
		BackerKnifeGun,
		Count
	}
}
