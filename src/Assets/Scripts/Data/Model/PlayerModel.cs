/*
 * Holds the signed-in player's stats and raises change events so views can follow experience,
 * level and coins. Level is only set inside this class: writing Exp derives it from LevelSettings
 * and announces it.
 */
using System;
using Assets._Scripts.Tools;
using Assets._Scripts.Tools.Base;

namespace Assets.Scripts.Data.Model
{
	public class PlayerModel
	{
		#region Events

		public event Action<int> OnXpChanged;
		public event Action<int> OnLevelChanged;
		public event Action<int> OnCoinChanged;

		#endregion

		#region Properties

		public int ID { get; set; }

		public string NickName { get; set; }

		public int Level { get; private set; }

		public bool HasAvatar { get; set; }

		/// <summary>
		/// Setting it raises OnXpChanged and sets Level from LevelSettings, raising OnLevelChanged
		/// when the level changes.
		/// </summary>
		public int Exp
		{
			get { return _exp; }
			set
			{
				_exp = value;
				var level = SingletonMonoBehaviour<LevelSettings>.Instance.GetLevel(value);
				// Level starts at 0, so a first Exp whose level is 0 raises no OnLevelChanged.
				if (level != Level)
				{
					Level = level;
					Feature.SaveInvoke(OnLevelChanged, level);
				}

				// Fires after OnLevelChanged, so XP handlers already see the new Level.
				Feature.SaveInvoke(OnXpChanged, value);
			}
		}

		public int CoinsAmount
		{
			get { return _coinsAmount; }
			set
			{
				_coinsAmount = value;
				Feature.SaveInvoke(OnCoinChanged, value);
			}
		}

		#endregion

		#region Fields

		private int _exp;
		private int _coinsAmount;

		#endregion
	}
}
