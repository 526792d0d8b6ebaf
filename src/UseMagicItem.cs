/*
 * Runs the magic item overlay. soundPlay hides the banner, pauses the Bgm category and plays the
 * item sound. useItem applies the look for type 1 and starts fadeOut. fadeOut fades the overlay
 * over one second, advances Story_Event, or else Ending_Event, resumes audio, restores the banner
 * and hides the overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UseMagicItem : MonoBehaviour 
{
    public void soundPlay(int itemType)
    {
		ZucksADManager.Instance.BannerHide();
		string effectName = string.Empty;

        // Type 1 uses the look sound and type 2 the stick sound; any other type passes an empty
        // effect name.
        if (itemType == 1)
        {
            effectName = "e_magiclook";
        }
        else if (itemType == 2)
        {
			effectName = "e_magicstick";
        }

		AudioController.PauseCategory("Bgm", 0f);

		MonoSingleton<Main>.Instance.playSingleffect(effectName);
    }

    public void effectPlay()
    {
        MonoSingleton<Main>.Instance.playSingleffect("e_fallingstar");
    }

    public void useItem(int itemType)
    {
        if (itemType == 1)
        {
			Saebom.mMagicClothesFlag = true;

			// Only Story_Event is redrawn here; other scenes redraw in their own code.
			if(tallaDexSingleTone<Story_Event>.Instance != null)
			{
            	tallaDexSingleTone<Story_Event>.Instance.saebomMagicLookChange();
			}
        }

		StartCoroutine(fadeOut());
    }

	public IEnumerator fadeOut()
	{
		TweenAlpha alpha = TweenAlpha.Begin(this.gameObject, 1.0f, 0.0f);
        alpha.from = 1.0f;
		yield return new WaitForSeconds(1.0f);

        Main.mBtnClickOff = false;

		// Story_Event takes precedence; if neither exists, the story is not advanced.
		if(tallaDexSingleTone<Story_Event>.Instance != null)
		{
			tallaDexSingleTone<Story_Event>.Instance.playNext();
		}
		else if(tallaDexSingleTone<Ending_Event>.Instance != null)
		{
			tallaDexSingleTone<Ending_Event>.Instance.playNext();
		}
		AudioController.UnpauseAll(0f);

        ZucksADManager.Instance.BannerShow();

        this.gameObject.SetActive(false);
	}
}
