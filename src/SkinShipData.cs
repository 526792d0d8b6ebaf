/*
 * One touch-reaction row read from XML by XmlSerializer; each element is kept as text in a private
 * field, and touch_point and select_group are parsed to int on every read.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SkinShipData
{
	[XmlIgnore]
	private string mTouch_point = "0";
	[XmlIgnore]
	private string mSelect_group = "0";
	[XmlIgnore]
	private string mName = string.Empty;
	[XmlIgnore]
	private string mMent = string.Empty;
	[XmlIgnore]
	private string mVoice = string.Empty;

	[XmlElement("touch_point")]
	public int touch_point
	{
		get
		{
			return int.Parse(mTouch_point);
		}
		set
		{
			mTouch_point = value.ToString();
		}
	}

	[XmlElement("select_group")]
	public int select_group
	{
		get
		{
			return int.Parse(mSelect_group);
		}
		set
		{
			mSelect_group = value.ToString();
		}
	}

	/// <summary>
	/// String setters call value.ToString(), so assigning null throws NullReferenceException; an
	/// element absent from the XML leaves its field at its initial value.
	/// </summary>
	[XmlElement("name")]
	public string name
	{
		get
		{
			return mName;
		}
		set
		{
			mName = value.ToString();
		}
	}

	[XmlElement("ment")]
	public string ment
	{
		get
		{
			return mMent;
		}
		set
		{
			mMent = value.ToString();
		}
	}

	[XmlElement("voice")]
	public string voice
	{
		get
		{
			return mVoice;
		}
		set
		{
			mVoice = value.ToString();
		}
	}
}
