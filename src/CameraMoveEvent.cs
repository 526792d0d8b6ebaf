/*
 * Forwards openPlace calls to the StoryMap_Event singleton's openPlace method.
 */
using UnityEngine;
using System.Xml.Serialization;

public class CameraMoveEvent : MonoBehaviour
{
	public	void		openPlace()
	{
		tallaDexSingleTone<StoryMap_Event>.Instance.openPlace();
	}

}
