using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Setup {
	// Saves and PlayerPrefs go to a folder of the test run's own.
	[ModuleInitializer]
	internal static void Init(){
		string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		Directory.CreateDirectory(data);
		Environment.SetEnvironmentVariable("GAME_DATA", data);
	}
}

// PlayerPrefs last across starts, as on a phone: each test begins without them.
public abstract class FreshPrefs {
	protected FreshPrefs(){ PlayerPrefs.DeleteAll(); }
}
