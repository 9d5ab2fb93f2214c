using System;
using UnityEngine;

namespace Prototype {
	/// <summary>
	/// Pauses by setting Time.timeScale to 0 and resumes with 1; OnPause is raised on a change.
	/// </summary>
	public static class PauseManager {
		public static event Action<bool> OnPause;

		public static bool IsPaused() {
			return Time.timeScale == 0;
		}

		public static void SetPause(bool pause) {
			if (pause == IsPaused())
				return;

			Time.timeScale = pause ? 0 : 1;
			if (OnPause != null)
				OnPause(pause);
		}

		public static void TogglePause() {
			SetPause(!IsPaused());
		}
	}
}
