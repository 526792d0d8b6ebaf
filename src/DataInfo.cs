/*
 * Keeps three lists on one singleton: dialog table, skin-ship data and skin-ship button data. Each
 * setter replaces the stored list reference, and each getter returns that same list, so every
 * caller shares it and sees the others' changes to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataInfo : MonoSingleton<DataInfo>
{
	private List<DialogTable> dialogTableList = new List<DialogTable>();

	private List<SkinShipData> skinShipDataList = new List<SkinShipData>();

	private List<SkinShipBtnData> skinShipBtnDataList = new List<SkinShipBtnData>();

	public void setDialogTableList(List<DialogTable> dialogTableList)
	{
		this.dialogTableList = dialogTableList;
	}

	public List<DialogTable> getDialogTableList()
	{
		return dialogTableList;
	}

	public void setSkinShipDataList(List<SkinShipData> skinShipDataList)
	{
		this.skinShipDataList = skinShipDataList;
	}

	public List<SkinShipData> getSkinShipDataList()
	{
		return skinShipDataList;
	}

	public void setSkinShipBtnDataList(List<SkinShipBtnData> skinShipBtnDataList)
	{
		this.skinShipBtnDataList = skinShipBtnDataList;
	}

	public List<SkinShipBtnData> getSkinShipBtnDataList()
	{
		return skinShipBtnDataList;
	}
}
