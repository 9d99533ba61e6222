namespace Paris.Game
{
	/// <summary>
	/// Cheatos in the game
	/// </summary>
	public enum GameCheats
	{
		/// <summary>
		/// Values are set explicitly, so reordering members does not change them.
		/// </summary>
		WaveDebug = 0x3,
		SubweaponCheat = 0x4
	}
}
