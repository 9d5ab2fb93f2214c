using System.Collections;

namespace Prototype {
	/// <summary>
	/// An item loaded by enumerating it as a coroutine.
	/// </summary>
	public interface ILoadable : IEnumerable {
		string identifier { get; }
		bool isDone { get; }
		float progress { get; }
	}
}
