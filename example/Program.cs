// The example host: plays the engine's part from a terminal.
// dotnet run --project example -- [--data DIR] [FILE]   (commands one a line from FILE or standard input)
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		string data = "data", file = null;
		for (int i = 0; i < args.Length; i++)
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else file = args[i];
		Directory.CreateDirectory(data);
		Application.persistentDataPath = Path.GetFullPath(data);
		Debug.Writer = new StreamWriter(Path.Combine(data, "log.txt")) { AutoFlush = true };

		EngineHost.SceneBuilder = Scenes.Build;
		EngineHost.LoadScene("SelectFolder");
		Console.WriteLine("scene " + EngineHost.SceneName);

		TextReader input = file == null ? Console.In : new StreamReader(file);
		for (string line; (line = input.ReadLine()) != null;)
		{
			line = line.Trim();
			if (line == "" || line.StartsWith("#")) continue;
			if (line == "quit") break;
			string scene = EngineHost.SceneName, reply;
			try { reply = Commands.Run(line); }
			catch (Exception e) { reply = "error: " + e.Message; }
			if (EngineHost.SceneName != scene) reply += (reply == "" ? "" : "\n") + "(now in scene " + EngineHost.SceneName + ")";
			Console.WriteLine("> " + line + (reply == "" ? "" : "\n" + reply));
		}
	}
}
