namespace Prototype {
	/// <summary>
	/// The build's scenes in build order; Boot is build index 0.
	/// </summary>
	public enum Scenes {
		Boot,
		Menu
	}
}
