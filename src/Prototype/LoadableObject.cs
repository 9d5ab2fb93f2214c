/*
 * Base for loadable items with an identifier; subclasses supply the work as the GetInstruction
 * coroutine. Enumerating runs that coroutine only once, and later enumerations just wait until
 * isDone. Preload registers the item with SceneLoader, and LoadAsync runs it in a
 * BackgroundProcess. Progress reads load_operation and stays 0 until a subclass sets one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Prototype {
	public abstract class LoadableObject : ILoadable {

		protected bool isPrepared;
		protected AsyncOperation load_operation;

		protected abstract IEnumerator GetInstruction ();

		public LoadableObject(string identifier) {
			this.identifier = identifier;
		}

		public string identifier {
			get;
			private set;
		}

		public bool isDone {
			get;
			private set;
		}

		public float progress {
			get {
				return load_operation == null ? 0 : load_operation.progress;
			}
		}

		public LoadableObject Preload() {
			SceneLoader.AddLoadable(this);
			return this;
		}

		public BackgroundProcess LoadAsync() {
			return new BackgroundProcess(this).Start(true);
		}

		public static void AbortLoad(string bundle_url) {
			BackgroundProcess.Abort(bundle_url);
			SceneLoader.RemoveLoadable(bundle_url);
		}

		public IEnumerator GetEnumerator() {
			// Second and later enumerations wait for the first run instead of starting the work
			// again.
			if (isPrepared) {
				while (!isDone)
					yield return null;
			} else {
				isDone = false;
				isPrepared = true;

				var instruction = GetInstruction();
				while (instruction.MoveNext()) {
					yield return instruction.Current;
				}
				isDone = true;
			}
		}

		/// <summary>
		/// Clears the prepared flag so the next enumeration runs GetInstruction again.
		/// </summary>
		public void SetAllowLoadAgain() {
			isPrepared = false;
		}

		/// <summary>
		/// Marks the item done so anything waiting in GetEnumerator stops.
		/// </summary>
		public virtual void Dispose() {
			isDone = true;
		}

		protected bool IsActiveScene(Scenes scene) {
			// Boot is matched by build index and other scenes by name, so enum names must equal
			// scene names.
			if (scene == Scenes.Boot)
				return SceneManager.GetActiveScene().buildIndex == (int)Scenes.Boot;
			else
				return SceneLoader.GetStringCurrentScene() == scene.ToString ();
		}
	}
}
