/*
 * Keeps one panel, built on first Show and reused afterwards; each Show resets it to a bare
 * message, so a caller chains SetToggle, OnAccept and OnCancel on the returned panel. Hide and
 * TryGetToggleValue act on that same static panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Prototype {
	/// <summary>
	/// A message panel built in code on the service canvas: the message, an optional toggle with
	/// its label, accept and cancel buttons shown once given an action, and a blocker behind it
	/// when blocking.
	/// </summary>
	public class WarningPanel : MonoBehaviour {
		static WarningPanel panel;

		GameObject blocker;
		Text message;
		Toggle toggle;
		Text toggle_label;
		Button accept;
		Button cancel;

		public static WarningPanel Show(string text, bool blocking) {
			if (!panel)
				panel = Create();

			panel.message.text = text;
			panel.toggle.gameObject.SetActive(false);
			panel.accept.gameObject.SetActive(false);
			panel.cancel.gameObject.SetActive(false);
			// Listeners from the previous Show are dropped, so an old callback never fires for a
			// new message.
			panel.accept.onClick.RemoveAllListeners();
			panel.cancel.onClick.RemoveAllListeners();
			panel.blocker.SetActive(blocking);
			panel.gameObject.SetActive(true);
			return panel;
		}

		public static void Hide() {
			if (!panel)
				return;

			panel.gameObject.SetActive(false);
			// The blocker is a sibling under the canvas, not a child, so hiding the panel alone
			// would leave it up.
			panel.blocker.SetActive(false);
		}

		public WarningPanel SetToggle(string label, UnityAction<bool> action, bool value) {
			// Clearing first keeps the isOn write from calling an earlier listener, and the new
			// action is added afterwards, so the start value does not call it either.
			toggle.onValueChanged.RemoveAllListeners();
			toggle.isOn = value;
			if (action != null)
				toggle.onValueChanged.AddListener(action);
			toggle_label.text = label;
			toggle.gameObject.SetActive(true);
			return this;
		}

		public WarningPanel OnAccept(UnityAction action, bool hide) {
			return SetButton(accept, action, hide);
		}

		public WarningPanel OnCancel(UnityAction action) {
			return SetButton(cancel, action, true);
		}

		/// <summary>
		/// Copies the toggle's value when the shown panel has a toggle.
		/// </summary>
		public static bool TryGetToggleValue(ref bool value) {
			// activeSelf stays true after Hide deactivates the panel, so the chosen value can
			// still be read once a button has closed it.
			if (!panel || !panel.toggle.gameObject.activeSelf)
				return false;

			value = panel.toggle.isOn;
			return true;
		}

//----------------------------------------------

		WarningPanel SetButton(Button button, UnityAction action, bool hide) {
			// Listeners add up: two OnAccept calls after one Show run both actions; with hide,
			// Hide is added after the action and runs after it.
			button.onClick.AddListener(action);
			if (hide)
				button.onClick.AddListener(Hide);
			button.gameObject.SetActive(true);
			return this;
		}

		static WarningPanel Create() {
			// Created before the panel, so it comes earlier among the canvas children and is drawn
			// behind it.
			var blocker = NewChild("WarningBlocker", ServiceContainer.canvas);
			blocker.SetActive(false);
			blocker.AddComponent<Image>();
			blocker.AddComponent<CanvasBlocker>();

			var root = NewChild("WarningPanel", ServiceContainer.canvas);
			var created = root.AddComponent<WarningPanel>();
			created.blocker = blocker;
			created.message = NewChild("Message", root.transform).AddComponent<Text>();
			created.toggle = NewChild("Toggle", root.transform).AddComponent<Toggle>();
			created.toggle_label = NewChild("Label", created.toggle.transform).AddComponent<Text>();
			created.accept = NewChild("Accept", root.transform).AddComponent<Button>();
			created.cancel = NewChild("Cancel", root.transform).AddComponent<Button>();
			return created;
		}

		static GameObject NewChild(string name, Transform parent) {
			var child = new GameObject(name, typeof(RectTransform));
			child.transform.SetParent(parent, false);
			return child;
		}
	}
}
