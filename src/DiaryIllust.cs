using UnityEngine;

public class DiaryIllust : MonoBehaviour 
{
	public	Diary_Event	mDiaryEvent;
	
	/// <summary>
	/// 1 forwards the open event and 2 the close event; any other value does nothing.
	/// </summary>
	public void objectOnOff(int onOff)
	{
		if(onOff == 1)
		{
			mDiaryEvent.illustOnByObjectOnOff();
		}
		else if(onOff == 2)
		{
			mDiaryEvent.illustOffByObjectOnOff();
		}
	}
}
