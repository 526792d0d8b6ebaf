/*
 * One dialogue row as read by XmlSerializer: each XML element maps by name onto a public property,
 * and that property keeps its value as text in a private field. Numeric properties turn the text
 * into an int on every read, and setters convert what they receive back to text. An element
 * missing from the XML leaves its field at the initial value, and that value is what the property
 * returns.
 */
using UnityEngine;
using System.Xml.Serialization;

public class DialogTable
{
	/// <summary>
	/// Initial values are what a row reports when its element is absent: idx, chrPos and the three
	/// favor points start at 0, while ani, tag_type, both line params, skill_no and end start at
	/// -1.
	/// </summary>
	[XmlIgnore]
	private string mIdx = "0";
	[XmlIgnore]
	private string mAni = "-1";
	[XmlIgnore]
	private string mBackground = string.Empty;
	[XmlIgnore]
	private string mBgm = string.Empty;
	[XmlIgnore]
	private string mSound_effect = string.Empty;
	[XmlIgnore]
	private string mName = string.Empty;
	[XmlIgnore]
	private string mCharacter = string.Empty;
	[XmlIgnore]
	private string mChrPos = "0";
	[XmlIgnore]
	private string mLine_0 = string.Empty;
	[XmlIgnore]
	private string mLine_1 = string.Empty;
	[XmlIgnore]
	private string mLine_2 = string.Empty;
	[XmlIgnore]
	private string mFace_0 = string.Empty;
	[XmlIgnore]
	private string mFace_1 = string.Empty;
	[XmlIgnore]
	private string mFace_2 = string.Empty;
	[XmlIgnore]
	private string mFavorPoint_0 = "0";
	[XmlIgnore]
	private string mFavorPoint_1 = "0";
	[XmlIgnore]
	private string mFavorPoint_2 = "0";
	[XmlIgnore]
	private string mIllust = string.Empty;
	[XmlIgnore]
	private string mSymbol_img = string.Empty;
	[XmlIgnore]
	private string mTag_type = "-1";
	[XmlIgnore]
	private string mLine_param_0 = "-1";
	[XmlIgnore]
	private string mLine_param_1 = "-1";
	[XmlIgnore]
	private string mSkill_no = "-1";
	[XmlIgnore]
	private string mEnd = "-1";

	/// <summary>
	/// The getter parses on every access. The setter only accepts an int, so the stored text always
	/// parses back: 12 is stored as "12" and returns 12.
	/// </summary>
	[XmlElement("idx")]
	public int idx
	{
		get
		{
			return int.Parse(mIdx);
		}
		set
		{
			mIdx = value.ToString();
		}
	}

	[XmlElement("ani")]
	public int ani
	{
		get
		{
			return int.Parse(mAni);
		}
		set
		{
			mAni = value.ToString();
		}
	}

	/// <summary>
	/// String setters call value.ToString(), so assigning null throws NullReferenceException
	/// instead of storing null.
	/// </summary>
	[XmlElement("background")]
	public string background
	{
		get
		{
			return mBackground;
		}
		set
		{
			mBackground = value.ToString();
		}
	}

	[XmlElement("bgm")]
	public string bgm
	{
		get
		{
			return mBgm;
		}
		set
		{
			mBgm = value.ToString();
		}
	}

	[XmlElement("sound_effect")]
	public string sound_effect
	{
		get
		{
			return mSound_effect;
		}
		set
		{
			mSound_effect = value.ToString();
		}
	}

	/// <summary>
	/// The XmlElement attribute, not the private field, ties this property to the name element, as
	/// with every other property here.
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

	[XmlElement("character")]
	public string character
	{
		get
		{
			return mCharacter;
		}
		set
		{
			mCharacter = value.ToString();
		}
	}

	[XmlElement("chrPos")]
	public int chrPos
	{
		get
		{
			return int.Parse(mChrPos);
		}
		set
		{
			mChrPos = value.ToString();
		}
	}

	/// <summary>
	/// line_0, line_1 and line_2 are independent elements; any one left out of the XML keeps
	/// string.Empty while the others load.
	/// </summary>
	[XmlElement("line_0")]
	public string line_0
	{
		get
		{
			return mLine_0;
		}
		set
		{
			mLine_0 = value.ToString();
		}
	}

	[XmlElement("line_1")]
	public string line_1
	{
		get
		{
			return mLine_1;
		}
		set
		{
			mLine_1 = value.ToString();
		}
	}

	[XmlElement("line_2")]
	public string line_2
	{
		get
		{
			return mLine_2;
		}
		set
		{
			mLine_2 = value.ToString();
		}
	}

	[XmlElement("face_0")]
	public string face_0
	{
		get
		{
			return mFace_0;
		}
		set
		{
			mFace_0 = value.ToString();
		}
	}

	[XmlElement("face_1")]
	public string face_1
	{
		get
		{
			return mFace_1;
		}
		set
		{
			mFace_1 = value.ToString();
		}
	}

	[XmlElement("face_2")]
	public string face_2
	{
		get
		{
			return mFace_2;
		}
		set
		{
			mFace_2 = value.ToString();
		}
	}

	[XmlElement("favorPoint_0")]
	public int favorPoint_0
	{
		get
		{
			return int.Parse(mFavorPoint_0);
		}
		set
		{
			mFavorPoint_0 = value.ToString();
		}
	}

	[XmlElement("favorPoint_1")]
	public int favorPoint_1
	{
		get
		{
			return int.Parse(mFavorPoint_1);
		}
		set
		{
			mFavorPoint_1 = value.ToString();
		}
	}

	[XmlElement("favorPoint_2")]
	public int favorPoint_2
	{
		get
		{
			return int.Parse(mFavorPoint_2);
		}
		set
		{
			mFavorPoint_2 = value.ToString();
		}
	}

	[XmlElement("illust")]
	public string illust
	{
		get
		{
			return mIllust;
		}
		set
		{
			mIllust = value.ToString();
		}
	}

	[XmlElement("symbol_img")]
	public string symbol_img
	{
		get
		{
			return mSymbol_img;
		}
		set
		{
			mSymbol_img = value.ToString();
		}
	}

	[XmlElement("tag_type")]
	public int tag_type
	{
		get
		{
			return int.Parse(mTag_type);
		}
		set
		{
			mTag_type = value.ToString();
		}
	}

	/// <summary>
	/// line_param_0 and line_param_1 are parsed separately, so one can carry a value while the
	/// other still reads -1.
	/// </summary>
	[XmlElement("line_param_0")]
	public int line_param_0
	{
		get
		{
			return int.Parse(mLine_param_0);
		}
		set
		{
			mLine_param_0 = value.ToString();
		}
	}

	[XmlElement("line_param_1")]
	public int line_param_1
	{
		get
		{
			return int.Parse(mLine_param_1);
		}
		set
		{
			mLine_param_1 = value.ToString();
		}
	}

	[XmlElement("skill_no")]
	public int skill_no
	{
		get
		{
			return int.Parse(mSkill_no);
		}
		set
		{
			mSkill_no = value.ToString();
		}
	}

	[XmlElement("end")]
	public int end
	{
		get
		{
			return int.Parse(mEnd);
		}
		set
		{
			mEnd = value.ToString();
		}
	}
}
