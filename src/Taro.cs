/*
 * Shows the character with a face sprite, defaulting to p_a_1 when faceName is null. The clothes
 * layer is hidden first and shown with the given sprite only when clothesName is not null.
 */
using UnityEngine;

public class Taro : MonoBehaviour {
	public GameObject face ;
	public GameObject clothes ;
	
	public void characterSetting(string faceName, string clothesName)
	{
		gameObject.SetActive(true) ;
		
		face.SetActive(true) ;
		clothes.SetActive(false) ;
		
		if(faceName == null)
		{
			face.GetComponent<UISprite>().spriteName = "p_a_1";
		}
		else
		{
			face.GetComponent<UISprite>().spriteName = faceName;
		}
		
		if(clothesName == null)
		{
			clothes.SetActive(false);
		}
		else
		{
			clothes.SetActive(true);
			clothes.GetComponent<UISprite>().spriteName = clothesName;		
		}
	}
	
}
