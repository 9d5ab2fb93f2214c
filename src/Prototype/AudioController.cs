using UnityEngine;

namespace Prototype {
	[RequireComponent(typeof(AudioSource))]
	public class AudioController : AgentObject<AudioController> {
		/// <summary>
		/// Plays the clip of that name from Resources while sounds are on.
		/// </summary>
		public static void PlaySound(string name) {
			if (!GameSettings.IsSoundsEnabled())
				return;

			CheckAgent();
			agent.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>(name));
		}
	}
}
