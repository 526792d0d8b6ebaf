/*
 * Drives three screen effects frame by frame through PlayerLoop: the camera shake's bounded
 * offsets and return to rest, the click lock a skill animation holds in the static
 * Main.mBtnClickOff, and a font change that must reach inactive labels while two label counts go
 * to PlayerLoop.Log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests : World
{
	[Fact]
	public void CameraShakeMovesTheCameraForTwoSecondsThenPutsItBack()
	{
		GameObject cam = new GameObject("camera");
		cam.transform.localPosition = new Vector3(1, 2, 3);
		CameraShake shake = cam.AddComponent<CameraShake>();
		// One frame passes first so the component is running before the shake is requested.
		PlayerLoop.Frame();

		shake.PlayCameraShake();
		for (int i = 0; i < 20; i++)
		{
			PlayerLoop.Frame();
			// each frame's offset is drawn around the rest position, at most 2 on each axis
			Vector3 offset = cam.transform.localPosition - new Vector3(1, 2, 3);
			// The largest absolute axis offset is checked, so a step of 2.5 on x alone fails even
			// with y and z at rest.
			Assert.True(System.Math.Max(System.Math.Abs(offset.x), System.Math.Max(System.Math.Abs(offset.y), System.Math.Abs(offset.z))) <= 2f, offset.ToString());
		}
		Assert.NotEqual(new Vector3(1, 2, 3), cam.transform.localPosition);
		// Timing runs from this second call: 1.5 s later the camera still moves, and 2.1 s later
		// it sits exactly at (1, 2, 3).
		shake.PlayCameraShake();
		PlayerLoop.RunSeconds(1.5f);
		Assert.NotEqual(new Vector3(1, 2, 3), cam.transform.localPosition);
		PlayerLoop.RunSeconds(0.6f);
		Assert.Equal(new Vector3(1, 2, 3), cam.transform.localPosition);
	}

	[Fact]
	public void SkillAnimationBlocksClicksUntilItsObjectTurnsOff()
	{
		GameObject skill = new GameObject("skill");
		SkillAniOff ani = skill.AddComponent<SkillAniOff>();
		// The skill clip's events call skillOn at its start and objOff at its end.
		ani.skillOn();
		Assert.True(Main.mBtnClickOff);
		ani.objOff();
		Assert.False(Main.mBtnClickOff);
		Assert.False(skill.activeSelf);
	}

	[Fact]
	public void FontChangeReachesEveryLabelAndLocalizedLabelsAreCountedApart()
	{
		GameObject root = new GameObject("ui");
		ChangeFontType change = root.AddComponent<ChangeFontType>();
		Child<UILabel>(root, "a");
		Child<UILabel>(root, "b/c").gameObject.AddComponent<UILocalize>();
		Child<UILabel>(root, "hidden").gameObject.SetActive(false);
		UIFont font = root.AddComponent<UIFont>();

		change.OnRevertFontType(font);
		change.OnShowStaticLabel();
		change.OnShowLocalizeLabel();

		// Passing true includes the inactive "hidden" label, so the font change must reach it too.
		Assert.All(root.GetComponentsInChildren<UILabel>(true), l => Assert.Same(font, l.bitmapFont));
		Assert.Equal(new[] { "*** Static Label Count : 2 ***", "*** Static Label Count : 1 ***" },
			PlayerLoop.Log.Where(l => l.StartsWith("***")).ToArray());
	}
}
