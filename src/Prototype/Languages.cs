/*
 * Picks Russian for a Russian system language and English for every other one.
 */
using UnityEngine;

namespace Prototype {
	public static class Languages {
		public enum Language {
			English,
			Russian
		}

		public static Language GetLanguage() {
			return Application.systemLanguage == SystemLanguage.Russian ? Language.Russian : Language.English;
		}
	}
}
