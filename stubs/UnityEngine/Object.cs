// Stands in for the Unity engine: UnityEngine.Object with the engine's null rule, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		string objectName;
		internal bool destroyed;       // gone: equals null from now on

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// The engine's null rule: a destroyed object equals null and tests false.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && !this; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		// Done at the end of the frame, or of the first frame t seconds (scaled) from now.
		public static void Destroy(Object obj, float t)
		{
			// A Transform is silently ignored here, whereas Unity refuses to destroy one and logs
			// an error.
			if (!obj || obj is Transform) return;
			EngineHost.toDestroy.Add((obj, Time.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Any object marks its whole root here, whereas Unity applies DontDestroyOnLoad only
			// to root objects and warns about the others.
			if (go) go.transform.root.gameObject.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineHost.Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			// A null original ends in a NullReferenceException here, whereas Unity throws an
			// ArgumentException.
			GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
			return (T)Clone(original, src, src.transform.position, src.transform.rotation);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
			return (T)Clone(original, src, position, rotation);
		}

		// Copies the whole hierarchy of src; references to objects inside it point at their copies.
		static Object Clone(Object original, GameObject src, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			EngineHost.suspend++;
			GameObject root;
			try
			{
				root = CopyTree(src, null, map);
				root.name = src.name + "(Clone)";
				root.transform.position = position;
				root.transform.rotation = rotation;
				foreach (var pair in map)
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			}
			finally { EngineHost.suspend--; }
			EngineHost.Wake(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.activeSelf = src.activeSelf;
			go.tag = src.tag;
			map[src] = go;
			Transform t = go.transform, st = src.transform;
			map[st] = t;
			t.parentT = parent;
			parent?.children.Add(t);
			t.localPosition = st.localPosition; t.rotation = st.rotation; t.localScale = st.localScale;
			((RectTransform)t).sizeDelta = ((RectTransform)st).sizeDelta;
			foreach (Component c in src.components)
				if (!(c is Transform) && !c.destroyed)
				{
					var copy = (Component)Activator.CreateInstance(c.GetType());
					copy.gameObject = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			foreach (Transform child in st.children.ToList()) CopyTree(child.gameObject, t, map);
			return go;
		}

		// Serialized fields: public ones and [SerializeField] ones, up the type chain.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serialized(f.FieldType, false))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		// The kinds of field the engine saves: plain values, engine structs, objects, events, and one level of array or List of them.
		static bool Serialized(Type t, bool element)
		{
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return !element && Serialized(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0], true);
			// Fields of the scripts' own serializable classes or structs fail this test, so copies
			// keep their defaults, whereas Unity copies such fields.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| typeof(Events.UnityEventBase).IsAssignableFrom(t) || t.IsValueType && t.Namespace == "UnityEngine";
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return o && map.TryGetValue(o, out Object m) ? m : v;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) copy.Add(CopyValue(e, map));
				return copy;
			}
			if (v is Events.UnityEventBase ev) return ev.Copy(d => d.Target is Object t && map.TryGetValue(t, out Object m)
				? Delegate.CreateDelegate(d.GetType(), m, d.Method) : d);
			return v;
		}
	}
}
