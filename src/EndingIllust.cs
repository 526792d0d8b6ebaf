using UnityEngine;

public class EndingIllust : MonoBehaviour 
{
	public	Ending_Event	mEndingEvent;
	
	/// <summary>
	/// Flag 1 forwards the open event and flag 2 the close event; any other value does nothing.
	/// </summary>
	public void objectOnOff(int flag)
	{
		if(flag == 1)
		{
			mEndingEvent.illustOnByObjectOnOff();
		}
		else if(flag == 2)
		{
			mEndingEvent.illustOffByObjectOnOff();
		}
	}
}
