// Stand-in for the GMO SMA ad plug-in (GMOSmaADManager; its delegate in namespace com.sma.ads): a plain
// stand-in; no ads are shown. A video request reports the video watched on the next frame.
using UnityEngine;

namespace com.sma.ads
{
	public delegate void SmaAdVideoSuccessHandler();
}

public class GMOSmaADManager : SA_Singleton<GMOSmaADManager>
{
	/// <summary>Raised on the frame after GMOSmaADCanPlayVideo: the video was watched to its end.</summary>
	public event com.sma.ads.SmaAdVideoSuccessHandler OnSmaAdVideoSuccess;
	/// <summary>How many videos were asked for.</summary>
	public static int VideosShown;

	/// <summary>Plays a video when one can be played (the stand-in always can) and reports it watched next frame.</summary>
	public void GMOSmaADCanPlayVideo()
	{
		VideosShown++;
		Debug.Log("GMOSmaADManager.GMOSmaADCanPlayVideo");
		RaiseNextFrame(() =>
		{
			if (OnSmaAdVideoSuccess != null) OnSmaAdVideoSuccess();
		});
	}

	public static void Reset()
	{
		VideosShown = 0;
	}
}
