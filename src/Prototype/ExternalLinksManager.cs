using System.Collections.Generic;

namespace Prototype {
	/// <summary>
	/// Keeps one external link open at a time: adding a link hides the registered links that are
	/// not static.
	/// </summary>
	public static class ExternalLinksManager {
		static readonly List<IExternalLink> links = new List<IExternalLink>();

		public static void AddLink(IExternalLink link) {
			foreach (var other in links.ToArray()) {
				if (other != link && !other.IsStatic)
					other.Show(false);
			}
			if (!links.Contains(link))
				links.Add(link);
		}

		public static void DeleteLink(IExternalLink link) {
			links.Remove(link);
		}
	}
}
