/*
 * Lazily creates a "ServiceContainer" object that survives scene loads and holds an EventSystem,
 * plus, on demand, a screen-space overlay canvas as its child. Callers add components or
 * instantiate prefabs under either one. The checks use Unity's null test, so a destroyed container
 * or canvas is rebuilt on the next access. The canvas always needs the container first because it
 * is parented to it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Prototype {
	public static class ServiceContainer {
		static GameObject container;
		static RectTransform canvas_container;

		public static GameObject gameObject {
			get {
				CheckContainer ();
				return container;
			}
		}

		public static RectTransform canvas {
			get {
				CheckCanvas ();
				return canvas_container;
			}
		}

		public static T AddComponent<T>() where T : MonoBehaviour {
			CheckContainer ();
			return container.AddComponent<T> ();
		}

		public static T AddComponentUI<T>() where T : MonoBehaviour {
			CheckCanvas ();
			return canvas_container.gameObject.AddComponent<T> ();
		}

		public static GameObject Instantiate(GameObject prefab) {
			CheckContainer ();
			return Object.Instantiate (prefab, container.transform, false);
		}

		public static GameObject InstantiateUI(GameObject prefab, bool add_beginning = false) {
			CheckCanvas ();
			var instance = Object.Instantiate (prefab, canvas_container, false);
			var rect_transform = instance.GetComponent<RectTransform> ();
			// Sets the instance's anchoredPosition explicitly to the prefab's value.
			rect_transform.anchoredPosition = prefab.GetComponent<RectTransform> ().anchoredPosition;
			// Placing the instance first among its siblings makes it draw behind the canvas's
			// other children.
			if (add_beginning)
				rect_transform.SetAsFirstSibling ();
			return instance;
		}

		static void CheckContainer() {
			if (!container) {
				container = new GameObject ("ServiceContainer");
				Object.DontDestroyOnLoad (container);

				var event_system = new GameObject ("EventSystem", new System.Type[]{typeof(EventSystem)});
				event_system.GetComponent<Transform> ().SetParent (container.transform, false);
				var input_module = event_system.AddComponent<StandaloneInputModule> ();
				// forceModuleActive keeps the input module active even when no input would
				// otherwise activate it.
				input_module.forceModuleActive = true;
			}
		}

		static void CheckCanvas() {
			CheckContainer ();
			if (!canvas_container) {
				var can_obj = new GameObject ("ServiceCanvas");
				canvas_container = can_obj.AddComponent<RectTransform> ();
				canvas_container.SetParent (container.transform, false);
				var canvas = can_obj.AddComponent<UnityEngine.Canvas> ();
				canvas.renderMode = RenderMode.ScreenSpaceOverlay;
				// 32767 sorts this overlay above overlay canvases with lower sorting orders.
				canvas.sortingOrder = short.MaxValue;

				var scaler = can_obj.AddComponent<UnityEngine.UI.CanvasScaler> ();
				scaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
				// Expand scales so the whole reference resolution fits on screen.
				scaler.screenMatchMode = UnityEngine.UI.CanvasScaler.ScreenMatchMode.Expand;

				// Without a GraphicRaycaster, UI on this canvas would receive no pointer events.
				can_obj.AddComponent<UnityEngine.UI.GraphicRaycaster>();
			}
		}
	}
}
