/*
 * Converts between experience and level, treating _needExpToLevel as per-level costs that are
 * summed in order; GetLevelXp totals the first level entries, capped at the table length.
 */
using Assets._Scripts.Tools.Base;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts.Data.Model
{
	class LevelSettings : SingletonMonoBehaviour<LevelSettings>
	{
		#region Public Methods

		/// <summary>
		/// With the default table, xp 120 gives running sums 0, 50, 150 and so level 2, while 33900
		/// or more gives 10.
		/// </summary>
		public int GetLevel(int xp)
		{
			var sum = 0;

			var level = 0;
			for (; level < _needExpToLevel.Length; ++level)
			{
				sum += _needExpToLevel[level];
				if (sum > xp)
					break;
			}

			return level;
		}

		public int GetLevelXp(int level)
		{
			level = Mathf.Min(level, _needExpToLevel.Length);
			var xp = 0;
			for (var i = 0; i < level; ++i)
			{
				xp += _needExpToLevel[i];
			}

			return xp;
		}
		#endregion

		#region Fields

		[SerializeField] private int[] _needExpToLevel = {0, 50, 100, 250, 500, 1000, 2000, 5000, 10000, 15000};

		#endregion
	}
}
