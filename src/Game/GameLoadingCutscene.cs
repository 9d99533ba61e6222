/*
 * Cutscene choices for game loading; None is zero, so a default value selects it.
 */
namespace Paris.Game
{
	public enum GameLoadingCutscene
	{
		None,
		Intro,
		Outro,
		HubShipDivider,
		HubShipToPlanet
	}
}
