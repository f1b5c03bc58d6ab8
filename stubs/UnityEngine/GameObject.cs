// Stands in for the Unity engine: GameObject (components, activity, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroy;  // set on a root by DontDestroyOnLoad
		internal bool prefab;       // set on a root by EngineHost.CreatePrefab
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new RectTransform { gameObject = this };
			components.Add(transform);
			EngineHost.all.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			if (value) EngineHost.Wake(this);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			EngineHost.Wake(this);
			return c;
		}

		// Calls the method of that name (public or private, one parameter or none) on each component.
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			bool found = false;
			foreach (Component c in components.ToList())
			{
				var m = EngineHost.Method(c.GetType(), methodName);
				if (m == null || c.destroyed) continue;
				found = true;
				EngineHost.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// The first active object of that name in the loaded scene or among the DontDestroyOnLoad ones.
		public static GameObject Find(string name)
		{
			return EngineHost.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}
}
