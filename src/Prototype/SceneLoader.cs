/*
 * Queued loadables are taken as a snapshot and emptied, then each is run to its end before the
 * scene loads asynchronously. Progress splits into equal parts, one per loadable and one for the
 * scene itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Prototype {
	/// <summary>
	/// Switches scenes after loading the preloaded items, raising OnLoadProgressChange (0..1)
	/// each frame and 1 at the end.
	/// </summary>
	public static class SceneLoader {
		public static event Action<float> OnLoadProgressChange;

		static readonly List<ILoadable> loadables = new List<ILoadable>();

		public static void AddLoadable(ILoadable loadable) {
			loadables.Add(loadable);
		}

		public static void RemoveLoadable(string identifier) {
			loadables.RemoveAll(l => l.identifier == identifier);
		}

		public static string GetStringCurrentScene() {
			return SceneManager.GetActiveScene().name;
		}

		public static void SwitchToScene(Scenes scene) {
			CoroutineHandler.Start(LoadScene(scene.ToString()));
		}

//----------------------------------------------

		static IEnumerator LoadScene(string scene) {
			var items = new List<ILoadable>(loadables);
			// Clearing before running means loadables added during this switch wait for the next
			// one.
			loadables.Clear();
			// With two items, parts is 3: item 0 halfway reports 0.5/3 ≈ 0.17, and the scene at
			// progress 0.9 reports 2.9/3 ≈ 0.97.
			float parts = items.Count + 1;

			for (var i = 0; i < items.Count; i++) {
				var loading = items[i].GetEnumerator();
				while (loading.MoveNext()) {
					SetProgress((i + items[i].progress) / parts);
					yield return loading.Current;
				}
			}

			var operation = SceneManager.LoadSceneAsync(scene);
			while (!operation.isDone) {
				SetProgress((items.Count + operation.progress) / parts);
				yield return null;
			}
			SetProgress(1);
		}

		static void SetProgress(float progress) {
			if (OnLoadProgressChange != null)
				OnLoadProgressChange(progress);
		}
	}
}
