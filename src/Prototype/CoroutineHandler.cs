using System.Collections;
using UnityEngine;

namespace Prototype {
	/// <summary>
	/// Runs coroutines for code that is no behaviour.
	/// </summary>
	public class CoroutineHandler : AgentObject<CoroutineHandler> {
		public static Coroutine Start(IEnumerator routine) {
			CheckAgent();
			return agent.StartCoroutine(routine);
		}
	}
}
