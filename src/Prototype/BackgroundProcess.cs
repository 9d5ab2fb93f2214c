using System.Collections;
using System.Collections.Generic;

namespace Prototype {
	/// <summary>
	/// Runs a loadable as a coroutine, first waiting until loading is allowed when asked to.
	/// Abort stops the process with that identifier.
	/// </summary>
	public class BackgroundProcess {
		static readonly Dictionary<string, BackgroundProcess> running = new Dictionary<string, BackgroundProcess>();

		readonly ILoadable loadable;
		bool aborted;

		public BackgroundProcess(ILoadable loadable) {
			this.loadable = loadable;
		}

		public BackgroundProcess Start(bool wait_network) {
			running[loadable.identifier] = this;
			CoroutineHandler.Start(Run(wait_network));
			return this;
		}

		public static void Abort(string identifier) {
			BackgroundProcess process;
			if (running.TryGetValue(identifier, out process)) {
				process.aborted = true;
				running.Remove(identifier);
			}
		}

//----------------------------------------------

		IEnumerator Run(bool wait_network) {
			if (wait_network)
				yield return NetworkReachabilityHandler.WaitAllowLoading();

			var loading = loadable.GetEnumerator();
			while (!aborted && loading.MoveNext())
				yield return loading.Current;

			if (!aborted)
				running.Remove(loadable.identifier);
		}
	}
}
