/*
 * Checks PlayerPrefsManager with security off and on: each value kind reads back, gold is added to
 * the saved total, unset keys read as empty or false, and dataReset removes a fixed set of keys.
 * With security on, values sit in PlayerPrefs as AES256Cipher strings, so a raw read differs from
 * the value that was set.
 */
using System;
using UnityEngine;
using Xunit;

public class SaveDataTests : World
{
	private PlayerPrefsManager Prefs { get { return MonoSingleton<PlayerPrefsManager>.Instance; } }

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ValuesOfEachKindReadBackAndGoldAdds(bool security)
	{
		Prefs.security = security;
		Prefs.setPrefsInt(Prefs.EPISODE_NO, 7);
		Prefs.setPrefsString(Prefs.COUPON_USER, "Y");
		Prefs.setPrefsBoolean(Prefs.TUTORIAL, true);
		Prefs.setPrefsFloat(Prefs.BGM_VOLUME, 0.25f);
		// setPrefsGold adds its argument to the saved total: 500 then -200 leaves 300.
		Prefs.setPrefsGold(500);
		Prefs.setPrefsGold(-200);

		Assert.Equal(7, Prefs.getPrefsInt(Prefs.EPISODE_NO));
		Assert.Equal("Y", Prefs.getPrefsString(Prefs.COUPON_USER));
		Assert.True(Prefs.getPrefsBoolean(Prefs.TUTORIAL));
		// A boolean that was never set reads as false.
		Assert.False(Prefs.getPrefsBoolean(Prefs.AD_NOT_SHOW));
		Assert.Equal(0.25f, Prefs.getPrefsFloat(Prefs.BGM_VOLUME));
		Assert.Equal(300, Prefs.getPrefsGold());
		Assert.Equal(string.Empty, Prefs.getPrefsString(Prefs.ATTEND_KEY));

		// the story's choice slots hold text, as Story_Event saves and reads them
		Prefs.setPrefsString(Prefs.STORY_CHOICE + "_1", "2_2_0_10");
		Assert.Equal("2_2_0_10", Prefs.getPrefsString(Prefs.STORY_CHOICE + "_1"));
		// An unset string slot reads as string.Empty rather than null.
		Assert.Equal(string.Empty, Prefs.getPrefsString(Prefs.STORY_CHOICE + "_2"));

		// the title bar and the heart shop show the saved hearts
		Main main = StartMain();
		main.popup.OpenPopUP("heart");
		Assert.Equal("300", main.titleBar.GetComponent<TitleView>().goldTxt.text);
		Assert.Equal("300", main.buyHeartEvent.uLabelHeartTxt.text);
		NoScriptErrors();
	}

	[Fact]
	public void UnderSecurityValuesAreStoredEncrypted()
	{
		Prefs.security = true;
		Prefs.setPrefsInt(Prefs.EPISODE_NO, 12);
		Prefs.setPrefsString(Prefs.COUPON_USER, "N");

		// The int is kept as an encrypted string, so GetInt on the same key returns 0 and only
		// decrypting gives back 12.
		string stored = PlayerPrefs.GetString(Prefs.EPISODE_NO);
		Assert.NotEqual("12", stored);
		Assert.Equal(0, PlayerPrefs.GetInt(Prefs.EPISODE_NO));
		Assert.Equal("12", MonoSingleton<AES256Cipher>.Instance.AES_decrypt(stored));
		Assert.Equal("N", MonoSingleton<AES256Cipher>.Instance.AES_decrypt(PlayerPrefs.GetString(Prefs.COUPON_USER)));
		// Under security, writing a string to a key that holds an int is expected to throw
		// InvalidCastException.
		Assert.Throws<InvalidCastException>(() => Prefs.setPrefsString(Prefs.EPISODE_NO, "x"));
	}

	[Fact]
	public void DataResetRemovesExactlyItsKeys()
	{
		// Keys are seeded raw with SetInt so only their names matter; kept holds neighbours of the
		// same families, such as charm_score_3 and magic_test_6, that must survive the reset.
		string[] reset = { "charm_score_0", "charm_score_2", "story_choice_1", "story_choice_2", "episode_no", "magic_test_5",
			"magic_test_13", "charm_check_8", "charm_check_18", "magic_test_taro_item", "date_start_4", "date_start_14", "date_men_0", "date_men_5" };
		string[] kept = { "charm_score_3", "magic_test_6", "date_men_6", "prefs_gold", "tutorial", "ending_illust_1" };
		foreach (string key in reset) PlayerPrefs.SetInt(key, 1);
		foreach (string key in kept) PlayerPrefs.SetInt(key, 1);

		Prefs.dataReset();

		foreach (string key in reset) Assert.False(PlayerPrefs.HasKey(key), key);
		foreach (string key in kept) Assert.True(PlayerPrefs.HasKey(key), key);
	}

}
