using UnityEngine;

namespace Prototype {
	/// <summary>
	/// A behaviour with one instance, the agent, created on the ServiceContainer when first needed.
	/// </summary>
	public class AgentObject<T> : MonoBehaviour where T : MonoBehaviour {
		protected static T agent;

		protected static void CheckAgent() {
			if (!agent)
				agent = ServiceContainer.AddComponent<T>();
		}
	}
}
