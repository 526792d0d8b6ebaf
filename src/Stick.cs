/*
 * Sets the magic stick and its white copy to sprites from the MagicStick resource folder named by
 * item level, e.g. level 3 loads g1_tran3 and g1_tran3_x.
 */
using UnityEngine;

public class Stick : MonoBehaviour {
	
	public GameObject gObjStick ;
	public GameObject gObjStickWhite ;
	
	public void useMagicItemStick(int itemLevel)
	{
		
		string newStick = Strings.Instance.sbBuilder().AppendFormat("g1_tran{0}",itemLevel).ToString();
		string newWStick = Strings.Instance.sbBuilder().AppendFormat("g1_tran{0}_x",itemLevel).ToString();
		gObjStick.GetComponent<UI2DSprite>().sprite2D = ResourceManager.Instance.GetSpriteRes("MagicStick",newStick);
		gObjStickWhite.GetComponent<UI2DSprite>().sprite2D = ResourceManager.Instance.GetSpriteRes("MagicStick",newWStick);
	}
}
