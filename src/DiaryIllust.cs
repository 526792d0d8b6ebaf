using UnityEngine;

public class DiaryIllust : MonoBehaviour 
{
	public	Diary_Event	mDiaryEvent;
	
	/// <summary>
	/// Flag 1 forwards the open event and flag 2 the close event; any other value does nothing.
	/// </summary>
	public void objectOnOff(int flag)
	{
		if(flag == 1)
		{
			mDiaryEvent.illustOnByObjectOnOff();
		}
		else if(flag == 2)
		{
			mDiaryEvent.illustOffByObjectOnOff();
		}
	}
}
