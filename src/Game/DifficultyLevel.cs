using System.ComponentModel;

namespace Paris.Game
{
	/// <summary>
	/// Game difficulty levels.
	/// </summary>
	public enum DifficultyLevel
	{
		/// <summary>
		/// Easy
		/// </summary>
		Easy,
		/// <summary>
		/// Normal
		/// </summary>
		Normal,
		/// <summary>
		/// Hard
		/// </summary>
		Hard,
		/// <summary>
		/// Number of difficulty levels.
		/// </summary>
		[Browsable( false )]
		Count
	}
}
