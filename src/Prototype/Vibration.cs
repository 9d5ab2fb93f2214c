using UnityEngine;

namespace Prototype {
	public static class Vibration {
		/// <summary>
		/// Vibrates while vibration is on; the device's own vibration has no length to set.
		/// </summary>
		public static void Vibrate(long milliseconds) {
			if (GameSettings.IsVibroEnabled())
				Handheld.Vibrate();
		}
	}
}
