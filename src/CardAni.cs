/*
 * endAni clears the shared click lock; endDie resumes the upgrade on whichever of its two linked
 * event objects is set.
 */
using UnityEngine;

public class CardAni : MonoBehaviour {

	public MagicBox_Event mMagicBoxEvent;
	public Tutorial_Event mTutorialEvent;

	public void endAni()
	{
		Main.mBtnClickOff = false;
	}
	
	public void endDie()
	{
		if(mMagicBoxEvent != null)
		{
			mMagicBoxEvent.bindMagicItemUpgrade();
		}
		
		if(mTutorialEvent != null)
		{
			mTutorialEvent.bindMagicItemUpgrade();
		}
	}
}
