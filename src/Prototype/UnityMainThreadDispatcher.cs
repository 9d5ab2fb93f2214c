/*
 * Queues coroutines or actions from any thread and starts them in Update on the agent object. The
 * static queue is locked for both enqueueing and draining. An Action is wrapped as a one-step
 * coroutine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prototype {
	public class UnityMainThreadDispatcher : AgentObject<UnityMainThreadDispatcher> {
		static Queue<System.Collections.IEnumerator> _executionQueue = new Queue<System.Collections.IEnumerator>();

		public UnityMainThreadDispatcher(){
		}

		public void Update() {
			lock(_executionQueue) {
				while(_executionQueue.Count > 0) {
					// StartCoroutine runs up to the first yield at once, so a wrapped Action
					// executes here, inside Update and while the lock is held.
					StartCoroutine(_executionQueue.Dequeue());
				}
			}
		}

		public static void Enqueue(System.Collections.IEnumerator action) {
			CheckAgent ();
			lock (_executionQueue) {
				_executionQueue.Enqueue (action);
			}
		}

		public static void Enqueue(Action action) {
			Enqueue(ActionWrapper(action));
		}

		private static System.Collections.IEnumerator ActionWrapper(Action a) {
			a();
			yield return null;
		}
	}
}
