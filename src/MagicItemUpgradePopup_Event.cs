/*
 * Click handler whose only effect is closing the current popup when openAd is tapped.
 */
using UnityEngine;

public class MagicItemUpgradePopup_Event : EventManager 
{
	void OnEnable()
	{
		
	}
	
	public override void OnClick(GameObject gui) 
	{
		if("openAd".Equals(gui.name))
		{
			tallaDexSingleTone<Popup>.Instance.ClosPopUP(false);
		}
		else if("upgrade".Equals(gui.name))
		{
		}
	}
}
