// Stand-in for the Unity engine's object model (Object, GameObject, components, transforms); not
// the engine. Messages (Awake, OnEnable, ...) are sent by name as Unity sends them: see Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object obj)
		{
			return obj is not null && !obj.destroyed;
		}

		// Scene loads destroy nothing in this stand-in, so every object already survives them.
		public static void DontDestroyOnLoad(Object target)
		{
		}

		/// <summary>
		/// Only a GameObject is destroyed, and at once: OnDisable and OnDestroy run inside this
		/// call. Unity also destroys a component passed in, and it waits until the current frame's
		/// Update loop is over.
		/// </summary>
		public static void Destroy(Object obj)
		{
			var gameObject = obj as GameObject;
			if (!gameObject)
				return;
			if (gameObject.activeInHierarchy)
				gameObject.Broadcast("OnDisable");
			gameObject.transform.SetParent(null, false);
			gameObject.MarkDestroyed();
		}

		/// <summary>
		/// Clones the hierarchy with its components' fields; references into the original
		/// hierarchy point into the clone, and events start without runtime listeners.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
		{
			var map = new Dictionary<Object, Object>();
			var clone = CloneTree(original, map);
			clone.transform.SetParent(parent, worldPositionStays);
			var components = map.Values.OfType<Component>().ToList();
			foreach (var component in components)
			{
				for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
				{
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var value = field.GetValue(component);
						if (value is Object reference && map.TryGetValue(reference, out var copy))
							field.SetValue(component, copy);
						else if (value is UnityEventBase)
							field.SetValue(component, Activator.CreateInstance(value.GetType()));
					}
				}
			}
			foreach (var component in components)
			{
				if (component.gameObject.activeInHierarchy)
				{
					component.Wake();
					Engine.Send(component, "OnEnable");
				}
			}
			return clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, source.activeSelf);
			map[source] = copy;
			foreach (var component in source.components)
			{
				// MemberwiseClone copies every field, serialized or not, and the clone shares
				// lists and other reference values with the original. Unity clones through
				// serialization, so it copies only serialized fields, each as a separate copy.
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				clone.awake = false;
				copy.components.Add(clone);
				map[component] = clone;
				if (clone is Transform transform)
				{
					transform.children = new List<Transform>();
					transform.parent = null;
					copy.transform = transform;
				}
				if (clone is MonoBehaviour behaviour)
					behaviour.started = false;
			}
			foreach (var child in source.transform.children)
				CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			transform = new Transform();
			Attach(transform);
			foreach (var type in components)
				AddComponent(type);
		}

		internal GameObject(string name, bool active)
		{
			this.name = name;
			activeSelf = active;
			Engine.objects.Add(this);
		}

		public override string name { get; set; }

		public bool activeSelf { get; private set; }

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Transform transform { get; internal set; }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds the required components first, then, when active, calls Awake and OnEnable. A
		/// RectTransform replaces the object's Transform.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null)
					AddComponent(required.m_Type0);
			var component = (Component)Activator.CreateInstance(type, true);
			if (component is RectTransform rect)
			{
				if (transform is RectTransform)
					return transform;
				rect.TakePlaceOf(transform);
				components.Remove(transform);
				transform = rect;
			}
			Attach(component);
			if (activeInHierarchy)
			{
				component.Wake();
				Engine.Send(component, "OnEnable");
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			var wasActive = activeInHierarchy;
			activeSelf = value;
			if (wasActive != activeInHierarchy)
				Broadcast(value ? "OnEnable" : "OnDisable");
		}

		void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		internal void Broadcast(string message)
		{
			foreach (var component in components.ToArray())
			{
				if (message == "OnEnable")
					component.Wake();
				Engine.Send(component, message);
			}
			foreach (var child in transform.children.ToArray())
				if (child.gameObject.activeSelf)
					child.gameObject.Broadcast(message);
		}

		internal void MarkDestroyed()
		{
			foreach (var child in transform.children.ToArray())
				child.gameObject.MarkDestroyed();
			foreach (var component in components)
			{
				// OnDestroy goes to every component, even one that never got Awake. Unity sends it
				// only to objects that were active at some point.
				Engine.Send(component, "OnDestroy");
				component.destroyed = true;
			}
			destroyed = true;
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		internal bool awake;

		/// <summary>Awake once, when the object is first active: Unity defers it on an inactive object.</summary>
		internal void Wake()
		{
			if (awake)
				return;
			awake = true;
			Engine.Send(this, "Awake");
		}

		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	/// <summary>
	/// This stub has no enabled flag, so each behaviour on an active object gets every message,
	/// where Unity skips a disabled one.
	/// </summary>
	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// This only constructs the instance, while Unity's CreateInstance also sends Awake and
		/// OnEnable.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return Activator.CreateInstance<T>();
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();

		public Transform parent { get; internal set; }

		public Vector3 localScale { get; set; } = Vector3.one;

		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// worldPositionStays is ignored and the local values stay as they were. When it is true,
		/// Unity changes the local position, rotation and scale so that the world pose stays the
		/// same.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			this.parent?.children.Remove(this);
			this.parent = parent;
			parent?.children.Add(this);
		}

		public void SetAsFirstSibling()
		{
			if (parent == null)
				return;
			parent.children.Remove(this);
			parent.children.Insert(0, this);
		}

		internal void TakePlaceOf(Transform old)
		{
			localScale = old.localScale;
			localRotation = old.localRotation;
			parent = old.parent;
			if (parent != null)
				parent.children[parent.children.IndexOf(old)] = this;
			children = old.children;
			foreach (var child in children)
				child.parent = this;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition { get; set; }

		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
	}
}
