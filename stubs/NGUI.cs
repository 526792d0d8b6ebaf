// Stand-in for NGUI (Tasharen's UI toolkit): a small working replacement with the members the game's scripts call.
// Widgets hold plain values (nothing is drawn). Tweens really run over the player loop's frames and run their
// onFinished delegates once at the end. Localization reads Resources "Localization" if the project ships one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>Base of everything with an alpha (widgets and panels).</summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

/// <summary>A widget: a colour whose a is the alpha.</summary>
public class UIWidget : UIRect
{
	public Color color = Color.white;
	public override float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont bitmapFont;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UIPanel : UIRect
{
	private float m_Alpha = 1f;
	public override float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
}

/// <summary>A bitmap font asset (NGUI keeps it on a prefab); nothing is read from it.</summary>
public class UIFont : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
	private float m_Value = 1f;
	/// <summary>0 to 1, clamped.</summary>
	public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
}

public class UIToggle : MonoBehaviour
{
	public bool value;
	public void Set(bool state)
	{
		value = state;
	}
}

public class UIInput : MonoBehaviour
{
	public string value = "";
	/// <summary>Whether the input has the keyboard focus; RemoveFocus clears it.</summary>
	public bool isSelected;
	public void RemoveFocus()
	{
		isSelected = false;
	}
}

/// <summary>Sets the label on its object to Localization.Get(key) when enabled, when a key is set.</summary>
public class UILocalize : MonoBehaviour
{
	public string key;

	private void OnEnable()
	{
		UILabel label = GetComponent<UILabel>();
		if (!string.IsNullOrEmpty(key) && label != null)
		{
			label.text = Localization.Get(key);
		}
	}
}

/// <summary>Cycles the frames on the UI2DSprite of its object while enabled.</summary>
public class UI2DSpriteAnimation : MonoBehaviour
{
	public Sprite[] frames = new Sprite[0];
	public int framesPerSecond = 30;
	public bool loop = true;
	/// <summary>The frame shown now.</summary>
	public int frameIndex;
	private float m_Time;

	private void Update()
	{
		if (frames == null || frames.Length == 0 || framesPerSecond <= 0)
		{
			return;
		}
		m_Time += Time.deltaTime;
		int index = (int)(m_Time * framesPerSecond);
		frameIndex = loop ? index % frames.Length : Math.Min(index, frames.Length - 1);
		UI2DSprite sprite = GetComponent<UI2DSprite>();
		if (sprite != null)
		{
			sprite.sprite2D = frames[frameIndex];
		}
	}
}

/// <summary>An alpha an animation clip drives; applied to the widget or panel of its object each frame.</summary>
public class AnimatedAlpha : MonoBehaviour
{
	public float alpha = 1f;

	private void LateUpdate()
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null)
		{
			rect.alpha = alpha;
		}
	}
}

/// <summary>
/// A call kept for later: a method of a MonoBehaviour by name (any access), or a plain Callback.
/// Arguments go in parameters[i].obj; parameters is sized to the method's parameter count when first read,
/// so `ed.parameters[0].obj = someGameObject` makes Execute call method(someGameObject).
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument of the call.</summary>
	public class Parameter
	{
		public object obj;
		public Parameter() { }
		public Parameter(object obj) { this.obj = obj; }
	}

	private MonoBehaviour m_Target;
	private string m_MethodName;
	private Callback m_Callback;
	private Parameter[] m_Parameters;

	public EventDelegate() { }
	public EventDelegate(Callback call) { m_Callback = call; }
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_Target = target;
		m_MethodName = methodName;
	}

	public MonoBehaviour target { get { return m_Target; } }
	public string methodName { get { return m_MethodName; } }

	public Parameter[] parameters
	{
		get
		{
			if (m_Parameters == null)
			{
				MethodInfo m = FindMethod(-1);
				m_Parameters = new Parameter[m == null ? 0 : m.GetParameters().Length];
				for (int i = 0; i < m_Parameters.Length; i++) m_Parameters[i] = new Parameter();
			}
			return m_Parameters;
		}
		set { m_Parameters = value; }
	}

	/// <summary>The method by name on the target's type or its bases; with argCount >= 0, one taking that many arguments.</summary>
	private MethodInfo FindMethod(int argCount)
	{
		if (ReferenceEquals(m_Target, null) || string.IsNullOrEmpty(m_MethodName))
		{
			return null;
		}
		for (Type t = m_Target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(x => x.Name == m_MethodName && (argCount < 0 || x.GetParameters().Length == argCount));
			if (m != null) return m;
		}
		return null;
	}

	/// <summary>Calls the method (or callback); false when there is nothing to call or the target was destroyed.</summary>
	public bool Execute()
	{
		if (m_Callback != null)
		{
			m_Callback();
			return true;
		}
		if (m_Target == null)
		{
			return false;
		}
		object[] args = parameters.Select(p => p == null ? null : p.obj).ToArray();
		MethodInfo m = FindMethod(args.Length);
		if (m == null)
		{
			Debug.LogError("EventDelegate: " + m_Target.GetType().Name + " has no method " + m_MethodName + " taking " + args.Length + " arguments");
			return false;
		}
		try
		{
			m.Invoke(m_Target, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	public override bool Equals(object other)
	{
		EventDelegate d = other as EventDelegate;
		if (d == null) return false;
		if (m_Callback != null || d.m_Callback != null) return Equals(m_Callback, d.m_Callback);
		return ReferenceEquals(m_Target, d.m_Target) && m_MethodName == d.m_MethodName;
	}

	public override int GetHashCode()
	{
		return m_Callback != null ? m_Callback.GetHashCode() : (m_MethodName ?? "").GetHashCode();
	}

	public override string ToString()
	{
		return m_Callback != null ? "Callback " + m_Callback.Method.Name : (ReferenceEquals(m_Target, null) ? "null" : m_Target.GetType().Name) + "/" + m_MethodName;
	}

	/// <summary>Adds the delegate unless an equal one (same target and method, or same callback) is in the list; returns the one in the list.</summary>
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return null;
		foreach (EventDelegate d in list) if (d.Equals(ev)) return d;
		list.Add(ev);
		return ev;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, new EventDelegate(callback));
	}

	/// <summary>Runs every delegate of the list once, over a copy taken first.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

/// <summary>
/// A tween: after delay seconds it goes from from to to over duration seconds of Time.deltaTime, in Update;
/// at the end it turns itself off (enabled = false), then runs onFinished once.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float m_Elapsed;
	private bool m_Finishing;

	/// <summary>0 to 1: how far the tween is.</summary>
	public float tweenFactor
	{
		get { return duration <= 0f ? (m_Elapsed >= delay ? 1f : 0f) : Mathf.Clamp01((m_Elapsed - delay) / duration); }
	}

	/// <summary>Applies the value at factor 0 to 1.</summary>
	protected abstract void Sample(float factor);

	/// <summary>Back to the start: the from value is applied now and the delay counts again.</summary>
	public void ResetToBeginning()
	{
		m_Elapsed = 0f;
		Sample(0f);
	}

	/// <summary>Plays towards to (turns the tween on).</summary>
	public void PlayForward()
	{
		enabled = true;
	}

	/// <summary>Begin's restart: time back to zero, onFinished emptied, turned on.</summary>
	protected void Restart(float newDuration)
	{
		duration = newDuration;
		delay = 0f;
		m_Elapsed = 0f;
		onFinished.Clear();
		enabled = true;
		if (newDuration <= 0f) Sample(1f);
	}

	private void Update()
	{
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed < delay) return;
		float factor = tweenFactor;
		Sample(factor);
		if (factor >= 1f && !m_Finishing)
		{
			// Turned off first, so a restart from inside a callback stays on; each delegate of this end runs
			// once, from a copy, whatever the callbacks do to the list.
			m_Finishing = true;
			enabled = false;
			try
			{
				foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
			}
			finally
			{
				m_Finishing = false;
			}
		}
	}

	/// <summary>Gets or adds T on go, ready for Begin to fill in.</summary>
	protected static T Get<T>(GameObject go) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}
}

/// <summary>Tweens the alpha of the UIWidget / UIPanel on its object (or else the first one among its children).</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	private float m_Value = 1f;

	private UIRect Rect()
	{
		UIRect rect = GetComponent<UIRect>();
		return rect != null ? rect : GetComponentInChildren<UIRect>();
	}

	/// <summary>The alpha now: the widget's or panel's, or the tween's own when there is neither.</summary>
	public float value
	{
		get { UIRect rect = Rect(); return rect != null ? rect.alpha : m_Value; }
		set { m_Value = value; UIRect rect = Rect(); if (rect != null) rect.alpha = value; }
	}

	protected override void Sample(float factor)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	/// <summary>Gets or adds the tween on go and restarts it from the current alpha to alpha over duration; onFinished is emptied.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Get<TweenAlpha>(go);
		comp.from = comp.value;
		comp.to = alpha;
		comp.Restart(duration);
		return comp;
	}
}

/// <summary>Tweens transform.localScale of its object.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void Sample(float factor)
	{
		value = Vector3.Lerp(from, to, factor);
	}

	/// <summary>Gets or adds the tween on go and restarts it from the current scale to scale over duration; onFinished is emptied.</summary>
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Get<TweenScale>(go);
		comp.from = comp.value;
		comp.to = scale;
		comp.Restart(duration);
		return comp;
	}

	public static TweenScale Begin(GameObject go, float duration, float scale)
	{
		return Begin(go, duration, new Vector3(scale, scale, scale));
	}
}

public static class NGUITools
{
	/// <summary>Takes every child off t at once (deactivated, unparented) and destroys it at the end of the frame.</summary>
	public static void DestroyChildren(Transform t)
	{
		if (t == null) return;
		foreach (Transform child in t)
		{
			child.gameObject.SetActive(false);
			child.SetParent(null, false);
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}
}

/// <summary>
/// Texts by key from Resources "Localization" (a text file of CSV lines `KEY,text`; an optional first line
/// starting with KEY names the languages and the first language is used; "\n" in a text is a line break).
/// When there is no file or no entry, Get returns the key itself.
/// </summary>
public static class Localization
{
	private static Dictionary<string, string> s_Texts;
	private static string s_LoadedFrom;

	/// <summary>The stand-in's own: forget the loaded file (it is read again on the next Get).</summary>
	public static void Reset()
	{
		s_Texts = null;
		s_LoadedFrom = null;
	}

	public static string Get(string key)
	{
		if (key == null) return null;
		if (s_Texts == null || s_LoadedFrom != Resources.Root) Load();
		string text;
		return s_Texts.TryGetValue(key, out text) ? text : key;
	}

	private static void Load()
	{
		s_Texts = new Dictionary<string, string>();
		s_LoadedFrom = Resources.Root;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;
		string[] lines = asset.text.Replace("\r\n", "\n").Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			List<string> fields = SplitCsv(lines[i]);
			if (fields.Count < 2 || fields[0].Length == 0) continue;
			if (i == 0 && fields[0] == "KEY") continue;
			s_Texts[fields[0]] = fields[1].Replace("\\n", "\n");
		}
	}

	private static List<string> SplitCsv(string line)
	{
		List<string> fields = new List<string>();
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
				else if (c == '"') quoted = false;
				else sb.Append(c);
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { fields.Add(sb.ToString()); sb.Clear(); }
			else sb.Append(c);
		}
		fields.Add(sb.ToString());
		return fields;
	}
}
