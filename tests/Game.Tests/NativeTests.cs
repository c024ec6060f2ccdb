using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

public class NativeTests : FreshPrefs {
	[Fact]
	public void CallNativeCode_labels_the_sum_computed_by_libnative(){
		Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "libnative.so")));
		Engine.Reset();
		new GameObject("Native").AddComponent<CallNativeCode>();
		Engine.Frame();
		Assert.Contains(GUI.items, i => i.kind == "Label" && i.text == "adding 3 and 10 in native code equals 13");
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LoadAsm_adds_the_TestScript_of_the_assembly_in_its_text_asset(){
		Engine.Reset();
		GameObject go = new GameObject("Loader");
		go.AddComponent<LoadAsm>().textAsm = new TextAsset(TestScriptAssembly());
		Engine.Frame();
		Assert.NotNull(go.GetComponent("TestScript"));
		Engine.Frame();
		Assert.Equal("TestScript started", go.name);
		Engine.Frame();
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Length);
		Assert.Empty(Engine.errors);
	}

	// An assembly holding: public class TestScript : MonoBehaviour { void Start(){ name = "TestScript started"; } }
	static byte[] TestScriptAssembly(){
		PersistedAssemblyBuilder assembly = new PersistedAssemblyBuilder(new AssemblyName("TestScripts"), typeof(object).Assembly);
		TypeBuilder type = assembly.DefineDynamicModule("TestScripts").DefineType("TestScript", TypeAttributes.Public | TypeAttributes.Class, typeof(MonoBehaviour));
		type.DefineDefaultConstructor(MethodAttributes.Public);
		ILGenerator il = type.DefineMethod("Start", MethodAttributes.Private, typeof(void), Type.EmptyTypes).GetILGenerator();
		il.Emit(OpCodes.Ldarg_0);
		il.Emit(OpCodes.Ldstr, "TestScript started");
		il.Emit(OpCodes.Call, typeof(UnityEngine.Object).GetProperty("name").GetSetMethod());
		il.Emit(OpCodes.Ret);
		type.CreateType();
		MemoryStream bytes = new MemoryStream();
		assembly.Save(bytes);
		return bytes.ToArray();
	}
}
