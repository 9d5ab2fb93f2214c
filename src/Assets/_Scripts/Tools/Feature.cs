using System;

namespace Assets._Scripts.Tools
{
	public static class Feature
	{
		#region Public Methods

		/// <summary>
		/// Invokes the action when it is not null.
		/// </summary>
		public static void SaveInvoke(Action action)
		{
			if (action != null)
				action();
		}

		public static void SaveInvoke<T>(Action<T> action, T value)
		{
			if (action != null)
				action(value);
		}

		#endregion
	}
}
