/*
 * Fills and closes the level-up panel that MagicItem.OpenUpgradeMagicItem shows. setObjectData
 * takes the level from before the upgrade, picks sprites for that level, the used card and the
 * next level, and lights stars up to the new level. endAni fades the whole panel out over 1 s,
 * advances the tutorial if one is running, clears the shared click lock and hides the panel.
 */
using UnityEngine;
using System.Collections;

public class UpgradeMagicItem : MonoBehaviour 
{
	public GameObject gObjItemWhite;

	public GameObject gObjCard;
	public GameObject gObjMagicClothes;
	public GameObject gObjMagicStick;
	public UISprite[] stars;
	
	public void effectPlay(int type)
	{
		string playEffectName = string.Empty;
		// Type 1 plays the indicator sound and type 2 the result sound; any other type passes an
		// empty name.
		if(type == 1)
		{
			playEffectName = "e_levelup_indicator";
		}
		else if(type == 2)
		{
			playEffectName = "e_levelup_result";
		}
		MonoSingleton<Main>.Instance.playSingleffect(playEffectName);
	}
	
	public void setObjectData(int itemLevel, int cardNo, int upgradeType)
	{
		int starNo = 0;
		// The 0 before the number is literal, e.g. type 1 at level 0 gives indicator_magic_1_01
		// and card 2 gives indicator_magic_3_02.
		string itemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("indicator_magic_{0}_0{1}", upgradeType, (itemLevel+1)).ToString();
		string cardSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("indicator_magic_3_0{0}", cardNo).ToString();
		gObjItemWhite.GetComponent<UISprite>().spriteName = itemSpriteName;
		gObjCard.GetComponent<UISprite>().spriteName = cardSpriteName;
		if(upgradeType == 1)
		{
			string afterItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_c_tran_{0}_i", (itemLevel+2)).ToString();
			// starNo is the new level, e.g. an old level of 1 lights stars 0 to 2, one more than
			// before.
			starNo = itemLevel + 1;
			gObjMagicClothes.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicClothes", afterItemSpriteName);
			gObjMagicClothes.SetActive(true);
			gObjMagicStick.SetActive(false);
		}
		else if(upgradeType == 2)
		{
			string afterItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_tran{0}", (itemLevel+2)).ToString();
			starNo = itemLevel + 1;
			gObjMagicStick.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicStick", afterItemSpriteName);
			gObjMagicClothes.SetActive(false);
			gObjMagicStick.SetActive(true);
		}
		
		for(int i=0; i<stars.Length; i++)
		{
			if(i <= starNo)
			{
				stars[i].spriteName = "p2_2_img_item_star_o";
			}
			else
			{
				stars[i].spriteName = "p2_2_img_item_star";
			}
		}
	}
	
	///パネルエフェクト効果
	public void endAni()
	{
		StartCoroutine(fadeOut());
	}
	
	public IEnumerator fadeOut()
	{
		TweenAlpha ta = TweenAlpha.Begin(gameObject,1.0f,0);
		ta.from = 1;
		yield return new WaitForSeconds(1.0f);
		// The tutorial advances only when an instance exists and its start flag is set.
		if(tallaDexSingleTone<Tutorial_Event>.Instance != null) 
		{	
			if(Tutorial_Event.mTutorialStart)
			{
				tallaDexSingleTone<Tutorial_Event>.Instance.tutorialNext();
			}
		}
		// Ends the click lock that MagicBox_Event.startItemUpgrade took before the upgrade.
		Main.mBtnClickOff = false;
		gameObject.SetActive(false);
	}
}
