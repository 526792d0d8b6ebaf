/*
 * Runs the diary screen: on start it plays the room music, shows the ad banner, unlocks saved
 * illustration slots and shows page 0. Clicks are routed by object name to page turning, opening
 * an illustration viewer, jumping to the ending scene, closing the viewer or saving the shown
 * image. The viewer opens and closes in two steps: OnClick starts an animation, and
 * illustOnByObjectOnOff or illustOffByObjectOnOff, reached through DiaryIllust.objectOnOff, then
 * swap the bottom bar, the banner and the viewer's buttons.
 */
using UnityEngine;

public class Diary_Event : EventManager
{
	public UILabel		uLabelPageTxt	= null;
	public GameObject[]	items 			= null;
	public GameObject	gObjIllust		= null;
	public GameObject	gObjButtomBtn	= null;	
	public GameObject	gObjButtom		= null;	
	
	/// <summary>
	/// Index into items, held between 0 and 3 by the prev and next handlers.
	/// </summary>
	private int mPageNo = 0;
	
	void Start()
	{
		MonoSingleton<Main>.Instance.playBgm("bgm_myroom");
		ZucksADManager.Instance.BannerShow();
		// Slots are unlocked before the first page is shown.
		checkOpenIllust();
		changePage(mPageNo);
	}
	
	public override void OnClick (GameObject gui)
	{
		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		
		if("prev".Equals(gui.name))
		{
			if(mPageNo <= 0)
			{
				mPageNo = 0;
			}
			else
			{
				mPageNo--;
			}
			
			changePage(mPageNo);
		}
		else if("next".Equals(gui.name))
		{
			// changePage indexes items directly, so page 3 needs at least four entries in items.
			if(mPageNo >= 3)
			{
				mPageNo = 3;
			}
			else
			{
				mPageNo++;
			}
			
			changePage(mPageNo);
		}
		else if(gui.name.IndexOf("date_illust_") >= 0)
		{
			string illust = gui.name;
			
			// The clicked object's name, such as "date_illust_01", is also the key used to fetch
			// the sprite.
			gObjIllust.transform.FindChild("illust").GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.getIllustSprite(illust);
			
			StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(false));
			gObjIllust.SetActive(true);
			gObjIllust.GetComponent<Animation>().Play("IllustOpen");
		}
		else if(gui.name.IndexOf("ending_illust_") >= 0)
		{
			// For "ending_illust_02" the split gives ending, illust and 02, so endingNo is 2.
			int endingNo = int.Parse(gui.name.Split('_')[2]);

			Ending_Event.mEndingMenNo = endingNo;
			Ending_Event.mEndingEntry = true;
			
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_ending, true, 0.5f);
		}
		else if("backDiary".Equals(gui.name))
		{
			StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(true));
			gObjButtomBtn.SetActive(false);
			// gObjIllust stays active here; illustOffByObjectOnOff deactivates it.
			gObjIllust.GetComponent<Animation>().Play("IllustClose");
		}
		else if("save".Equals(gui.name))
		{
			// Saves the texture of the sprite currently in the viewer, under that texture's own
			// name.
			Texture2D illustTexture = gObjIllust.transform.FindChild("illust").GetComponent<UI2DSprite>().sprite2D.texture;
			
			ScreenshotManager.SaveImage(illustTexture, illustTexture.name, "png");
		}
	}
	
	private void changePage(int pageNo)
	{
		for(int i = 0 ; i  < items.Length ; i ++)
		{
			items[i].SetActive(false);
		}
		
		// Page 0 is labelled with the localized CHARACTER text followed by 1.
		uLabelPageTxt.text = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0} {1}", Localization.Get("CHARACTER"), pageNo + 1).ToString();
		items[pageNo].SetActive(true);
	}
	
	private void checkOpenIllust()
	{
		for(int i = 0 ; i  < items.Length ; i ++)
		{
			// Keys take the form "<prefix>_<i>", one pair for each item.
			string dateKey		 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.DATE_ILLUST, i).ToString();
			string endingKey	 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.ENDING_ILLUST, i).ToString();
			
			// Items 0 to 2 hold a date slot and a happy ending slot, and item 3 holds a hidden
			// story slot and a profile slot.
			if(i < 3)
			{
				if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(dateKey))
				{
					items[i].transform.FindChild("SpecialDate").FindChild("lock").gameObject.SetActive(false);
					// The "0{0}" format yields names such as "date_illust_01", matching the names
					// OnClick handles.
					string illust = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("date_illust_0{0}", i).ToString();
					items[i].transform.FindChild("SpecialDate").FindChild(illust).gameObject.SetActive(true);
				}
				
				if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(endingKey))
				{
					items[i].transform.FindChild("HappyEnding").FindChild("lock").gameObject.SetActive(false);
					string illust = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("ending_illust_0{0}", i).ToString();
					items[i].transform.FindChild("HappyEnding").FindChild(illust).gameObject.SetActive(true);
				}
			}
			else if(i == 3)
			{
				if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(endingKey))
				{
					items[i].transform.FindChild("HiddenStory").FindChild("lock").gameObject.SetActive(false);
					string illust = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("ending_illust_0{0}", i).ToString();
					items[i].transform.FindChild("HiddenStory").FindChild(illust).gameObject.SetActive(true);
				}
				
				if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.JAEHA_INFO))
				{
					items[i].transform.FindChild("Profile").FindChild("lock").gameObject.SetActive(false);
					items[i].transform.FindChild("Profile").FindChild("info").gameObject.SetActive(true);
				}
			}
		}
	}
	
	public void illustOnByObjectOnOff()
	{
		gObjButtomBtn.SetActive(true);
		ZucksADManager.Instance.BannerHide();
		gObjButtom.SetActive(false);
	}
	
	public void illustOffByObjectOnOff()
	{
		gObjIllust.SetActive(false);
		ZucksADManager.Instance.BannerShow();
		gObjButtom.SetActive(true);
	}
}
