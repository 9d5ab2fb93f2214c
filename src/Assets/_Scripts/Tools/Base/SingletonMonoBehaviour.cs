using UnityEngine;

namespace Assets._Scripts.Tools.Base
{
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
	{
		#region Fields

		private static T _instance;

		#endregion

		#region Properties

		/// <summary>
		/// The live instance; where none exists, one is created on a new GameObject.
		/// </summary>
		public static T Instance
		{
			get
			{
				if (!_instance)
					new GameObject(typeof(T).Name).AddComponent<T>();
				return _instance;
			}
		}

		#endregion

		#region Unity lifecycle

		protected virtual void Awake()
		{
			_instance = (T)this;
		}

		#endregion
	}
}
