using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh stand-in world: no objects, clock at zero, empty saved data in memory, the
/// stand-ins' state cleared and the game's static flags back at their first values.
/// </summary>
public abstract class World : IDisposable
{
	private static Dictionary<FieldInfo, object> s_Statics;

	protected World()
	{
		PlayerLoop.Reset();
		PlayerLoop.Echo = false;
		PlayerPrefs.FilePath = null;
		PlayerPrefs.DeleteAll();
		SceneManager.sceneBuilder = null;
		foreach (Type t in typeof(Main).Assembly.GetTypes().Concat(typeof(NGUITools).Assembly.GetTypes()))
		{
			MethodInfo reset = t.IsGenericTypeDefinition ? null : t.GetMethod("Reset", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes);
			if (reset != null && t != typeof(PlayerLoop)) reset.Invoke(null, null);
		}
		if (s_Statics == null)
		{
			s_Statics = typeof(Main).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly && (f.FieldType.IsValueType || f.FieldType == typeof(string)))
				.ToDictionary(f => f, f => f.GetValue(null));
		}
		foreach (KeyValuePair<FieldInfo, object> s in s_Statics) s.Key.SetValue(null, s.Value);
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
	}

	/// <summary>The main scene as the example builds it, started by the player loop until scene_intro is loaded and clicks are open.</summary>
	protected static Main StartMain()
	{
		Main main = MainScene.Build();
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("scene_intro") != null && !Main.mBtnClickOff));
		return main;
	}

	/// <summary>Whether the scene's root (tagged SCENE) is loaded and the fade has opened clicks again.</summary>
	protected static bool Loaded(Main.SCENELIST scene)
	{
		GameObject root = GameObject.Find(scene.ToString());
		return root != null && root.CompareTag("SCENE") && !Main.mBtnClickOff;
	}

	/// <summary>Loads a scene as the game does (Main.onNextScene) and runs until it is loaded.</summary>
	protected static void GoTo(Main.SCENELIST scene)
	{
		MonoSingleton<Main>.Instance.onNextScene(scene, true);
		Assert.True(PlayerLoop.RunUntil(() => Loaded(scene)), scene.ToString());
	}

	/// <summary>A tap on a button as NGUI and ClickEventReceiver deliver it: the screen script gets OnClick with the button object.</summary>
	protected static GameObject Click(Component screen, string buttonName)
	{
		GameObject button = new GameObject(buttonName);
		screen.gameObject.SendMessage("OnClick", button);
		UnityEngine.Object.Destroy(button);
		return button;
	}

	/// <summary>A child at path under parent (made when absent) with component T.</summary>
	protected static T Child<T>(GameObject parent, string path) where T : Component
	{
		return MainScene.Label<T>(path, parent.transform);
	}

	/// <summary>Runs frames until the condition holds, waiting in real time for what runs outside the loop (HTTP); false after the seconds given.</summary>
	protected static bool WaitFor(Func<bool> condition, double seconds = 10)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (!condition())
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			PlayerLoop.Frame();
			System.Threading.Thread.Sleep(2);
		}
		return true;
	}

	protected static void NoScriptErrors()
	{
		Assert.True(PlayerLoop.Exceptions.Count == 0, string.Join("\n", PlayerLoop.Exceptions.Select(e => e.ToString())));
	}
}
