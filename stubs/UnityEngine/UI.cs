// Stands in for the Unity engine: UI widgets, UnityEvent and SceneManager. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Selectable
	{
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public ToggleGroup group
		{
			get { return m_Group; }
			set { m_Group = value; if (m_IsOn && value) value.TurnOthersOff(this); }
		}

		// A new value raises onValueChanged; turning one on turns the others of its group off first.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (value && m_Group) m_Group.TurnOthersOff(this);
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ToggleGroup : Behaviour
	{
		internal void TurnOthersOff(Toggle on)
		{
			foreach (GameObject g in EngineHost.Live())
				foreach (Toggle t in g.GetComponents<Toggle>())
					if (t != on && t.group == this) t.isOn = false;
		}
	}

	public class Slider : Selectable
	{
		[SerializeField] float m_Value;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		public float value
		{
			get { return m_Value; }
			set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); }
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> listeners = new List<Delegate>();

		// A copy for Instantiate, each listener passed through remap.
		internal UnityEventBase Copy(Func<Delegate, Delegate> remap)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (Delegate d in listeners) copy.listeners.Add(remap(d));
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Done at the end of the frame: all but the DontDestroyOnLoad objects go, then the host builds the scene.
		public static void LoadScene(string sceneName) { EngineHost.RequestLoad(sceneName); }
	}
}

// Namespaces the scripts name in a using line; a namespace is only seen through a type in it.
namespace UnityEngine.EventSystems { static class Namespace { } }
namespace UnityEngine.Audio { static class Namespace { } }
