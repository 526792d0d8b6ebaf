/*
 * Runs the story map scene. At start it loads the current episode number, then highlights the map
 * place for that episode with a balloon giving its number and title. Only a click on that place
 * enters the story scene, and any other place replays a notice on the taroMent object.
 */
using UnityEngine;

public class StoryMap_Event : EventManagerSingleTone<StoryMap_Event>
{
	public	GameObject[]	items;
	public	GameObject[]	balloons;
	public	GameObject		gObjBack;
	public	GameObject		taroMent;

	int		mEpisodeNo;

	
	void Start()
	{
		ZucksADManager.Instance.BannerHide();
		MonoSingleton<Main>.Instance.playBgm("bgm_storymap");

		// Episode numbers are 1-based, and every lookup below uses mEpisodeNo - 1, so episode 1
		// reads EPISODE_PLACE[0].
		mEpisodeNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);
	}

	public override void OnClick( GameObject gui )
	{
		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		if( gui.name.IndexOf( "item_") >= 0 )
		{
			if( items[ MonoSingleton<Strings>.Instance.EPISODE_PLACE[ mEpisodeNo -1 ] ].name.Equals( gui.name ) )
			{
				MonoSingleton<Main>.Instance.onNextScene( Main.SCENELIST.scene_story , true, 0.5f );
			}
			else
			{
				onTaroMent();
			}
			
		}
		else if("back".Equals(gui.name))
        {
            MonoSingleton<Main>.Instance.onClickBackBtn();
        }
	}


	public	void		openPlace()
	{
		ZucksADManager.Instance.BannerShow();
		items[ MonoSingleton<Strings>.Instance.EPISODE_PLACE[ mEpisodeNo -1 ] ].transform.FindChild("select").gameObject.SetActive(true);

		// E.g. episode 3 gives "EP3.", then a line break and EPISODE_TITLE[2].
		balloons[ MonoSingleton<Strings>.Instance.EPISODE_PLACE[ mEpisodeNo - 1 ] ].transform.FindChild("txt").GetComponent<UILabel>().text = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("EP{0}.\n{1}", mEpisodeNo , MonoSingleton<StringDatas>.Instance.EPISODE_TITLE[ mEpisodeNo - 1 ]  ).ToString();

		balloons[ MonoSingleton<Strings>.Instance.EPISODE_PLACE[ mEpisodeNo - 1 ] ].SetActive( true );
		gObjBack.SetActive( true );
		onTaroMent();
	}

    public void onTaroMent()
    {
        MonoSingleton<Main>.Instance.playEffect("e_notice", false, 0f, 0f );
        // Rewinding before playing makes the fade start over on every call.
        taroMent.GetComponent<TweenAlpha>().ResetToBeginning();
        taroMent.GetComponent<TweenAlpha>().PlayForward();
        taroMent.SetActive(true);
    }
	
	public void offTaroMent()
	{
		taroMent.SetActive( false );
	}
}
