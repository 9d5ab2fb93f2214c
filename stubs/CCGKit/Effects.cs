// Stand-in for the CCG Kit's effects and targets. An effect's ID is its position among the
// concrete Effect types, so they are declared in ID order 0 to 5.
namespace CCGKit
{
	public abstract class Effect
	{
	}

	public abstract class CardStatEffect : Effect
	{
		public int gameZoneId;
		public int cardTypeId;
		public int statId;
		public ConstantValue value;
		public int duration;
	}

	public abstract class PlayerStatEffect : Effect
	{
		public int statId;
		public ConstantValue value;
		public int duration;
	}

	public class DecreaseCardStatEffect : CardStatEffect
	{
	}

	public class DecreasePlayerStatEffect : PlayerStatEffect
	{
	}

	public class DrawCardsEffect : Effect
	{
		public int numCards;
	}

	public class IncreaseCardStatEffect : CardStatEffect
	{
	}

	public class IncreasePlayerStatEffect : PlayerStatEffect
	{
	}

	public class SetCardStatEffect : CardStatEffect
	{
	}

	public abstract class Target
	{
	}

	public abstract class PlayerTargetBase : Target
	{
	}

	public abstract class CardTargetBase : Target
	{
	}

	public class CurrentPlayerTarget : PlayerTargetBase
	{
	}

	public class ThisCardTarget : CardTargetBase
	{
	}
}
