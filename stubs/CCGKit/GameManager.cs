// Stand-in for the CCG Kit's GameManager, configuration and reflection helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FullSerializer;
using ProjectCardGame.Models;
using UnityEngine;

namespace CCGKit
{
	public class GameManager
	{
		static GameManager instance;

		public static GameManager Instance => instance ?? (instance = new GameManager());

		public GameConfiguration config = new GameConfiguration();
		public List<Deck> playerDecks = new List<Deck>();
	}

	public class GameConfiguration
	{
		public List<CardSet> cardSets = new List<CardSet>();
		public List<Card> cards = new List<Card>();

		/// <summary>Writes the card sets as JSON to card_library.json under persistentDataPath.</summary>
		public void SaveCardLibrary()
		{
			new fsSerializer().TrySerialize(cardSets, out fsData data).AssertSuccessWithoutWarnings();
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "card_library.json"), fsJsonPrinter.PrettyJson(data));
		}
	}

	public static class ReflectionHelpers
	{
		/// <summary>The types of every loaded assembly that derive from baseType, in declaration order.</summary>
		public static Type[] GetAllDerivedTypes(AppDomain domain, Type baseType)
		{
			return domain.GetAssemblies().SelectMany(a => a.GetTypes()).Where(t => t.IsSubclassOf(baseType)).ToArray();
		}
	}
}
