/*
 * Tests that boot Main inside the World fixture and check three things: startup (server time, the
 * ad and billing managers, the intro scene), the scene history that the Escape key walks back
 * through, and that Back closes an open popup before it leaves a scene. Each test drives simulated
 * frames through PlayerLoop and ends with NoScriptErrors.
 */
using System;
using System.Globalization;
using com.adgather;
using UnityEngine;
using Xunit;

public class StartTests : World
{
	/// <summary>
	/// Stands in for the hardware back key: one Escape press, then exactly one frame so Main's
	/// per-frame handling can see the key.
	/// </summary>
	private static void Back()
	{
		Input.PressKey(KeyCode.Escape);
		PlayerLoop.Frame();
	}

	[Fact]
	public void MainStartsWithServerTimeAdsBillingAndTheIntroScene()
	{
		using (new ServerStandIn())
		{
			Main main = StartMain();

			// Main.serverTime must be in the exact "yyyy-MM-dd HH:mm:ss" form; any other form
			// makes ParseExact throw and the test fails.
			Func<DateTime> clock = () => DateTime.ParseExact(Main.serverTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			// Measures how far the server clock moves over three simulated seconds, for example
			// 12:00:00 to 12:00:03 gives 3; the 2 to 4 range allows for frame rounding.
			Func<double> gainInThreeSeconds = () => { DateTime first = clock(); PlayerLoop.RunSeconds(3f); return (clock() - first).TotalSeconds; };
			Assert.True(WaitFor(() => Main.serverTime != string.Empty));
			Assert.True(Math.Abs((clock() - DateTime.Now).TotalMinutes) < 1);
			Assert.InRange(gainInThreeSeconds(), 2, 4);

			// a second reply (a resume while the first request was in flight) keeps one clock
			bool replied = false;
			// Binding a second reply must leave the rate unchanged; the same 2 to 4 check below
			// shows the clock is not advanced twice.
			main.StartCoroutine(MonoSingleton<WWWNetwork>.Instance.getServerTime(packet => { main.bindServerTime(packet); replied = true; }));
			Assert.True(WaitFor(() => replied));
			Assert.InRange(gainInThreeSeconds(), 2, 4);

			Assert.True(Loaded(Main.SCENELIST.scene_intro));
			Assert.False(main.titleBar.activeSelf);
			Assert.True(BC21ADLib.Inited);
			Assert.True(BecomeInappManager.Inited);
			Assert.True(ZucksADManager.BannerShown);

			// A single tap anywhere on screen must spawn exactly one ClickParticle clone.
			Input.Tap(new Vector3(100, 200, 0));
			PlayerLoop.Frame();
			Assert.Single(GameObject.FindObjectsOfType(typeof(ParticleSystem)), o => ((Component)o).name == "ClickParticle(Clone)");
			NoScriptErrors();
		}
	}

	[Fact]
	public void HistoryKeepsLastingScenesAndBackReturnsThroughThem()
	{
		Main main = StartMain();
		// With no history behind the intro, Back changes nothing, even after 20 more frames.
		Back();
		PlayerLoop.Run(20);
		Assert.True(Loaded(Main.SCENELIST.scene_intro));

		GoTo(Main.SCENELIST.scene_home);
		GoTo(Main.SCENELIST.scene_story_map);
		GoTo(Main.SCENELIST.scene_prologue);
		GoTo(Main.SCENELIST.scene_diary);
		GoTo(Main.SCENELIST.scene_charm);
		// The diary root is gone once charm is loaded, so going back to it means reloading it from
		// history.
		Assert.Null(GameObject.Find("scene_diary"));

		Back();
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_diary)));
		Back();
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_story_map)), "the prologue never enters history");

		GoTo(Main.SCENELIST.scene_diary);
		GoTo(Main.SCENELIST.scene_charm);
		// After onFindScene with true, Back stays on home for 40 frames, so that call leaves no
		// history below home.
		main.onFindScene(Main.SCENELIST.scene_home, true);
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_home)));
		Back();
		PlayerLoop.Run(40);
		Assert.True(Loaded(Main.SCENELIST.scene_home), "nothing is left under home");
		NoScriptErrors();
	}

	[Fact]
	public void BackClosesAnOpenPopupBeforeLeavingTheScene()
	{
		Main main = StartMain();
		GoTo(Main.SCENELIST.scene_home);
		GoTo(Main.SCENELIST.scene_diary);
		bool? answer = null;
		main.popup.OpenPopUP("notice", "text", (ok, caller) => answer = ok, null, true);

		Back();
		PlayerLoop.Run(20);
		Assert.False(main.popup.notice.activeSelf);
		// Escape answers the popup's callback with false, hides the notice and keeps the diary
		// scene; only the second Back leaves the scene.
		Assert.False(answer);
		Assert.True(Loaded(Main.SCENELIST.scene_diary));

		Back();
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_home)));
		NoScriptErrors();
	}
}
