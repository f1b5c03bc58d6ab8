// Stands in for the Unity engine: Camera, Canvas, renderers, 2D colliders and assets. Nothing is drawn.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float orthographicSize = 5f;   // an orthographic camera at the origin
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor;

		public static Camera main
		{
			get
			{
				return EngineHost.Live().Where(g => g.activeInHierarchy && (g.tag == "MainCamera" || g.name == "Main Camera"))
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		// Screen pixels to 0..1 across the camera's viewport rect.
		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			return new Vector3((p.x - rect.x * Screen.width) / (rect.width * Screen.width),
				(p.y - rect.y * Screen.height) / (rect.height * Screen.height), p.z);
		}

		// x in ±size * aspect, y in ±size.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 v = ScreenToViewportPoint(p);
			float aspect = rect.width * Screen.width / (rect.height * Screen.height);
			return new Vector3((v.x * 2 - 1) * orthographicSize * aspect, (v.y * 2 - 1) * orthographicSize, p.z);
		}
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode;
	}

	public sealed class CanvasGroup : Component
	{
		public float alpha = 1f;
	}

	public class Sprite : Object { }
	public class Material : Object { }

	public sealed class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class LineRenderer : Component
	{
		public Material material;
		[SerializeField] float startWidth, endWidth;
		[SerializeField] Vector3[] positions = new Vector3[0];
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Collider2D : Behaviour { }

	// A box of size (default 1 x 1) centred on the object's position.
	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public static class Physics2D
	{
		// An enabled collider on an active object containing the point; the last created wins ties.
		public static Collider2D OverlapPoint(Vector2 point)
		{
			return EngineHost.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider2D>())
				.LastOrDefault(c => c.enabled && Math.Abs(point.x - c.transform.position.x) <= c.size.x / 2
					&& Math.Abs(point.y - c.transform.position.y) <= c.size.y / 2);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// Files under <app folder>/Resources: a TextAsset from .csv / .txt, a Sprite where a picture exists, else null.
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".csv", ".txt" })
					if (File.Exists(file + ext)) return (T)(Object)new TextAsset { name = name, text = File.ReadAllText(file + ext) };
			if (typeof(T).IsAssignableFrom(typeof(Sprite)))
				foreach (string ext in new[] { ".png", ".jpg", ".jpeg" })
					if (File.Exists(file + ext)) return (T)(Object)new Sprite { name = name };
			return null;
		}
	}
}
