// The start: loads the first scene (or the one named, as opening a scene and pressing Play does) and runs the
// game from commands typed on standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	const string usage = "commands: tap <name> | tap <x> <y> | key <KeyCode> [frames] | wait <frames> | quit";

	public static void Main(string[] args){
		Host.Start(args.Length > 0 ? args[0] : "MainMenuAndroid");
		Host.Frames(1);
		Console.WriteLine(Host.Describe());
		string line;
		while(!Application.hasQuit && (line = Console.ReadLine()) != null){
			string[] w = line.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
			if(w.Length == 0) continue;
			float x, y;
			if(w[0] == "quit") return;
			else if(w[0] == "wait" && w.Length == 2) Host.Frames(int.Parse(w[1]));
			else if(w[0] == "key" && w.Length >= 2) Host.Hold((KeyCode)Enum.Parse(typeof(KeyCode), w[1]), w.Length > 2 ? int.Parse(w[2]) : 1);
			else if(w[0] == "tap" && w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) Host.Tap(new Vector2(x, y));
			else if(w[0] == "tap" && w.Length >= 2){
				if(!Host.Tap(string.Join(" ", w.Skip(1)))) Console.WriteLine("nothing to tap named " + string.Join(" ", w.Skip(1)));
			}
			else{
				Console.WriteLine(usage);
				continue;
			}
			Console.WriteLine(Host.Describe());
		}
	}
}
