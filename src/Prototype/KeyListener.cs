using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prototype {
	/// <summary>
	/// Raises OnKeyPressed for each added key pressed down this frame.
	/// </summary>
	public class KeyListener : AgentObject<KeyListener> {
		public static event Action<KeyCode> OnKeyPressed;

		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static void AddKey(KeyCode key) {
			CheckAgent();
			keys.Add(key);
		}

		void Update() {
			foreach (var key in keys) {
				if (Input.GetKeyDown(key) && OnKeyPressed != null)
					OnKeyPressed(key);
			}
		}
	}
}
