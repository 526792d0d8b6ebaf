// Stand-in for the SPTwitter plug-in (SPTwitter, TWResult): a plain stand-in; nothing is sent. Init, sign-in and
// every post are reported succeeded on the next frame; posts are recorded for tests.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TWResult
{
	private readonly bool m_Succeeded;

	public TWResult(bool succeeded)
	{
		m_Succeeded = succeeded;
	}

	public bool IsSucceeded { get { return m_Succeeded; } }
}

public class SPTwitter : SA_Singleton<SPTwitter>
{
	public event Action<TWResult> OnTwitterInitedAction;
	public event Action<TWResult> OnAuthCompleteAction;
	public event Action<TWResult> OnPostingCompleteAction;

	/// <summary>True once AuthenticateUser ran; the text of each post and its image (null for text only), same index.</summary>
	public static bool Authenticated;
	public static List<string> Posts = new List<string>();
	public static List<Texture2D> PostedImages = new List<Texture2D>();

	public void Init()
	{
		RaiseNextFrame(() => Report(OnTwitterInitedAction));
	}

	public void AuthenticateUser()
	{
		Authenticated = true;
		RaiseNextFrame(() => Report(OnAuthCompleteAction));
	}

	public void Post(string status)
	{
		Post(status, null);
	}

	public void Post(string status, Texture2D texture)
	{
		Posts.Add(status);
		PostedImages.Add(texture);
		Debug.Log("SPTwitter.Post " + status + (texture == null ? "" : " (with image)"));
		RaiseNextFrame(() => Report(OnPostingCompleteAction));
	}

	private static void Report(Action<TWResult> action)
	{
		if (action != null) action(new TWResult(true));
	}

	public static void Reset()
	{
		Authenticated = false;
		Posts.Clear();
		PostedImages.Clear();
	}
}
