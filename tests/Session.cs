/*
 * Runs the game for tests through one shared session. start writes a new prefs file and restart
 * launches Player on it, then run feeds semicolon-separated commands to Player.exec and returns
 * what they printed. The prefs path and log are static and Console.SetOut is process-wide, so test
 * parallelization is disabled. The other helpers read the live scene through Engine.objects,
 * GameObject.Find and UI Text labels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// a fresh player on its own prefs file, driven by the player's commands
public static class Session
{
	/// <summary>
	/// Prefs of a player with 20 games and both tutorial steps done, which world uses by default.
	/// </summary>
	public const string PLAYED = "nbParties=20 isTutoValidationDone=1 isTutoRetryDone=1";
	/// <summary>
	/// Indexed by world number, each entry is the world whose best unlocks it; world 5, for
	/// example, is opened by world 4. Entries 0 and 1 are unused.
	/// </summary>
	private static readonly int[] UNLOCKED_BY = { 0, 0, 1, 2, 1, 4, 3, 6, 7 };

	/// <summary>
	/// Shared by every helper; start replaces both, while restart keeps them.
	/// </summary>
	public static string prefs;
	public static StringWriter log;

	public static void start(string a_prefs = "")
	{
		prefs = Path.Combine(Path.GetTempPath(), "stacking-tests", Guid.NewGuid() + ".txt");
		Directory.CreateDirectory(Path.GetDirectoryName(prefs));
		// Each space-separated key=value becomes one line of the file, and an empty a_prefs gives
		// an empty file.
		File.WriteAllLines(prefs, a_prefs.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		log = new StringWriter();
		restart();
	}

	// a new run of the player on the same prefs
	public static void restart()
	{
		Player.start(prefs);
		// Seeding right after Player.start makes random results repeat from run to run.
		UnityEngine.Random.InitState(7);
	}

	// opens world a_num from the menu, after enough games that no help shows
	public static string world(int a_num, string a_prefs = PLAYED)
	{
		// For world 3 this appends hsMonde2=1501, one over the unlock threshold; world 1 needs
		// nothing.
		start(a_prefs + (a_num > 1 ? " hsMonde" + UNLOCKED_BY[a_num] + "=1501" : ""));
		return run("wait 1; click word" + a_num + "Jacket; wait 1");
	}

	public static string run(string a_commands)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			// Commands are not trimmed, so spaces around each one reach Player.exec as given.
			foreach (string command in a_commands.Split(';')) {
				Player.exec(command);
			}
		} finally {
			// Restored in finally so that a throwing command does not leave later output captured;
			// that output is then neither logged nor returned.
			Console.SetOut(console);
		}
		log.Write(output.ToString());
		return output.ToString();
	}

	// runs a_step seconds at a time until a_done, for at most a_seconds
	public static bool until(Func<bool> a_done, float a_seconds, float a_step = 0.1f)
	{
		// Checks once before any wait, so a condition that is already true costs no time. The
		// result is the last check, which is false on timeout.
		bool done = a_done();
		for (float time = 0f; time < a_seconds && !done; time += a_step) {
			// Invariant formatting keeps the decimal point a dot whatever the culture.
			run(FormattableString.Invariant($"wait {a_step}"));
			done = a_done();
		}
		return done;
	}

	public static List<GameObject> named(string a_name)
	{
		List<GameObject> found = new List<GameObject>();
		// Collects every object with the name, unlike find, which returns at most one.
		foreach (GameObject go in Engine.objects) {
			if (go.name == a_name) {
				found.Add(go);
			}
		}
		return found;
	}

	public static GameObject find(string a_name)
	{
		return GameObject.Find(a_name);
	}

	public static string text(string a_name)
	{
		return find(a_name).GetComponent<Text>().text;
	}


	public static List<Bloc> bricks()
	{
		List<Bloc> bricks = new List<Bloc>();
		foreach (GameObject go in Engine.objects) {
			Bloc bloc = go.GetComponent<Bloc>();
			if (bloc != null) {
				bricks.Add(bloc);
			}
		}
		return bricks;
	}

	public static Bloc current()
	{
		// Null if no brick is current.
		return bricks().Find(b => b.isCurrent);
	}

	public static int timer()
	{
		// Strips the trailing unit, so "12s" gives 12; int.Parse throws on any other format.
		return int.Parse(text("timerLabel").TrimEnd('s'));
	}

	public static int height()
	{
		return int.Parse(text("hauteurLabel").TrimEnd('m'));
	}
}
