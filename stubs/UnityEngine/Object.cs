// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal virtual bool alive { get { return !destroyed; } }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && o.alive;
		}

		/// <summary>
		/// As in Unity, a destroyed object equals null.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			if (!a || !b)
				return !a && !b;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return base.Equals(o);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Copies a GameObject with its components' field values and its children; references inside
		/// the copied tree point at the copies. The copy is woken as a run-time object.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			var map = new Dictionary<Object, Object>();
			// The cast lets only a GameObject be copied: a Component throws InvalidCastException
			// here, while Unity's Instantiate copies the component's object and returns the copied
			// component.
			GameObject copy = ((GameObject)original).Copy(null, map);
			copy.name = original.name + "(Clone)";
			foreach (Object o in map.Values)
			{
				if (!(o is Component))
					continue;
				for (Type t = o.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object value = field.GetValue(o) as Object;
						if (!ReferenceEquals(value, null) && map.ContainsKey(value))
							field.SetValue(o, map[value]);
					}
				}
			}
			Engine.Wake(copy);
			return copy;
		}

		public static void Destroy(Object o)
		{
			// Destruction happens at once here, since the object is unparented, marked and purged
			// before Destroy returns, while Unity delays it to the end of the current frame; a
			// Component throws at this cast, while Unity removes just that component.
			GameObject gameObject = (GameObject)o;
			gameObject.transform.SetParent(null);
			gameObject.MarkDestroyed();
			Engine.Purge();
		}

		/// <summary>
		/// Keeps the object's root when the next scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject gameObject = o as GameObject ?? ((Component)o).gameObject;
			gameObject.transform.root.gameObject.kept = true;
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Component
		{
			var found = new List<T>();
			foreach (GameObject gameObject in Engine.objects)
				if (includeInactive || gameObject.activeInHierarchy)
					found.AddRange(gameObject.Components<T>());
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, kept;
		bool active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			inScene = !Engine.buildingPrefab;
			if (inScene)
				Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			if (value)
				Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			if (component is MonoBehaviour)
				Engine.Wake(this);
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (inScene && component is MonoBehaviour)
				Engine.behaviours.Add((MonoBehaviour)component);
		}

		public T GetComponent<T>()
		{
			foreach (T component in Components<T>())
				return component;
			return default(T);
		}

		internal IEnumerable<T> Components<T>()
		{
			foreach (Component component in components)
				if (component is T)
					yield return (T)(object)component;
		}

		/// <summary>
		/// This object's and its active descendants' components, the object's own first.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>(Components<T>());
			foreach (Transform child in transform)
				if (child.gameObject.activeInHierarchy)
					found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		/// <summary>
		/// A tag that is not defined just matches nothing and gives null here, unlike Unity, which
		/// throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject gameObject in Engine.objects)
				if (gameObject.tag == tag && gameObject.activeInHierarchy)
					return gameObject;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(name);
			copy.tag = tag;
			copy.layer = layer;
			copy.active = active;
			copy.transform.SetParent(parent);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			map[this] = copy;
			map[transform] = copy.transform;
			foreach (Component component in components)
			{
				if (component is Transform)
					continue;
				Component c = component.Copy();
				copy.Attach(c);
				map[component] = c;
			}
			foreach (Transform child in transform)
				child.gameObject.Copy(copy.transform, map);
			return copy;
		}

		internal void MarkDestroyed()
		{
			destroyed = true;
			foreach (Transform child in transform)
				child.gameObject.MarkDestroyed();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal override bool alive { get { return gameObject.alive; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// Messages (Awake, Start, Update, OnMouseOver) and invoked methods are found by name, private
	/// ones too; see Engine.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time)
		{
			Engine.Schedule(this, methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.Schedule(this, methodName, time, repeatRate);
		}

		internal override Component Copy()
		{
			var copy = (MonoBehaviour)base.Copy();
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
