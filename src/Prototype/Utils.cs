using System;
using UnityEngine;

namespace Prototype {
	public static class Utils {
		const string UidKey = "uid";

		/// <summary>
		/// A Guid made on first use and kept in PlayerPrefs.
		/// </summary>
		public static string GetUID() {
			var uid = PlayerPrefs.GetString(UidKey);
			if (string.IsNullOrEmpty(uid)) {
				uid = Guid.NewGuid().ToString();
				PlayerPrefs.SetString(UidKey, uid);
			}
			return uid;
		}
	}
}
