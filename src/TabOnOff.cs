/*
 * Two-state tab: tabOpen enables every listed collider and shows bnts[1] instead of bnts[0];
 * tabClose swaps the buttons back, and an off tap disables the colliders.
 */
using UnityEngine;

public class TabOnOff: EventManager 
{
	public GameObject[] bnts;
	public BoxCollider2D[] colliders;
	public override void OnClick(GameObject gui) 
	{
		if("off".Equals(gui.name))
		{
			onOffCollider(false);
		}		
    }
	
	private void onOffCollider(bool isEnabled)
	{
		for(int i =0;i<colliders.Length;i++)
		{
			colliders[i].enabled = isEnabled;
		}
	}
	
	public void tabClose()
	{
		bnts[0].SetActive(true);
		bnts[1].SetActive(false);
	}
	
	public void tabOpen()
	{
		onOffCollider(true);
		bnts[1].SetActive(true);
		bnts[0].SetActive(false);
	}
}
