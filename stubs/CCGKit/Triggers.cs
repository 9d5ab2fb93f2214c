// Stand-in for the CCG Kit's triggers. GameObjectPool takes the fourth Trigger type (index 3), so
// OnCardEnteredZoneTrigger is declared after three others.
namespace CCGKit
{
	public abstract class Trigger
	{
	}

	public class OnPlayerTurnStartedTrigger : Trigger
	{
	}

	public class OnPlayerTurnEndedTrigger : Trigger
	{
	}

	public class OnCardLeftZoneTrigger : Trigger
	{
		public int zoneId;
	}

	public class OnCardEnteredZoneTrigger : Trigger
	{
		public int zoneId;
	}
}
