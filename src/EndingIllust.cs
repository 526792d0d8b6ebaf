using UnityEngine;

public class EndingIllust : MonoBehaviour 
{
	public	Ending_Event	mEndingEvent;
	
	/// <summary>
	/// 1 forwards the open event and 2 the close event; any other value does nothing.
	/// </summary>
	public void objectOnOff(int onOff)
	{
		if(onOff == 1)
		{
			mEndingEvent.illustOnByObjectOnOff();
		}
		else if(onOff == 2)
		{
			mEndingEvent.illustOffByObjectOnOff();
		}
	}
}
