/*
 * Sets Main.mBtnClickOff, and clears it again when hiding its own object.
 */
using UnityEngine;

public class SkillAniOff : MonoBehaviour 
{
	public void skillOn()
	{
		Main.mBtnClickOff = true;
	}

	public void objOff()
	{
		Main.mBtnClickOff = false;
		gameObject.SetActive(false);
	}
}
