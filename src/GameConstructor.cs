using UnityEngine;

namespace CyneVik.GameConstructor
{
	/// <summary>
	/// Scene settings read by the other managers: the main music tracks.
	/// </summary>
	public class GameConstructor : SingletonPrefab<GameConstructor>
	{
		public AudioClip[] musicMain;
	}
}
