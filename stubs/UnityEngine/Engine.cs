// Stand-in for the Unity player loop, coroutines, scenes, time and input; not the engine.
// Engine is this stand-in's own host-side entry: only the example and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static string[] scenes = { "Boot" };
		internal static int activeScene;
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Func<bool>> steps = new List<Func<bool>>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static bool started;

		/// <summary>The addresses Application.OpenURL was asked to open, in order.</summary>
		public static readonly List<string> openedURLs = new List<string>();

		/// <summary>Names the build's scenes; the first (build index 0) is the active one.</summary>
		public static void SetScenes(params string[] names)
		{
			scenes = names;
			activeScene = 0;
		}

		/// <summary>
		/// Runs one frame: Start, Update, coroutine steps, then tweens and other per-frame work.
		/// The first frame runs the [RuntimeInitializeOnLoadMethod] methods once.
		/// </summary>
		public static void Frame()
		{
			if (!started)
			{
				started = true;
				RunInitializeMethods();
			}
			keysDown = keysPressed;
			keysPressed = new HashSet<KeyCode>();
			foreach (var behaviour in ActiveBehaviours())
			{
				if (!behaviour || !behaviour.gameObject.activeInHierarchy)
					continue;
				if (!behaviour.started)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
				Send(behaviour, "Update");
			}
			foreach (var coroutine in coroutines.ToArray())
			{
				if (coroutine.owner)
					coroutine.Step();
				if (coroutine.done || !coroutine.owner)
					coroutines.Remove(coroutine);
			}
			foreach (var step in steps.ToArray())
				if (!step())
					steps.Remove(step);
		}

		public static void Frames(int count)
		{
			for (var i = 0; i < count; i++)
				Frame();
		}

		/// <summary>Runs frames until the condition holds or the frame limit passes.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 5000)
		{
			for (var i = 0; i < maxFrames && !condition(); i++)
			{
				Frame();
				Thread.Sleep(1);
			}
			return condition();
		}

		/// <summary>The key counts as pressed down during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysPressed.Add(key);
		}

		public static void ApplicationPause(bool pause)
		{
			foreach (var behaviour in ActiveBehaviours())
				Send(behaviour, "OnApplicationPause", pause);
		}

		/// <summary>Sets a serialized field as the engine does from a scene.</summary>
		public static void SetSerializedField(Object target, string field, object value)
		{
			var type = target.GetType();
			while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
				type = type.BaseType;
			type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>Destroys every object and stops all coroutines and tweens, for a fresh run.</summary>
		public static void Reset()
		{
			foreach (var gameObject in objects.Where(o => o.transform.parent == null).ToArray())
				Object.Destroy(gameObject);
			coroutines.Clear();
			steps.Clear();
			openedURLs.Clear();
			Time.timeScale = 1;
			activeScene = 0;
		}

		internal static void AddStep(Func<bool> step)
		{
			steps.Add(step);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine(owner, routine);
			coroutine.Step();
			if (!coroutine.done)
				coroutines.Add(coroutine);
			return coroutine;
		}

		static List<MonoBehaviour> ActiveBehaviours()
		{
			return objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		/// <summary>
		/// Calls the named message on the class or a base class, whatever its access. An exception
		/// is logged and the loop goes on, as in Unity.
		/// </summary>
		internal static void Send(Component component, string message, params object[] args)
		{
			var key = (component.GetType(), message);
			if (!messages.TryGetValue(key, out var method))
			{
				var types = args.Select(a => a.GetType()).ToArray();
				for (var type = component.GetType(); type != null && method == null; type = type.BaseType)
					method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
				messages[key] = method;
			}
			try
			{
				method?.Invoke(component, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		static void RunInitializeMethods()
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "Stubs"));
			foreach (var type in assemblies.SelectMany(a => a.GetTypes()))
				foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
						method.Invoke(null, null);
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		Func<bool> waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		/// <summary>
		/// Runs to the next yield: null waits a frame; WWW and AsyncOperation wait until done; a
		/// Coroutine or an IEnumerator waits until it has finished.
		/// </summary>
		internal void Step()
		{
			if (waitFor != null && !waitFor())
				return;
			waitFor = null;
			try
			{
				while (stack.Count > 0)
				{
					var top = stack.Peek();
					if (!top.MoveNext())
					{
						stack.Pop();
						continue;
					}
					switch (top.Current)
					{
						case IEnumerator nested:
							stack.Push(nested);
							continue;
						case Coroutine other:
							waitFor = () => other.done;
							return;
						case AsyncOperation operation:
							waitFor = () => operation.isDone;
							return;
						case WWW www:
							waitFor = () => www.isDone;
							return;
						default:
							return;
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			done = true;
		}
	}

	public class AsyncOperation
	{
		public virtual bool isDone { get; internal set; }

		public virtual float progress { get; internal set; }
	}

	public static class Time
	{
		const float frameStep = 1f / 60;

		public static float timeScale = 1;

		public static float deltaTime
		{
			get { return frameStep * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return frameStep; }
		}
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keysDown.Contains(key);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }

		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.scenes[Engine.activeScene], buildIndex = Engine.activeScene };
		}

		/// <summary>Loads a scene the host named over four frames; no scene file is read.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var index = Array.IndexOf(Engine.scenes, sceneName);
			if (index < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' is not in the build");
				return null;
			}
			var operation = new AsyncOperation();
			Engine.AddStep(() =>
			{
				operation.progress = Math.Min(1, operation.progress + 0.25f);
				if (operation.progress < 1)
					return true;
				Engine.activeScene = index;
				operation.isDone = true;
				return false;
			});
			return operation;
		}
	}
}
