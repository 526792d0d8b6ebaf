/*
 * Opens the scenes that apply a magic item or raise its level. OpenUseMagicItem shows the clothes
 * or stick scene set to the saved level + 1, and type 3 passes 99 to the clothes scene.
 * OpenUpgradeMagicItem raises the saved level by one, passes the level it read before the raise to
 * UpgradeMagicItem.setObjectData, shows that panel and closes the current popup.
 */
using UnityEngine;

public class MagicItem : EventManagerSingleTone<MagicItem>
{
	public GameObject gObjUseMagicItemClothes;
	public GameObject gObjUseMagicItemClothesSpecial;
	public GameObject gObjUseMagicItemStick;
	public GameObject bObjMagicItemUpgrade;

	public Saebom saebom;
	public Stick stick;

	public void OpenUseMagicItem(int type)
	{
		if(type == 1)  // 천
		{
			int clothLv = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			saebom.useMagicItemCharacterSetting(clothLv + 1);
			
			// Reset alpha to 1 so the panel is visible whatever alpha it was left at.
			gObjUseMagicItemClothes.GetComponent<UIPanel>().alpha = 1;
			gObjUseMagicItemClothes.SetActive(true);
		}
		else if(type == 2)  // 막대기
		{
			int stickLv = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
			stick.useMagicItemStick(stickLv + 1);
			
			gObjUseMagicItemStick.GetComponent<UIPanel>().alpha = 1;
			gObjUseMagicItemStick.SetActive(true);
		}
		else if(type == 3)
		{
			saebom.useMagicItemCharacterSetting(99);
			
			gObjUseMagicItemClothes.GetComponent<UIPanel>().alpha = 1;
			gObjUseMagicItemClothes.SetActive (true);
		}
	}

	public void OpenUpgradeMagicItem(int selectCardNo, int itemType)
	{
		TweenAlpha tweenAlpha = bObjMagicItemUpgrade.transform.FindChild("bg").GetComponent<TweenAlpha>();
		// Restart the background fade from its first frame on each opening.
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		
		int itemLevel = 0;
		// Any other itemType changes no level and passes level 0 on.
		if(itemType == 1)
		{
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			// The raised level is saved now, before the panel plays; itemLevel keeps the old value
			// for setObjectData.
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES, itemLevel+1);
		}
		else if(itemType == 2)
		{
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK, itemLevel+1);
		}

		bObjMagicItemUpgrade.GetComponent<UpgradeMagicItem>().setObjectData(itemLevel, selectCardNo, itemType);

		bObjMagicItemUpgrade.GetComponent<UIPanel>().alpha = 1;
		bObjMagicItemUpgrade.SetActive(true);
		tallaDexSingleTone<Popup>.Instance.ClosPopUP(false);
	}
}
