// Stand-in for JSONObject (the JSON plug-in the game's network code uses): a replacement that hands the
// parsing to System.Text.Json and keeps the members the scripts call. Text that is empty or not JSON gives
// an object of type NULL, not an exception, since server answers may be empty.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	/// <summary>The text of a string; for a number or a bool its JSON text ("10000", "1.5", "true"); null otherwise.</summary>
	public string str;
	/// <summary>The value of a number; a string holding a number gives that number; 0 otherwise.</summary>
	public float n;
	public bool b;
	/// <summary>The elements of an array, or the values of an object (in order, beside keys); null otherwise.</summary>
	public List<JSONObject> list;
	/// <summary>The field names of an object; null otherwise.</summary>
	public List<string> keys;
	private string m_Raw = "null";

	public JSONObject(string text)
	{
		if (string.IsNullOrWhiteSpace(text)) return;
		try
		{
			JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (JsonDocument doc = JsonDocument.Parse(text, options))
			{
				Fill(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			type = Type.NULL;
			str = null;
			list = null;
			keys = null;
			m_Raw = "null";
		}
	}

	private JSONObject(JsonElement e)
	{
		Fill(e);
	}

	private void Fill(JsonElement e)
	{
		m_Raw = e.GetRawText();
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					keys.Add(p.Name);
					list.Add(new JSONObject(p.Value));
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				list = new List<JSONObject>();
				foreach (JsonElement x in e.EnumerateArray()) list.Add(new JSONObject(x));
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = e.GetString();
				float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out n);
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				str = m_Raw;
				n = (float)e.GetDouble();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = e.ValueKind == JsonValueKind.True;
				str = b ? "true" : "false";
				break;
			default:
				type = Type.NULL;
				m_Raw = "null";
				break;
		}
	}

	public bool IsNull { get { return type == Type.NULL; } }

	/// <summary>Elements of an array, fields of an object; 0 otherwise.</summary>
	public int Count { get { return list == null ? 0 : list.Count; } }

	/// <summary>The field of that name (the first, if repeated); null when absent or when this is not an object.</summary>
	public JSONObject this[string name] { get { return GetField(name); } }

	/// <summary>The element (or object value) at that position; null when out of range or when this is neither.</summary>
	public JSONObject this[int index] { get { return list != null && index >= 0 && index < list.Count ? list[index] : null; } }

	public JSONObject GetField(string name)
	{
		if (keys == null) return null;
		int i = keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}

	public bool HasField(string name)
	{
		return keys != null && keys.Contains(name);
	}

	/// <summary>The JSON text of this value.</summary>
	public override string ToString()
	{
		return m_Raw;
	}
}
