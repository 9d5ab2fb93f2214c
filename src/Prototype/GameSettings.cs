/*
 * Reads and writes three on/off switches as 1 or 0 ints in PlayerPrefs; AudioController and
 * Vibration check them before acting.
 */
using UnityEngine;

namespace Prototype {
	/// <summary>
	/// Music, sounds and vibration, each on by default, kept in PlayerPrefs.
	/// </summary>
	public static class GameSettings {
		const string MusicKey = "music";
		const string SoundsKey = "sounds";
		const string VibroKey = "vibro";

		public static bool IsMusicEnabled() {
			// A missing key reads as 1, and any stored value other than 1 reads as off.
			return PlayerPrefs.GetInt(MusicKey, 1) == 1;
		}

		public static bool IsSoundsEnabled() {
			return PlayerPrefs.GetInt(SoundsKey, 1) == 1;
		}

		public static bool IsVibroEnabled() {
			return PlayerPrefs.GetInt(VibroKey, 1) == 1;
		}

		public static void EnableMusic(bool param) {
			PlayerPrefs.SetInt(MusicKey, param ? 1 : 0);
		}

		public static void EnableSounds(bool param) {
			PlayerPrefs.SetInt(SoundsKey, param ? 1 : 0);
		}

		public static void EnableVibro(bool param) {
			PlayerPrefs.SetInt(VibroKey, param ? 1 : 0);
		}
	}
}
