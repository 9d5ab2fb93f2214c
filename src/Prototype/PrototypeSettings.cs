/*
 * Keeps one settings asset made in code, so its analytics id starts as null.
 */
using UnityEngine;

namespace Prototype {
	public class ProjectSettingsContainer : ScriptableObject {
		public string android_analytics_id;
	}

	public static class PrototypeSettings {
		public static ProjectSettingsContainer settings = ScriptableObject.CreateInstance<ProjectSettingsContainer>();
	}
}
