// The example's start: it registers the scenes, loads the first argument's scene or MainMenu, then
// reads standard input as the keyboard and prints the scene as text after each line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		Scenes.Register();
		Host.Load(args.Length > 0 ? args[0] : "MainMenu");
		Print();
		string line;
		while((line = Console.ReadLine()) != null) {
			if(line.Trim().Length > 0) {
				Step(line);
				Print();
			}
		}
	}

	/// <summary>
	/// A line "N name name=value ..." holds those buttons, and axes at value, for N frames.
	/// </summary>
	public static void Step(string line) {
		string[] words = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
		int frames;
		if(!int.TryParse(words[0], out frames)) {
			Console.WriteLine("A line is: N name name=value ...");
			return;
		}
		Host.Held.Clear();
		foreach(string word in words.Skip(1)) {
			string[] pair = word.Split('=');
			Host.Held[pair[0]] = pair.Length > 1 ? float.Parse(pair[1], CultureInfo.InvariantCulture) : 1.0f;
		}
		for(int i = 0; i < frames; i++) {
			Host.Frame();
		}
	}

	static void Print() {
		Console.WriteLine("== frame " + Time.frameCount + ", time " + Time.fixedTime.ToString("F2", CultureInfo.InvariantCulture) + " s, scene " + Application.loadedLevelName + " ==");
		foreach(GameObject go in Host.Roots()) {
			Print(go.transform, "");
		}
	}

	static void Print(Transform t, string indent) {
		if(!t.gameObject.activeInHierarchy) {
			return;
		}
		Animation animation = t.GetComponent<Animation>();
		string clip = animation != null ? Host.Playing(animation) : null;
		Console.WriteLine(indent + t.name + " " + t.position + (clip != null ? " [" + clip + "]" : ""));
		foreach(Transform child in t) {
			Print(child, indent + "  ");
		}
	}
}
