namespace Prototype {
	public interface IExternalLinkView {
		void Show(bool param);
	}

	/// <summary>
	/// A view that ExternalLinksManager hides when another link opens, unless it is static.
	/// </summary>
	public interface IExternalLink : IExternalLinkView {
		bool IsStatic { get; }
	}
}
