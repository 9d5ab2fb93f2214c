// Stand-in for the CCG Kit's card model, with the game's own fields on Card; compiled into the game
// assembly as Unity compiles the kit in Assets/. Holds data only; no game rules run here.
using System;
using System.Collections.Generic;

namespace CCGKit
{
	public class Card
	{
		public int currentId;
		public int cardTypeId;
		public string name;
		public string mana;
		public string imageName;
		public int price;
		public DateTime tradeStart;
		public DateTime tradeEnd;
		public bool isAvailable = true;
		public List<Cost> costs = new List<Cost>();
		public List<Property> properties = new List<Property>();
		public List<Stat> stats = new List<Stat>();
		public List<Ability> abilities = new List<Ability>();
	}

	public class CardSet
	{
		public string name;
		public List<Card> cards = new List<Card>();
	}

	public abstract class Cost
	{
	}

	public class PayResourceCost : Cost
	{
		public int statId;
		public int value;
	}

	// GameObjectPool picks Property types by position: IntProperty first, then StringProperty.
	public abstract class Property
	{
		public string name;
	}

	public class IntProperty : Property
	{
		public int value;
	}

	public class StringProperty : Property
	{
		public string value;
	}

	public class Stat
	{
		public int statId;
		public string name;
		public int baseValue;
		public int originalValue;
		public int minValue;
		public int maxValue;
	}

	public enum AbilityType { Triggered, Activated }

	public abstract class Ability
	{
		public string name;
		public AbilityType type;
	}

	public class TriggeredAbility : Ability
	{
		public Trigger trigger;
		public Effect effect;
		public Target target;
	}

	public class ConstantValue
	{
		public int constant;
	}
}
