// Stand-in for SA_Singleton<T>, the MonoBehaviour singleton base of the plug-ins (Become, GMO, Zucks, SPTwitter):
// a plain stand-in. Instance finds the live component of type T or makes a GameObject that holds one.
using System;
using System.Collections;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_Instance;

	/// <summary>The one T: found again or made anew when the last one was destroyed (Unity null).</summary>
	public static T Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType<T>();
				if (s_Instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					s_Instance = go.AddComponent<T>();
				}
			}
			return s_Instance;
		}
	}

	/// <summary>The stand-in's own helper: runs raise on the next frame, as a device callback would arrive.</summary>
	internal void RaiseNextFrame(Action raise)
	{
		StartCoroutine(NextFrame(raise));
	}

	private IEnumerator NextFrame(Action raise)
	{
		yield return null;
		raise();
	}
}
