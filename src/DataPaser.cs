/*
 * Loads XML dialogue and skinship tables by resource path and hands the parsed lists to
 * DataInfo.Instance. Each loader builds a path under DataXML, mostly with
 * Strings.Instance.sbBuilder().AppendFormat. It reads rows through XmlParser.Read and then passes
 * the resulting list to the matching DataInfo setter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DataPaser : MonoSingleton<DataPaser>
{
	/// <summary>
	/// Creates path/dirName, along with any missing parent folders, when it does not exist yet, and
	/// returns only dirName, not the combined path.
	/// </summary>
	public string makeDirectory(string path, string dirName)
	{
		string dirPath = path + "/" + dirName;
		System.IO.DirectoryInfo Folder = new System.IO.DirectoryInfo(dirPath);
		if(!Folder.Exists)
		{
			Folder.Create();
		}

		return dirName;
	}

	public void getPrologueXMLTable()
	{
		List<DialogTable> dialogTable = XmlParser.Read<DialogTable>("DataXML/Prologue/Prologue", false, false, false);
		DataInfo.Instance.setDialogTableList(dialogTable);
	}

	/// <summary>
	/// dataName picks the folder. "episode" with param 3 gives DataXML/Episode/Episode_3, "date"
	/// uses Date_{param}, and "hidden_story" ignores param. Any other value leaves xmlName as
	/// string.Empty for the read.
	/// </summary>
	public void getDataXMLTable(string dataName, int param)
	{
		string xmlName = string.Empty;
		if("episode".Equals(dataName))
		{
			xmlName = Strings.Instance.sbBuilder().AppendFormat("DataXML/Episode/Episode_{0}", param).ToString();
		}
		else if("date".Equals(dataName))
		{
			xmlName = Strings.Instance.sbBuilder().AppendFormat("DataXML/Date/Date_{0}", param).ToString();
		}
		else if("hidden_story".Equals(dataName))
		{
			xmlName = "DataXML/HiddenStory/HiddenStory";
		}

		List<DialogTable> dialogTable = XmlParser.Read<DialogTable>(xmlName, false, false, false);
		DataInfo.Instance.setDialogTableList(dialogTable);
	}

	//SkinShipElement에서 사용하는 xml데이터 설정
	public void getSkinShipData(int dateNo)
	{
		string xmlName = Strings.Instance.sbBuilder().AppendFormat("DataXML/SkinShip/SkinShip_{0}", dateNo).ToString();
		List<SkinShipData> skinShipData = XmlParser.Read<SkinShipData>(xmlName, false, false, false);
		DataInfo.Instance.setSkinShipDataList(skinShipData);
	}

	//SkinShipScene에서 사용하는 xml데이터 설정
	public void getSkinShipBtnData(int menNo)
	{
		// Reads the whole button table, then keeps the rows whose menNo equals the argument in
		// file order; with no match, the setter receives an empty list.
		List<SkinShipBtnData> btnData = XmlParser.Read<SkinShipBtnData>("DataXML/SkinShip/SkinShipBtnData", false, false, false);
		List<SkinShipBtnData> myBtnData = new List<SkinShipBtnData>();
		for(int i = 0; i < btnData.Count; i++)
		{
			//menNo가 같은 데이터를 담아서 세팅
			if(btnData[i].menNo == menNo)
			{
				myBtnData.Add(btnData[i]);
			}
		}
		DataInfo.Instance.setSkinShipBtnDataList(myBtnData);
	}

	public void getEndingData(int menNo, bool endingFlag)
	{
		string xmlName = Strings.Instance.sbBuilder().AppendFormat("DataXML/SkinShip/SkinShip_{0}", menNo).ToString();
		// When endingFlag is true, the Happy_Ending_{menNo} file is read, so menNo 2 gives
		// DataXML/Ending/Happy_Ending_2; when it is false, the single Normal_Ending file is read
		// for every menNo.
		if(endingFlag)
		{
			xmlName = Strings.Instance.sbBuilder().AppendFormat("DataXML/Ending/Happy_Ending_{0}", menNo).ToString();
		}
		else
		{
			xmlName = "DataXML/Ending/Normal_Ending";
		}

		List<DialogTable> dialogTable = XmlParser.Read<DialogTable>(xmlName, false, false, false);
		DataInfo.Instance.setDialogTableList(dialogTable);
	}

	public void getMagicTestData(int menNo)
	{
		string xmlName = Strings.Instance.sbBuilder().AppendFormat("DataXML/MagicTest/MagicTest_{0}", menNo).ToString();
		List<DialogTable> dialogTable = XmlParser.Read<DialogTable>(xmlName, false, false, false);
		DataInfo.Instance.setDialogTableList(dialogTable);
	}

	public void getDateStartData(int menNo)
	{
		string xmlName = Strings.Instance.sbBuilder().AppendFormat("DataXML/DateStart/AskingForDate_{0}", menNo).ToString();
		List<DialogTable> dialogTable = XmlParser.Read<DialogTable>(xmlName, false, false, false);
		DataInfo.Instance.setDialogTableList(dialogTable);
	}
}
