/*
 * Passes 1 or 2 to the date story event to show or hide its illustration; other values are
 * ignored.
 */
using UnityEngine;

public class DateIllust : MonoBehaviour
{
	
	public DateStory_Event mDateStoryEvent;
	
	public void objectOnOff(int onOff){
		if(onOff == 1){ // ON
			mDateStoryEvent.illustOnByObjectOnOff();
		}else if(onOff == 2){ // OFF
			mDateStoryEvent.illustOffByObjectOnOff();
		}
	}
	
}
