// The typed commands of the example host: time, taps, swipes, keys, fields, scenes, and what the screen shows.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
	const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

	/// <summary>Runs one command line and returns what to print.</summary>
	public static string Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string Arg(int i) { if (w.Length <= i) throw new ArgumentException("missing argument"); return w[i]; }
		switch (w[0])
		{
			case "wait":
				EngineHost.Run(float.Parse(Arg(1), CultureInfo.InvariantCulture));
				return "";
			case "click": return Click(Arg(1));
			case "swipe": return Swipe(Arg(1));
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg(1), true));
				EngineHost.Frame();
				return "";
			case "touch": return Touch(Arg(1));
			case "release":
				Input.SetPointer(null);
				EngineHost.Frame();
				return "";
			case "type":
				Object(Arg(1), false).GetComponent<InputField>().text = line.Substring(line.IndexOf(w[1]) + w[1].Length).Trim();
				return "";
			case "call": return Call(Object(Arg(1), false), Arg(2), w.Skip(3).ToArray());
			// The value is the rest of the line, so a song name may hold spaces.
			case "set": return Set(Object(Arg(1), false), Arg(2), Arg(3) + string.Concat(w.Skip(4).Select(s => " " + s)));
			case "scene":
				EngineHost.LoadScene(Arg(1));
				return "";
			case "show": return Show();
			default: return "unknown command " + w[0];
		}
	}

	// The object of that name, active ones first; activeOnly: only an active one.
	static GameObject Object(string name, bool activeOnly)
	{
		GameObject go = EngineHost.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy)
			?? (activeOnly ? null : EngineHost.Objects.FirstOrDefault(g => g.name == name));
		if (go == null) throw new ArgumentException("no " + (activeOnly ? "active " : "") + "object " + name);
		return go;
	}

	static string Click(string name)
	{
		// The mask blocks taps on what is drawn under it (before it in the hierarchy); a dialog
		// drawn after it stays tappable.
		GameObject mask = GameObject.Find("MaskPanel"), go = Object(name, true);
		var order = DrawOrder();
		if (mask != null && order.IndexOf(go.transform) < order.IndexOf(mask.transform)) return "refused: MaskPanel is up";
		Selectable s = go.GetComponent<Button>() ?? (Selectable)go.GetComponent<Toggle>();
		if (s == null) return "error: " + name + " is no button or toggle";
		if (!s.enabled || !s.interactable) return "refused: " + name + " is not interactable";
		if (s is Button b) b.onClick.Invoke();
		else if (s is Toggle t) t.isOn = !t.isOn || t.group != null;	// a tap flips a toggle; one of a group stays on
		return "";
	}

	// Every live object's transform, roots in creation order, each followed by its children.
	static System.Collections.Generic.List<Transform> DrawOrder()
	{
		var order = new System.Collections.Generic.List<Transform>();
		void Add(Transform t) { order.Add(t); for (int i = 0; i < t.childCount; i++) Add(t.GetChild(i)); }
		foreach (GameObject g in EngineHost.Objects.Where(g => g.transform.parent == null)) Add(g.transform);
		return order;
	}

	static string Swipe(string dir)
	{
		Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Vector3 d = dir == "left" ? new Vector3(-400, 0, 0) : dir == "right" ? new Vector3(400, 0, 0)
			: dir == "up" ? new Vector3(0, 400, 0) : dir == "down" ? new Vector3(0, -400, 0)
			: throw new ArgumentException("swipe left|right|up|down");
		Input.SetPointer(centre);
		EngineHost.Frame();
		Input.SetPointer(centre + d);
		EngineHost.Frame();
		Input.SetPointer(null);
		EngineHost.Frame();
		return "";
	}

	// A finger held on the screen point over the object, through the orthographic camera.
	static string Touch(string name)
	{
		Vector3 p = Object(name, true).transform.position;
		Camera cam = Camera.main;
		Vector3 a = cam.ScreenToWorldPoint(new Vector3(0, 0, 0)), b = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		Input.SetPointer(new Vector3((p.x - a.x) / (b.x - a.x) * Screen.width, (p.y - a.y) / (b.y - a.y) * Screen.height, 0f));
		EngineHost.Frame();
		return "";
	}

	// What an event wired in the editor or an animation event does: SendMessage, or the method with
	// these arguments.
	static string Call(GameObject go, string method, string[] args)
	{
		var targets = go.GetComponents<Component>().Select(c => (c, m: c.GetType().GetMethods(Members)
			.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length))).Where(t => t.m != null).ToList();
		if (targets.Count == 0) return "error: no method " + method + " with " + args.Length + " arguments on " + go.name;
		if (args.Length == 0 && targets.All(t => t.m.ReturnType == typeof(void)))
		{
			go.SendMessage(method);
			return "";
		}
		foreach (var (c, m) in targets)
		{
			ParameterInfo[] ps = m.GetParameters();
			object r;
			try { r = m.Invoke(c, args.Select((a, i) => Parse(a, ps[i].ParameterType)).ToArray()); }
			catch (TargetInvocationException e) { return "error: " + e.InnerException.Message; }
			if (r is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
		}
		return "";
	}

	// What the inspector does: a public field or property (instance or static) of a component.
	static string Set(GameObject go, string field, string value)
	{
		const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
		foreach (Component c in go.GetComponents<Component>())
		{
			FieldInfo f = c.GetType().GetField(field, flags);
			if (f != null) { f.SetValue(f.IsStatic ? null : c, Parse(value, f.FieldType)); return ""; }
			PropertyInfo p = c.GetType().GetProperty(field, flags);
			if (p != null && p.CanWrite) { p.SetValue(c, Parse(value, p.PropertyType)); return ""; }
		}
		return "error: no field " + field + " on " + go.name;
	}

	static object Parse(string s, Type t)
	{
		return t.IsEnum ? Enum.Parse(t, s, true) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>The scene's name, then each visible text, picture, toggle and panel in hierarchy order.</summary>
	public static string Show()
	{
		var sb = new StringBuilder("scene " + EngineHost.SceneName);
		foreach (GameObject g in EngineHost.Objects.Where(g => g.transform.parent == null)) Show(g.transform, sb);
		return sb.ToString();
	}

	static void Show(Transform t, StringBuilder sb)
	{
		GameObject g = t.gameObject;
		if (!g.activeSelf) return;
		CanvasGroup group = g.GetComponent<CanvasGroup>();
		Image image = g.GetComponent<Image>();
		if (g.name.EndsWith("Panel") && (group == null || group.alpha > 0f) && (image == null || image.color.a > 0f))
			sb.Append("\n  [" + g.name + "]");
		foreach (Text x in g.GetComponents<Text>())
			if (x.enabled && x.text != "" && x.color.a > 0f) sb.Append("\n  " + g.name + ": " + x.text.Replace("\r", "").Replace("\n", " / "));
		// A picture the scripts chose (a badge, a judge, a folder), by its art's name.
		if (image != null && image.enabled && image.sprite != null && image.color.a > 0f) sb.Append("\n  " + g.name + " <" + image.sprite.name + ">");
		foreach (Toggle x in g.GetComponents<Toggle>())
			sb.Append("\n  " + g.name + ": " + (x.isOn ? "on" : "off"));
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), sb);
	}
}
