// Stands in for the Unity engine: the player loop, scene loading and prefabs, driven frame by frame by a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static int suspend;     // > 0 while a scene is built or a copy is made: no Awake yet
		static string sceneToLoad;
		static readonly WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Pending { public MonoBehaviour owner; public string method; public float at; }

		public static Action<string> SceneBuilder;
		public static string SceneName { get; private set; }
		public static event Action OnReset;

		public static IEnumerable<GameObject> Objects { get { return Live().ToList(); } }

		// Live objects of the scene and DontDestroyOnLoad, prefabs left out.
		internal static IEnumerable<GameObject> Live()
		{
			return all.Where(g => !g.destroyed && !g.transform.root.gameObject.prefab);
		}

		public static GameObject CreatePrefab(string name)
		{
			return new GameObject(name) { prefab = true };
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject g in Live().ToList())
				if (!g.transform.root.gameObject.dontDestroy) Remove(g);
			all.RemoveAll(g => g.destroyed);
			SceneName = name;
			suspend++;
			try { SceneBuilder?.Invoke(name); }
			finally { suspend--; }
			foreach (GameObject g in Live().ToList()) Wake(g);
			DestroyDue();   // what Awake destroyed is gone before the first frame
		}

		internal static void RequestLoad(string name) { sceneToLoad = name; }

		public static void Frame(float seconds = 1f / 60f)
		{
			Input.Latch();
			Time.Advance(seconds);
			// Start of every behaviour not started yet, all before the first Update.
			List<MonoBehaviour> ready;
			while ((ready = Behaviours().Where(b => !b.started).ToList()).Count > 0)
				foreach (MonoBehaviour b in ready)
					if (Runs(b) && !b.started) { b.started = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList())
				if (Runs(b)) Send(b, "Update");
			foreach (Pending p in invokes.Where(p => p.at <= Time.time).ToList())
			{
				invokes.Remove(p);
				if (p.owner) Send(p.owner, p.method);
			}
			foreach (Coroutine co in coroutines.ToList())
				if (co.frame < Time.frameCount && (co.wait == null || co.wait is float at && at <= Time.time || co.wait is Coroutine c && c.done)) Step(co);
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList())
				if (Runs(b)) Send(b, "LateUpdate");
			foreach (Coroutine co in coroutines.Where(co => co.wait == endOfFrame).ToList()) Step(co);
			DestroyDue();
			if (sceneToLoad != null) { string name = sceneToLoad; sceneToLoad = null; LoadScene(name); }
		}

		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Ceiling(seconds * 60f - 1e-3f); i < n; i++) Frame();
		}

		public static void Reset()
		{
			foreach (GameObject g in all) Remove(g);
			all.Clear(); toDestroy.Clear(); coroutines.Clear(); invokes.Clear();
			suspend = 0; sceneToLoad = null; SceneName = null;
			Time.Reset();
			Input.Clear();
			Screen.SetResolution(1280, 720, true);
			OnReset?.Invoke();
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours().ToList())
				if (Runs(b)) Send(b, "OnApplicationPause", paused);
		}

		// Awake for components of active objects in this subtree that have not had it yet.
		internal static void Wake(GameObject go)
		{
			if (suspend > 0 || !go || go.transform.root.gameObject.prefab || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToList())
				if (!c.awoken && !c.destroyed)
				{
					c.awoken = true;
					Send(c, "Awake");
					if (c is Behaviour b && b.enabled) Send(c, "OnEnable");
				}
			foreach (Transform t in go.transform.children.ToList()) Wake(t.gameObject);
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(Runs);
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
		}

		// One step of a coroutine: runs it up to its next yield.
		internal static void Step(Coroutine co)
		{
			coroutines.Remove(co);
			if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); more = false; }
			if (!more || co.done) { co.done = true; return; }
			object y = co.routine.Current;
			if (y is IEnumerator nested) y = co.owner.StartCoroutine(nested);
			co.wait = y is WaitForSeconds w ? Time.time + w.seconds : y is WaitForEndOfFrame ? endOfFrame : y is Coroutine c && !c.done ? c : null;
			co.frame = Time.frameCount;
			coroutines.Add(co);
		}

		static void DestroyDue()
		{
			foreach (var d in toDestroy.Where(d => d.at <= Time.time).ToList()) { toDestroy.Remove(d); DestroyNow(d.obj); }
			all.RemoveAll(g => g.destroyed);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g) { g.transform.parentT?.children.Remove(g.transform); Remove(g); }
			else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
			else o.destroyed = true;
		}

		static void Remove(GameObject g)
		{
			foreach (Transform t in g.transform.children) Remove(t.gameObject);
			foreach (Component c in g.components) c.destroyed = true;
			g.destroyed = true;
		}

		// Engine messages: a method of that name, public or private, anywhere up the type chain.
		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		static void Send(Component c, string name, object arg = null)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m != null) Call(c, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
		}

		// An exception in a script is logged and the frame goes on, as in the engine.
		internal static void Call(Component c, MethodInfo m, object[] args)
		{
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			// A value the method's parameter does not take: the engine logs the failed call and goes on.
			catch (ArgumentException e) { Debug.LogError("Failed to call " + m.Name + ": " + e.Message); }
		}
	}
}
