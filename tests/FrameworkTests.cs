/*
 * Exercises the shared framework pieces frame by frame: link and scene buttons, loading widgets,
 * LoadableObject preloading and aborts, pausing, dialogue panels and blockers, audio toggles and
 * click sounds, the network waiting panel, ServiceContainer, the main-thread dispatcher, weighted
 * random picks, rotation and row parsers. Frames advance only through Engine.Frame, Engine.Frames
 * and Until, so each check follows enough frames for a tween or load to end. Several tests change
 * static settings such as reachability, audio flags or the Wi-Fi choice, and some put them back at
 * the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CCGKit;
using Prototype;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.NetworkReachability;
using NRH = Prototype.NetworkReachabilityHandler;

public class FrameworkTests : StandIn
{
	/// <summary>
	/// Gives tests an Open call that shows the panel through ShowPannel(true).
	/// </summary>
	class Dialog : DialoguePanel
	{
		public void Open() => ShowPannel(true);
	}

	/// <summary>
	/// Counts each start of its instruction in runs and each yielded frame in steps, up to length,
	/// then records the scene active when it finished.
	/// </summary>
	class Item : LoadableObject
	{
		public int runs, steps, length;
		public string scene;

		public Item(string id, int length) : base(id) => this.length = length;

		protected override IEnumerator GetInstruction()
		{
			for (runs++; steps < length; steps++)
				yield return null;
			scene = SceneLoader.GetStringCurrentScene();
		}
	}

	class Holder : MonoBehaviour
	{
		public Transform target;
	}

	static NetworkReachability Net
	{
		set { Application.internetReachability = value; }
	}

	static GameObject Rect(string name) => new GameObject(name, typeof(RectTransform));

	static void Click(Component c) => c.GetComponent<Button>().onClick.Invoke();

	static void Switched(string scene) => Until(() => SceneManager.GetActiveScene().name == scene);

	static GameObject Find(Transform parent, string name) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild).FirstOrDefault(t => t.name == name)?.gameObject;

	static GameObject Warning() => Find(ServiceContainer.canvas, "WarningPanel");

	static string Say(GameObject o, string child) => Find(o.transform, child).GetComponent<Text>().text;

	/// <summary>
	/// Builds the shape DialoguePanel expects: a root with a RectTransform child named Pannel and a
	/// Blocker child carrying CanvasBlocker, set as the pannel and blocker fields, then runs 15
	/// frames before returning.
	/// </summary>
	static T Panel<T>(params (string, object)[] fields) where T : DialoguePanel
	{
		var root = new GameObject("Panel");
		Rect("Pannel").transform.SetParent(root.transform, false);
		new GameObject("Blocker", typeof(CanvasBlocker)).transform.SetParent(root.transform, false);
		var panel = Build<T>(root, fields.Append(("pannel", root.transform.GetChild(0))).Append(("blocker", Find(root.transform, "Blocker"))).ToArray());
		Engine.Frames(15);
		return panel;
	}

	static bool Paused => PauseManager.IsPaused();

	static void Escape()
	{
		Engine.PressKey(KeyCode.Escape);
		Engine.Frame();
	}

	/// <summary>
	/// A panel counts as shown only when both its pannel and its blocker are active.
	/// </summary>
	static bool Shown(DialoguePanel p) => p.pannel.gameObject.activeSelf && p.blocker.activeSelf;

	[Fact]
	public void LinksOpenSitePagesThroughAutoLogin()
	{
		var email = ServerHelper.userEmail;
		ServerHelper.userEmail = "p@example.com";
		var links = new Component[] { Build<LinkButton>(new GameObject("Rules"), ("_targetUrl", URL.SiteRules)), Build<LinkButton>(new GameObject("Play"), ("_targetUrl", URL.GooglePlay)), Build<OpenURL>(Rect("Open"), ("URL", "http://open.example/")) };
		Engine.Frame();
		Array.ForEach(links, Click);
		ServerHelper.userEmail = email;
		// The rules link goes through auto-login with the email escaped and the page in reDir, the
		// second link opens an empty url here, and OpenURL passes its URL through unchanged.
		Assert.Equal(new[] { "http://game-site.example/auto-login.php?u=p%40example.com&reDir=http://game-site.example/game-rules/", "", "http://open.example/" }, Engine.openedURLs);
	}

	[Fact]
	public void SceneButtonsPreloadAndWidgetsFollow()
	{
		var item = new Item("item", 3);
		// Preloaded items run while the current scene is still active, as the Boot recorded below
		// shows.
		item.Preload();
		var bar = Rect("Bar");
		var fill = bar.AddComponent<LoadingIndicator>().GetComponent<Image>();
		var text = bar.AddComponent<LoadingPercent>().GetComponent<Text>();
		var rect = bar.AddComponent<LoadingProgressRect>().GetComponent<RectTransform>();
		var go = Build<GoToSceneButton>(new GameObject("Go"), ("_targetScene", Scenes.Menu));
		Engine.Frame();
		Click(go);
		var seen = new List<float>();
		// Samples the fill each frame until it reaches 1; the samples must never fall and must
		// include a value strictly between 0 and 1.
		Until(() => { seen.Add(fill.fillAmount); return seen.Last() == 1; });
		Assert.Equal(("Boot", "Menu"), (item.scene, SceneManager.GetActiveScene().name));
		Assert.Equal(seen.OrderBy(p => p), seen);
		Assert.Contains(seen, p => p > 0 && p < 1);
		// P1 formats with the current culture, so the expected text is built the same way.
		Assert.Equal((1f.ToString("P1"), 1), (text.text, rect.anchorMax.x));
		// An inactive bar keeps its last values through the switch back to Boot and resets to zero
		// only when enabled again.
		bar.SetActive(false);
		Click(Build<Prototype.GoToSceneButton>(Rect("Back"), ("target", Scenes.Boot)));
		Switched("Boot");
		Assert.Equal((1, 1f.ToString("P1")), (fill.fillAmount, text.text));
		bar.SetActive(true);
		Assert.Equal((0, "", 0), (fill.fillAmount, text.text, rect.anchorMax.x));
	}

	[Fact]
	public void LoadAsyncWaitsNetworkAndAbortStops()
	{
		// While unreachable, LoadAsync does not start the instruction even after five frames.
		Net = NotReachable;
		var done = new Item("done", 3);
		done.LoadAsync();
		Engine.Frames(5);
		Assert.Equal(0, done.runs);
		Net = ReachableViaLocalAreaNetwork;
		var stopped = new Item("stopped", 1000);
		stopped.LoadAsync();
		Until(() => done.isDone && stopped.steps > 2);
		// Aborting a running load freezes its steps; aborting a preloaded one keeps it from ever
		// running, and preloading an item that already finished doesn't run it again on the
		// switch.
		LoadableObject.AbortLoad(stopped.identifier);
		var steps = stopped.steps;
		var dropped = new Item("dropped", 1);
		dropped.Preload();
		done.Preload();
		LoadableObject.AbortLoad(dropped.identifier);
		SceneLoader.SwitchToScene(Scenes.Menu);
		Switched("Menu");
		Assert.Equal((steps, false, 0, 1), (stopped.steps, stopped.isDone, dropped.runs, done.runs));
	}

	[Fact]
	public void PauseButtonsAndEscapeTweenThePanel()
	{
		var panel = Panel<PausePanel>();
		var scale = panel.pannel;
		// Pausing sets timeScale to 0 and shows the panel at scale 0, growing to 1 over 15 frames;
		// the toggle then resumes, shrinks the panel to 0 and hides it.
		Click(Build<PauseButton>(Rect("Pause"), ("pause", true)));
		Assert.Equal((0, true, 0), (Time.timeScale, Shown(panel), scale.localScale.x));
		Engine.Frames(15);
		Assert.Equal(1, scale.localScale.x);
		Click(Build<PauseToggleButton>(Rect("Toggle")));
		Engine.Frames(15);
		Assert.Equal((1, 0, false), (Time.timeScale, scale.localScale.x, Shown(panel)));
		Escape();
		Assert.True(Paused);
		Escape();
		Assert.False(Paused);
	}

	[Fact]
	public void ApplicationPauseAndResumeBranches()
	{
		// With show_on_esc false, Escape neither pauses nor raises OnPause, and application pauses
		// are ignored until IgnoreApplicationPause(false).
		var panel = Panel<PausePanel>(("show_on_esc", false));
		var events = new List<bool>();
		Action<bool> record = events.Add;
		PauseManager.OnPause += record;
		Escape();
		Engine.ApplicationPause(true);
		Assert.False(Paused);
		panel.IgnoreApplicationPause(false);
		Engine.ApplicationPause(true);
		// The two application pauses raise one event between them, as the four recorded values
		// below show.
		Engine.ApplicationPause(true);
		Assert.True(Paused && Shown(panel));
		panel.blocker.GetComponent<CanvasBlocker>().OnPointerClick(null);
		Engine.Frames(15);
		Assert.False(Paused || panel.pannel.gameObject.activeSelf);
		PauseManager.SetPause(true);
		// Deactivating the panel while paused resumes the game.
		panel.gameObject.SetActive(false);
		Assert.False(Paused);
		PauseManager.OnPause -= record;
		Assert.Equal(new[] { true, false, true, false }, events);
	}

	[Fact]
	public void DialogueScalesAndBlockerClickHides()
	{
		var dialog = Panel<Dialog>();
		var scale = dialog.pannel;
		var locks = new List<bool>();
		CanvasBlocker.Callback record = locks.Add;
		CanvasBlocker.OnCanvasLocked += record;
		dialog.Open();
		Assert.Equal((true, 0), (Shown(dialog), scale.localScale.x));
		Engine.Frames(15);
		Assert.Equal(1, scale.localScale.x);
		dialog.blocker.GetComponent<CanvasBlocker>().OnPointerClick(null);
		// After 6 of 15 frames the closing panel is still shown and mid-scale; it hides only once
		// the tween ends.
		Engine.Frames(6);
		Assert.True(Shown(dialog));
		Assert.InRange(scale.localScale.x, 0.01f, 0.99f);
		Engine.Frames(9);
		CanvasBlocker.OnCanvasLocked -= record;
		Assert.Equal((false, false, 0), (scale.gameObject.activeSelf, dialog.blocker.activeSelf, scale.localScale.x));
		Assert.Equal(new[] { true, false }, locks);
	}

	[Fact]
	public void ExternalLinkPanelsCloseEachOther()
	{
		var a = Panel<Dialog>(("contains_external_links", true));
		var b = Panel<Dialog>(("contains_external_links", true));
		var plain = Panel<Dialog>();
		a.Open();
		plain.Open();
		Engine.Frames(15);
		Assert.True(Shown(a));
		// Opening a panel with external links at once closes one already open, scale 0 included,
		// and leaves plain panels alone; an inactive panel is not closed.
		b.Open();
		Assert.Equal((false, 0, true), (Shown(a), a.pannel.localScale.x, Shown(plain)));
		a.Open();
		Assert.False(Shown(b));
		a.gameObject.SetActive(false);
		b.Open();
		Assert.True(a.pannel.gameObject.activeSelf);
	}

	static Toggle[] AudioToggles() => Enum.GetValues<AudioToggle.Toggles>().Select(t => Build<AudioToggle>(new GameObject("Audio"), ("ToggleType", t)).GetComponent<Toggle>()).ToArray();

	static void AllOn()
	{
		GameSettings.EnableMusic(true);
		GameSettings.EnableSounds(true);
		GameSettings.EnableVibro(true);
	}

	[Fact]
	public void AudioTogglesKeepChoiceForLaterRun()
	{
		AllOn();
		var toggles = AudioToggles();
		// With every setting enabled the first two toggles read off and the third on, so the first
		// two are on when their setting is off.
		Assert.Equal(new[] { false, false, true }, toggles.Select(t => t.isOn));
		toggles[0].isOn = toggles[1].isOn = true;
		toggles[2].isOn = false;
		Assert.False(GameSettings.IsMusicEnabled() || GameSettings.IsSoundsEnabled() || GameSettings.IsVibroEnabled());
		// The toggles built after Engine.Reset read the choice stored before it.
		Engine.Reset();
		Assert.Equal(new[] { true, true, false }, AudioToggles().Select(t => t.isOn));
		AllOn();
	}

	[Fact]
	public void ClickSoundOnlyWhenEnabledAndOn()
	{
		var (console, output) = (Console.Out, new StringWriter());
		// Engine sounds and vibrations show up as console lines, so output is captured and each
		// action's lines are joined with |.
		Console.SetOut(output);
		string Heard(Action act)
		{
			output.GetStringBuilder().Clear();
			act();
			return output.ToString().Trim().Replace(Environment.NewLine, "|");
		}
		try
		{
			var button = new GameObject("B", typeof(Button)).AddComponent<ButtonClickSound>();
			var toggle = new GameObject("T", typeof(Toggle)).AddComponent<ButtonClickSound>().GetComponent<Toggle>();
			var both = new GameObject("BT", typeof(Button), typeof(Toggle)).AddComponent<ButtonClickSound>().GetComponent<Toggle>();
			var all = "AudioSource plays Click|Handheld.Vibrate";
			// A Button click or a Toggle change both play and vibrate; on an object with both, the
			// toggle change plays nothing.
			Assert.Equal((all, all, ""), (Heard(() => Click(button)), Heard(() => toggle.isOn = false), Heard(() => both.isOn = false)));
			GameSettings.EnableSounds(false);
			Assert.Equal("Handheld.Vibrate", Heard(() => Click(button)));
			AllOn();
			GameSettings.EnableVibro(false);
			Assert.Equal("AudioSource plays Click", Heard(() => Click(button)));
			AllOn();
			// A disabled ButtonClickSound gives nothing at all.
			button.enabled = false;
			Assert.Equal("", Heard(() => Click(button)));
		}
		finally
		{
			Console.SetOut(console);
			AllOn();
		}
	}

	[Fact]
	public void OfflineWaitShowsPanelAndCallsBack()
	{
		Net = NotReachable;
		var (calls, wait) = (0, true);
		// A wait whose condition is already false shows no panel and never calls back.
		NRH.WaitAllowLoadingCallback(() => calls++, () => false);
		Engine.Frames(3);
		Assert.Null(Warning());
		NRH.WaitAllowLoadingCallback(() => calls++, () => wait);
		Assert.Equal((true, true, "Waiting for network connection"), (Warning().activeSelf, Find(ServiceContainer.canvas, "WarningBlocker").activeSelf, Say(Warning(), "Message")));
		// When the condition turns false, the panel hides and the callback is dropped.
		wait = false;
		Engine.Frames(3);
		Assert.Equal((false, 0), (Warning().activeSelf, calls));
		// The message follows Application.systemLanguage.
		Application.systemLanguage = SystemLanguage.Russian;
		NRH.WaitAllowLoadingCallback(() => calls++);
		NRH.WaitAllowLoadingCallback(() => calls++, () => true);
		Assert.Equal("Ожидание сетевого подключения", Say(Warning(), "Message"));
		// Once reachable, both pending waits call back and the panel hides.
		Net = ReachableViaLocalAreaNetwork;
		Engine.Frames(3);
		Assert.Equal((false, 2), (Warning().activeSelf, calls));
	}

	[Fact]
	public void MobileDataWarnsAcceptAndCancel()
	{
		Net = ReachableViaCarrierDataNetwork;
		var calls = 0;
		try
		{
			NRH.WaitAllowLoadingCallback(() => calls++);
			var panel = Warning();
			Func<string, GameObject> part = name => Find(panel.transform, name);
			var toggle = part("Toggle").GetComponent<Toggle>();
			Assert.Equal(("Recommended to use Wi-Fi only", "Using Wi-Fi only", true, true), (Say(panel, "Message"), Say(toggle.gameObject, "Label"), toggle.isOn, part("Cancel").activeSelf));
			// Accepting with the Wi-Fi toggle on keeps isUseWiFiOnly and holds the callback;
			// accepting with it off clears the flag and runs both held callbacks, so calls reaches
			// 2.
			Click(part("Accept").transform);
			Engine.Frames(3);
			Assert.Equal((false, true, 0), (panel.activeSelf, NRH.isUseWiFiOnly, calls));
			NRH.WaitAllowLoadingCallback(() => calls++);
			toggle.isOn = false;
			Click(part("Accept").transform);
			Engine.Frames(3);
			Assert.Equal((false, 2), (NRH.isUseWiFiOnly, calls));
			NRH.isUseWiFiOnly = true;
			NRH.WaitAllowLoadingCallback(() => calls++);
			// Cancel also clears isUseWiFiOnly and runs the callback.
			Click(part("Cancel").transform);
			Engine.Frames(3);
			Assert.Equal((false, false, 3), (panel.activeSelf, NRH.isUseWiFiOnly, calls));
		}
		finally
		{
			NRH.isUseWiFiOnly = true;
		}
	}

	[Fact]
	public void ServiceContainerCanvasAndClones()
	{
		var (root, canvas) = (ServiceContainer.gameObject, ServiceContainer.canvas);
		var input = Find(root.transform, "EventSystem");
		var drawn = canvas.GetComponent<Canvas>();
		Assert.True(input.GetComponent<EventSystem>() && input.GetComponent<StandaloneInputModule>().forceModuleActive);
		// The input child forces its module active, and the canvas is a screen overlay sorted at
		// short.MaxValue so it draws above other canvases.
		Assert.Equal((root, null, root.transform, RenderMode.ScreenSpaceOverlay, (int)short.MaxValue), (ServiceContainer.gameObject, root.transform.parent, canvas.parent, drawn.renderMode, drawn.sortingOrder));
		var prefab = Rect("Prefab");
		Rect("Child").transform.SetParent(prefab.transform, false);
		prefab.AddComponent<Holder>().target = prefab.transform.GetChild(0);
		// InstantiateUI appends the clone as the canvas's last child, or first when passed true,
		// and the clone's references point into the clone itself.
		var last = ServiceContainer.InstantiateUI(prefab).transform;
		var first = ServiceContainer.InstantiateUI(prefab, true).transform;
		Assert.Equal((first, last, first.GetChild(0)), (canvas.GetChild(0), canvas.GetChild(canvas.childCount - 1), first.GetComponent<Holder>().target));
		// Destroying the root makes the next canvas access build a new root with its event system.
		UnityEngine.Object.Destroy(root);
		var rebuilt = ServiceContainer.canvas;
		Assert.True(rebuilt && rebuilt.parent == ServiceContainer.gameObject.transform && Find(rebuilt.parent, "EventSystem"));
	}

	[Fact]
	public void DispatcherRunsOnMainThread()
	{
		var ran = -1;
		// Enqueued from a pool thread, the action waits for the next frame and runs on the test's
		// thread.
		Task.Run(() => UnityMainThreadDispatcher.Enqueue(() => ran = Environment.CurrentManagedThreadId)).Wait();
		Assert.Equal(-1, ran);
		Engine.Frame();
		Assert.Equal(Environment.CurrentManagedThreadId, ran);
	}

	[Fact]
	public void WeightedRandomInProportion()
	{
		var counts = new int[5];
		for (var i = 0; i < 10000; i++)
			counts[WeightedRandom.RandomW(new[] { 1f, 0f, 3f, 4f, 2f })]++;
		Assert.Equal(0, counts[1]);
		Assert.InRange(counts[2], 2700, 3300);
		Assert.Equal(-1, WeightedRandom.RandomW(new float[0]));
		// Lookups are running sums over the total: 1, 1, 2 sum to 4, giving 0.25, 0.5 and 1.
		Assert.Equal(new[] { 0.25f, 0.5f, 1f }, WeightedRandom.CalcLookups(new[] { 1f, 1f, 2f }));
	}

	[Fact]
	public void EndlessRotationTurnsEachFrame()
	{
		var spin = Build<EndlessRotation>(new GameObject("Spin"), ("current_speed", new Vector3(0, 0, 15)));
		Engine.Frames(4);
		// 15 degrees a frame on z for 4 frames makes 60 degrees.
		var (q, e) = (spin.transform.localRotation, Quaternion.Euler(new Vector3(0, 0, 60)));
		Assert.Equal(new[] { e.x, e.y, e.z, e.w }, new[] { q.x, q.y, q.z, q.w }, (a, b) => Math.Abs(a - b) < 1e-4);
		spin.speed = new Vector3(0, 0, -30);
		Engine.Frames(2);
		// Two frames at -30 bring it back to 0 degrees, where w is 1.
		Assert.Equal(1, spin.transform.localRotation.w, 4);
	}

	[Fact]
	public void RowParsersAndBadRows()
	{
		var (a, p) = ("7|1|2|Heal|4|5|6|0|8|9|10", "3|T|D|u|Menu|2");
		// CardAbility reads a twelfth cell; eleven cells throw IndexOutOfRangeException and a
		// non-number there throws FormatException.
		Assert.Equal("CardID => 7; TriggerZoneID => 1; TriggerEventID => 2; AbilityName => Heal; TriggerEffectID => 4; TargetCardStatID => 5; TargetCardTypeID => 6; AbilityDuration => 0; TargetID => 8; TargetTypeID => 9; TargetPlayerStatID => 10; TargetAmount => 3;", new CardAbility((a + "|3").Split('|')).ToString());
		Assert.Throws<IndexOutOfRangeException>(() => new CardAbility(a.Split('|')));
		Assert.Throws<FormatException>(() => new CardAbility((a + "|x").Split('|')));
		Assert.Equal("ID => 3; Title => T; Description => D; Url => u; Scene => Menu; MaxShowCount => 2; IsActive => True;", new DatabaseEditablePopup((p + "|1").Split('|')).ToString());
		// The seventh popup cell gives IsActive true for 1 and false for 2; six cells or a
		// non-number throw.
		Assert.False(new DatabaseEditablePopup((p + "|2").Split('|')).IsActive);
		Assert.Throws<IndexOutOfRangeException>(() => new DatabaseEditablePopup(p.Split('|')));
		Assert.Throws<FormatException>(() => new DatabaseEditablePopup((p + "|yes").Split('|')));
	}
}
