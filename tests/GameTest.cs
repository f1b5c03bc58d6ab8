using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A fresh start of the game for each test: the engine stand-in reset, the game's statics back to
/// their first values, a new save folder, the log kept in memory, scenes built by the example.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter Log = new StringWriter();

	// Every static field of the game with the value it had before the first scene ran.
	static readonly (FieldInfo, object)[] FirstValues = typeof(SelectFolder).Assembly.GetTypes()
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => (f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null))).ToArray();

	protected GameTest()
	{
		Directory.CreateDirectory(Data);
		Restart();
	}

	/// <summary>The program started again on the same save folder.</summary>
	protected void Restart(string scene = "SelectFolder")
	{
		EngineHost.Reset();
		foreach (var (field, value) in FirstValues)
			field.SetValue(null, value is Array a ? a.Clone() : value);
		Application.persistentDataPath = Data;
		Debug.Writer = Log;
		EngineHost.SceneBuilder = Scenes.Build;
		EngineHost.LoadScene(scene);
	}

	/// <summary>Runs the example's commands, one a line, and returns what they print.</summary>
	protected string Run(params string[] lines)
	{
		return string.Join("\n", lines.Where(l => l.Trim() != "" && !l.StartsWith("#")).Select(Commands.Run));
	}

	protected static T Find<T>(string name) where T : Component
	{
		return EngineHost.Objects.First(g => g.name == name && g.GetComponent<T>() != null).GetComponent<T>();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Debug.Writer = null;
		Directory.Delete(Data, true);
	}
}
