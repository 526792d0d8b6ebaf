// Stand-in for the Zucks ad plug-in (ZucksADManager): a plain stand-in; no banner is drawn, only whether it is shown.
using UnityEngine;

public class ZucksADManager : SA_Singleton<ZucksADManager>
{
	/// <summary>Whether the banner is shown now.</summary>
	public static bool BannerShown;

	public void BannerShow()
	{
		BannerShown = true;
	}

	public void BannerHide()
	{
		BannerShown = false;
	}

	public static void Reset()
	{
		BannerShown = false;
	}
}
