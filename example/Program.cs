// The host's part: starts the main scene on the engine stand-in, feeds it the microphone WAV,
// the permission answer and a list of presses, and prints what a person would see change.
//   dotnet run --project example -- [--wav file.wav] [--permission granted|refused|ask]
//     [--offline] [--moves] [--prefs file] [--server http://127.0.0.1:port] [--seconds n]
//     [press:<object path>] [type:<field path>=<text>] [key:<KeyCode>] [wait:<seconds>] ...   ("-" reads steps from stdin)
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program {

	public static int Main(string[] args) {
		float seconds = 5f;
		List<string> steps = new List<string>();
		EngineHost.PrefsFile = "example-prefs.txt";
		NoodlePermissionGranter.Granted = true;
		NoodlePermissionGranter.HostAnswer = true;
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
			case "--wav": EngineHost.MicrophoneWav = args[++i]; break;
			case "--permission":
				// ask: not held yet, granted when the app asks for it
				NoodlePermissionGranter.Granted = args[++i] == "granted";
				NoodlePermissionGranter.HostAnswer = args[i] != "refused";
				break;
			case "--moves": EngineHost.TraceMoves = true; break;
			case "--offline": EngineHost.InternetReachable = NetworkReachability.NotReachable; break;
			case "--prefs": EngineHost.PrefsFile = args[++i]; break;
			case "--server": EngineHost.HttpRedirect = args[++i]; break;
			case "--seconds": seconds = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
			case "-":
				string line;
				while ((line = Console.ReadLine()) != null) {
					if (line.Trim().Length > 0) steps.Add(line.Trim());
				}
				break;
			default: steps.Add(args[i]); break;
			}
		}
		EngineHost.TraceToConsole = true;
		EngineHost.Reset();
		MainScene.Build();
		EngineHost.Run(seconds);
		foreach (string step in steps) {
			Console.WriteLine("> " + step);
			int colon = step.IndexOf(':');
			string verb = colon < 0 ? step : step.Substring(0, colon);
			string arg = colon < 0 ? "" : step.Substring(colon + 1);
			switch (verb) {
			case "press": EngineHost.PressButton(arg); break;
			case "type": EngineHost.TypeText(arg.Substring(0, arg.IndexOf('=')), arg.Substring(arg.IndexOf('=') + 1)); break;
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
			case "wait": EngineHost.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); continue;
			default: Console.WriteLine("unknown step " + step); continue;
			}
			EngineHost.Run(1f);
			if (EngineHost.Quit) break;
		}
		// The engine writes the preferences when the app closes.
		PlayerPrefs.Save();
		return 0;
	}
}
