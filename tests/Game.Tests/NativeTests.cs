/*
 * Checks the NativeTest scene: a label showing a sum from the native library beside the test
 * binaries, and a script type loaded from an assembly stored in a text asset.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class NativeTests : FreshPrefs {
	[Fact]
	public void CallNativeCode_labels_the_sum_computed_by_libnative(){
		Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "libnative.so")));
		Host.Start("NativeTest");
		Engine.Frame();
		Assert.Contains(GUI.items, i => i.kind == "Label" && i.text == "adding 3 and 10 in native code equals 13");
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LoadAsm_adds_the_TestScript_of_the_assembly_in_its_text_asset(){
		Host.Start("NativeTest");
		Engine.Frame();
		GameObject go = GameObject.Find("Loader");
		Assert.NotNull(go.GetComponent("TestScript"));
		Engine.Frame();
		// The added script renames its object one frame after being added.
		Assert.Equal("TestScript started", go.name);
		Engine.Frame();
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Length);
		Assert.Empty(Engine.errors);
	}
}
