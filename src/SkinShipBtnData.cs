/*
 * One positioned button row read from XML by XmlSerializer: menNo and btnNo are parsed to int and
 * x and y to float from text kept in private fields, and missing elements keep "0" and so read as
 * 0.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SkinShipBtnData
{
	[XmlIgnore]
	private string mMenNo = "0";
	[XmlIgnore]
	private string mBtnNo = "0";
	[XmlIgnore]
	private string mX = "0";
	[XmlIgnore]
	private string mY = "0";

	[XmlElement("menNo")]
	public int menNo
	{
		get
		{
			return int.Parse(mMenNo);
		}
		set
		{
			mMenNo = value.ToString();
		}
	}

	[XmlElement("btnNo")]
	public int btnNo
	{
		get
		{
			return int.Parse(mBtnNo);
		}
		set
		{
			mBtnNo = value.ToString();
		}
	}

	[XmlElement("x")]
	public float x
	{
		get
		{
			return float.Parse(mX);
		}
		set
		{
			mX = value.ToString();
		}
	}

	[XmlElement("y")]
	public float y
	{
		get
		{
			return float.Parse(mY);
		}
		set
		{
			mY = value.ToString();
		}
	}
}
