// Stand-in for Unity's UI, events and event system (UnityEngine.UI, .Events, .EventSystems); not
// the engine. Nothing is drawn: a click is the host invoking a Button's onClick.
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		UnityAction calls;

		public void AddListener(UnityAction call) => calls += call;

		public void RemoveListener(UnityAction call) => calls -= call;

		public void RemoveAllListeners() => calls = null;

		public void Invoke() => calls?.Invoke();
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		UnityAction<T0> calls;

		public void AddListener(UnityAction<T0> call) => calls += call;

		public void RemoveListener(UnityAction<T0> call) => calls -= call;

		public void RemoveAllListeners() => calls = null;

		public void Invoke(T0 arg0) => calls?.Invoke(arg0);
	}
}

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : MonoBehaviour
	{
		bool value = true;

		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		/// <summary>Setting a new value invokes onValueChanged.</summary>
		public bool isOn
		{
			get { return value; }
			set
			{
				if (this.value == value)
					return;
				this.value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : MonoBehaviour
	{
		/// <summary>
		/// A plain field here: Unity's Slider.value clamps to the slider's range and raises
		/// onValueChanged, which this stub lacks.
		/// </summary>
		public float value;
	}

	public class Image : MonoBehaviour
	{
		/// <summary>
		/// Unity clamps fillAmount to 0..1; this stub stores any value.
		/// </summary>
		public float fillAmount = 1;
	}

	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class CanvasScaler : MonoBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

		public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

		public ScaleMode uiScaleMode;
		public ScreenMatchMode screenMatchMode;
	}

	public class GraphicRaycaster : MonoBehaviour
	{
	}
}

namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public class EventSystem : MonoBehaviour
	{
	}

	public class StandaloneInputModule : MonoBehaviour
	{
		public bool forceModuleActive;
	}
}
