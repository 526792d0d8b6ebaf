/*
 * Shows each character's charm progress. Start displays the banner ad and fills one slider per
 * character from stored scores. OnClick routes button names either to the heart popup or to the
 * home scene.
 */
using UnityEngine;

public class Charm_Event : EventManager 
{
	public UISlider [] uSliderCharmBars;		//0 = 태오 / 1 = 아샤 / 2 = 루카스
	public UISprite [] uSpriteBallons;			//0 = 태오 / 1 = 아샤 / 2 = 루카스
	public UILabel uLabelTitle;
	
	void Start () 
	{
		ZucksADManager.Instance.BannerShow();
		
		setMenCharm();
	}
	
	public override void OnClick(GameObject gui)
	{
		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		
		if(gui.name.Equals("buy_heart"))
		{	
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("heart", null, null, null, false);
		}
		else if(gui.name.Equals("buy_cloths"))
		{
			MonoSingleton<Main>.Instance.onFindScene( Main.SCENELIST.scene_home, true, 0.5f);
		}
	}
	
	void setMenCharm(){
		
		int episode_no = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);
		// Remaining episodes = 18 - episode_no + 1, e.g. a stored 5 shows 14.
		uLabelTitle.text = Strings.Instance.sbBuilder().AppendFormat(Localization.Get("REMAIN_EPISODE") + " - {0}", 18 - episode_no + 1).ToString();

		int look_charm_score = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);
		
		for(int i=0; i<uSliderCharmBars.Length; i++)
		{
			string key = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.CHARM_SCORE,i).ToString();
			int charm_score = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);
			// The shared look score is added to every character's own score, which is read from
			// keys such as charm_score_0.
			charm_score += look_charm_score;
			
			int maxScore = int.Parse(Strings.Instance.HAPPY_ENDING_POINT[i]);
			
			// Multiplying by 100 and then dividing by 100 cancels out, so this is charm/max, e.g.
			// 30/60 gives 0.5.
			float endCalculateCharm = ((float)charm_score/(float)maxScore*100) / 100;
			
			uSliderCharmBars[i].value = endCalculateCharm;
			
			if(charm_score >= maxScore)
			{
				uSpriteBallons[i].spriteName = "p8_img_o";
			}
		}
	}
}
