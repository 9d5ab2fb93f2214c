/*
 * Broadcasts, through static events, that a blocker became enabled (true) or disabled (false), and
 * that one was clicked. Because the events are static, every subscriber hears every blocker
 * instance, and a null check skips raising an event that has no listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

namespace Prototype {
	public class CanvasBlocker : MonoBehaviour, IPointerClickHandler {
		public delegate void Callback(bool locked);
		public static event Callback OnCanvasLocked;

		public delegate void ActionCallback();
		public static event ActionCallback OnClick;

		void OnEnable() {
			if (OnCanvasLocked != null)
				OnCanvasLocked (true);
		}

		void OnDisable() {
			if (OnCanvasLocked != null)
				OnCanvasLocked (false);
		}

		void Action() {
			if (OnClick != null)
				OnClick ();
		}

		public void OnPointerClick(PointerEventData eventData) {
			Action ();		
		}
	}
}
