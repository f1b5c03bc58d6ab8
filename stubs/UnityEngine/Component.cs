// Stands in for the Unity engine: Component, Behaviour, MonoBehaviour (coroutines, Invoke, print).
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Component, Behaviour and MonoBehaviour as the host loop sees them: StartCoroutine runs a
	/// routine to its first yield through EngineHost, which resumes it later by its Coroutine's
	/// wait.
	/// </summary>
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal bool awoken;

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		/// <summary>
		/// Setting enabled only changes the flag in this stub, unlike Unity, which also calls
		/// OnEnable or OnDisable.
		/// </summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			EngineHost.Step(co);
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in EngineHost.coroutines.Where(co => co.owner == this).ToList()) { co.done = true; EngineHost.coroutines.Remove(co); }
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.invokes.Add(new EngineHost.Pending { owner = this, method = methodName, at = Time.time + time });
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;   // what it waits for: null = next frame, a time (float), end of frame, another Coroutine
		internal bool done;
		internal int frame;   // the frame it last yielded in
	}
}
