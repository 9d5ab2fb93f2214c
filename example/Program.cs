// The example host: what Unity does when it opens the Boot scene, done in code. It names the
// scenes, builds the Boot scene's objects, sets their serialized fields, runs frames until the
// next scene is active and prints what loaded.
using System;
using System.IO;
using System.Linq;
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		// Without the e-mail argument the program exits with 2, apart from the 1 used when the
		// Menu scene is not reached.
		if (args.Length < 1)
		{
			Console.WriteLine("usage: Example <e-mail>");
			return 2;
		}

		// Boot and Menu are the Scenes enum's names in its order; SceneLoader loads a scene by
		// that name.
		Engine.SetScenes("Boot", "Menu");
		// GameStarter.Start signs in with this static e-mail, so it is set before any frame runs.
		ServerHelper.userEmail = args[0];
		ServerHelper.ntpServer = "127.0.0.1";

		// Mirrors the scene hierarchy: label and percent texts under the slider, wired into
		// LoadingSlider's serialized fields as the Inspector would.
		var slider = new GameObject("LoadingSlider", typeof(Slider));
		var label = new GameObject("Label", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
		var percent = new GameObject("Percent", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
		label.transform.SetParent(slider.transform, false);
		percent.transform.SetParent(slider.transform, false);
		var loadingSlider = slider.AddComponent<LoadingSlider>();
		Engine.SetSerializedField(loadingSlider, "_loadingLabel", label);
		Engine.SetSerializedField(loadingSlider, "_loadingPercent", percent);

		var boot = new GameObject("Boot");
		// Kept so the loaded tournaments and popups can be printed afterwards.
		var server = boot.AddComponent<ServerHelper>();
		// GameStarter.Start reads _loadingSlider, so the field is set right as the component is
		// added, before any frame.
		Engine.SetSerializedField(boot.AddComponent<GameStarter>(), "_loadingSlider", loadingSlider);

		// GameStarter switches scenes only from OnAllDataLoaded, so reaching Menu means sign-in,
		// cards and pictures are done; otherwise the last label shows how far loading got.
		if (!Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Menu", 20000))
		{
			Console.WriteLine("The Menu scene was not reached; last label: " + label.text);
			return 1;
		}

		var player = UserData.PlayerModel;
		Console.WriteLine();
		Console.WriteLine($"Scene: {SceneManager.GetActiveScene().name}; loading label: {label.text}, {percent.text}");
		Console.WriteLine($"Player: #{player.ID} {player.NickName}, level {player.Level}, exp {player.Exp}, coins {player.CoinsAmount}, avatar {player.HasAvatar}");
		foreach (var set in GameManager.Instance.config.cardSets)
			Console.WriteLine($"Card set {set.name}: {set.cards.Count} cards ({string.Join(", ", set.cards.Select(c => c.name))})");
		Console.WriteLine($"Decks: {string.Join(", ", GameManager.Instance.playerDecks.Select(d => d.name + " [" + d.cards + "]"))}");
		foreach (var tournament in server.databaseTournaments)
			Console.WriteLine($"Tournament: {tournament}");
		foreach (var popup in server.databaseEditablePopups)
			Console.WriteLine($"Popup: {popup.Title} (active {popup.IsActive})");
		// Lists the files under persistentDataPath, where TextureHelper writes the pictures as
		// .png files, sorted by name.
		Console.WriteLine($"Files in {Application.persistentDataPath}: {string.Join(", ", Directory.GetFiles(Application.persistentDataPath).Select(Path.GetFileName).OrderBy(n => n))}");
		return 0;
	}
}
