/// <summary>
/// Applies and stores the Bgm and Effect category volumes. The slider handlers change
/// AudioController at once and keep their values in fields, which saveVolumeData writes to
/// preferences. The static setVolume reads those preferences back and applies them without an
/// instance. The fields start at 1, so saving before any slider change stores full volume.
/// </summary>
public class SoundOption : MonoSingleton<SoundOption>
{
	public UISlider mBgmSlider;

	public UISlider mEffectSlider;

	private float mBgmVolume = 1f;

	private float mEffectVolume = 1f;

	private void Start()
	{
	}

	public static void setVolume()
	{
		float savedBgmVolume = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsFloat(MonoSingleton<PlayerPrefsManager>.Instance.BGM_VOLUME);
		float savedEffectVolume = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsFloat(MonoSingleton<PlayerPrefsManager>.Instance.EFFECT_VOLUME);
		AudioController.SetCategoryVolume("Bgm", savedBgmVolume);
		bindEffectVolume(savedEffectVolume);
	}

	public void saveVolumeData()
	{
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsFloat(MonoSingleton<PlayerPrefsManager>.Instance.BGM_VOLUME, mBgmVolume);
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsFloat(MonoSingleton<PlayerPrefsManager>.Instance.EFFECT_VOLUME, mEffectVolume);
	}

	public void bgmVolume(float value)
	{
		mBgmVolume = value;
		AudioController.SetCategoryVolume("Bgm", value);
	}

	public void effectVolume(float value)
	{
		mEffectVolume = value;
		bindEffectVolume(value);
	}

	private static void bindEffectVolume(float value)
	{
		AudioController.SetCategoryVolume("Effect", value);
	}
}
