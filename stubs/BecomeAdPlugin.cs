// Stand-in for the Become ad plug-in (BecomeAdPlugin, BecomeVideoAds, BecomeOfferwallAds): a plain stand-in;
// no ads are shown. A video request reports the video watched on the next frame; the offerwall pays nothing.
using System;
using UnityEngine;

public class BecomeAdPlugin : SA_Singleton<BecomeAdPlugin>
{
	public const string DOMAIN_7DAY = "7day";

	/// <summary>Setting: what isUseBecomeAd answers (true: the game shows its free-heart ad buttons).</summary>
	public static bool UseBecomeAd = true;
	/// <summary>The domain initAd was given; null before.</summary>
	public static string InitDomain;

	public void initAd(Action<bool> onInitComplete, Action onVideoFinished, string domain)
	{
		InitDomain = domain;
		Debug.Log("BecomeAdPlugin.initAd " + domain);
		if (onInitComplete != null) onInitComplete(true);
	}

	public bool isUseBecomeAd()
	{
		return UseBecomeAd;
	}

	public static void Reset()
	{
		UseBecomeAd = true;
		InitDomain = null;
	}
}

public class BecomeVideoAds : SA_Singleton<BecomeVideoAds>
{
	/// <summary>Raised on the frame after showVideo: the video was watched to its end.</summary>
	public static event Action BecomeVideoAdsFinished;
	/// <summary>How many videos were asked for.</summary>
	public static int VideosShown;

	/// <summary>"Plays" a video: reports it watched on the next frame, after the caller's own code has run.</summary>
	public void showVideo()
	{
		VideosShown++;
		Debug.Log("BecomeVideoAds.showVideo");
		RaiseNextFrame(() =>
		{
			if (BecomeVideoAdsFinished != null) BecomeVideoAdsFinished();
		});
	}

	public static void Reset()
	{
		BecomeVideoAdsFinished = null;
		VideosShown = 0;
	}
}

public static class BecomeOfferwallAds
{
	/// <summary>Points earned on the offerwall. The stand-in's offerwall pays nothing: it is never raised.</summary>
	public static event Action<int> Event_OfferwallSuccess;

	public static void Reset()
	{
		Event_OfferwallSuccess = null;
	}
}
